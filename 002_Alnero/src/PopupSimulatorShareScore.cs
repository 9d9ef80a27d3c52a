/*
 * Lets the player share the simulator score on Facebook or Twitter. OnEnable resets all wait state
 * and fills the score, rank and instruction texts, taking the score from PopupSimulator.instance.
 * A share button first logs in if needed and then posts; three wait flags block the buttons while
 * a login or a Twitter post is pending. Each share call subscribes to the service's result events,
 * every handler unsubscribes its own pair, and OnDisable removes all of them. Update polls for
 * Facebook login success, expires the 15-second Twitter send wait and restores the instruction
 * text after a 5-second message.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;
using System.IO;

public class PopupSimulatorShareScore : MonoBehaviour
{
	/// <summary>
    /// reference to this popup script. (singleton)
    /// </summary>
    public static PopupSimulatorShareScore instance = null;
    
    public GameObject loadingIcon = null;
    public SpriteText txtScore = null;    
    public SpriteText txtRank = null;    
    public SpriteText txtInstruction = null;	
	
	private int currentScore = 0;
	/// <summary>
	/// If any of the three flags is true, OnGoToSelectCostume, OnShareOnFacebook and
	/// OnShareOnTwitter return at once.
	/// </summary>
	private bool isWaitingForFacebookLogin = false;
	private bool isWaitingForTwitterLogin = false;
	private bool isWaitingForSendMsgResult = false;
	/// <summary>
	/// Seconds left before isWaitingForSendMsgResult clears on its own when no Twitter result
	/// arrives; it is set to 15 when a post starts.
	/// </summary>
	private float timerSendMsg = 0f;
	/// <summary>
	/// Seconds a success or failure message stays before Update puts back the default white
	/// instruction text.
	/// </summary>
	private float timerErrorMsg = 0f;
	
	public int Score
	{
		get { return currentScore;}
		// The format groups thousands: 1234567 shows as 1,234,567 under a culture that uses comma
		// grouping.
		set { currentScore = value; txtScore.Text = value.ToString("#,##0"); }
	}
    
    /// <summary>
	/// Raises the awake event. assigned the singleton.
	/// </summary>
	void Awake()
	{
		// assign the singleton
		instance = this;
	}
	
	void OnDisable()
	{
		// Removing a handler that was never added does nothing for C# events, so this runs safely
		// whatever state the popup was left in.
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= OnDialogFailedEvent;
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;
	}
	
	void OnEnable()
	{
		loadingIcon.SetActive(false);
		isWaitingForFacebookLogin = false;
		isWaitingForTwitterLogin = false;
		isWaitingForSendMsgResult = false;
		// Clearing both timers stops a message or send timeout left from a previous visit from
		// firing now.
		timerSendMsg = timerErrorMsg = 0f;
		
		if (PopupSimulator.instance != null)
		{
			// Falls back to 0 when no PopupSimulator exists.
			currentScore = PopupSimulator.instance.Score;
		}
		else
		{
			currentScore = 0;
		}
		txtScore.Text = currentScore.ToString("#,##0");
		string rank = TextManager.GetText("POPUP_SIM_RANK");
		// FairyLevel 18 picks the Believix rank text; 19 and above picks Bloomix.
		if (PlayerManager.FairyLevel < 19)
			rank = rank.Replace("(RANK)", TextManager.GetText("POPUP_PROFILE_BELIEVIX"));
		else			
			rank = rank.Replace("(RANK)", TextManager.GetText("POPUP_PROFILE_BLOOMIX"));
		txtRank.Text = rank;
		txtInstruction.Text = TextManager.GetText("POPUP_SIM_SHARE_ONLINE");
	}
	
	void Update()
	{
		if (isWaitingForFacebookLogin)
		{
			//check facebook session validity. Since there is no separate event for canceling the Facebook login, we need to check this value here.
			if (FacebookCombo.isSessionValid())
			{
				//First, remove the failedEvent
				FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
				
       			loadingIcon.SetActive(false);
       			// The flag is cleared before sharing, so ShareWithFacebook runs once per login
       			// rather than on every following frame.
       			isWaitingForFacebookLogin = false;
       			ShareWithFacebook();
			}
        }
		
		if (timerErrorMsg > 0)
		{
			// Counts down by frame time; at 60 fps a 5-second message lasts about 300 frames.
			timerErrorMsg -= Time.deltaTime;
			if (timerErrorMsg <= 0)
			{
				txtInstruction.SetColor(Color.white);
       			// Also replaces the success text written by the result handlers.
       			txtInstruction.Text = TextManager.GetText("POPUP_SIM_SHARE_ONLINE");
			}
		}
		
		if (timerSendMsg > 0)
		{
			// Expiry only clears the flag, which unblocks the buttons after 15 seconds.
			timerSendMsg -= Time.deltaTime;
			if (timerSendMsg <= 0.0f)
   				isWaitingForSendMsgResult = false;
		}
	}
	
	/// <summary>
	/// go back to selecting costume
	/// </summary>
	void OnGoToSelectCostume()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin || isWaitingForSendMsgResult)
       		return;
       	// Needs PopupSimulator.instance to be set; the costume panel is opened through its Show
       	// with a score of 0.
       	Utils.DebugLog("OnGoToSelectCostume");
		// show select costume panel
		PopupSimulator.instance.OnGoToSelectCostume();
	}
	
	void OnShareOnFacebook()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin || isWaitingForSendMsgResult)
       		return;		
		Utils.DebugLog("OnShareOnFacebook");
		bool found = FacebookCombo.isSessionValid();
		if (!found)
    	{    		
    		// Only a failure event is hooked here; success is picked up by Update polling the
    		// session.
    		isWaitingForFacebookLogin = true;
    		string[] permissions = {"email"};
    		FacebookCombo.loginWithReadPermissions(permissions);
    		loadingIcon.SetActive(true);
    		FacebookManager.loginFailedEvent += OnFacebookLoginFailedEvent;
    	}
    	else
    		ShareWithFacebook();		
	}
	
	void OnShareOnTwitter()
	{
		if (isWaitingForFacebookLogin || isWaitingForTwitterLogin || isWaitingForSendMsgResult)
       		return;		
       	Utils.DebugLog("OnShareOnTwitter");
       	bool found = TwitterCombo.isLoggedIn();
		if (!found)
    	{
    		// isWaitingForTwitterLogin is set here. During the Twitter login dialog the
    		// buttons are ignored and the loading icon shows the wait.
    		isWaitingForTwitterLogin = true;
    		TwitterCombo.showLoginDialog();
    		loadingIcon.SetActive(true);    		
    		TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
			TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
    	}
    	else
    	{
    		// Already logged in: post directly and block the buttons until a Twitter result
    		// arrives or 15 seconds pass.
    		ShareWithTwitter();    		
    		isWaitingForSendMsgResult = true;
			timerSendMsg = 15.0f;
       		loadingIcon.SetActive(true);
    	}
	}
	
	
    #region Facebook Events

        void OnFacebookLoginFailedEvent( P31Error error )
        {
	        // Unsubscribes first, so one login attempt runs this handler at most once.
	        FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
       		loadingIcon.SetActive(false);
       		isWaitingForFacebookLogin = false;
       		
       		txtInstruction.SetColor(Color.red);
       		txtInstruction.Text = TextManager.GetText("POPUP_SOCIAL_FB_FAIL");
       		// Red failure text stays for 5 seconds, then Update resets the colour and the text.
       		timerErrorMsg = 5.0f;
       		
        	Utils.DebugLog("OnFacebookLoginFailedEvent: " + error.message);
        }

    #endregion
    
    #region Twitter Events

    	void OnTwitterLoginSucceeded( string msg )
        {
	        // Both login handlers are removed together, matching the pair added in
	        // OnShareOnTwitter.
	        TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
	        TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
	        isWaitingForTwitterLogin = false;
	        loadingIcon.SetActive(false);
	        ShareWithTwitter();
	        isWaitingForSendMsgResult = true;
			timerSendMsg = 15.0f;
       		// The icon is hidden and then shown again around ShareWithTwitter, so it ends up
       		// visible while the post is pending.
       		loadingIcon.SetActive(true);
        	Utils.DebugLog("OnTwitterLoginSucceeded: " + msg);
        }

        void OnTwitterLoginFailed( string error )
        {
	        TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
	        TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
        	loadingIcon.SetActive(false);
       		isWaitingForTwitterLogin = false;
       		
       		txtInstruction.SetColor(Color.red);
       		txtInstruction.Text = TextManager.GetText("POPUP_SOCIAL_TWITTER_FAIL");
       		timerErrorMsg = 5.0f;
       		
        	Utils.DebugLog("OnTwitterLoginFailed: " + error);
        }
        
    #endregion

#region Message Events

        void OnDialogCompletedWithUrlEvent( string url )
        {
	        // Removes the pair added by ShareWithFacebook.
	        FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompletedWithUrlEvent;
	        FacebookManager.dialogFailedEvent -= OnDialogFailedEvent;
        	isWaitingForSendMsgResult = false;
    		timerSendMsg = 0f;
        	loadingIcon.SetActive(false);
       		
       		// Success text keeps the current colour and is replaced by the default after 5
       		// seconds.
       		txtInstruction.Text = TextManager.GetText("POPUP_SUMBIT_SCORE_SUCCESS");
       		timerErrorMsg = 5.0f;
       		
        	Utils.DebugLog("OnDialogCompletedWithUrlEvent - ");
			Utils.DebugLog("FACEBOOKPOST_NEWLOOK");
			// facebook post of the simulator score
			eMessageType messageTypeEnum = eMessageType.FACEBOOKPOST_SIM_SCORE;
			// Records a FACEBOOKPOST_SIM_SCORE player message and saves player data right away.
			PlayerManager.AddPlayerMessage("00000000", "Null", messageTypeEnum, -1, -1, "FACEBOOKSUCCESS_MESSAGE_NEWLOOK", true);
			PlayerManager.SavePlayerData();
        }

        void OnDialogFailedEvent( P31Error error )
        {
	        FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompletedWithUrlEvent;
	        FacebookManager.dialogFailedEvent -= OnDialogFailedEvent;
	        isWaitingForSendMsgResult = false;
    		timerSendMsg = 0f;
        	loadingIcon.SetActive(false);
       		
       		txtInstruction.SetColor(Color.red);
       		txtInstruction.Text = TextManager.GetText("POPUP_SUMBIT_SCORE_FAIL");
       		timerErrorMsg = 5.0f;
       		
        	Utils.DebugLog("OnDialogFailedEvent: " + error.message);
        }

        // twitter
        void OnTwitterRequestDidFinishEvent( object obj )
        {
	        TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
	        TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;
    		isWaitingForSendMsgResult = false;
    		timerSendMsg = 0f;
        	loadingIcon.SetActive(false);
        	
        	txtInstruction.Text = TextManager.GetText("POPUP_SUMBIT_SCORE_SUCCESS");
       		timerErrorMsg = 5.0f;
       		
        	// twitter post of the simulator score
			eMessageType messageTypeEnum = eMessageType.TWITTERPOST_SIM_SCORE;
        	// Records a TWITTERPOST_SIM_SCORE player message and saves player data right away.
        	PlayerManager.AddPlayerMessage("00000000", "Null", messageTypeEnum, -1, -1, "TWITTERSUCCESS_MESSAGE_NEWLOOK", true);
			PlayerManager.SavePlayerData();
        	
			Utils.DebugLog("OnTwitterRequestDidFinishEvent");
        }

        void OnTwitterRequestDidFailEvent( string error )
        {
	        TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
	        TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;
        	isWaitingForSendMsgResult = false;
    		timerSendMsg = 0f;
        	loadingIcon.SetActive(false);
        	
       		// This failure text is written without changing the colour.
       		txtInstruction.Text = TextManager.GetText("POPUP_SUMBIT_SCORE_FAIL");
       		timerErrorMsg = 5.0f;
       		
			Utils.DebugLog("OnTwitterRequestDidFailEvent: " + error);
        }

#endregion

	/// <summary>
	/// share this simulator score with Facebook
	/// </summary>
	void ShareWithFacebook()
	{   		
        // Handlers are added on each share call and removed only when a result arrives or
        // OnDisable runs.
        FacebookManager.dialogCompletedWithUrlEvent += OnDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent += OnDialogFailedEvent;
		GoogleAnalytics.LogEvent("Social", "Facebook", string.Empty, 0);

		// message
		string message = TextManager.GetText("POPUP_SUBMIT_SCORE_MSG");
		// The score goes in without grouping: 1234567 becomes "1234567", unlike the on-screen
		// text.
		message = message.Replace("(SCORE)", currentScore.ToString());
		if (PlayerManager.FairyLevel < 19)
			message = message.Replace("(RANK)", TextManager.GetText("POPUP_PROFILE_BELIEVIX"));
		else			
			message = message.Replace("(RANK)", TextManager.GetText("POPUP_PROFILE_BLOOMIX"));
		
		// Parameters handed to the share dialog; the description carries the filled-in score
		// message.
		var parameters = new Dictionary<string, object>
		{
			{ "link", "http://links.example/game?x=e" },
			{ "name", TextManager.GetText("POPUP_SOCIAL_FB_LINK_NAME") },
			{ "picture", "http://images.example/social/avatar-generic.jpg?BustIt" },
			{ "caption", TextManager.GetText("POPUP_SOCIAL_FB_CAPTION_PROFILE") },
			{ "description", message }
		};
		FacebookCombo.showFacebookShareDialog( parameters );
	}
	
	/// <summary>
	/// share this simulator score with twitter
	/// </summary>
	void ShareWithTwitter()
	{
		TwitterManager.requestDidFinishEvent += OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent += OnTwitterRequestDidFailEvent;
		GoogleAnalytics.LogEvent("Social", "Twitter", string.Empty, 0);
				
		// Returns the local image path that is passed with the tweet.
		string outputName = CopyResourcesFileToLocal("Twitter/Textures/AvatarRaw", "twitterAvatar.png");

		// message
		string message = TextManager.GetText("POPUP_SUBMIT_SCORE_MSG");
		message = message.Replace("(SCORE)", currentScore.ToString());
		if (PlayerManager.FairyLevel < 19)
			message = message.Replace("(RANK)", TextManager.GetText("POPUP_PROFILE_BELIEVIX"));
		else			
			message = message.Replace("(RANK)", TextManager.GetText("POPUP_PROFILE_BLOOMIX"));
		// The Twitter text also ends with a period, the player's name and a link.
		message += ". " + PlayerManager.Name + " http://links.example/game?x=d";
		
		// post
		TwitterCombo.postStatusUpdate(message, outputName);
	}
	
	private string CopyResourcesFileToLocal(string ResourceName, string OutputName)
    {
        // The destination sits in persistentDataPath, for example
        // persistentDataPath/twitterAvatar.png for the Twitter image.
        string destination = Path.Combine(Application.persistentDataPath, OutputName);
        // The file is copied only once; later calls return the existing file unchanged.
        if (!File.Exists(destination))
        {
            // The image is stored as a TextAsset so its raw bytes can be read; if loading fails
            // nothing is written, but the path is still returned.
            TextAsset data = (TextAsset)Resources.Load(ResourceName, typeof(TextAsset));
            if (data != null)
            {
                Stream sourceStream = new MemoryStream(data.bytes);
                BinaryReader Resourcesin = new BinaryReader(sourceStream);
                // Reads the whole stream, which holds the same bytes as data.bytes.
                byte[] bytes = Resourcesin.ReadBytes((int)sourceStream.Length);
                File.WriteAllBytes(destination, bytes);
                Resourcesin.Close();
                sourceStream.Close();
            }
        }
        return destination;
    }
}
