/*
 * Shows a free-standing text bubble that fades in, holds and fades out on a countdown. SetText
 * starts the countdown and may mirror the backing texture. Update turns the time left into the
 * widget's alpha each frame, and IsComplete reports when the countdown reaches zero.
 */
using UnityEngine;

/* 
* Show a speech bubble outside of the comic popup system, not attached to a character.
*/

public class SpeechBubble : MonoBehaviour
{
    public UIWidget m_bubbleWidget;
    public UILabel m_bubbleText;
    public UITexture m_bubbleBack;

    private float m_TimeRemaining;
    private float m_TimeDuration = 1.0f;
    
    private Color m_TextColour;
    private Color m_TextOKColour;

    public float TimeRemaining { get { return m_TimeRemaining; } }

    void Start()
    {
        float fAlpha = 0.0f;

        m_TextColour = m_bubbleText.color;
        m_bubbleWidget.alpha = fAlpha;

		if (UIRoot.list.Count > 0)
        {
            transform.parent = UIRoot.list[0].transform;
            float scale = 1.0f;
            transform.localScale = new Vector3(scale, scale, scale);
        }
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

        // Alpha ramps up over the first 0.25 s and down over the last 0.25 s. With a 2 s duration
        // and 1.9 s left, it is (2 - 1.9) * 4 = 0.4.
        float Fraction = 1.0f;
        if (m_TimeRemaining < 0.25f)
        {
            Fraction = m_TimeRemaining * 4.0f;
        }
        else if (m_TimeRemaining > m_TimeDuration - 0.25f)
        {
            Fraction = (m_TimeDuration - m_TimeRemaining) * 4.0f;
        }
        Fraction = Mathf.Clamp(Fraction, 0.0f, 1.0f);

        m_bubbleWidget.alpha = Fraction;
    }

    public bool IsComplete()
    {
        if (m_TimeRemaining <= 0.0f)
        {
            return true;
        }
        return false;
    }

    public void OnBubblePressed()
    {
        // Jumps straight to the final fade; a bubble that is already fading is left alone.
        if (m_TimeRemaining > 0.25f)
        {
            m_TimeRemaining = 0.25f;
        }
    }

	public void SetText(string Text, float Duration, bool bAlignLeft = true)
    {        
        m_bubbleText.text = Text;
        
		// A non-positive duration is derived at 12 characters per second with a 2 s floor: 48
		// characters give 4 s, and 12 characters give 1 s, which is raised to 2 s.
		if (Duration > 0.0f)
        {
            m_TimeRemaining = Duration;
        }
        else
        {
            m_TimeRemaining = Text.Length / 12.0f;
            if (m_TimeRemaining < 2.0f)
                m_TimeRemaining = 2.0f;
        }

		m_TimeDuration = m_TimeRemaining;

		if (bAlignLeft && m_bubbleBack != null)	// flip the backsplash the other way round when on the left
		{
			// Only a backing at positive X scale is mirrored, so repeat calls do not flip it back.
			// The anchors are swapped and negated, so left 10 and right 200 become left -200 and
			// right -10.
			if(m_bubbleBack.transform.localScale.x>0)
			{
				int iRight = m_bubbleBack.rightAnchor.absolute;
				int iLeft = m_bubbleBack.leftAnchor.absolute;

				m_bubbleBack.transform.localScale = new Vector3(-1,1,1);
				m_bubbleBack.rightAnchor.absolute = -iLeft;
				m_bubbleBack.leftAnchor.absolute = -iRight;		
			}
		}
    }
}
