using UnityEngine;

public class PopupOptions : MonoBehaviour
{
	private static string buildVersionInfo = "Build 153, 2014-10-14";
	
	public static PopupOptions instance;
	
	public GameObject fadePanel;

#region Main Prefab Refs
    public GameObject pageOptions;
    public GameObject pageCredits;
	public GameObject pageBetaCrew;
    public GameObject pageNews;
    public GameObject pageCouponCodes;
    public UIRadioBtn[] togglesPages;
    public UIRadioBtn[] togglesPopupSpeed;
    public UIRadioBtn[] togglesPopupPos;
    public UIStateToggleBtn toggleMusicOnOff;
    public UIStateToggleBtn toggleSoundFXOnOff;
	public GameObject couponCodesBtn;
	public SpriteText txtVersion;

    public UIScrollList scrollListCredits;
	public UIScrollList scrollListBetaCrew;
    public SpriteText txtDescription;
    public SpriteText txtNewsHeadline;
    public SpriteText txtNewsStory;
    public SimpleSprite sprNewsImage;
    public UIScrollList scrollListNews;
    public GameObject btnFacebook;
    public GameObject btnVK;
#endregion

#region General Options Stuff
    public GameObject pfbScrollItemLargeText;
    public GameObject pfbScrollItemMediumText;
    public GameObject pfbScrollItemBetaParagraph;
    public GameObject pfbScrollItemEmptyLine;
	public GameObject pfbScrollItemAlneroLogo;
	public GameObject pfbScrollItemMelteDorLogo;
    public Camera renderCamera;
    private GameObject guiElements;
    private eOptionsPage currentPageTab = eOptionsPage.NULL;

    public enum eOptionsPage
    {
        NULL,
        OPTIONS,
        NEWS,
        CREDITS,
		BETACREW,
		COUPONCODES,
    }
#endregion

#region Beta Credits screen
	private int betaCreditsPage;
	private string[] betaTestersCreditsText;
	private string[] betaCreditsText;
#endregion

#region Cheat Detector
	private int cheatCounter = 0;
#endregion

#region Coupon Code
	public PackedSprite sprRewardIcon;
	public UITextField txtfieldEnterCode;
	public SpriteText txtErrorMsg;
	public SpriteText txtReward;
	private bool isTxtfieldFocused = false;
	private bool isCouponPending = false;
	
	public static event System.Action<bool> BlockInputEvent;
#endregion
	
	public void Show(eOptionsPage Page = eOptionsPage.OPTIONS)
	{
		if(BlockInputEvent != null)
		{
			BlockInputEvent(true);
		}

		renderCamera.gameObject.SetActive(true);
        guiElements.SetActive(true);
		fadePanel.SetActive(true);
		
		string buildVersion = buildVersionInfo;
		if(PlayerPrefs.HasKey("GameDataVersion"))
		{
			buildVersion += "(" + PlayerPrefs.GetInt("GameDataVersion").ToString() + ")";
		}
		else
		{
			buildVersion += " (1)";
		}
		txtVersion.Text = buildVersion;

        currentPageTab = eOptionsPage.NULL;
		SetupPageTab(Page);
	}

    public void Hide()
    {
		if(BlockInputEvent != null)
		{
			BlockInputEvent(false);
		}

        scrollListCredits.ClearList(true);
		scrollListBetaCrew.ClearList(true);

		renderCamera.gameObject.SetActive(false);
        guiElements.SetActive(false);
		fadePanel.SetActive(false);
		if(null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("ClosePanel");
		}
    }
	
    private void Awake()
    {
        instance = this;
        guiElements = transform.FindChild("GuiElements").gameObject;
        if (null != guiElements)
        {
            guiElements.SetActive(false);
        }
    }
	
    private void OnEnable()
	{
		ServerManager.FetchSettingsSuccessEvent += OnFetchSettingsSuccessEvent;
		ServerManager.FetchSettingsFailEvent 	+= OnFetchSettingsFailEvent;
		
		ServerManager.RedeemCouponSuccessEvent 	+= OnRedeemCouponSuccessEvent;
		ServerManager.RedeemCouponFailEvent 	+= OnRedeemCouponFailEvent;
		isTxtfieldFocused = false;
    }

