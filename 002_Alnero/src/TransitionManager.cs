/*
 * Drives a full-screen sprite overlay that fades the screen in from black, out to black, or
 * flashes it to white and back. StartTransition picks a state and resets the timing. Update then
 * sets the overlay colour each frame from the elapsed time and advances the clock. Once the length
 * has passed, it returns to idle and raises the matching completion event. The last component to
 * wake becomes the static instance, and the overlay starts opaque black, so the screen stays
 * covered until a fade in runs.
 */
using UnityEngine;

public class TransitionManager : MonoBehaviour {
	public enum eTransitionType
	{
		TT_FADEIN = 0,
		TT_FADEOUT,
		TT_WHITEOUT
	};
	
	
	public static TransitionManager instance;

    
	public GameObject	m_FadeObject;
	public SimpleSprite	m_FadeSprite;
	public Camera		m_GUICamera;

    /// <summary>
    /// Raised on each accepted start; a fade out requested while one is already running does not
    /// raise it.
    /// </summary>
    public static event TransitionManagerEventHandler TransitionStarted;
	public static event TransitionManagerEventHandler OnFadeInCompletedEvent;
	public static event TransitionManagerEventHandler OnFadeOutCompletedEvent;

	enum eTransitionState
	{
		TS_IDLE = 0,
		TS_FADEIN,
		TS_FADEOUT,
		TS_WHITEOUT,
	};

	eTransitionState		m_State;

	public delegate void	TransitionManagerEventHandler();

	float			m_TransitionLength;
	float			m_CurrentTransitionTime;
	Color			m_CurColour;

	/// <summary>
	/// When set, caps the overlay alpha at 0.6 during fades so the scene stays partly visible.
	/// </summary>
	public bool		m_bHalfFade;
	
	void Awake()
	{
		instance = this;

		m_State = eTransitionState.TS_IDLE;
		m_CurColour = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		m_FadeObject.SetActive(true);
		m_FadeSprite.SetColor( m_CurColour );
	}


	public void StartTransition( eTransitionType TransitionType, float TransitionLength )
	{
        bool Fired = false;

        if (TransitionType == eTransitionType.TT_FADEIN)
		{
			// fade in
			m_TransitionLength = TransitionLength;
			m_CurrentTransitionTime = 0.0f;
			m_CurColour.r = m_CurColour.g = m_CurColour.b = 0.0f;
			m_CurColour.a = 1.0f;
			m_FadeSprite.SetColor( m_CurColour );
			m_FadeObject.SetActive(true);

			m_State = eTransitionState.TS_FADEIN;

            Fired = true;
        }
		else if (TransitionType == eTransitionType.TT_FADEOUT)
		{
			if( m_State != eTransitionState.TS_FADEOUT)
			{
				if( m_State == eTransitionState.TS_FADEIN )
				{
					// Reversing a fade in keeps the overlay continuous. A fade in that is 25% done
					// shows alpha 0.75; with a new length of 2, the clock starts at 0.75 × 2 =
					// 1.5, which Update turns back into alpha 0.75.
					float cur_per = m_CurrentTransitionTime / m_TransitionLength;
					m_TransitionLength = TransitionLength;
					m_CurrentTransitionTime = (1.0f - cur_per) * TransitionLength;
				}
				else
				{
					m_TransitionLength = TransitionLength;
					m_CurrentTransitionTime = 0.0f;					
				}
				
				// The sprite colour is not set here; Update applies the new alpha on the next
				// frame.
				m_CurColour.r = m_CurColour.g = m_CurColour.b = 0.0f;
				m_CurColour.a = 0.0f;
				m_FadeObject.SetActive(true);
				m_State = eTransitionState.TS_FADEOUT;

                Fired = true;
            }
		}
		else if (TransitionType == eTransitionType.TT_WHITEOUT)
		{
			// white out
			m_TransitionLength = TransitionLength;
			m_CurrentTransitionTime = 0.0f;
			m_CurColour.r = m_CurColour.g = m_CurColour.b = 1.0f;
			m_CurColour.a = 0.0f;
			m_FadeObject.SetActive(true);
			m_State = eTransitionState.TS_WHITEOUT;

            Fired = true;
        }
        else
        {
            // Any other value drops to idle without raising TransitionStarted.
            m_TransitionLength = TransitionLength;
            m_CurrentTransitionTime = 0.0f;
            m_State = eTransitionState.TS_IDLE;
            return;
        }

        if (Fired && TransitionStarted != null)
            TransitionStarted();
	}

    public bool IsInTransition()
    {
        if (m_State == eTransitionState.TS_IDLE)
            return false;

        return true;
    }

