using UnityEngine;

/// <summary>
/// Singleton that sets up AdColony once and turns a finished rewarded video into currency. Instance
/// is set in Awake, so callers reached before any Awake see null.
/// </summary>
public class VideoAdManager : MonoBehaviour
{
	//Local static
	internal static VideoAdManager Instance = null;
	private static bool AdColonySetUp = false;
	/// <summary>
	/// The app and zone IDs below start empty and are copied into these fields only when AdColony
	/// is configured.
	/// </summary>
	internal static string AdColonyID = string.Empty;
	private static string GoogleAppID = string.Empty;
	private static string GoogleAppIDLite = string.Empty;

	/// <summary>
	/// Stays false unless SetUpAdColony decides ads may show, and every ad path checks it first.
	/// </summary>
	private static bool m_showVideoAds = false;
	internal static string AdColonyZoneIDrewardTypePremium = string.Empty;
	internal static string AdColonyZoneIDrewardTypeInGame = string.Empty;

	private static string GoogleInGameZoneID = string.Empty;
	private static string GooglePremiumZoneID = string.Empty;
	private static string GoogleInGameZoneIDLite = string.Empty;
	private static string GooglePremiumZoneIDLite = string.Empty;


	private static bool OverideAdsForLanguage =  false;

	//Local Static
	//Reference to game object displayed when a reward is given
	private GameObject m_PopupRewardMessage = null;
	private UILabel m_txtPopupDescription = null;
	private GameObject m_btnpopupVideoOk = null;
	private GameObject m_btnpopupVideoCancel = null;
	private GameObject m_btnpopupVideoDismiss = null;
	private float m_testStartSize = 0;

	private void Awake()
	{
		VideoAdManager.Instance = this;

		SetUpAdColony ();

		HidePopup();

		if (m_showVideoAds)
		{
			AdColony.OnVideoFinished+= VideoFinished;

			AdColony.OnV4VCResult = OnV4VCResult;	
		}

	}

	internal static void SetUpAdColony()
	{
		Utils.DebugLog("SetUpAdColony");

		if (!Application.isEditor && Application.platform == RuntimePlatform.IPhonePlayer && AdsAvailableForLanguage (Application.systemLanguage)) {
			// Ads are on only on an iPhone player outside the editor and when the device language
			// allows them.
			m_showVideoAds = true;
		}

		// AdColonySetUp keeps AdColony.Configure to one call per run, even if SetUpAdColony runs
		// again through a new instance's Awake.
		if (m_showVideoAds && !AdColonySetUp)
		{
			string appVersion = VersionState.VersionString;
			string storeID = string.Empty;

			// The store tag and the IDs are the same on every platform that gets here.
			storeID = "google";
			AdColonyID =  GoogleAppID;
			AdColonyZoneIDrewardTypePremium = GooglePremiumZoneID;
			AdColonyZoneIDrewardTypeInGame = GoogleInGameZoneID;

			AdColony.Configure(
			    "version:" + appVersion + ",store:" + storeID,
			    AdColonyID,
			   	AdColonyZoneIDrewardTypePremium,
			    AdColonyZoneIDrewardTypeInGame);
			AdColonySetUp = true;
		}
	}

