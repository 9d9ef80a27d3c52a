using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

public class CastleManager : MonoBehaviour, IPopupPanel
{
	public static CastleManager instance = null;
	public static event Action<eAlfeaLocation> LockLocation;
	public static event Action<eAlfeaLocation> UnlockLocation;
	
	public List<CastleLocation> locations;
	
	private Character charFaragonda;
	public GameObject m_rootFaragonda;
	
	private Character charGriselda;
	public GameObject m_rootGriselda;
	
	public GameObject introSceneObjects;
	
	public Transform[] treasureLocationsAlfea;
	public GameObject[] pfbTreasureAlfea;
	
	public GameObject[] pfbTreasureRooms;	
	
	private string nextScene = string.Empty;

	private eState m_currentState = eState.INIT;
	
	private float timer = 0;
	
	private bool isKeyboardViewActive = false;	//Prevents repeated calls of OnKeyboardViewEvent
	
	private float timerIntroFaragonda = 0;
	private bool isFaragondaIntroAnimOn = false;
	
	public enum eState
	{
		INIT = 0,
		ENTERING_SCENE,
		
		WELCOME,
		
		TEST_INTERNET_CONNECTION,
		SELECT_PREVIOUS_PLAYER,

		ENTER_NAME,
		SELECT_HOUSE,
		CONFIRM_NAME,
		REGISTER_NAME,
		GRISELDA_GESTURE,
		ACCEPT_NAME,
		GO_TO_FARAGONDA,
		
		NORMAL,
		
		EXITING_SCENE,
		ALFEA_INTRO_POPUP,
		
		NUM_STATES,
		NULL
	};

	private List<GameObject> m_introObjects = new List<GameObject>();
	private List<GameObject> m_zoomedInChars = new List<GameObject>();
	
	private List<string> previousPlayers = new List<string>(32);
	private bool isPreviousPlayerAvailable = false;
	private bool isInternetAvailable
	{ 
		get
		{
			Utils.DebugLog("isInternetAvailable get Val = " + m_isInternetAvailable);
			return m_isInternetAvailable;
		}
		set
		{
			Utils.DebugLog("isInternetAvailable set oldVal = " + m_isInternetAvailable + " newVal = " + value);
			m_isInternetAvailable = value;
		}
		
	}
	
	private bool m_isInternetAvailable = false;
	
	public GameObject 	m_WizGigRoot,
						m_TecnaRoot,
						m_StellaRoot,
						m_GriseldaNormalRoot,
						m_PalladiumRoot,
						m_MusaRoot,
						m_FloraRoot,
						m_DafneRoot,
						m_BloomRoot,
						m_AishaRoot,
						m_PlayerRoot;
	
	public eState CurrentState
	{
		get { return m_currentState; }
	}
	
	public List<string> PreviousPlayers
	{
		get { return previousPlayers; }
	}
	
	public bool IsInternetAvailable
	{
		get { return isInternetAvailable; }
	}
		
	#region IPopupPanel implementation
	
	public virtual void OnPopupOkEvent()
	{
		switch (m_currentState)
		{
			case eState.SELECT_PREVIOUS_PLAYER:
				timer = 2;
				CastleLocation locationFaragonda = GetLocationByIndex(0);
				string[] introFaragonda = {TextManager.GetText("ALFEA_INTRO_4"), TextManager.GetText("ALFEA_INTRO_4.5")};
				GuiSpeechBubbles.instance.RequestSpeechBubble(locationFaragonda.MainCharacter.Head, introFaragonda, true);
				setState(eState.CONFIRM_NAME);
				break;
			
			case eState.ENTER_NAME:
			case eState.SELECT_HOUSE:
			case eState.REGISTER_NAME:
				timer = 20;
				CastleLocation locationGriselda = GetLocationByIndex(0);
				string[] introGriselda = {TextManager.GetText("ALFEA_INTRO_5"), TextManager.GetText("ALFEA_INTRO_6")};
				GuiSpeechBubbles.instance.RequestSpeechBubble(locationGriselda.MainCharacter.Head, introGriselda, true);
				setState(eState.GRISELDA_GESTURE);
				break;
			case eState.NORMAL:
				break;
			case eState.ALFEA_INTRO_POPUP:
				UIManager.instance.blockInput = false;
				InputManagerMainMenu.instance.BlockInput(false);
				setState(eState.NORMAL);
				break;
			case eState.EXITING_SCENE:
				break;
		}
	}
	
	public virtual void OnPopupNoEvent()
	{
	}
	
	private void setState(eState newState)
	{
		Utils.DebugLog("setting state " + newState.ToString());
		switch (newState)
		{
			case eState.WELCOME:
				checkRemoveStartup();
				break;
			case eState.NORMAL:
				checkRemoveStartup();
				if (charGriselda != null)
				{
					GameObject.Destroy(charGriselda.gameObject);
					charGriselda = null;
				}
				if (charFaragonda != null)
				{
					GameObject.Destroy(charFaragonda.gameObject);
					charFaragonda = null;
				}
				break;
		}
		m_currentState = newState;
	}
	
	public virtual void OnPopupCancelEvent()
	{
		switch (m_currentState)
		{
			case eState.SELECT_PREVIOUS_PLAYER:
				OnGoToScene("MainMenu");
				break;
		}
	}
	#endregion
	
	#region Registration events
	
	public void RegisterNewUnlockedFairy()
	{
		m_currentState = eState.ENTER_NAME;
		
		LoadStartingCharacters();
		
		CameraMainMenu.instance.OnWelcomeRegisterEvent();
		
		if (UI_Hud.instance != null)
			UI_Hud.instance.gameObject.SetActive(false);
	}
	
