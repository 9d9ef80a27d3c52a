/*
 * Shows the simulator score screen: it reads the score from UI_SimulatorGUIController, fills the
 * score and rank labels, and lets the player share the result to Facebook, Twitter or VK, or move
 * on to the spell panel. Sharing runs as a small state machine held in three waiting flags and a
 * countdown. A button press either starts a login and waits, or posts at once. The Prime31 event
 * handlers then clear the flags, hide the loading icon and show a result popup, and each handler
 * unsubscribes its own paired events so a later share subscribes afresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Prime31;

public class UI_SimulatorHighScore : MonoBehaviour
{
	public UILabel m_lblScore;
	public UILabel m_lblRank;
	public GameObject m_btnFacebook;
	public GameObject m_btnVK;
	public GameObject loadingIcon;
	
	/// <summary>
	/// While any of the three waiting flags is set, FacebookPressed, TwitterPressed and NextPressed
	/// return at once; VKPressed does not check them.
	/// </summary>
	private bool isWaitingForFacebookLogin = false;
	private bool isWaitingForTwitterLogin = false;
	private bool isWaitingForSendMsgResult = false;
	/// <summary>
	/// Seconds left before the wait for a Twitter post result gives up; 0 means no countdown is
	/// running, and Update only counts down while it is above 0.
	/// </summary>
	private float timerSendMsg = 0f;
	private int m_currentScore;
	/// <summary>
	/// Score sentence built on enable and reused by VKPressed as the share title.
	/// </summary>
	private string m_postString = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
		// Same work as OnEnable, which Unity runs before Start on the first enable, so on first
		// show the labels are filled twice; only OnEnable also resets the share state.
		string description = TextManager.GetText("POPUP_SIM_JUST_SCORED");
		
		string rt = TextManager.GetText("POPUP_SIM_RANK");
		// Example: FairyLevel 18 puts the Believix name in place of (RANK), while 19 or higher
		// puts the Bloomix name.
		if(PlayerManager.FairyLevel < 19)
		{
			rt = rt.Replace("(RANK)",TextManager.GetText("POPUP_PROFILE_BELIEVIX"));
		}
		else
		{
			rt = rt.Replace("(RANK)",TextManager.GetText("POPUP_PROFILE_BLOOMIX"));
		}
		m_lblRank.text = rt;
		
		if(UI_SimulatorGUIController.instance != null)
		{
			m_currentScore = UI_SimulatorGUIController.instance.CurrentScore;
		}
		else
		{
			// Without a controller the screen shows and shares a score of 0.
			m_currentScore = 0;
		}
		
		m_lblScore.text = m_currentScore.ToString();
		
		// Joined with single spaces: just-scored text, score, rank text.
		m_postString = description +" "+m_currentScore+" "+rt;
	}
	
	void OnEnable()
	{
		// Reset on every enable so a wait left over from an earlier showing cannot keep the
		// buttons blocked or the icon visible.
		loadingIcon.SetActive(false);
		
		isWaitingForFacebookLogin = false;
		isWaitingForTwitterLogin = false;
		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		
		string description = TextManager.GetText("POPUP_SIM_JUST_SCORED");
		string rt = TextManager.GetText("POPUP_SIM_RANK");
		if(PlayerManager.FairyLevel < 19)
		{
			rt = rt.Replace("(RANK)",TextManager.GetText("POPUP_PROFILE_BELIEVIX"));
		}
		else
		{
			rt = rt.Replace("(RANK)",TextManager.GetText("POPUP_PROFILE_BLOOMIX"));
		}
		m_lblRank.text = rt;
		
		if(UI_SimulatorGUIController.instance != null)
		{
			m_currentScore = UI_SimulatorGUIController.instance.CurrentScore;
		}
		else
		{
			m_currentScore = 0;
		}
		
		m_lblScore.text = m_currentScore.ToString();
		
		m_postString = description +" "+m_currentScore+" "+rt;
	}
	
	//------------------------------------------------------------------------
	// Public Interface
	//------------------------------------------------------------------------
	
	public void FacebookPressed()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin ||
			isWaitingForSendMsgResult)
		{
			return;
		}
		
		Utils.DebugLog("OnShareOnFacebook");
		
		// With a valid session the share dialog opens at once; otherwise login starts and Update
		// polls for the session to become valid, since only the failure is received here as an
		// event.
		var isValid = FacebookCombo.isSessionValid();
		if( !isValid )
		{
			isWaitingForFacebookLogin = true;
		
			// then login with the desired read permissions
			string[] readPermissions = new string[] { "email" };
			FacebookCombo.loginWithReadPermissions( readPermissions );
			loadingIcon.SetActive(true);
			// Removed again either in Update when the session becomes valid or in
			// OnFacebookLoginFailedEvent.
			FacebookManager.loginFailedEvent += OnFacebookLoginFailedEvent;
		}
		else
		{
			ShareWithFacebook();
		}
		
	}

	public void TwitterPressed()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin ||
			isWaitingForSendMsgResult)
		{
			return;
		}
		
		Utils.DebugLog("OnShareOnTwitter");
		
		var isLoggedIn = TwitterCombo.isLoggedIn();
		if( !isLoggedIn )
		{
			// isWaitingForTwitterLogin blocks the other buttons while this dialog is open; the
			// login events clear themselves on either outcome.
			isWaitingForTwitterLogin = true;
			TwitterCombo.showLoginDialog();
			loadingIcon.SetActive(true);
			TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
			TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
		}
		else
		{
			ShareWithTwitter();
			
			// Posting is asynchronous; the flag blocks the buttons until a Twitter request event
			// arrives or the countdown in Update runs out.
			isWaitingForSendMsgResult = true;
			timerSendMsg = 15f; // timeout after 15secs
			loadingIcon.SetActive(true);
		}
	}
	
	public void VKPressed()
	{
		// VK has no plugin: like the game's other VK links it opens in the web view, here VK's share
		// page with the link and the score text built in OnEnable.
		EtceteraAndroid.showWebView("http://vk.com/share.php?url=" + WWW.EscapeURL("http://share.example/game?x=e") + "&title=" + WWW.EscapeURL(m_postString));
	}
	
	public void NextPressed()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin ||
			isWaitingForSendMsgResult)
		{
			return;
		}
		
		Utils.DebugLog("NextPressed");
		
		if(UI_SimulatorGUIController.instance != null)
		{
			// Reopens the spell panel and closes this share panel; with no controller the press
			// only logs.
			UI_SimulatorGUIController.instance.ShowSpellPanel(true);
			UI_SimulatorGUIController.instance.HideSharePanel();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Check if WaitingForFacebookLogin and we now have a facebook session
		if( isWaitingForFacebookLogin && FacebookCombo.isSessionValid() )
		{
			// Login succeeded: the failure handler is dropped before sharing so a later failure
			// event no longer reaches this screen.
			FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
			loadingIcon.SetActive(false);
			
			isWaitingForFacebookLogin = false;
			ShareWithFacebook();
		}
		//------------------------------------------------------------------------
		// Timeout waiting for Profile Picture Share Result
		//------------------------------------------------------------------------
		if (timerSendMsg > 0f)
		{
			timerSendMsg -= Time.deltaTime;
			
			// On timeout only the flag is cleared, which unblocks the buttons; the loading icon
			// and the Twitter request handlers are left as they are.
			if (timerSendMsg <= 0f)
			{
				isWaitingForSendMsgResult = false;
			}
		}
	}

	//------------------------------------------------------------------------
	// Facebook Share
	//------------------------------------------------------------------------
	private void ShareWithFacebook()
	{
		// Subscribed for each share; OnDialogCompletedWithUrlEvent and OnDialogFailedEvent each
		// remove both. No waiting flag is set on this path, so the buttons stay usable while the
		// dialog is open.
		FacebookManager.dialogCompletedWithUrlEvent += OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent += OnDialogFailedEvent;
		
		GoogleAnalytics.LogEvent("Social", "Facebook", string.Empty, 0);

		string descriptionText = TextManager.GetText("POPUP_SUBMIT_SCORE_MSG");
		// Example: with score 1200 and FairyLevel 20, (SCORE) becomes 1200 and (RANK) the Bloomix
		// name, using the same split at 19 as the rank label.
		descriptionText = descriptionText.Replace("(SCORE)",m_currentScore.ToString());
		if(PlayerManager.FairyLevel < 19)
		{
			descriptionText = descriptionText.Replace("(RANK)",TextManager.GetText("POPUP_PROFILE_BELIEVIX"));
		}
		else
		{
			descriptionText = descriptionText.Replace("(RANK)",TextManager.GetText("POPUP_PROFILE_BLOOMIX"));
		}
			
		var parameters = new Dictionary<string,object>()
		{
			{ "link", "http://share.example/game?x=e"},
			{ "name", TextManager.GetText("POPUP_SOCIAL_FB_LINK_NAME")},
			{ "picture", "http://images.example/social/avatar-generic.jpg?BustIt"},
			{ "caption", TextManager.GetText("POPUP_SOCIAL_FB_CAPTION_PROFILE")},
			{ "description", descriptionText }
		};
		
		FacebookCombo.showFacebookShareDialog( parameters );
	}
	
	//------------------------------------------------------------------------
	// Twitter Share
	//------------------------------------------------------------------------
	private void ShareWithTwitter()
	{
		// Subscribed for each post; both Twitter request handlers remove both.
		TwitterManager.requestDidFinishEvent += OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent += OnTwitterRequestDidFailEvent;
		
		GoogleAnalytics.LogEvent("Social", "Twitter", string.Empty, 0);
		
		// Copy the Twitter avatar resource file to local path (and must be PNG extension)
		string twitterAvatarResPath = CopyResourcesFileToLocal("Twitter/Textures/AvatarRaw", "twitterAvatar.png");
		
		// Same score and rank substitution as ShareWithFacebook.
		string descriptionText = TextManager.GetText("POPUP_SUBMIT_SCORE_MSG");
		descriptionText = descriptionText.Replace("(SCORE)",m_currentScore.ToString());
		if(PlayerManager.FairyLevel < 19)
		{
			descriptionText = descriptionText.Replace("(RANK)",TextManager.GetText("POPUP_PROFILE_BELIEVIX"));
		}
		else
		{
			descriptionText = descriptionText.Replace("(RANK)",TextManager.GetText("POPUP_PROFILE_BLOOMIX"));
		}
		
		// After the substituted text come a full stop, the player's name and the game link.
		descriptionText = descriptionText + ". "+PlayerManager.Name+" http://share.example/game?x=d";
			
		// Post status update on Twitter
		TwitterCombo.postStatusUpdate( descriptionText, twitterAvatarResPath );
	}
	
	//------------------------------------------------------------------------
	// Event Handlers
	//------------------------------------------------------------------------
	private void OnFacebookLoginFailedEvent( P31Error error )
	{
		// Clears the Facebook login wait and shows the failure popup; the share dialog is not
		// opened.
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
		loadingIcon.SetActive(false);
		
		isWaitingForFacebookLogin = false;
		OpenErrorPopup(TextManager.GetText("POPUP_SOCIAL_FB_FAIL"));
		
		Utils.DebugLog("OnFacebookLoginFailedEvent: "+error.message);
	}
	
	private void OnTwitterLoginSucceeded( string msg )
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		
		// Same post-and-wait sequence as the logged-in branch of TwitterPressed.
		isWaitingForTwitterLogin = false;
		ShareWithTwitter();
		
		isWaitingForSendMsgResult = true;
		timerSendMsg = 15f; // timeout after 15secs
		loadingIcon.SetActive(true);
		
		Utils.DebugLog("OnTwitterLoginSucceeded: "+msg);
	}
	
	private void OnTwitterLoginFailed( string error )
	{
		// Both login handlers are removed on either outcome, so the next login attempt starts with
		// neither subscribed.
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		
		loadingIcon.SetActive(false);
		
		isWaitingForTwitterLogin = false;
		OpenErrorPopup(TextManager.GetText("POPUP_SOCIAL_TWITTER_FAIL"));
		Utils.DebugLog("OnTwitterLoginFailed: "+error);
	}

	private void OnDialogCompletedWithUrlEvent( string url )
	{
		FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= OnDialogFailedEvent;
		
		// Clears the send wait and countdown, hides the icon, then reports success through the
		// same popup used for errors.
		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		loadingIcon.SetActive(false);
		
		OpenErrorPopup(TextManager.GetText("POPUP_SUMBIT_SCORE_SUCCESS"));
		
		Utils.DebugLog("OnDialogCompletedWithUrlEvent - ");
		
		Utils.DebugLog("FACEBOOKPOST_NEWLOOK");
		eMessageType type = eMessageType.FACEBOOKPOST_SIM_SCORE;
		// Records the share as a player message and saves the player data so the record persists.
		PlayerManager.AddPlayerMessage("00000000","Null",type,-1,-1,"FACEBOOKSUCCESS_MESSAGE_NEWLOOK",true);
		
		PlayerManager.SavePlayerData();
		
	}
	
	private void OnDialogFailedEvent( P31Error error )
	{
		FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= OnDialogFailedEvent;
		
		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		loadingIcon.SetActive(false);
		
		OpenErrorPopup(TextManager.GetText("POPUP_SUMBIT_SCORE_FAIL"));
		
		Utils.DebugLog("OnDialogFailedEvent: "+error.message);

	}
	
	private void OnTwitterRequestDidFinishEvent( object obj )
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;
		
		// Same as OnDialogCompletedWithUrlEvent, but for Twitter, with the Twitter message type.
		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		loadingIcon.SetActive(false);
		
		OpenErrorPopup(TextManager.GetText("POPUP_SUMBIT_SCORE_SUCCESS"));
		
		eMessageType type = eMessageType.TWITTERPOST_SIM_SCORE;
		PlayerManager.AddPlayerMessage("00000000","Null",type,-1,-1,"TWITTERSUCCESS_MESSAGE_NEWLOOK",true);

		PlayerManager.SavePlayerData();
		
		Utils.DebugLog("OnTwitterRequestDidFinishEvent");
	}

	private void OnTwitterRequestDidFailEvent( string error )
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;
		
		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		loadingIcon.SetActive(false);
		
		OpenErrorPopup(TextManager.GetText("POPUP_SUMBIT_SCORE_FAIL"));
		
		Utils.DebugLog("OnTwitterRequestDidFailEvent: "+error);
	}
	
	//------------------------------------------------------------------------
	// Copy a Resources file to the persistent data path
	//------------------------------------------------------------------------
	private string CopyResourcesFileToLocal( string ResourceName, string OutputName )
	{
		// Once written, the file is reused on later calls and never refreshed from Resources.
		string localPath = Path.Combine(Application.persistentDataPath, OutputName); // localPath
		
		// Only copy the Resources file if not exists at localPath
		if (!File.Exists(localPath))
		{
			// Load data from the Resources folder
			TextAsset resourceData = (TextAsset)Resources.Load(ResourceName,
				typeof(TextAsset));
			
			// Copy the data to localPath
			if (resourceData != null)
			{
				Stream stream = new MemoryStream(resourceData.bytes);
				BinaryReader reader = new BinaryReader(stream);
				
				var buffer = reader.ReadBytes((int) stream.Length);
				File.WriteAllBytes(localPath,buffer);
				
				reader.Close();
				stream.Close();
			}
		}
		
		// Returned whether or not anything was written; if the resource was missing and no file
		// existed, no file is behind this path.
		return localPath;
	}
	
	private void OpenErrorPopup(string errorText)
	{
		// Shows the text with an empty title; the success messages go through here too.
		Utils.showMessage(gameObject, string.Empty, errorText);
	}
}
