/*
 * Continuously scales a transform 8 % either way and rocks it 7.5 degrees about Z. Both come from
 * the same sine, so it grows while tilting one way, and one cycle lasts about 1.35 s.
 */
using UnityEngine;

public class TransformPulseRotate : MonoBehaviour
{
    public Transform m_Transform;

    private float m_Time;

    void Start()
    {
        m_Time = 0.0f;

        float Scale = 1.0f;
        m_Transform.localScale = new Vector3(Scale, Scale, Scale);
    }

    void Update()
    {
        m_Time += Time.deltaTime * 4.65f;

        float FinalScale = 1.0f + Mathf.Sin(m_Time) * 0.08f;
        m_Transform.localScale = new Vector3(FinalScale, FinalScale, FinalScale);

        m_Transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, Mathf.Sin(m_Time) * 7.5f));
    }
} 