    public bool IsNormalFade()
    {
        if (m_State == eTransitionState.TS_FADEIN || m_State == eTransitionState.TS_FADEOUT)
            return true;

        return false;
    }

    public float GetAlpha()
    {
        // Returns 1 when the overlay is clear and 0 when it is fully opaque.
        return 1.0f - m_FadeSprite.Color.a;
    }

	// Update is called once per frame
	void Update () {
		if( m_State == eTransitionState.TS_IDLE )
			return;

		float Percentage = 0.0f;

		switch( m_State )
		{
			case eTransitionState.TS_FADEIN:
				// The colour comes from the time before this frame's delta is added, so each frame
				// draws the previous step.
				Percentage = m_CurrentTransitionTime / m_TransitionLength;
				if( Percentage < 0.0f)
					Percentage = 0.0f;
				if( Percentage > 1.0f)
					Percentage = 1.0f;

				m_CurColour.r = m_CurColour.g = m_CurColour.b = 0.0f;
				m_CurColour.a = 1.0f - Percentage;
				if( m_bHalfFade && m_CurColour.a > 0.6f)
					m_CurColour.a = 0.6f;
				m_FadeSprite.SetColor( m_CurColour );
				break;

			case eTransitionState.TS_WHITEOUT:
				// Whiteout spends half its length ramping white up to opaque and half fading back
				// to clear. With a length of 1, time 0.25 gives alpha 0.5 rising, and time 0.75
				// gives alpha 0.5 falling.
				if( m_CurrentTransitionTime < (m_TransitionLength/2.0f) )
				{
					Percentage = m_CurrentTransitionTime / (m_TransitionLength/2.0f);
					if( Percentage < 0.0f)
						Percentage = 0.0f;
					if( Percentage > 1.0f )
						Percentage = 1.0f;

					m_CurColour.r = m_CurColour.g = m_CurColour.b = 1.0f;
					m_CurColour.a = Percentage;
					m_FadeSprite.SetColor( m_CurColour );
				}
				else
				{
					Percentage = (m_CurrentTransitionTime - (m_TransitionLength/2.0f)) / (m_TransitionLength/2.0f);
					if( Percentage < 0.0f)
						Percentage = 0.0f;
					if( Percentage > 1.0f )
						Percentage = 1.0f;

					m_CurColour.r = m_CurColour.g = m_CurColour.b = 1.0f;
					m_CurColour.a = 1.0f - Percentage;
					m_FadeSprite.SetColor( m_CurColour );
				}
				break;

			case eTransitionState.TS_FADEOUT:
				Percentage = m_CurrentTransitionTime / m_TransitionLength;
				if( Percentage < 0.0f)
					Percentage = 0.0f;
				if( Percentage > 1.0f)
					Percentage = 1.0f;

				m_CurColour.r = m_CurColour.g = m_CurColour.b = 0.0f;
				m_CurColour.a = Percentage;
				if( m_bHalfFade && m_CurColour.a > 0.6f)
					m_CurColour.a = 0.6f;

				m_FadeSprite.SetColor( m_CurColour );
				break;
		}

		// Capping the step at 1/30 s keeps one long frame from skipping most of a fade.
		float delta = Time.deltaTime;
		// If delta time is huge (e.g. being in a coroutine at app startup), just treat it as a frame at 30 fps
		if( delta > (1.0f/30.0f) )
			delta = (1.0f/30.0f);

		m_CurrentTransitionTime += delta;

		if( m_CurrentTransitionTime > m_TransitionLength )
		{
			m_CurrentTransitionTime = m_TransitionLength;
			
			if( m_State == eTransitionState.TS_FADEIN )
			{
				// A fade in ends by hiding the overlay, while a fade out below leaves it active
				// and opaque black, so the screen stays covered until the next fade in.
				m_FadeObject.SetActive( false );
				m_State = eTransitionState.TS_IDLE;

				if ( OnFadeInCompletedEvent != null )
					OnFadeInCompletedEvent();
			}
			else if( m_State == eTransitionState.TS_FADEOUT )
			{
				m_CurColour.r = m_CurColour.g = m_CurColour.b = 0.0f;
				m_CurColour.a = 1.0f;
				m_FadeSprite.SetColor( m_CurColour );
				m_State = eTransitionState.TS_IDLE;

				if ( OnFadeOutCompletedEvent != null )
					OnFadeOutCompletedEvent();
			}
			else if( m_State == eTransitionState.TS_WHITEOUT )
			{
				// Whiteout ends with the overlay hidden and raises no event.
				m_FadeObject.SetActive(false);
				m_State = eTransitionState.TS_IDLE;
			}
		}
	}
	
}
