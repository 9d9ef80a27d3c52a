/*
 * Shows a bubble that bounces open on its Y scale when enabled, fades its alpha on a countdown
 * once SetText arms it, and reports to GuiSpeechBubbles when that countdown ends. Hide bounces the
 * Y scale back to zero. TweenCompleted, called by name from LeanTween, then deactivates the object
 * once the scale is at zero. The show and hide tweens share isTweenActive, so Hide does nothing
 * while any tween is still running.
 */
using UnityEngine;
using System.Collections;

public class SpeechBubbleCastle : MonoBehaviour 
{
    private const float MAX_SCALE_Y = 1.0f;
    
    public UIWidget m_bubbleWidget;
    public UILabel m_bubbleText;

    private GameObject thisGameObject;

    private Transform thisTransform;

    private float m_TimeRemaining;
    private float m_TimeDuration = 1.0f;

    private bool m_IsActive;

    /// <summary>
    /// Built once in Awake. Both tables name TweenCompleted as the completion message, so every
    /// tween started here clears isTweenActive when it ends.
    /// </summary>
    private Hashtable hashEaseOutBounce;
    private Hashtable hashEaseInBounce;

    public float TimeRemaining { get { return m_TimeRemaining; } }

    public void SetText(string Text, float Duration = 0.0f)
    {
        m_bubbleText.text = Text;

        if (Duration > 0.0f)
        {
            m_TimeRemaining = Duration;
        }
        else
        {
            m_TimeRemaining = Text.Length / 12.0f;
        }

        // Any non-positive duration ends up as 15 s, replacing the length-based value above.
        if (Duration <= 0.0f) m_TimeRemaining = 15.0f;	// default to 15 seconds
        m_TimeDuration = m_TimeRemaining;	// keep the full duration for the fade, since Update counts down the main timer
        m_IsActive = true;
    }

    public void Hide()
    {
        if (!isTweenActive)
        {
            LeanTween.cancel(thisGameObject);
            LeanTween.scaleY(thisGameObject, 0f, 0.25f, hashEaseInBounce);
            isTweenActive = true;
        }
    }

    public bool IsComplete()
    {
        if (m_TimeRemaining <= 0.0f)
        {
            return true;
        }
        return false;
    }

	
	private void Awake() 
	{
        thisGameObject = gameObject;
        thisTransform = transform;

        hashEaseOutBounce = new Hashtable();
        hashEaseOutBounce.Add("ease", LeanTweenType.easeOutBounce);
        hashEaseOutBounce.Add("onComplete", "TweenCompleted");

        hashEaseInBounce = new Hashtable();
        hashEaseInBounce.Add("ease", LeanTweenType.easeInBounce);
        hashEaseInBounce.Add("onComplete", "TweenCompleted");

        defaultTextColour = new Color(0,0,0,255);
        defaultBtnTextColour = Color.white;

		if (UIRoot.list.Count > 0)
        {
            transform.parent = UIRoot.list[0].transform;
            float Scale = 1.0f;
            transform.localScale = new Vector3(Scale, Scale, Scale);
        }
	}

    void OnEnable()
    {
        float Fraction = 0.0f;
        m_bubbleWidget.alpha = Fraction;
        // Stays inactive until SetText, so a freshly enabled bubble neither counts down nor fades.
        m_IsActive = false;

        // Any running tween is cancelled and the Y scale is forced to 0, so each enable replays
        // the bounce from closed to full height.
        LeanTween.cancel(thisGameObject);
        thisTransform.localScale = new Vector3(thisTransform.localScale.x, 0f, thisTransform.localScale.z);
        LeanTween.scaleY(thisGameObject, MAX_SCALE_Y, 0.3f, hashEaseOutBounce);
        isTweenActive = true;
    }
    
    void Update()
    {
        if (m_IsActive)
        {
            if (m_TimeRemaining > 0.0f)
            {
                m_TimeRemaining -= Time.deltaTime;
            }
            else
            {
                m_TimeRemaining = 0.0f;
                m_IsActive = false;
            }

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

            // m_IsActive turns false only in the branch above, so the event fires once, on the
            // first frame after the timer has run out.
            if (!m_IsActive)
            {
                GuiSpeechBubbles.instance.OnSpeechBubbleEvent(thisTransform);
            }
        }
    }

    private void TweenCompleted()
    {
        isTweenActive = false;

        // Only the hide tween leaves the Y scale at 0; after the show tween the object stays
        // active.
        if (thisTransform.localScale.y <= 0f)
        {
            thisGameObject.SetActive(false);
        }
    }

    private void OnBubblePressed()
    {
        if (m_TimeRemaining > 0.25f)
        {
            m_TimeRemaining = 0.25f;
        }
    }

    private bool isTweenActive;

    private Color defaultTextColour;
    private Color defaultBtnTextColour;
} 
