using UnityEngine;

public class GuiSkipIntro : MonoBehaviour 
{
	public bool 		m_disableOnStart		= false;
	
	private float		timer					= 0.0f;

	public UIEZButton	btnPlayIntro;
	public UIEZButton	btnSkipIntro;

	public static event System.Action PlayIntroEvent;
	public static event System.Action SkipIntroEvent;
	
	/// <summary>
	/// Hides the play button; the skip button shows for the intro, and hides with hideAll or once
	/// the stage reaches VISITED_DORM_4 (past the intro).
	/// </summary>
	public void OnHideGuiEvent( bool hideAll = false )
	{
		btnPlayIntro.Hide(true);

		if( true == hideAll )
		{
			btnSkipIntro.Hide(true);
		}
		else
		{
			btnSkipIntro.Hide( PlayerManager.CurrentGameStage >= eGameStageWelcome.VISITED_DORM_4 );
		}
	}
	
	public void OnShowGuiEvent()
	{
		// The play intro button appears only in the editor or the Windows player.
		if( Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer )
		{
			btnPlayIntro.Hide(false);
		}

		btnSkipIntro.Hide(true);
	}

	public void HidePlayBtn( bool hideBtn )
	{
		if( true == hideBtn )
		{
			btnPlayIntro.Hide(true);
		}
		else if( Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer )
		{
			btnPlayIntro.Hide(false);
		}
	}

	public void HideSkipBtn( bool hideBtn )
	{
		if( true == hideBtn )
		{
			btnSkipIntro.Hide(true);
		}
	}
	
	// Use this for initialization
	void Start()
	{
		btnPlayIntro.Hide(true);
		btnSkipIntro.Hide(true);

		// The buttons are hidden before the object is deactivated, so they stay hidden when it is
		// enabled again.
		if( true == m_disableOnStart )
		{
			this.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer )
		{
			// check for debug input
			if( timer > 0.0f )
			{
				timer -= Time.deltaTime;
			}
			
			// Shift plus R replays the intro, at most once per second because of the timer.
			if( timer <= 0.0f && Input.GetKey( KeyCode.LeftShift ) && Input.GetKeyUp( KeyCode.R ) )
			{
				OnPlayIntroEvent();
			}
		}
	}

	private void OnSkipIntroEvent()
	{
		if( null != SkipIntroEvent )
		{
			SkipIntroEvent();
		}
	}

	private void OnPlayIntroEvent()
	{
		if( null != PlayIntroEvent )
		{
			PlayIntroEvent();
		}
		
		// Sets a one-second cooldown before the shortcut works again.
		timer = 1.0f;
	}
}
