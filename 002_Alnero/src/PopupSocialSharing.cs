/*
 * Runs a popup that lets the player share either a new look or a level-up (graduation) on Facebook
 * or Twitter. OnEnable picks the share type and texts from the current location. The button
 * handlers log in first when needed; the login callbacks, or Update for Facebook, then call
 * ShareWithFacebook or ShareWithTwitter, which subscribe to the post result events. Three wait
 * flags block the buttons and the close tap while a login or post is pending, and two countdowns
 * in Update restore the instruction text and release the Twitter post wait. A successful post adds
 * a player message and saves player data.
 */
using UnityEngine;
using System;

public class PopupSocialSharing : MonoBehaviour
{
	/// <summary>
	/// Selects which message, picture and post text the share paths use, and which player message
	/// is recorded on success.
	/// </summary>
	public enum eShareType
	{
		NewLook,
		LevelUp
	}
	
	public GameObject loadingIcon = null;
	public UILabel txtMessage = null;
	public UILabel txtInstruction = null;

	/// <summary>
	/// Set in OnEnable from the current location and read by both share paths and both success
	/// handlers, so it must be set before any share starts.
	/// </summary>
	private eShareType shareType = eShareType.NewLook;

	/// <summary>
	/// While any of these three flags is true, the tap-outside, Facebook and Twitter handlers
	/// return at once, so only one login or post runs at a time.
	/// </summary>
	private bool isWaitingForFacebookLogin = false;
	private bool isWaitingForTwitterLogin = false;
	private bool isWaitingForSendMsgResult = false;
	/// <summary>
	/// Seconds left before a pending Twitter post stops blocking input; Update counts it down and
	/// clears the post wait flag when it reaches zero.
	/// </summary>
	private float timerSendMsg = 0f;
	/// <summary>
	/// Seconds left before Update swaps a failure or success message back to the normal instruction
	/// text; each result handler sets it to 5.
	/// </summary>
	private float timerErrorMsg = 0f;

	/// <summary>
	/// Set in Awake to the most recently awoken instance.
	/// </summary>
	public static PopupSocialSharing instance = null;
	
	
	/// <summary>
	/// Resets all wait flags and timers each time the popup opens, so state from an earlier showing
	/// cannot block the buttons; event subscriptions are dropped in OnDisable instead.
	/// </summary>
	void OnEnable()
	{
		loadingIcon.SetActive(false);
		shareType = eShareType.NewLook;	// default
		isWaitingForFacebookLogin = false;
		isWaitingForTwitterLogin = false;
		isWaitingForSendMsgResult = false;
		timerSendMsg = timerErrorMsg = 0f;
		
		// The level-up location gives the graduation message and the LevelUp type; every other
		// location falls back to the new look.
		if (Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.LEVEL_UP)	// level up
		{
			txtMessage.text = TextManager.GetText("POPUP_SOCIAL_GRADUATION01") + " " + PlayerManager.Name + " " + TextManager.GetText("POPUP_SOCIAL_GRADUATION02");
			txtInstruction.text = TextManager.GetText("POPUP_SOCIAL_SHARE_GRADUATION");
			shareType = eShareType.LevelUp;
		}
		else	// new look
		{
			txtMessage.text = TextManager.GetText("POPUP_SOCIAL_NEW_STYLE") + " " + PlayerManager.Name;
			txtInstruction.text = TextManager.GetText("POPUP_SOCIAL_SHARE_LOOK");
			shareType = eShareType.NewLook;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Removes every handler this class may have added, so callbacks arriving after the popup
	/// closes do not touch its labels; removing a handler that is not subscribed does nothing for
	/// C# events.
	/// </summary>
	void OnDisable()
	{
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= OnDialogFailedEvent;
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;		
	}
	
	void Update()
	{
		// Facebook login success is found by polling the session here each frame rather than
		// through an event; once valid, the failure handler is dropped and the share dialog opens.
		if (isWaitingForFacebookLogin)
		{
			if (FacebookCombo.isSessionValid())
			{
				FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
				
				loadingIcon.SetActive(false);
				isWaitingForFacebookLogin = false;
				ShareWithFacebook();
			}
		}
		
		// Restores the instruction text once the message timer runs out, choosing it by location
		// as OnEnable does.
		if (timerErrorMsg > 0f)
		{
			timerErrorMsg -= Time.deltaTime;
			if (timerErrorMsg <= 0f)
			{
				if (Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.LEVEL_UP)	// level up
				{
					txtInstruction.text = TextManager.GetText("POPUP_SOCIAL_SHARE_GRADUATION");
				}
				else	// new look
				{
					txtInstruction.text = TextManager.GetText("POPUP_SOCIAL_SHARE_LOOK");
				}
			}
		}
		
		// On timeout this only clears the wait flag; the loading icon and the Twitter result
		// handlers are left as they are, so a late result is still handled.
		if (timerSendMsg > 0f)
		{
			timerSendMsg -= Time.deltaTime;
			if (timerSendMsg <= 0f)
			{
				isWaitingForSendMsgResult = false;
			}
		}
	}


	#region EVENT LISTENERS
	
	/// <summary>
	/// Ignored while a login or post is pending, so the panel cannot be closed mid-request.
	/// </summary>
	public void OnTapOutsidePanelEvent()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin || isWaitingForSendMsgResult)
			return;		
		
		loadingIcon.SetActive(false);
		
		PopupMyClub.instance.OnHideSocialSharingPanel();		
	}
	
