/*
 * Makes a transform breathe by scaling it 2.5 % either way on a sine. It pulses always when
 * pulseAtStart is set, or otherwise only for the span given to StartPulse.
 */
using UnityEngine;

//	Usage :
//	add it to any sprite you want to pulse, pulseAtStart- yes it pulses all the time, no it has to be activated with .StartPulse()

public class TransformPulse : MonoBehaviour
{
    private const float DEFAULT_PULSE_TIME = 5.0f;

    public Transform m_Transform;


    public bool pulseAtStart = true;
    private bool pulseActived = false;
    private float m_Time;

    private float timerPulse = 0.0f;

    private Vector3 defaultScale = Vector3.zero;


    public void StartPulse(float seconds = DEFAULT_PULSE_TIME)
    {
        // A call while already pulsing is ignored and does not extend the span.
        if (pulseActived)
            return;

        pulseActived = true;
        timerPulse = seconds;
    }

    void Start()
    {
        m_Time = 0.0f;

        float Scale = 1.0f;
        m_Transform.localScale = new Vector3(Scale, Scale, Scale);

        defaultScale = m_Transform.localScale;
    }

    void Update()
    {
        if (!pulseAtStart)
        {
            if (!pulseActived)
                return;
        }

        if (pulseActived)
        {
            timerPulse -= Time.deltaTime;

            // On expiry the scale is reset to the 1.0 captured in Start. The sine phase in m_Time
            // keeps running, so the next pulse starts mid-cycle.
            if (timerPulse<0.0f)
            {
                pulseActived = false;
                m_Transform.localScale = defaultScale;
            }
        }

        // 4.65 rad/s gives a cycle of about 1.35 s.
        m_Time += Time.deltaTime * 4.65f;
        float FinalScale = 1.0f + Mathf.Sin(m_Time) * 0.025f;

        m_Transform.localScale = new Vector3(FinalScale, FinalScale, FinalScale);
    }
} 