    private void OnDisable()
	{
		ServerManager.FetchSettingsSuccessEvent -= OnFetchSettingsSuccessEvent;
		ServerManager.FetchSettingsFailEvent 	-= OnFetchSettingsFailEvent;
		
		ServerManager.RedeemCouponSuccessEvent 	-= OnRedeemCouponSuccessEvent;
		ServerManager.RedeemCouponFailEvent 	-= OnRedeemCouponFailEvent;
    }
	
	private void Start()
	{
		txtfieldEnterCode.SetFocusDelegate(FocusDelegate);
	}
	
#region General Options Stuff
    public void OnTapOutsidePanelEvent()
    {
        Hide();
    }

    public void OptionsSelected()
    {
        SetupPageTab(eOptionsPage.OPTIONS);
    }

    public void CreditsSelected()
    {
        SetupPageTab(eOptionsPage.CREDITS);
    }

	public void BetaCrewSelected()
    {
        SetupPageTab(eOptionsPage.BETACREW);
    }
	
    public void NewsSelected()
    {
        SetupPageTab(eOptionsPage.NEWS);
    }
	
	private void OnCouponCodesPressed()
	{
		SetupPageTab(eOptionsPage.COUPONCODES);
	}

	private void OnSubmitCouponCode()
	{
		bool checkPass = true;
		txtfieldEnterCode.Text = txtfieldEnterCode.Text.ToUpper();
		
		// check against player prefs
		string[] playerPrefCouponCodes = PlayerPrefsX.GetStringArray("CouponCodesUsed", ',');
		if(playerPrefCouponCodes.Length > 0)
		{
			for(int i=0; i < playerPrefCouponCodes.Length; i++)
			{
				if(playerPrefCouponCodes[i] == txtfieldEnterCode.Text)
				{
					checkPass = false;
					sprRewardIcon.gameObject.SetActive(false);
					txtErrorMsg.SetCharacterSize(34.0f);
					txtReward.Text = string.Empty;
					txtErrorMsg.SetColor(Color.red);
					txtErrorMsg.Text = TextManager.GetText("POPUP_COUPON_USED");
				}
			}
		}
		
		if(checkPass && ServerManager.instance != null)
		{
			ServerManager.instance.RedeemCouponCode(txtfieldEnterCode.Text);
			isCouponPending = true;

			//Play Sound FX
			if (SoundFXManager.instance != null)
			{
				SoundFXManager.instance.PlaySound("OpenInfoSettings");
			}
		}
	}

    public void OnReportButtonPressed()
    {
    }