	private void LoadStartingCharacters()
	{
		charGriselda = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbGriselda"))).GetComponent<Character>();
		Utils.parent(m_rootGriselda, charGriselda.gameObject);
		
		CastleLocation location = GetLocationByIndex(0);
		location.character = charGriselda.GetComponent<Character>();
		
		charFaragonda = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFaragonda"))).GetComponent<Character>();
		Utils.parent(m_rootFaragonda, charFaragonda.gameObject);
	}
	#endregion	//Registration events



	public void GetUnlockedRooms(ref List<CastleLocation> locationList)
	{
		if (locationList != null)
		{
			foreach(CastleLocation location in locations)
			{
				if (null != location)
				{
					if (location.IsUnlocked())
					{
						locationList.Add(location);
					}
				}
			}
		}
	}

	public int GetLocationIndex(CastleLocation location)
	{
		if (null != location)
		{
			for (int loop = 0; loop < locations.Count; loop++)
			{
				if (null != locations[loop] && locations[loop] == location)
				{
					return loop;
				}
			}
		}
		return -1;
	}
	
	public CastleLocation GetLocationByIndex(int location)
	{
		if (location >= 0 && location < locations.Count)
		{
			return locations[location];
		}
		return null;
	}
	
	#region Event Handlers
	
	public void OnWelcomeRegisterEvent()
	{
		setState(eState.WELCOME);
		
		GuiCastle.instance.HideLetterbox();
		
		UIManager.instance.blockInput = false;
		
		CastleLocation location = GetLocationByIndex(0);
		
		string strText = VersionState.FullVersion? "ALFEA_INTRO_3" : "ALFEA_INTRO_11";
		
		string[] intro = {TextManager.GetText("ALFEA_INTRO_1"), TextManager.GetText(strText)};
		GuiSpeechBubbles.instance.RequestSpeechBubble(location.MainCharacter.Head, intro, true);
		
		timer = 17;
	}
	
	public void OnReEnterNameEvent()
	{
		isPreviousPlayerAvailable = false;
		
		PopupManager.instance.ShowNameEnterPanel(this);
		
		timer = 1f;
		
		setState(eState.WELCOME);
	}
	
	public void OnSpeechBubbleClosedEvent()
	{	
		switch (m_currentState)
		{
			case eState.WELCOME:
				timer = 0;
				break;
			case eState.GRISELDA_GESTURE:
				timer = 0;
				break;
		}
	}
		
	public void OnKeyboardViewEvent()
	{
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) 
		{
			return;
		}
			
		isKeyboardViewActive = !isKeyboardViewActive;
		