	/// <summary>
	/// Without a valid session, starts a login asking only for the email read permission and leaves
	/// Update to notice the session; with one, shares straight away.
	/// </summary>
	public void OnFacebookEvent()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin || isWaitingForSendMsgResult)
			return;
		
		bool bFbValid = FacebookCombo.isSessionValid();
		if (false == bFbValid)
		{
			isWaitingForFacebookLogin = true;
			
			string[] fbPermissions = {"email"};
			FacebookCombo.loginWithReadPermissions(fbPermissions);
			loadingIcon.SetActive(true);
			
			// Only login failure arrives as an event here; success is picked up by Update.
			FacebookManager.loginFailedEvent += OnFacebookLoginFailedEvent;
		}
		else
		{
			ShareWithFacebook();
		}
	}

	/// <summary>
	/// Without a login, shows the login dialog and lets OnTwitterLoginSucceeded post; otherwise
	/// posts now and blocks input for up to 15 seconds while waiting for the result.
	/// </summary>
	public void OnTwitterEvent()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin || isWaitingForSendMsgResult)
			return;
		
		bool bTwitterValid = TwitterCombo.isLoggedIn();
		if (false == bTwitterValid)
		{
			isWaitingForTwitterLogin = true;
			TwitterCombo.showLoginDialog();

			loadingIcon.SetActive(true);
			
			TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
			TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
		}
		else
		{
			ShareWithTwitter();
			isWaitingForSendMsgResult = true;
			timerSendMsg = 15f;
			
			loadingIcon.SetActive(true);
		}
	}

	/// <summary>
	/// Unsubscribes itself so a repeated failure event is not handled twice, clears the login wait
	/// and shows the failure text for 5 seconds.
	/// </summary>
	void OnFacebookLoginFailedEvent(Prime31.P31Error error)
	{
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
		
		loadingIcon.SetActive(false);
		isWaitingForFacebookLogin = false;
		
		txtInstruction.text = TextManager.GetText("POPUP_SOCIAL_FB_FAIL");
		timerErrorMsg = 5f;
		
		Utils.DebugLog("OnFacebookLoginFailedEvent: " + error.message);
	}
	
	/// <summary>
	/// Removes both login handlers, then posts the same way as the logged-in branch of
	/// OnTwitterEvent, including the 15 second wait.
	/// </summary>
	void OnTwitterLoginSucceeded(string msg)
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		
		isWaitingForTwitterLogin = false;
		
		loadingIcon.SetActive(false);
		
		ShareWithTwitter();
		isWaitingForSendMsgResult = true;
		timerSendMsg = 15f;
		
		loadingIcon.SetActive(true);
		
		Utils.DebugLog("OnTwitterLoginSucceeded: " + msg);
	}
	
	/// <summary>
	/// Drops both login handlers and shows the Twitter failure text for 5 seconds; no post is
	/// attempted.
	/// </summary>
	void OnTwitterLoginFailed(string error)
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		
		loadingIcon.SetActive(false);
		isWaitingForTwitterLogin = false;
		
		txtInstruction.text = TextManager.GetText("POPUP_SOCIAL_TWITTER_FAIL");
		timerErrorMsg = 5f;
		
		Utils.DebugLog("OnTwitterLoginFailed: " + error);
	}

	/// <summary>
	/// Facebook share succeeded: removes both dialog handlers, ends any post wait, shows the
	/// success text for 5 seconds, then records a player message for the share type and saves
	/// player data.
	/// </summary>
	void OnDialogCompletedWithUrlEvent(string url)
	{
		FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= OnDialogFailedEvent;	

		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		
		loadingIcon.SetActive(false);
		
		txtInstruction.text = TextManager.GetText("POPUP_SEND_MSG_SUCCESS");
		timerErrorMsg = 5f;
		
		Utils.DebugLog("OnDialogCompletedWithUrlEvent - ");
		// wallpost successful
		switch (shareType)
		{
		case eShareType.NewLook:
			Utils.DebugLog("FACEBOOKPOST_NEWLOOK");
			{
				eMessageType messageType = eMessageType.FACEBOOKPOST_NEWLOOK;
				PlayerManager.AddPlayerMessage("00000000", "Null", messageType, -1, -1, "FACEBOOKSUCCESS_MESSAGE_NEWLOOK");
				PlayerManager.SavePlayerData();				
			}
			break;
		case eShareType.LevelUp:
			Utils.DebugLog("FACEBOOKPOST_LEVELUP");
			{
				eMessageType messageType = eMessageType.FACEBOOKPOST_LEVELUP;
				PlayerManager.AddPlayerMessage("00000000", "Null", messageType, -1, -1, "FACEBOOKSUCCESS_MESSAGE_LEVELUP");
				PlayerManager.SavePlayerData();				
			}		
			break;
		}
	}
	
	/// <summary>
	/// Facebook share failed: the same cleanup as on success, but it shows the failure text and
	/// records nothing.
	/// </summary>
	void OnDialogFailedEvent(Prime31.P31Error error)
	{
		FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= OnDialogFailedEvent;
		
		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		
		loadingIcon.SetActive(false);
		
		txtInstruction.text = TextManager.GetText("POPUP_SEND_MSG_FAIL");
		timerErrorMsg = 5f;
		
		Utils.DebugLog("OnDialogFailedEvent: " + error.message);
	}
	
	/// <summary>
	/// Twitter post succeeded: mirrors the Facebook success handler, using the Twitter message
	/// types.
	/// </summary>
	void OnTwitterRequestDidFinishEvent( object obj )
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;
		
		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		
		loadingIcon.SetActive(false);
		
		txtInstruction.text = TextManager.GetText("POPUP_SEND_MSG_SUCCESS");
		timerErrorMsg = 5f;
		
		switch (shareType)
		{
		case eShareType.NewLook:
			{
				eMessageType messageType = eMessageType.TWITTERPOST_NEWLOOK;
				PlayerManager.AddPlayerMessage("00000000", "Null", messageType, -1, -1, "TWITTERSUCCESS_MESSAGE_NEWLOOK");
				PlayerManager.SavePlayerData();				
			}
			break;
		case eShareType.LevelUp:
			{
				eMessageType messageType = eMessageType.TWITTERPOST_LEVELUP;
				PlayerManager.AddPlayerMessage("00000000", "Null", messageType, -1, -1, "TWITTERSUCCESS_MESSAGE_LEVELUP");
				PlayerManager.SavePlayerData();				
			}
			break;
		}
		
		Utils.DebugLog("OnTwitterRequestDidFinishEvent");
	}
	
	/// <summary>
	/// Twitter post failed: removes both result handlers, ends the post wait and shows the failure
	/// text for 5 seconds.
	/// </summary>
	void OnTwitterRequestDidFailEvent( string error )
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;
		
		isWaitingForSendMsgResult = false;
		timerSendMsg = 0f;
		
		loadingIcon.SetActive(false);
		
		txtInstruction.text = TextManager.GetText("POPUP_SEND_MSG_FAIL");
		timerErrorMsg = 5f;
		
		Utils.DebugLog("OnTwitterRequestDidFailEvent: " + error);
	}
	
	#endregion
	
	
	#region SERVICES
	
	/// <summary>
	/// Subscribes the dialog result handlers before opening the dialog so the result cannot be
	/// missed, then logs an analytics event and fills the share parameters for the current type.
	/// </summary>
	private void ShareWithFacebook()
	{
		FacebookManager.dialogCompletedWithUrlEvent += OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent += OnDialogFailedEvent;	
		
		switch (shareType)
		{
		case eShareType.NewLook:
			{
				GoogleAnalytics.LogEvent("Social", "Facebook", "Style", 0);
				
				string description = TextManager.GetText("POPUP_SOCIAL_NEW_STYLE") + " " + PlayerManager.Name;
				System.Collections.Generic.Dictionary<string, object> fbParameters =
					new System.Collections.Generic.Dictionary<string, object>();
				fbParameters.Add("link", "http://share.example/app?x=e");
				fbParameters.Add("name", TextManager.GetText("POPUP_SOCIAL_FB_LINK_NAME"));
				fbParameters.Add("picture", "http://images.example/social/avatar-generic.jpg?BustIt");
				fbParameters.Add("caption", TextManager.GetText("POPUP_SOCIAL_FB_CAPTION_PROFILE"));
				fbParameters.Add("description", description);
				FacebookCombo.showFacebookShareDialog(fbParameters);
			}			
			break;
		case eShareType.LevelUp:
			{
				GoogleAnalytics.LogEvent("Social", "Facebook", "LevelUp", 0);
				
				// The level-up description joins only the first graduation text and the name,
				// while the popup message also appends a second text.
				string description = TextManager.GetText("POPUP_SOCIAL_GRADUATION01") + " " + PlayerManager.Name;
				System.Collections.Generic.Dictionary<string, object> fbParameters =
					new System.Collections.Generic.Dictionary<string, object>();
				fbParameters.Add("link", "http://share.example/app?x=e");
				fbParameters.Add("name", TextManager.GetText("POPUP_SOCIAL_FB_LINK_NAME"));
				fbParameters.Add("picture", "http://images.example/social/level-up-generic.jpg?BustIt");
				fbParameters.Add("caption", TextManager.GetText("POPUP_SOCIAL_FB_CAPTION_GRAD"));
				fbParameters.Add("description", description);
				FacebookCombo.showFacebookShareDialog(fbParameters);
			}
			break;
		}		
	}
	
	/// <summary>
	/// Subscribes the request result handlers first, then copies the image for the share type to
	/// local storage and posts the status text with that file path.
	/// </summary>
	private void ShareWithTwitter()
	{
		TwitterManager.requestDidFinishEvent += OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent += OnTwitterRequestDidFailEvent;		
		
		switch (shareType)
		{
		case eShareType.NewLook:			
			{
				GoogleAnalytics.LogEvent("Social", "Twitter", "Style", 0);
				
				string SourcePath = CopyResourcesFileToLocal(@"Twitter/Textures/AvatarRaw", @"twitterAvatar.png");
				string msg = TextManager.GetText("POPUP_SOCIAL_NEW_STYLE") + " " + PlayerManager.Name + " http://share.example/app?x=d";
				
				TwitterCombo.postStatusUpdate(msg, SourcePath);
			}			
			break;
		case eShareType.LevelUp:
			{
				GoogleAnalytics.LogEvent("Social", "Twitter", "LevelUp", 0);
				
				string SourcePath = CopyResourcesFileToLocal(@"Twitter/Textures/CeremonyRaw", @"twitterCeremony.png");
				string msg = TextManager.GetText("POPUP_SOCIAL_GRADUATION01") + " " + PlayerManager.Name + " http://share.example/app?x=d";
				
				TwitterCombo.postStatusUpdate(msg, SourcePath);
			}
            break;
		}		
	}
	
	/// <summary>
	/// Writes a bundled TextAsset's bytes to a file under persistentDataPath and returns that
	/// file's path, which the Twitter post takes as its image.
	/// </summary>
	private string CopyResourcesFileToLocal(String ResourceName, String OutputName)
	{
		string OutputPath = System.IO.Path.Combine(Application.persistentDataPath, OutputName);
		
		// An existing file is reused as it is and never rewritten, so the copy happens once per
		// output name.
		if (false == System.IO.File.Exists(OutputPath))
		{
			// If the resource does not load as a TextAsset, nothing is written, yet the path is
			// still returned.
			TextAsset asset = Resources.Load(ResourceName, typeof(TextAsset)) as TextAsset;
			if (null != asset)
			{
				System.IO.Stream iStream = new System.IO.MemoryStream(asset.bytes);
				System.IO.BinaryReader iReader = new System.IO.BinaryReader(iStream);
				
				// Reads the full stream length, which equals asset.bytes.Length, so the whole
				// asset is copied.
				byte[] bytes = iReader.ReadBytes((int)iStream.Length);
				System.IO.File.WriteAllBytes(OutputPath, bytes);
				
				iReader.Close();
				iStream.Close();
			}
		}
		
		return OutputPath;
	}
	
	#endregion
}