    public void OnMusicTogglePressed()
    {
        if(toggleMusicOnOff.StateNum == 0)
        {
            PlayerPrefs.SetInt("Option_MusicOn", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Option_MusicOn", 1);
        }
        if (null != MusicLibrary.instance)
        {
            MusicLibrary.instance.UpdateVolume();
        }
    }

    public void OnSoundFXTogglePressed()
    {
        if(toggleSoundFXOnOff.StateNum == 0)
        {
            PlayerPrefs.SetInt("Option_SoundFXOn", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Option_SoundFXOn", 1);
        }
		
		cheatCounter++;
    }
	
	public void OnPrivacyButtonPressed()
	{
#if UNITY_EDITOR		
        Application.OpenURL("http://www.game-site.example/privacy");
#elif UNITY_ANDROID
        EtceteraAndroid.showWebView("http://www.game-site.example/privacy");
#elif UNITY_IPHONE
		Application.OpenURL("http://www.game-site.example/privacy");
#else		
        Application.OpenURL("http://www.game-site.example/privacy");
#endif
	}

    public void OnRestorePreviousGameButtonPressed()
    {
    }

    public void OnPopupSpeedToggleSlow()
    {
        PlayerPrefs.SetInt("Option_PopupSpeed", 0);
    }

    public void OnPopupSpeedToggleMedium()
    {
        PlayerPrefs.SetInt("Option_PopupSpeed", 1);
    }

    public void OnPopupSpeedToggleFast()
    {
        PlayerPrefs.SetInt("Option_PopupSpeed", 2);
    }

    public void OnPopupPosToggleLeft()
    {
        PlayerPrefs.SetInt("Option_PopupPos", 0);
    }

    public void OnPopupPosToggleTop()
    {
        PlayerPrefs.SetInt("Option_PopupPos", 1);
    }
	
	public void Update()
	{
	}
	#endregion
	
#region Coupon Code Entry
	// called when user tabs onto text field
	void FocusDelegate(UITextField field)
	{
		if(!isTxtfieldFocused)
		{
			field.Text = string.Empty;
			isTxtfieldFocused = true;
			sprRewardIcon.gameObject.SetActive(false);
			txtErrorMsg.Text = string.Empty;
			txtReward.Text = string.Empty;
		}
	}
	
	// called when the textfield is committed by keyboard
	private void OnTextfieldCommitEvent()
	{
		isTxtfieldFocused = false;
	}
	
	private void OnRedeemCouponSuccessEvent(long couponGems, long couponHearts)
	{
		// Only the answer to this popup's own request (the HUD's settings page pays its own).
		if(!isCouponPending)
		{
			return;
		}
		isCouponPending = false;
		bool isAnyRewardRedeemed = false;
		txtErrorMsg.SetColor(Color.white);
		if(couponGems > 0){
			sprRewardIcon.gameObject.SetActive(true);
			sprRewardIcon.PlayAnim(1);
			txtErrorMsg.SetCharacterSize(60.0f);
			txtErrorMsg.Text = "x";
			txtReward.Text = couponGems.ToString();
			PlayerManager.AddPremiumCurrency((int)couponGems, true);
			isAnyRewardRedeemed = true;
		}
		if(couponHearts > 0){
			sprRewardIcon.gameObject.SetActive(true);
			sprRewardIcon.PlayAnim(0);
			txtErrorMsg.SetCharacterSize(60.0f);
			txtErrorMsg.Text = "x";
			txtReward.Text = couponHearts.ToString();
			PlayerManager.AddInGameCurrency((int)couponHearts, true);
			isAnyRewardRedeemed = true;
		}
		if(!isAnyRewardRedeemed){
			sprRewardIcon.gameObject.SetActive(false);
			txtErrorMsg.SetCharacterSize(34.0f);
			txtReward.Text = string.Empty;
			txtErrorMsg.SetColor(Color.red);
			txtErrorMsg.Text = TextManager.GetText("POPUP_COUPON_ERROR");
		}
		else{
			// play sound
			if(SoundFXManager.instance != null){
				SoundFXManager.instance.PlaySound("LoginSuccess");
			}
			
			// store coupon code to player prefs array
			string[] playerPrefCouponCodes = PlayerPrefsX.GetStringArray("CouponCodesUsed", ',');
			string[] newPlayerPrefCouponCodes = new string[playerPrefCouponCodes.Length + 1];
			for(int i=0; i < playerPrefCouponCodes.Length; i++)
			{
				newPlayerPrefCouponCodes[i] = playerPrefCouponCodes[i];
			}
			newPlayerPrefCouponCodes[newPlayerPrefCouponCodes.Length-1] = txtfieldEnterCode.Text;
			PlayerPrefsX.SetStringArray("CouponCodesUsed", ',', newPlayerPrefCouponCodes);
		}
	}
	
	private void OnRedeemCouponFailEvent()
	{
		isCouponPending = false;
		sprRewardIcon.gameObject.SetActive(false);
		txtErrorMsg.SetCharacterSize(34.0f);
		txtReward.Text = string.Empty;
		txtErrorMsg.SetColor(Color.red);
		txtErrorMsg.Text = TextManager.GetText("POPUP_COUPON_ERROR");
	}
#endregion

#region Setup Stuff
    private void SetupPageTab(eOptionsPage Page)
    {
        if (Page == currentPageTab)
        {
            return;
        }
        currentPageTab = Page;

        pageOptions.SetActive(false);
        pageCredits.SetActive(false);
		pageBetaCrew.SetActive(false);
        pageNews.SetActive(false);
		pageCouponCodes.SetActive(false);

        togglesPages[0].Value = (Page == eOptionsPage.OPTIONS) ? true : false;
        togglesPages[1].Value = (Page == eOptionsPage.NEWS) ? true : false;
        togglesPages[2].Value = (Page == eOptionsPage.CREDITS) ? true : false;
		togglesPages[3].Value = (Page == eOptionsPage.BETACREW) ? true : false;

        switch (Page)
        {
            case eOptionsPage.OPTIONS:
                pageOptions.SetActive(true);
                int iCurrentOption = PlayerPrefs.GetInt("Option_PopupPos");
                switch (iCurrentOption)
                {
                    default:
                    case 0:
                        togglesPopupPos[0].Value = true;
                        break;
                    case 1:
                        togglesPopupPos[1].Value = true;
                        break;
                }

                iCurrentOption = PlayerPrefs.GetInt("Option_PopupSpeed");
                switch (iCurrentOption)
                {
                    default:
                    case 0:
                        togglesPopupSpeed[0].Value = true;
                        break;
                    case 1:
                        togglesPopupSpeed[1].Value = true;
                        break;
                    case 2:
                        togglesPopupSpeed[2].Value = true;
                        break;
                }

                if (PlayerPrefs.GetInt("Option_MusicOn") == 0)
                {
                    toggleMusicOnOff.SetToggleState(0);
                }
                else
                {
                    toggleMusicOnOff.SetToggleState(1);
                }

                if (PlayerPrefs.GetInt("Option_SoundFXOn") == 0)
                {
                    toggleSoundFXOnOff.SetToggleState(0);
                }
                else
                {
                    toggleSoundFXOnOff.SetToggleState(1);
                }
				
				if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.Android)
				{
					couponCodesBtn.SetActive(true);
				}
				else if(PlayerPrefs.HasKey("CouponCodeActive"))
				{
					if(PlayerPrefs.GetInt("CouponCodeActive") != 0)
					{
						couponCodesBtn.SetActive(true);
					}
					else
					{
						couponCodesBtn.SetActive(false);
					}
				}
				else
				{
					couponCodesBtn.SetActive(false);
				}
				
                break;
            case eOptionsPage.CREDITS:
                pageCredits.SetActive(true);
                BuildScrollList(scrollListCredits, "POPUPOPTIONS_CREDITS_LIST");
                break;
			case eOptionsPage.BETACREW:
            	if(betaCreditsText == null){
					string betaCreditsBuffer = TextManager.GetText("POPUPOPTIONS_BETACREW_LIST");
					betaCreditsText = betaCreditsBuffer.Split('\n');
					string betaTestersBuffer = TextManager.GetText("POPUPOPTIONS_TESTER_LIST");
					betaTestersCreditsText = betaTestersBuffer.Split('\n');
				}
					
				betaCreditsPage = 0;
				pageBetaCrew.SetActive(true);
				BuildBetaCreditsPage(scrollListBetaCrew, betaCreditsPage);
				break;
            case eOptionsPage.NEWS:
                pageNews.SetActive(true);
                txtNewsHeadline.gameObject.SetActive(false);
                txtNewsStory.gameObject.SetActive(false);
                sprNewsImage.gameObject.SetActive(false);
                scrollListNews.gameObject.SetActive(false);
                txtDescription.gameObject.SetActive(true);
                string language = PreHelpers.GetLanguageCode();
                switch (language)
                {
                    default:
                    case "en":
                        btnFacebook.SetActive(true);
                        btnVK.SetActive(false);
                        break;
                    case "ru":
                        btnFacebook.SetActive(false);
                        btnVK.SetActive(true);
                        break;
                }
				//Track the number of times the News page is visited
				GoogleAnalytics.LogEvent("UI", "Open", "News", 0);
                break;
				
			case eOptionsPage.COUPONCODES:
				pageCouponCodes.SetActive(true);
				// clear out textfield
				txtfieldEnterCode.Text = TextManager.GetText("POPUP_COUPON_ENTER");
				sprRewardIcon.gameObject.SetActive(false);
				txtErrorMsg.Text = string.Empty;
				txtReward.Text = string.Empty;
				break;
        }
        SoundFXManager.instance.PlaySound("OpenInfoSettings");
    }
	
	public void BetaListSelected()
	{
		betaCreditsPage++;
		if(betaCreditsPage > 10){
			betaCreditsPage = 0;
		}
		BuildBetaCreditsPage(scrollListBetaCrew, betaCreditsPage);
	}
	
	private void BuildBetaCreditsPage(UIScrollList scrollList, int Page)
	{
		scrollList.ClearList(true);
		
		int[] betaPageSize = new int[]{
			0,
			115, // Page 1
			139, 139, 139, 139, 137, 
			141, 129, 127, 130,
			130, 130
		};
		
		int testerCountCurrentPage = betaPageSize[Page];
		int betaTesterStringStartIndex = 0;
		for(int i=0; i < Page; ++i){
			betaTesterStringStartIndex += betaPageSize[i];
		}
		
		UIListItemContainer listItem = null;
		string betaString = string.Empty;
		
		switch(Page)
		{
		case 0:
			int betaCreditsPageCount = betaTestersCreditsText.Length;
			if(betaCreditsPageCount >= 1)
			{
				listItem = scrollList.CreateItem(pfbScrollItemMediumText) as UIListItemContainer;
				SetListItemText(listItem, betaTestersCreditsText[0]);
				scrollList.CreateItem(pfbScrollItemEmptyLine);
			}
			if(betaCreditsPageCount >= 3)
			{
				listItem = scrollList.CreateItem(pfbScrollItemBetaParagraph) as UIListItemContainer;
				SetListItemText(listItem, betaTestersCreditsText[2]);
				for(int i=0; i < 7; ++i)
				{
					scrollList.CreateItem(pfbScrollItemEmptyLine);
				}
			}
			if(betaCreditsPageCount >= 5)
			{
				listItem = scrollList.CreateItem(pfbScrollItemMediumText) as UIListItemContainer;
				SetListItemText(listItem, betaTestersCreditsText[4]);
				betaString = null; // only an empty line is added later down
			}
			break;
		case 1:
			listItem = scrollList.CreateItem(pfbScrollItemMediumText) as UIListItemContainer;
			SetListItemText(listItem, betaCreditsText[0]);
			scrollList.CreateItem(pfbScrollItemEmptyLine);

			int betaCreditsPageCount2 = betaCreditsText.Length;
			for(int i=2; i < testerCountCurrentPage; ++i)
			{
				if(i >= betaCreditsPageCount2){ break; }
				
				string betaString2 = betaCreditsText[i];
				if(string.IsNullOrEmpty(betaString2) == false)
				{
					betaString += betaString2;
					if(i != testerCountCurrentPage-1)
					{
						betaString += ", ";
					}
				}
			}
			break;
		default:
			int betaCreditsPageCount3 = betaCreditsText.Length;
			for(int i=0; i < testerCountCurrentPage; ++i)
			{
				int betaIndex = i + betaTesterStringStartIndex;
				if(betaIndex >= betaCreditsPageCount3){ break; }
				
				string betaString2 = betaCreditsText[betaIndex];
				if(string.IsNullOrEmpty(betaString2) == false)
				{
					betaString += betaString2;
					if(i != testerCountCurrentPage-1)
					{
						betaString += ", ";
					}
				}
			}
			break;
		}
		
		// add rest of the text if it is valid
		if(string.IsNullOrEmpty(betaString))
		{
			scrollList.CreateItem(pfbScrollItemEmptyLine);
		}
		else
		{
			listItem = scrollList.CreateItem(pfbScrollItemBetaParagraph) as UIListItemContainer;
			SetListItemText(listItem, betaString);
		}
	}
	
    private void BuildScrollList(UIScrollList scrollList, string ScrollText)
    {
        scrollList.ClearList(true);
        UIListItemContainer listItem = null;
        string[] fields = TextManager.GetText(ScrollText).Split('\n');
        int useFontSize = 0;
        foreach (string curString in fields)
        {
            if (curString.Contains("#FontLarge"))
            {
                useFontSize = 0;
            }
            else if (curString.Contains("#FontMedium"))
            {
                useFontSize = 1;
            }
			else if (curString.Contains("#LogoAlneroMelteDor"))
			{
				scrollList.CreateItem(pfbScrollItemAlneroLogo);
			}
			else if (curString.Contains("#LogoMelteDor"))
			{
				scrollList.CreateItem(pfbScrollItemMelteDorLogo);
			}
            else if (string.IsNullOrEmpty(curString))
            {
                scrollList.CreateItem(pfbScrollItemEmptyLine);
            }
            else
            {
                if (useFontSize == 0)
                {
					listItem = scrollList.CreateItem(pfbScrollItemLargeText) as UIListItemContainer;
                }
                else if (useFontSize == 1)
                {
                    listItem = scrollList.CreateItem(pfbScrollItemMediumText) as UIListItemContainer;
                }
                SetListItemText(listItem, curString);
            }
        }
    }

    private void SetListItemText(UIListItemContainer ListItem, string CurString)
    {
        if (null != ListItem)
        {
            bool isItemActive = ListItem.transform.gameObject.activeInHierarchy;
            ListItem.transform.gameObject.SetActive(true);
            SpriteText[] spriteTexts = ListItem.GetComponentsInChildren<SpriteText>();
            foreach (SpriteText spriteText in spriteTexts)
            {
                spriteText.Text = CurString;
            }
            ListItem.transform.gameObject.SetActive(isItemActive);
        }
    }

	#endregion

#region NEWS Support
    private void LockView(bool bLock)
    {
        if (bLock)
        {
            UIManager.instance.LockInput();
            fadePanel.SetActive(true);
        }
        else
        {
            UIManager.instance.UnlockInput();
            fadePanel.SetActive(false);
        }
    }
#endregion

#region Delegates
    public void OnFetchSettingsSuccessEvent(JSON settings)
    {
    }

    public void OnFetchSettingsFailEvent()
    {
    }

    private void OnWinxClubEvent()
    {
#if UNITY_EDITOR		
        Application.OpenURL("http://www.game-site.example");
#elif UNITY_ANDROID
        EtceteraAndroid.showWebView("http://www.game-site.example");
#elif UNITY_IPHONE
		Application.OpenURL("http://www.game-site.example");
#else
        Application.OpenURL("http://www.game-site.example");
#endif
    }

    private void OnFacebookVKEvent()
	{
		string languageStr = PreHelpers.GetLanguageCode();
		switch(languageStr)
		{
			case "en":
			default:
				#if UNITY_EDITOR		
			        Application.OpenURL("https://www.facebook.com/examplegame");
				#elif UNITY_ANDROID
			        EtceteraAndroid.showWebView("https://www.facebook.com/examplegame");
				#elif UNITY_IPHONE
					Application.OpenURL("https://www.facebook.com/examplegame");
				#else
			        Application.OpenURL("https://www.facebook.com/examplegame");
				#endif
				break;
			
			case "ru":
				#if UNITY_EDITOR		
        			Application.OpenURL("http://vk.com/examplegame");
				#elif UNITY_ANDROID
			        EtceteraAndroid.showWebView("http://vk.com/examplegame");
				#elif UNITY_IPHONE
					Application.OpenURL("http://vk.com/examplegame");
				#else
        			Application.OpenURL("http://vk.com/examplegame");
				#endif
				break;
		}
        
    }

    private void OnInstagramEvent()
    {
#if UNITY_EDITOR		
        Application.OpenURL("http://instagram.com/examplegame");
#elif UNITY_ANDROID
        EtceteraAndroid.showWebView("http://instagram.com/examplegame");
#elif UNITY_IPHONE
		Application.OpenURL("http://instagram.com/examplegame");
#else
        Application.OpenURL("http://instagram.com/examplegame");
#endif
    }

    private void OnTwitterEvent()
    {
#if UNITY_EDITOR		
        Application.OpenURL("https://twitter.com/examplegame");
#elif UNITY_ANDROID
        EtceteraAndroid.showWebView("https://twitter.com/examplegame");
#elif UNITY_IPHONE
		Application.OpenURL("https://twitter.com/examplegame");
#else
        Application.OpenURL("https://twitter.com/examplegame");
#endif
    }

    private void OnYouTubeEvent()
    {
#if UNITY_EDITOR		
        Application.OpenURL("http://www.youtube.com/user/examplegame");
#elif UNITY_ANDROID
        EtceteraAndroid.showWebView("http://www.youtube.com/user/examplegame");
#elif UNITY_IPHONE
		Application.OpenURL("http://www.youtube.com/user/examplegame");
#else
        Application.OpenURL("http://www.youtube.com/user/examplegame");
#endif
    }

    private void OnGooglePlusEvent()
    {
#if UNITY_EDITOR
        Application.OpenURL("https://plus.google.com/examplegame/posts");
#elif UNITY_ANDROID
        EtceteraAndroid.showWebView("https://plus.google.com/examplegame/posts");
#elif UNITY_IPHONE
		Application.OpenURL("https://plus.google.com/examplegame/posts");
#else
        Application.OpenURL("https://plus.google.com/examplegame/posts");
#endif
    }

    private void OnMoreGamesEvent()
    {
#if UNITY_EDITOR		
        Application.OpenURL("https://play.google.com/store/apps/developer?id=example+developer");
#elif UNITY_ANDROID
        EtceteraAndroid.showWebView("https://play.google.com/store/apps/developer?id=example+developer");
#elif UNITY_IPHONE
		Application.OpenURL("https://play.google.com/store/apps/developer?id=example+developer");
#else
        Application.OpenURL("https://play.google.com/store/apps/developer?id=example+developer");
#endif
    }

    private void OnRateGameEvent()
    {
        UniRate.Instance.OpenRatePage();
    }
#endregion
}