		switch (m_currentState)
		{
			case eState.WELCOME:
                    break;
			case eState.ENTER_NAME:
				CameraMainMenu.instance.OnKeyBoardViewEvent();
				PopupManager.instance.OnKeyBoardViewEvent();
				GuiSpeechBubbles.instance.OnKeyBoardViewEvent();
				break;
		}
	}
	
	public void OnGoToScene(string nextLocation)
	{
		nextScene = nextLocation;
		
		UIManager.instance.blockInput = true;
		
		InputManagerMainMenu.instance.BlockInput(true);
		
		TransitionManager.OnFadeOutCompletedEvent += OnFadeOutCompletedEvent;
		TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
		
		if (ToastDisplayManager.instance != null)
			ToastDisplayManager.instance.OnToastPressed();
			
		setState(eState.EXITING_SCENE);
	}

	public void OnSearchPreviousPlayersSuccessEvent(List<string> players)
	{
		isInternetAvailable = true;
		
		ServerManager.SearchPreviousPlayersSuccessEvent -= OnSearchPreviousPlayersSuccessEvent;
		ServerManager.SearchPreviousPlayersFailEvent -= OnSearchPreviousPlayersFailEvent;
		
		if (players.Count > 0)
		{
			previousPlayers = players;
			isPreviousPlayerAvailable = true;
		}
		else
		{
			isPreviousPlayerAvailable = false;
		}
		
		if (m_currentState == eState.TEST_INTERNET_CONNECTION)
		{
			setState(eState.WELCOME);
		}
		
		timer = 0.1f;
	}
	
	public void OnSearchPreviousPlayersFailEvent(string error)
	{
		isInternetAvailable = true;
		
		ServerManager.SearchPreviousPlayersSuccessEvent -= OnSearchPreviousPlayersSuccessEvent;
		ServerManager.SearchPreviousPlayersFailEvent -= OnSearchPreviousPlayersFailEvent;
		
		Utils.DebugLog("OnSearchPreviousPlayersFailEvent: Fail: " + error + " " + m_currentState);
		
		isPreviousPlayerAvailable = false;
		
		if (m_currentState == eState.TEST_INTERNET_CONNECTION)
		{
			setState(eState.WELCOME);
		}
		
		timer = 0.1f;
	}
	#endregion
	
	#region MonoBehaviour implementation
	/// <summary>
	/// Reset the main menu camera state if Game Stage is "Invalid"
	/// </summary>
	void Awake() 
	{
		eGameStageWelcome gameStage = PlayerManager.CurrentGameStage;
		if (gameStage == eGameStageWelcome.INVALID || gameStage == eGameStageWelcome.FIRST_LAUNCH)
		{
			float[] rotations = {0};
			PlayerPrefsX.SetFloatArray("MainMenuCameraState", rotations);
		}
		instance = this;
	}
	
	void OnEnable()
	{
		previousPlayers.Clear();
		isInternetAvailable = false;
		isPreviousPlayerAvailable = false;
		
		PlayerManager.TreasureMadeAvailableEvent += OnTreasureMadeAvailableEvent;
		PlayerManager.WatchGraduationCeremony += OnWatchGraduationCeremony;
		
		GuiSkipIntro.PlayIntroEvent += OnPlayIntroEvent;
		GuiSkipIntro.SkipIntroEvent += OnSkipIntroEvent;
		
		PopupShop.StylePackPurchased 		+= OnStylePackPurchasedEvent;
		
		PopupDiary.BlockInputEvent 			+= OnBlockInputEvent;
		PopupShop.BlockInputEvent 			+= OnBlockInputEvent;
		PopupMyClub.BlockInputEvent 		+= OnBlockInputEvent;
		PopupOptions.BlockInputEvent 		+= OnBlockInputEvent;
		PopupErrands.GoToErrandLocation		+= OnGoToErrandLocationEvent;
		GuiConstantsCurrency.LevelUpEvent	+= OnGoToErrandLocationEvent;
		PopupMyClub.GoToBloomsDormEvent 	+= OnGoToBloomsDormEvent;
		PopupMyClub.GoToFriendsDormEvent	+= OnGoToFriendsDormEvent;
		PopupMyClub.GoToPlayerDormEvent 	+= OnGoToDormEvent;
		PopupMyClub.GoToBoutiqueEvent 		+= OnGoToBoutiqueEvent;
		GuiButtonsTopLeft.OpenDiaryEvent 		+= OnOpenDiaryEvent;
		GuiButtonsTopLeft.GoToAlfeaEvent 	+= OnGoToAlfeaEvent;
		GuiButtonsTopLeft.GoToDormitoryEvent+= OnGoToDormEvent;
		GuiButtonsTopLeft.GoToBoutiqueEvent	+= OnGoToBoutiqueEvent;
		GuiButtonsTopLeft.GoToMyClubEvent	+= OnGoToMyClubEvent;
		
		GuiConstantsCurrency.OpenOptionsEvent 			+= OnOpenOptionsEvent;
		GuiConstantsCurrency.OpenRoomInfoEvent 			+= OnOpenRoomInfoEvent;
	}

	
	void OnDisable()
	{
		PlayerManager.TreasureMadeAvailableEvent -= OnTreasureMadeAvailableEvent;
		PlayerManager.WatchGraduationCeremony -= OnWatchGraduationCeremony;
		
		GuiSkipIntro.PlayIntroEvent -= OnPlayIntroEvent;
		GuiSkipIntro.SkipIntroEvent -= OnSkipIntroEvent;
		
		PopupShop.StylePackPurchased 		-= OnStylePackPurchasedEvent;
		
		PopupDiary.BlockInputEvent 			-= OnBlockInputEvent;
		PopupShop.BlockInputEvent 			-= OnBlockInputEvent;
		PopupMyClub.BlockInputEvent 		-= OnBlockInputEvent;
		PopupOptions.BlockInputEvent 		-= OnBlockInputEvent;
		PopupErrands.GoToErrandLocation		-= OnGoToErrandLocationEvent;
		GuiConstantsCurrency.LevelUpEvent	-= OnGoToErrandLocationEvent;
		PopupMyClub.GoToBloomsDormEvent 	-= OnGoToBloomsDormEvent;
		PopupMyClub.GoToFriendsDormEvent	-= OnGoToFriendsDormEvent;
		PopupMyClub.GoToPlayerDormEvent 	-= OnGoToDormEvent;
		PopupMyClub.GoToBoutiqueEvent 		-= OnGoToBoutiqueEvent;
		GuiButtonsTopLeft.OpenDiaryEvent 		-= OnOpenDiaryEvent;
		GuiButtonsTopLeft.GoToAlfeaEvent 	-= OnGoToAlfeaEvent;
		GuiButtonsTopLeft.GoToDormitoryEvent-= OnGoToDormEvent;
		GuiButtonsTopLeft.GoToBoutiqueEvent	-= OnGoToBoutiqueEvent;
		GuiButtonsTopLeft.GoToMyClubEvent	-= OnGoToMyClubEvent;
		
		GuiConstantsCurrency.OpenOptionsEvent 			-= OnOpenOptionsEvent;
		GuiConstantsCurrency.OpenRoomInfoEvent 			-= OnOpenRoomInfoEvent;
	}
	
	void Start()
	{
		PlayerManager.SetLocationVisited(eAlfeaLocation.ALFEA_CASTLE, true);
		
		UIManager.instance.blockInput = true;
		InputManagerMainMenu.instance.BlockInput(true);
		
		isKeyboardViewActive = false;
		
		Invoke("InitCastleLocations", 0.1f);
		Invoke("StartScene", 0.2f);
		
		setState(eState.INIT);
	}
	
	void Update()
	{
		switch (m_currentState)
		{
			case eState.WELCOME:
				timer -= Time.deltaTime;
				if (timer <= 0)
				{
					if (!isInternetAvailable)
					{
						ServerManager.SearchPreviousPlayersSuccessEvent -= OnSearchPreviousPlayersSuccessEvent;
						ServerManager.SearchPreviousPlayersFailEvent -= OnSearchPreviousPlayersFailEvent;
						
						PopupManager.instance.ShowRegistrationNoInternet(this);
						setState(eState.TEST_INTERNET_CONNECTION);
					}
					else if (isPreviousPlayerAvailable)
					{
						PopupManager.instance.ShowPreviousPlayersPanel(this);
						setState(eState.SELECT_PREVIOUS_PLAYER);
					}
					else
					{
						PopupManager.instance.ShowNameEnterPanel(this);
						
						CastleLocation locationFaragonda = GetLocationByIndex(0);
						string[] introFaragonda = {TextManager.GetText("ALFEA_INTRO_4"), TextManager.GetText("ALFEA_INTRO_4.5")};
						GuiSpeechBubbles.instance.RequestSpeechBubble(locationFaragonda.MainCharacter.Head, introFaragonda, true);
						
						timer = 12f;
						
						setState(eState.ENTER_NAME);
					}
				}
				break;
				
			case eState.TEST_INTERNET_CONNECTION:
				break;
				
			case eState.SELECT_PREVIOUS_PLAYER:
				if (timer > 0)
				{
					timer -= Time.deltaTime;
					if (timer <= 0)
					{
						PopupManager.instance.ShowNameEnterPanel(this);
										
						CastleLocation locationFaragonda = GetLocationByIndex(0);
						string[] introFaragonda = {TextManager.GetText("ALFEA_INTRO_4"), TextManager.GetText("ALFEA_INTRO_4.5")};
						GuiSpeechBubbles.instance.RequestSpeechBubble(locationFaragonda.MainCharacter.Head, introFaragonda, true);
						timer = 12f;
						
						setState(eState.ENTER_NAME);
					}
				}
				break;
				
			case eState.ENTER_NAME:
				if (timer > 0)
				{
					timer -= Time.deltaTime;
					if (timer <= 0)
					{
						CastleLocation locationFaragonda = GetLocationByIndex(0);
						string[] introFaragonda = {TextManager.GetText("ALFEA_INTRO_4"), TextManager.GetText("ALFEA_INTRO_4.5")};
						GuiSpeechBubbles.instance.RequestSpeechBubble(locationFaragonda.MainCharacter.Head, introFaragonda, true);
					}
				}
				break;
				
			case eState.SELECT_HOUSE:
				timer -= Time.deltaTime;
				if (timer <= 0 && timer > -99)
				{
					timer = -99;
					PopupManager.instance.ShowSelectHousePanel(this);
				}
				break;
				
			case eState.CONFIRM_NAME:
				timer -= Time.deltaTime;
				if (timer <= 0)
				{
					setState(eState.REGISTER_NAME);

					GoogleAnalytics.LogEvent("Game", "Start", PlayerManager.House.ToString(), 0);
				}
				break;
				
			case eState.GRISELDA_GESTURE:
				timer -= Time.deltaTime;
				if (timer <= 0)
				{
					charGriselda.PlayAnim("Intro");
					timer = 1.15f;

					setState(eState.ACCEPT_NAME);
				}
				break;
				
			case eState.ACCEPT_NAME:
				timer -= Time.deltaTime;
				if (timer <= 0)
				{					
					// manualy unlock Alfeas Office
					timerIntroFaragonda = 3f;
					
					CameraMainMenu.instance.OnIntroToFaragondaEvent();
					
					if (UnlockLocation != null)
					{
						UnlockLocation(eAlfeaLocation.FARAGONDAS_OFFICE);
					}					
					
					isFaragondaIntroAnimOn = false;
					
					setState(eState.GO_TO_FARAGONDA);
				}
				break;
				
			case eState.GO_TO_FARAGONDA:
				timerIntroFaragonda -= Time.deltaTime;
				
				
				if (timerIntroFaragonda <= 0)
				{
					if (!isFaragondaIntroAnimOn)
					{
						charFaragonda.PlayAnim("Intro");
						isFaragondaIntroAnimOn = true;
						timerIntroFaragonda = 2.2f;
					}
					else
					{
						GoToFaragondas();
					}
				}
				break;
				
			case eState.ENTERING_SCENE:
				break;
				
			case eState.NORMAL:
				TaskManager.Update();
				break;
				
			case eState.EXITING_SCENE:
				break;
		}
	}
	#endregion
	
	// To be used when player registers and we got to go location, so the Intro objects get destroyed.
	private void checkRemoveStartup()
	{
		if (m_introObjects.Count > 0)
		{
			for (int loop = 0; loop < m_introObjects.Count; loop++)
			{
				Destroy(m_introObjects[loop]);
			}
			m_introObjects.Clear();
			
			Resources.UnloadUnusedAssets();
		}
	}
	
	#region Treasure Events
	private void OnTreasureMadeAvailableEvent()
	{
		int fairyLevel = PlayerManager.FairyLevel;
		
		//Fairy level 1 to 9, treasure available
		if ((fairyLevel >= 1 && fairyLevel <= 9) && PlayerManager.IsTreasureAvailable)
		{
			eAlfeaLocation treasureLocation = PlayerManager.GetTreasureLocation();
			int level = PlayerManager.GetFairyLevel() - 1;
			if (level < 0)
			{
				level = 0;
			}
			else if (level >= treasureLocationsAlfea.Length)
			{
				level = treasureLocationsAlfea.Length - 1;
			}
							
			GameObject tresureNewFairy = (GameObject)Instantiate(pfbTreasureAlfea[fairyLevel - 1]);
			
			if (null != tresureNewFairy)
			{
				tresureNewFairy.transform.position = treasureLocationsAlfea[level].position;
			}
			else
			{
				Utils.DebugLog("Warning: CastleManager->StartScene: Couldn't instantiate treasure in Alfea.");
			}
		}
	}
	
	private void OnWatchGraduationCeremony()
	{
		OnGoToErrandLocationEvent(eAlfeaLocation.WATCH_GRAD_CEREMONY);
	}
	#endregion
	
	#region Event handlers
	private void OnStylePackPurchasedEvent(string packId, bool isAvatarPack)
	{
		PlayerPrefs.SetInt("OpenSceneWithPack", 1);
		PlayerPrefs.SetString("CurrentPackName", packId);

		if (isAvatarPack)
		{
			OnGoToErrandLocationEvent(eAlfeaLocation.BOUTIQUE);
		}
		else
		{
			OnGoToErrandLocationEvent(eAlfeaLocation.DORMITORY);
		}
	}
		
	void OnPlayIntroEvent()
	{
		Debug.LogWarning("on play intro");
		PlayerManager.CurrentGameStage = eGameStageWelcome.FIRST_LAUNCH;
		PlayerPrefs.SetInt("AlfeaIntroPopupViewed", 0);
		
		float[] state = {0};
		PlayerPrefsX.SetFloatArray("MainMenuCameraState", state);
		
		ErrandManager.Reset();
		PlayerManager.Reset();
		TaskManager.Reset();
		
		string fileFolder = Helpers.GetFileFolderPath();
		string fileName = fileFolder + "MyFairyAvatar.txt";
		string castleDataFilename = fileFolder + "PlayerDorm.txt";
		
		File.Delete(fileName);
		File.Delete(castleDataFilename);
		
		StartScene();
	}
	
	void OnSkipIntroEvent()
	{
		PlayerManager.CurrentGameStage = eGameStageWelcome.VISITED_DORM_4;
		
		if (!PlayerPrefs.HasKey("PlayerName") || PlayerPrefs.GetString("PlayerName") == string.Empty)
		{
			//Default name
			PlayerPrefs.SetString("PlayerName", "Player");
		}
		
		float[] state = {0};
		PlayerPrefsX.SetFloatArray("MainMenuCameraState", state);
		
		if (UnlockLocation != null)
		{
			UnlockLocations();
		}
		
		isKeyboardViewActive = false;
		
		CameraMainMenu.instance.OnSkipIntroEvent();
		
		UIManager.instance.blockInput = false;
		
		InputManagerMainMenu.instance.BlockInput(false);
		
		if (null != MusicLibrary.instance)
		{
			MusicLibrary.instance.PlayRandomAlfeaTrack();
		}
		
		setState(eState.NORMAL);
	}
	
	private void InitCastleLocations()
	{
		if (!LoadCastleData("MyCastleData", false, true))
		{
			//No castle data, so make new castle based on level
			for (int loop = 0; loop < locations.Count; loop++)
			{
				if (null != locations[loop])
				{
					locations[loop].InitDefaults();
				}
			}
		}
	}
	
	private void StartScene()
	{
		setState(eState.ENTERING_SCENE);
		
		eGameStageWelcome gameStage = PlayerManager.CurrentGameStage;
		if (gameStage == eGameStageWelcome.INVALID || gameStage == eGameStageWelcome.FIRST_LAUNCH)
		{
			isInternetAvailable = true;
			if (!Application.isEditor && Application.platform != RuntimePlatform.WindowsPlayer) 
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					isInternetAvailable = false;
				}
			}
			
			//Do not call the search function if there is no internet
			if (isInternetAvailable && VersionState.FullVersion)
			{
				isInternetAvailable = false;
				
				ServerManager.SearchPreviousPlayersSuccessEvent += OnSearchPreviousPlayersSuccessEvent;
				ServerManager.SearchPreviousPlayersFailEvent += OnSearchPreviousPlayersFailEvent;
				
				ServerManager.instance.SearchForPreviousPlayers();
			}
			
			GuiCastle.instance.ClearLocationGuis();
			GuiCastle.instance.ShowLetterbox();
			
			LockAllLocations();
			
			charGriselda = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbGriselda"))).GetComponent<Character>();
			Utils.parent(m_rootGriselda, charGriselda.gameObject);
			
			CastleLocation location = GetLocationByIndex(0);
			location.character = charGriselda.GetComponent<Character>();
			
			charFaragonda = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFaragonda"))).GetComponent<Character>();
			Utils.parent(m_rootFaragonda, charFaragonda.gameObject);
			
			GameObject introRabbits = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbIntroRabbits"));
			Utils.parent(introSceneObjects, introRabbits);
			m_introObjects.Add(introRabbits);
			
			if (null != introSceneObjects)
			{
				Animation[] anims = introSceneObjects.GetComponentsInChildren<Animation>();
				if (anims.Length > 0)
				{
   					foreach(Animation anim in anims)
					{
						anim.Stop();
						anim.Play();
					}
				}
			}
			
			CameraMainMenu.instance.OnStartIntroEvent();
			
			if (null != MusicLibrary.instance)
			{
				MusicLibrary.instance.PlayMusic(MusicLibrary.eTrack.INTRO);
			}

			UIManager.instance.blockInput = false;
		}
		else
		{
			setState(eState.NORMAL);
			UnlockLocations();

			CameraMainMenu.instance.OnStartNormallyEvent();
			
			if (null != MusicLibrary.instance)
			{
				MusicLibrary.instance.PlayRandomAlfeaTrack();
			}
			
			bool alfeaRoomPopupViewed = false;
			if (PlayerPrefs.HasKey("AlfeaIntroPopupViewed") && PlayerPrefs.GetInt("AlfeaIntroPopupViewed") == 1)
			{
				alfeaRoomPopupViewed = true;
			}
			if (PlayerManager.FairyLevel == 1 && !alfeaRoomPopupViewed)
			{
				StartCoroutine("ShowAlfeaIntroPopup");

				UIManager.instance.blockInput = false;
				
				InputManagerMainMenu.instance.BlockInput(false);
			}
			else
			{
				UIManager.instance.blockInput = false;
				
				InputManagerMainMenu.instance.BlockInput(false);
			}

			if (alfeaRoomPopupViewed && GuiConstantsCurrency.instance != null)
			{
				GuiConstantsCurrency.instance.ShowRoomInfoButton();
			}
		}
		
		if (PlayerManager.IsTreasureAvailable)
		{
			OnTreasureMadeAvailableEvent();
		}
		
		//Fade in
		TransitionManager.OnFadeInCompletedEvent += OnFadeInCompletedEvent;
		TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 0.75f);
	}
	
	private IEnumerator ShowAlfeaIntroPopup()
	{		
		yield return new WaitForSeconds(1.5f);
		
		PlayerPrefs.SetInt("AlfeaIntroPopupViewed", 1);
		setState(eState.NORMAL);
	}
	
	private void UnlockLocations()
	{		
		for (int loop = 0; loop < 17; loop++)
		{
			if (PlayerManager.IsLocationUnlocked((eAlfeaLocation)loop))
			{
				if (UnlockLocation != null)			//Check if there is a subscriber to the event
				{
					Utils.DebugLog((eAlfeaLocation)loop);
					UnlockLocation((eAlfeaLocation)loop);
				}
			}
			else
			{
				if (LockLocation != null)
				{
					LockLocation((eAlfeaLocation)loop);
				}
			}
		}
	}
	
	private void LockAllLocations()
	{		
		for (int loop = 0; loop < 17; loop++)
		{
			if (LockLocation != null)
			{
				LockLocation((eAlfeaLocation)loop);
			}
		}
	}
	
	void OnFadeInCompletedEvent()
	{
		TransitionManager.OnFadeInCompletedEvent -= OnFadeInCompletedEvent;
	}
	
	void OnFadeOutCompletedEvent()
	{
		TransitionManager.OnFadeOutCompletedEvent -= OnFadeOutCompletedEvent;
		
		eGameStageWelcome gameStage = PlayerManager.CurrentGameStage;
		if (gameStage == eGameStageWelcome.REGISTERED_PLAYER)
		{
			CameraMainMenu.instance.ResetCamera();
		}
		
		if (m_currentState == eState.EXITING_SCENE)
		{
			if (string.Empty != nextScene)
			{
				PlayerPrefs.SetString("GameInfo_LoadingScene", nextScene);	//Load a new scene
				Application.LoadLevel("LoadingScreen");
			}
			else
			{
				Utils.DebugLog("Warning: No 'next scene' found!");
			}
		}
	}
	
	/**
	 * Whenever a popup comes up, we block the input for the underlying scene
	 */
	void OnBlockInputEvent(bool isBlocked)
	{
		InputManagerMainMenu.instance.BlockInput(isBlocked);
	}
	
	void OnOpenRoomInfoEvent()
	{
		PopupManager.instance.ShowAlfeaIntroPanel(this);
		
		InputManagerMainMenu.instance.BlockInput(true);
		
		setState(eState.ALFEA_INTRO_POPUP);
	}
	
	void OnOpenOptionsEvent()
	{
		if (null != PopupOptions.instance)
		{
			PopupOptions.instance.Show(PopupOptions.eOptionsPage.OPTIONS);
		}
	}
	
	void OnOpenLevelUpEvent()
	{
		Utils.DebugLog("Opening Faragonda's Room to Level Up");
	}
	
	void OnOpenDiaryEvent()
	{
		if (null != PopupBuyItem.instance)
		{
			PopupBuyItem.instance.Hide();
		}
		
		if (null != PopupDiary.instance)
		{
			PopupDiary.instance.Show();
		}
	}
	
	void OnGoToMyClubEvent(int tabIndex)
	{
		if (null != PopupBuyItem.instance)
		{
			PopupBuyItem.instance.Hide();
		}
		
		if (null != PopupMyClub.instance)
		{
			PopupMyClub.instance.Show();
			if (tabIndex == 1)
			{
				PopupMyClub.instance.OnShowMessagesListPanel();
			}
			else if (tabIndex == 2)
			{
				PopupMyClub.instance.OnShowFriendsListPanel();
			}
		}
	}
	
	void OnGoToBoutiqueEvent()
	{
		OnGoToScene("AvatarCreator");
	}
	
	void OnGoToDormEvent()
	{
		OnGoToScene("Room_Dorm");
	}
	
	void OnGoToAlfeaEvent()
	{
		
	}
	
	void GoToFaragondas()
	{
		OnGoToScene("Room_Faragonda");
	}
	
	void OnGoToBloomsDormEvent()
	{
		OnGoToErrandLocationEvent(eAlfeaLocation.BLOOMS_DORMITORY);
	}
	
	void OnGoToFriendsDormEvent()
	{
		OnGoToErrandLocationEvent(eAlfeaLocation.FRIENDS_DORMITORY);
	}
	
	internal void OnGoToErrandLocationEvent(eAlfeaLocation location)
	{
		switch(location)
		{
			case eAlfeaLocation.NULL:
			default:
				break;
			case eAlfeaLocation.BLOOMS_DORMITORY:
				OnGoToScene("Room_Bloom");
				break;
			case eAlfeaLocation.BOUTIQUE:
				OnGoToScene("AvatarCreator");
				break;
			case eAlfeaLocation.DORMITORY:
				OnGoToScene("Room_Dorm");
				break;
			case eAlfeaLocation.FARAGONDAS_OFFICE:
				OnGoToScene("Room_Faragonda");
				break;
			case eAlfeaLocation.GREENHOUSE:
				OnGoToScene("Room_Greenhouse");
				break;
			case eAlfeaLocation.HISTORY_OF_MAGIC:
				OnGoToScene("Room_HistoryOfMagic");
				break;
			case eAlfeaLocation.HERBOLOGY:
				OnGoToScene("Room_Herbology");
				break;
			case eAlfeaLocation.MAGIC_ARCHIVE:
				OnGoToScene("Room_MagicArchive");
				break;
			case eAlfeaLocation.TECNA_LAB:
				OnGoToScene("Room_TecnaLab");
				break;
			case eAlfeaLocation.ELEMENTAL_SPELLS:
				OnGoToScene("Room_ElementalSpells");
				break;
			case eAlfeaLocation.POTIONS_LAB:
				OnGoToScene("Room_PotionsLab");
				break;
			case eAlfeaLocation.PALLADIUM_LAB:
				OnGoToScene("Room_PalladiumLab");
				break;
			case eAlfeaLocation.LEVEL_UP:
				string ceremonyType = PlayerManager.GetLevelUpCeremonyType(PlayerManager.FairyLevel);
				switch (ceremonyType)
				{
					case "Standard":
						OnGoToScene("Room_LevelUp");
						break;
					case "BelievixWings":
						OnGoToScene("Room_BelievixCeremony");
						break;
					case "BloomixWings":
						OnGoToScene("Room_BloomixCeremony");
						break;
				}
				break;
			case eAlfeaLocation.FRIENDS_DORMITORY:
				OnGoToScene("Room_FriendsDorm");
				break;
			case eAlfeaLocation.NON_LOCALE_OPEN_MY_CLUB:
				OnGoToMyClubEvent(2);
				break;
			case eAlfeaLocation.WATCH_GRAD_CEREMONY:
				OnGoToScene("Room_LevelUp");
				break;
			case eAlfeaLocation.SIMULATOR_ROOM:
				OnGoToScene("Room_SimulatorRoom");
				break;
		}
	}
	#endregion
	
	/**
	 * FileName: 
	 * "local" - "MyCastleData" for local de/serialisation
	 * or
	 * "CastleData" for web mode from "BundleObjects/Persistent/Personalise/CastleData/CastleData/..." paths loaded from Resources folder
	 * 
	 * bLocal - We're using a castle on the local device, or a castle from web source
	 */
	private bool LoadCastleData(string FileName, bool bStoreUserPalObjects, bool bIsLocalCastle)
	{
		string fileFolder = GetFileFolderPath(bIsLocalCastle);
		
		if (UnityEngine.Application.isEditor || UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
		{
			string castleDataFilename = fileFolder + FileName + ".txt";
			
			Utils.DebugLog("Loading uncached castle data: " + castleDataFilename);
			if (File.Exists(castleDataFilename))
			{
				LoadJSON(castleDataFilename, bStoreUserPalObjects, bIsLocalCastle);
			}
			else
			{
				Utils.DebugLog("Castle data not found!");
				return false;
			}
			
		}
		else
		{
			string castleDataFilename = fileFolder + FileName;	//e.g. BundleObjects/Persistent/Personalise/CastleData/CastleData/CastleData_21eeadc7, from Resources folder
			
			//Check if it's a local castle or on the web
			//Local
			if (bIsLocalCastle)
			{
				castleDataFilename += ".txt";
				Utils.DebugLog("Loading castle data locally: " + castleDataFilename); 
				if (File.Exists(castleDataFilename))
				{
					Utils.DebugLog("Exists...");
					LoadJSON(castleDataFilename, bStoreUserPalObjects, bIsLocalCastle);
				}
				else
				{
					Utils.DebugLog("Castle data not found!");
					return false;
				}
			}
			else
			{
				Utils.DebugLog("Loading castle data from resources: " + castleDataFilename); 
				LoadJSON(castleDataFilename, bStoreUserPalObjects, bIsLocalCastle);
			}
		}
		
		return true;
	}

	private bool SaveCastleData(string FileName, bool bIsLocalCastle)
	{
		bool result = true;

		string fileFolder = GetFileFolderPath(bIsLocalCastle);
		string castleDataFilename = fileFolder + FileName + ".txt";
		
		//Do the save
		Utils.DebugLog("Saving castle data: " + castleDataFilename);
		SaveJSON(castleDataFilename);
		
		return result;
	}

	/**
	 * Wrapper to store the JSON string and do the ParseJSON
	 */
	private bool LoadJSON(string Filename, bool bStoreUserPalObjects, bool bIsLocalLevel)
	{
		if (UnityEngine.Application.isEditor || UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer || bIsLocalLevel)
		{
			StreamReader streamReader = new StreamReader(Filename);
			string inputText = streamReader.ReadToEnd();
			
			ParseJSON(inputText, bStoreUserPalObjects);
			
			streamReader.Close();
		}
		else
		{
			TextAsset txtAsset = (TextAsset)Resources.Load(Filename, typeof(TextAsset));
			if (txtAsset != null)
			{
				Stream stream = new MemoryStream(txtAsset.bytes);
				
				StreamReader streamReader = new StreamReader(stream);
				string inputText = streamReader.ReadToEnd();

				ParseJSON(inputText, bStoreUserPalObjects);
				
				streamReader.Close();
				stream.Close();
			}
			else
			{
				Utils.DebugLog("Failed to open text asset JSON for reading level");
				return false;
			}
		}
		
		return true;
	}
	
	/**
	 * Wrapper to store the JSON in the FileName
	 */
	private void SaveJSON(string Filename)
	{
		JSON JSONSection = new JSON();

		//Write each castle later from CastleLocations to the JSON via the WriteJSON function in CastleLocations
		List<JSON> JSONCastleLocations = new List<JSON>();
		
		for (int loop = 0; loop < locations.Count; loop++)
		{
			JSON locationJson = locations[loop].WriteJSON();
			JSONCastleLocations.Add(locationJson);
		}
		
		JSONSection["castleLocations"] = JSONCastleLocations;
		
		StreamWriter streamWriter = File.CreateText(Filename);
		streamWriter.Write(JSONSection.serialized);
		streamWriter.Close();
	}

	/**
	 * Convert JSON to CastleLocation objects
	 */
	private void ParseJSON(string InputText, bool bStoreUserPalObjects)
	{
		JSON JSONSection = new JSON() {serialized = InputText};
		JSON[] JSONCastleLocations  = JSONSection.ToArray<JSON>("castleLocations");	//DO NOT EDIT THIS! :)

		//Serialize into CastleLocation instances
		for (int loop = 0; loop < JSONCastleLocations.Length; loop++)
		{
			locations[loop].ReadJSON(JSONCastleLocations[loop]);
		}
	}
	
	private string GetFileFolderPath(bool bIsLocalCastle)
	{
		//LocalCastle 
		if (bIsLocalCastle)
		{			
			string fileFolder = string.Empty;	//Also a file prefix for save/load files. ../Alfea_Data (desktop)
			if (UnityEngine.Application.isEditor || UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.Android)
			{
				fileFolder = UnityEngine.Application.persistentDataPath + "/";
			}
			else
			{
				string alfeaAppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
				if (!alfeaAppDataPath.EndsWith("Documents"))
				{
					alfeaAppDataPath = Path.Combine(alfeaAppDataPath, "Documents");
				}
				fileFolder = alfeaAppDataPath + "/";
			}			
			return fileFolder;
		}
		else
		{
			//Editor play or desktop play 
			if (UnityEngine.Application.isEditor || UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
			{
				string castleDataFileFolder = "./Assets/Resources/CastleData/";
				return castleDataFileFolder;
			}
			else
			{
				//Loading from resources folder
				string castleDataFileFolder = "CastleData/";
				return castleDataFileFolder;
			}
		}
	}

	/**
	 * Instantiates a character outside of furniture (Griselda, Faranda, Whippy, etc.) 
	 * Called when zooming in.
	 */
	internal void loadCharacters(eAlfeaLocation location)
	{
		switch (location)
		{
			case eAlfeaLocation.HERBOLOGY:
                GameObject wiz_giggle = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbWizGig"));
				Utils.parent(m_WizGigRoot, wiz_giggle);
				m_zoomedInChars.Add(wiz_giggle);
			    break;
			case eAlfeaLocation.GREENHOUSE:
				FairyAvatar flora = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFairy09"))).GetComponent<FairyAvatar>();
				AvatarManager.LoadAvatar("Flora", flora, false);
				Utils.parent(m_FloraRoot, flora.gameObject);
				flora.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				flora.Init();
				m_zoomedInChars.Add(flora.gameObject);
			    break;
			case eAlfeaLocation.TECNA_LAB:
				FairyAvatar tecna = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFairy09"))).GetComponent<FairyAvatar>();
				AvatarManager.LoadAvatar("Tecna", tecna, false);
				Utils.parent(m_TecnaRoot, tecna.gameObject);
				tecna.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				tecna.Init();
				m_zoomedInChars.Add(tecna.gameObject);
			    break;
			case eAlfeaLocation.HISTORY_OF_MAGIC:
				FairyAvatar dafne = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFairy09"))).GetComponent<FairyAvatar>();
				AvatarManager.LoadAvatar("Dafne", dafne, false);
				Utils.parent(m_DafneRoot, dafne.gameObject);
				dafne.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				dafne.Init();
				m_zoomedInChars.Add(dafne.gameObject);
			    break;
			case eAlfeaLocation.ELEMENTAL_SPELLS:
				FairyAvatar musa = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFairy09"))).GetComponent<FairyAvatar>();
				AvatarManager.LoadAvatar("Musa", musa, false);
				Utils.parent(m_MusaRoot, musa.gameObject);
				musa.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				musa.Init();
				m_zoomedInChars.Add(musa.gameObject);
			    break;
			case eAlfeaLocation.POTIONS_LAB:
				FairyAvatar aisha = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFairy09"))).GetComponent<FairyAvatar>();
				AvatarManager.LoadAvatar("Aisha", aisha, false);
				Utils.parent(m_AishaRoot, aisha.gameObject);
				aisha.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				aisha.Init();
				m_zoomedInChars.Add(aisha.gameObject);
			    break;
			case eAlfeaLocation.FARAGONDAS_OFFICE:
				GameObject faragonda = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFaragonda"));
				Utils.parent(m_rootFaragonda, faragonda);
				m_zoomedInChars.Add(faragonda);
			    break;
			case eAlfeaLocation.BOUTIQUE:
				FairyAvatar stella = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFairy09"))).GetComponent<FairyAvatar>();
				AvatarManager.LoadAvatar("Stella", stella, false);
				Utils.parent(m_StellaRoot, stella.gameObject);
				stella.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				stella.Init();
				m_zoomedInChars.Add(stella.gameObject);
			    break;
			case eAlfeaLocation.PALLADIUM_LAB:
				GameObject palladium = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbPalladium"));
				Utils.parent(m_PalladiumRoot, palladium);
				m_zoomedInChars.Add(palladium);
			    break;
			case eAlfeaLocation.DORMITORY:
				FairyAvatar playerAvatar = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbFairy09"))).GetComponent<FairyAvatar>();
				AvatarManager.LoadAvatar("MyFairyAvatar", playerAvatar, true);
				Utils.parent(m_PlayerRoot, playerAvatar.gameObject);
				playerAvatar.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				playerAvatar.Init();
				m_zoomedInChars.Add(playerAvatar.gameObject);
			    break;
			case eAlfeaLocation.MAGIC_ARCHIVE:
				GameObject griseldaNormal = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/pfbGriselda"));
				Utils.parent(m_GriseldaNormalRoot, griseldaNormal);
				m_zoomedInChars.Add(griseldaNormal);
			    break;
		}
	}

	internal void unloadZoomedInCharacters()
	{
		if (m_zoomedInChars.Count > 0)
		{
			for (int loop = 0; loop < m_zoomedInChars.Count; loop++)
			{
				Destroy(m_zoomedInChars[loop]);
			}
			m_zoomedInChars.Clear();
		}
	}
	
	public void NoInternatOKPressed()
	{
		//We may still get LON from the server
		Utils.DebugLog("NoInternatOKPressed called");
		ServerManager.SearchPreviousPlayersSuccessEvent += OnSearchPreviousPlayersSuccessEvent;
		ServerManager.SearchPreviousPlayersFailEvent += OnSearchPreviousPlayersFailEvent;
		ServerManager.instance.SearchForPreviousPlayers();
	}
}
