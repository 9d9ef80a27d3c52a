/*
 * Floats a text label upward from its parent, fading it in while it swings round to face forward,
 * then fading it out before it destroys itself. m_Speed scales the timer, so every threshold here
 * is in timer units, not seconds.
 */
using UnityEngine;

public class TextRisingFX : MonoBehaviour
{
    public float m_Speed = 1.0f;
    public float m_Duration = 1.5f;
    
    private Color m_Colour;
    private float m_Timer;

    void Start()
    {
        m_Colour = GetComponent<SpriteText>().Color;
        transform.eulerAngles = new Vector3(0f, 315f, 0f);
        GetComponent<SpriteText>().SetColor(new Color(m_Colour.r, m_Colour.g, m_Colour.b, 0.0f));
    }

    public void SetText(string Text)
    {
        GetComponent<SpriteText>().Text = TextManager.GetText(Text);
    }

    void Update()
    {
        m_Timer += Time.deltaTime * m_Speed;

        transform.localPosition = new Vector3(0f, m_Timer, 0f);

        if (m_Timer > m_Duration)
        {
            Destroy(gameObject);
        }

        float Fraction = 1.0f;
        float focusFraction = 0.0f;
        // Over the first 0.33 units, alpha rises as timer * 3 and yaw eases through the cosine
        // from 315 - 90 = 225 up to 315. At timer 0.165, alpha is about 0.5.
        if (m_Timer < 0.33f)
        {
            Fraction = m_Timer * 3.0f;

            focusFraction = 1.0f - Fraction;

            focusFraction = 1.0f - Mathf.Cos(focusFraction * 1.57f);
        }
        
        // With the default duration of 1.5, timer 1.25 gives alpha (1.5 - 1.25) * 2 = 0.5.
        if (m_Timer > m_Duration - 0.5f)
        {
            Fraction = (m_Duration - m_Timer) * 2.0f;
        }

        transform.eulerAngles = new Vector3(0f, 315f - focusFraction * 90f, 0f);
        GetComponent<SpriteText>().SetColor(new Color(m_Colour.r, m_Colour.g, m_Colour.b, Fraction));
    }
} 