	private static bool AdsAvailableForLanguage( SystemLanguage sysLanguage )
	{
		// When the override is set, every language gets ads.
		if (OverideAdsForLanguage) {
			return true;
		}

		// Italian is the only language that turns ads off.
		if( sysLanguage == SystemLanguage.Italian )
		{
			return false;
		}

		return true;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	private void HidePopup()
	{
		if( m_PopupRewardMessage )
		{
			m_PopupRewardMessage.SetActive( false );
			// The popup is also moved far along z, as well as being deactivated.
			m_PopupRewardMessage.transform.localPosition = new Vector3( 0, 0, 3000 );
		}
	}//End HidePopup

	private void ShowRewardAdPopup( string strText, bool showOK )
	{

	}//End ShowRewardAdPopup

	private void paddedWrappedText( UILabel label, string text, int numLines )
	{


	}//End paddedWrappedText

	public void CloseRewardPopup()
	{
		HidePopup();	
	}//End CloseRewardPopup
	
	private bool VideoRewardAdAvailable()
	{
		if( m_showVideoAds )
		{
			// Only the premium zone is checked, not the in-game one.
			return AdColony.IsV4VCAvailable(AdColonyZoneIDrewardTypePremium);
		}

		return false;
	}
	
	/**
	 * AdColony video callback handler.
	 *
	 * This is called whenever the user has closed an AdColony video advertiser.
	 *
	 * @param adShown  true if the video actually played, or false if
	 * it did not.
	 */
	private void VideoFinished(bool adShown)
	{
		// Re-enable audio

		SoundFXManager.instance.ChangeVolume( 1.0f );
		// Sound is set back to full whether or not the ad actually played, which undoes the muting
		// in PlayAdVideo.
		MusicLibrary.instance.ChangeVolume( 1.0f );
		
		Debug.Log("AdColony:VideoFinished");

		if (!adShown)
		{

		}
	}
	
	public void PlayVideoConfirmed()
	{
		HidePopup();
		
		PlayV4VCAd(AdColonyZoneIDrewardTypePremium, false, false);
	}
	
	internal void PlayAdVideoPremium()
	{	
		//Playing AdVideo - Sapphires
		PlayAdVideo( AdColonyZoneIDrewardTypePremium );	
	}

	internal void PlayAdVideoInGame()
	{
		//Playing AdVideo - Hearts
		PlayAdVideo( AdColonyZoneIDrewardTypeInGame );
	}

	internal void PlayAdVideo( string videoID )
	{	
		// Check that there is actually a video available
		if (AdColony.IsV4VCAvailable( videoID ))
		{
			int amount = AdColony.GetV4VCAmount( videoID );

			// Plays with both the pre-popup and post-popup on, so AdColony asks the player before
			// playing. Sound is muted after the call, and VideoFinished turns it back up.
			PlayV4VCAd(videoID, true, true);

			SoundFXManager.instance.ChangeVolume(0.0f);
			MusicLibrary.instance.ChangeVolume(0.0f);
			
		}
		else
		{
			string strRewardMessage = Localization.Get( "ADCOL_NO_VID_POP" );
			
			Utils.DebugLog( strRewardMessage );
			ShowRewardAdPopup( strRewardMessage, false );
		}

	}

	internal bool IsAdReadyPremium()
	{
		Utils.DebugLog( "IsAdReadyPremium" );

		// Instance is checked as well as the zone, so this is false until a manager has run Awake.
		bool val = (Instance != null) && m_showVideoAds && AdColony.IsV4VCAvailable(AdColonyZoneIDrewardTypePremium);
		if( !val  )
		{
			Utils.DebugLog( "Instance!=null:" + (Instance != null) );
			Utils.DebugLog( "m_showVideoAds:" + m_showVideoAds );
			Utils.DebugLog( "AdColony.IsV4VCAvailable(AdColonyZoneIDrewardTypePremium:" + AdColony.IsV4VCAvailable(AdColonyZoneIDrewardTypePremium) );
		}

		return val;
	}

	internal bool IsAdReadyInGame()
	{
		Utils.DebugLog( "IsAdReadyInGame" );
		bool val = (Instance != null) && m_showVideoAds && AdColony.IsV4VCAvailable(AdColonyZoneIDrewardTypeInGame);
		if( !val  )
		{
			Utils.DebugLog( "Instance!=null:" + (Instance != null) );
			Utils.DebugLog( "m_showVideoAds:" + m_showVideoAds );
			Utils.DebugLog( "AdColony.IsV4VCAvailable(AdColonyZoneIDrewardTypePremium:" + AdColony.IsV4VCAvailable(AdColonyZoneIDrewardTypeInGame) );
		}
		
		return val;
	}

	/**
	 * Play an AdColony V4VC ad.
	 *
	 * Before trying to call this, check that the video is available using
	 * AdColony.IsV4VCAvailable().
	 *
	 * @param prePopup  display an interstitial "watch and get reward"
	 * before playing the video.
	 * @param postPopup  display an interstitial "reward granted"
	 * after playing the video.
	 */
	public void PlayV4VCAd(string zoneID, bool prePopup, bool postPopup)
	{
		if (AdColony.IsV4VCAvailable(zoneID))
		{
			Utils.DebugLog("AdColony:Play AdColony V4VC Ad");
			if (prePopup)
			{
				// OfferV4VC shows the "watch and get reward" prompt first. ShowV4VC plays straight
				// away.
				AdColony.OfferV4VC(postPopup, zoneID);
			}
			else
			{
				AdColony.ShowV4VC(postPopup, zoneID);
			}
		}
		else
		{
			Utils.DebugLog("AdColony:V4VC Ad Not Available");
		}
	}//End PlayV4VCAd

	private void AddGemsReward( int amount )
	{
	}
	
	/**
	 * Callback for AdColony V4VC ad: called when the available ad
	 * has been played.
	 *
	 * @param success  true if the ad was successfully displayed, false
	 * if the ad was not played for some reason (e.g. ad was still
	 * loading).
	 * @param name  Name of currency as defined on the AdColony
	 * Control Panel.
	 * @param amount  The amount of currency to be rewarded
	 * for this video play.
	 */
	private void OnV4VCResult( bool success, string name, int amount )
	{
		if (success)
		{
			Utils.DebugLog("AdColony:V4VC SUCCESS: name = " + name +", amount = " + amount);
			
			// Add currency to player
			if( name.ToLower() == "sapphires" )
			{
				PlayerManager.AddPremiumCurrency( amount, true );
			}
			else if( name.ToLower() == "hearts" )
			{
				PlayerManager.AddInGameCurrency( amount, true );
			}
			
			string strRewardMessage = Localization.Get( "ADCOL_REWARD_POP" );
			// Fills the "(0)" placeholder with the amount, e.g. amount 5 turns "Got (0)!" into
			// "Got 5!".
			if( strRewardMessage.Contains("(0)") )
			{
				strRewardMessage = strRewardMessage.Replace( "(0)", amount.ToString() );
			}
			
			ShowRewardAdPopup( strRewardMessage, false );

			
		}
		else
		{
			Utils.DebugLog("AdColony:V4VC FAILED!");
		}
			
	}//End OnV4VCResult
	
}//End VideoAdManager
