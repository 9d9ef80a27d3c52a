/*
 * Shows a sprite and text tip that fade in together over 0.25 s, hold, then fade out over the last
 * 0.25 s of the time set by SetText. Start hides both, and Update applies the same alpha to the
 * sprite and to the text's own colour.
 */
using UnityEngine;

public class ToolTip : MonoBehaviour
{
    public PackedSprite m_TipSprite;
    public SpriteText m_Text;

    private float m_TimeRemaining;
    private float m_TimeDuration = 1.0f;

    private Color m_TextColour;

    void Start()
    {
        float Value = 0.0f;

        m_TextColour = m_Text.Color;
        m_TipSprite.Color = new Color(1.0f, 1.0f, 1.0f, Value);
        m_TextColour.a = Value;
        m_Text.Color = m_TextColour;
    }

    void Update()
    {
        if (m_TimeRemaining > 0.0f)
        {
            m_TimeRemaining -= Time.deltaTime;
        }
        else
        {
            m_TimeRemaining = 0.0f;
        }

        float Value = 1.0f;
        if (m_TimeRemaining < 0.25f)
        {
            Value = m_TimeRemaining * 4.0f;
        }
        else if (m_TimeRemaining > m_TimeDuration - 0.25f)
        {
            Value = (m_TimeDuration - m_TimeRemaining) * 4.0f;
        }
        Value = Mathf.Clamp(Value, 0.0f, 1.0f);

        m_TipSprite.Color = new Color(1.0f, 1.0f, 1.0f, Value);
        m_TextColour.a = Value;
        m_Text.Color = m_TextColour;
    }

    public void SetText(string Text, float Duration)
    {
        m_Text.Text = Text;

        if (Duration > 0.0f)
        {
            m_TimeRemaining = Duration;
        }
        else
        {
            // Without a positive duration, the time is text length at 20 characters per second,
            // with no floor: 40 characters give 2 s.
            m_TimeRemaining = Text.Length / 20.0f;
        }

        m_TimeDuration = m_TimeRemaining;
    }
} 
