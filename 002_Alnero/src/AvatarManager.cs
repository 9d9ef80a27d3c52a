/*
 * Runs the boutique dressing scene around a single fairy avatar. Start spawns the first fairy
 * template under the "Characters" object, loads the saved look into it, marks the location visited
 * and blocks input until the fade-in completes. A private state value gates popup replies,
 * Stella's chat lines and scene exit, while item changes from the outfit UI restyle the avatar,
 * optionally persist it and can trigger a rate-limited chat line. The many navigation events
 * subscribed in OnEnable all end in OnGoToScene, which saves, fades out and, once the fade
 * finishes, uploads the avatar and loads the target through the loading screen. Avatar loading
 * prefers an encrypted prefs entry, then a local text file, then the DefaultAvatar resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal class AvatarManager : MonoBehaviour, IPopupPanel
{
	private enum eState
	{
		ENTERING_SCENE = 0,
		WELCOME = 1,
		NORMAL = 2,
		SAVING_FAIRY = 3,
		EXITING_SCENE = 4,
		ROOM_INFO = 5,
		NUM_STATES = 6,
		NULL = 7
	}

	public FairyAvatarTemplates fairyTemplates;

	public UI_CustomisePanel m_outfitsPanel;

	private GameObject fairyContainer;

	private GameObject currentFairyObj;

	private GameObject stella;

	internal FairyAvatar currentFairyAvatar;

	private FairyAvatar stellaScript01;

	private NewCharacter stellaScript02;

	private string nextScene = string.Empty;

	/// <summary>
	/// Seconds left before another random chat line may appear; reset to 5 when a line is shown and
	/// counted down only in NORMAL.
	/// </summary>
	private float chatTimer;

	/// <summary>
	/// Seconds left before another locked-item message may appear; reset to 3 whenever one is
	/// shown.
	/// </summary>
	private float lockedChatTimer;

	/// <summary>
	/// Its default is ENTERING_SCENE (value 0), so a scene starts there even where Start does not
	/// assign a state.
	/// </summary>
	private eState m_currentState;

	/// <summary>
	/// Counts item changes made while in WELCOME; Update leaves WELCOME once this exceeds 2.
	/// </summary>
	private int welcomeCounter;

	/// <summary>
	/// Seconds spent in the room since Start; reported, truncated to whole seconds, when the
	/// fade-out finishes.
	/// </summary>
	private float roomTimer;

	private static Dictionary<string, int> gm;

	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened manager.
	/// </summary>
	public static AvatarManager instance = null;

	private eState currentState
	{
		get
		{
			return m_currentState;
		}
		set
		{
			m_currentState = value;
		}
	}

	/// <summary>
	/// Only ROOM_INFO reacts: the room info popup shown by OnOpenRoomInfoEvent passes this object
	/// as its panel, and closing it returns control to NORMAL.
	/// </summary>
	public virtual void OnPopupOkEvent()
	{
		switch (currentState)
		{
		case eState.ROOM_INFO:
			currentState = eState.NORMAL;
			break;
		case eState.NORMAL:
		case eState.ENTERING_SCENE:
		case eState.WELCOME:
		case eState.EXITING_SCENE:
			break;
		}
	}

	public virtual void OnPopupNoEvent()
	{
	}

	public virtual void OnPopupCancelEvent()
	{
		switch (currentState)
		{
		case eState.ROOM_INFO:
			currentState = eState.NORMAL;
			break;
		case eState.NORMAL:
		case eState.ENTERING_SCENE:
		case eState.WELCOME:
		case eState.SAVING_FAIRY:
		case eState.EXITING_SCENE:
			break;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Every handler added here is removed in OnDisable; the events are static, so a handler left
	/// attached would keep this manager reachable after it is gone. Both chat timers restart on
	/// each enable, so no chat line appears during the first seconds in the room.
	/// </summary>
	public void OnEnable()
	{
		PlayerManager.WatchGraduationCeremony += OnWatchGraduationCeremony;
		PopupShop.StylePackPurchased += OnStylePackPurchasedEvent;
		PopupDiary.BlockInputEvent += OnBlockInputEvent;
		PopupShop.BlockInputEvent += OnBlockInputEvent;
		PopupMyClub.BlockInputEvent += OnBlockInputEvent;
		PopupOptions.BlockInputEvent += OnBlockInputEvent;
		PopupErrands.GoToErrandLocation += OnGoToErrandLocationEvent;
		GuiConstantsCurrency.LevelUpEvent += OnGoToErrandLocationEvent;
		PopupMyClub.GoToBloomsDormEvent += OnGoToBloomsDormEvent;
		PopupMyClub.GoToFriendsDormEvent += OnGoToFriendsDormEvent;
		PopupMyClub.GoToPlayerDormEvent += OnGoToDormEvent;
		PopupMyClub.GoToBoutiqueEvent += OnGoToBoutiqueEvent;
		GuiButtonsTopLeft.OpenDiaryEvent += OnOpenDiaryEvent;
		GuiButtonsTopLeft.GoToAlfeaEvent += OnGoToAlfeaEvent;
		GuiButtonsTopLeft.GoToDormitoryEvent += OnGoToDormEvent;
		GuiButtonsTopLeft.GoToBoutiqueEvent += OnGoToBoutiqueEvent;
		GuiButtonsTopLeft.GoToMyClubEvent += OnGoToMyClubEvent;
		GuiConstantsCurrency.OpenOptionsEvent += OnOpenOptionsEvent;
		GuiConstantsCurrency.OpenRoomInfoEvent += OnOpenRoomInfoEvent;
		chatTimer = 5f;
		lockedChatTimer = 3f;
	}

	private void OnDisable()
	{
		PlayerManager.WatchGraduationCeremony -= OnWatchGraduationCeremony;
		PopupShop.StylePackPurchased -= OnStylePackPurchasedEvent;
		PopupDiary.BlockInputEvent -= OnBlockInputEvent;
		PopupShop.BlockInputEvent -= OnBlockInputEvent;
		PopupMyClub.BlockInputEvent -= OnBlockInputEvent;
		PopupOptions.BlockInputEvent -= OnBlockInputEvent;
		PopupErrands.GoToErrandLocation -= OnGoToErrandLocationEvent;
		GuiConstantsCurrency.LevelUpEvent -= OnGoToErrandLocationEvent;
		PopupMyClub.GoToBloomsDormEvent -= OnGoToBloomsDormEvent;
		PopupMyClub.GoToFriendsDormEvent -= OnGoToFriendsDormEvent;
		PopupMyClub.GoToPlayerDormEvent -= OnGoToDormEvent;
		PopupMyClub.GoToBoutiqueEvent -= OnGoToBoutiqueEvent;
		GuiButtonsTopLeft.OpenDiaryEvent -= OnOpenDiaryEvent;
		GuiButtonsTopLeft.GoToAlfeaEvent -= OnGoToAlfeaEvent;
		GuiButtonsTopLeft.GoToDormitoryEvent -= OnGoToDormEvent;
		GuiButtonsTopLeft.GoToBoutiqueEvent -= OnGoToBoutiqueEvent;
		GuiButtonsTopLeft.GoToMyClubEvent -= OnGoToMyClubEvent;
		GuiConstantsCurrency.OpenOptionsEvent -= OnOpenOptionsEvent;
		GuiConstantsCurrency.OpenRoomInfoEvent -= OnOpenRoomInfoEvent;
	}

	/// <summary>
	/// Input stays blocked from here until OnFadeInCompletedEvent, so the player cannot act while
	/// the scene fades in.
	/// </summary>
	private void Start()
	{
		fairyContainer = GameObject.Find("Characters");
		// The assistant whose head the chat bubbles come from.
		stellaScript02 = GameObject.Find("Stella").GetComponent<NewCharacter>();
		// The visited flag is set right away, so only the first entry to the boutique gets the
		// tutorial panel.
		bool isFirstVisit = false;
		if (!PlayerManager.IsLocationVisited(eAlfeaLocation.BOUTIQUE))
		{
			isFirstVisit = true;
			PlayerManager.SetLocationVisited(eAlfeaLocation.BOUTIQUE, true);
			PlayerManager.CurrentGameStage = eGameStageWelcome.VISITED_WARDROBE;
		}
		GoogleAnalytics.LogEvent("Room", "Enter", "Boutique");
		roomTimer = 0f;
		if (GuiConstantsCurrency.instance != null)
		{
			GuiConstantsCurrency.instance.ShowRoomInfoButton();
		}
		currentFairyObj = UnityEngine.Object.Instantiate(fairyTemplates.fairyTemplates[0].displayPrefab) as GameObject;
		if (currentFairyObj != null)
		{
			currentFairyObj.transform.parent = fairyContainer.transform;
			currentFairyObj.transform.localPosition = new Vector3(0f, 0f, 0f);
			currentFairyObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			currentFairyAvatar = currentFairyObj.GetComponent<FairyAvatar>();
			// LoadAvatar returns true in every case it completes, so Init runs after any load that
			// does not throw.
			if (LoadAvatar("MyFairyAvatar", currentFairyAvatar, true))
			{
				currentFairyAvatar.Init();
			}
			NewCharacter fairyCharacter = currentFairyObj.GetComponentInChildren<NewCharacter>();
			if (null != fairyCharacter)
			{
				// Adds the turn animations to the fairy's idle set so they can play while idling.
				fairyCharacter.AddAnimToIdle("TurnL");
				fairyCharacter.AddAnimToIdle("TurnR");
			}
		}
		if (isFirstVisit)
		{
			GameObject tutorialPrefab = (GameObject)Resources.Load("UI/Tutorial/pnlBoutiqueTutorial");
			if (tutorialPrefab != null)
			{
				GameObject tutorialPanel = (GameObject)UnityEngine.Object.Instantiate(tutorialPrefab);
				tutorialPanel.transform.parent = UI_Hud.GetRoot().transform;
				tutorialPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
				tutorialPanel.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		else
		{
			// A first visit skips this assignment but still starts in ENTERING_SCENE, the field's
			// default value.
			currentState = eState.ENTERING_SCENE;
		}
		UIManager.instance.blockInput = true;
		InputManagerAvatar.instance.BlockInput(true);
		if (null != MusicLibrary.instance)
		{
			MusicLibrary.instance.PlayMusic(MusicLibrary.eTrack.BOUTIQUE);
		}
		// Subscribing before starting the fade means the handler is attached when the fade-in
		// reports completion.
		TransitionManager.OnFadeInCompletedEvent += OnFadeInCompletedEvent;
		TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 0.5f);
	}

	/// <summary>
	/// The state switch drives the welcome flow and the chat timers. The camera check after it runs
	/// in every state, polling each frame until the camera has a head bone to aim at.
	/// </summary>
	private void Update()
	{
		roomTimer += Time.deltaTime;
		switch (currentState)
		{
		case eState.WELCOME:
			// Greater than 2 means the third change made in WELCOME ends it, which unlocks the
			// dormitory and shows the closing intro line.
			if (welcomeCounter > 2)
			{
				GuiConstantsAvatar.instance.UnlockDormitory();
				string[] text = new string[1] { TextManager.GetText("BOUTIQUE_INTRO_4") };
				GuiSpeechBubbles.instance.RequestSpeechBubble(stellaScript02.Head, text, true);
				currentState = eState.NORMAL;
			}
			break;
		case eState.NORMAL:
			TaskManager.Update();
			if (chatTimer > 0f)
			{
				// A timer may dip slightly below zero; the callers only test for a value greater
				// than zero.
				chatTimer -= Time.deltaTime;
			}
			if (lockedChatTimer > 0f)
			{
				lockedChatTimer -= Time.deltaTime;
			}
			break;
		case eState.ENTERING_SCENE:
		case eState.SAVING_FAIRY:
		case eState.EXITING_SCENE:
			break;
		}
		// Retried every frame while no target is set, because the head bone may not be found on
		// the first attempt.
		if (CameraAvatar.instance != null && CameraAvatar.instance.TargetAvatar == null && currentFairyObj != null)
		{
			Utils.DebugLog("trying to set CameraAvatar.instance.TargetAvatar");
			GameObject headBone = Utils.Find(currentFairyObj, "bn_head01");
			if (headBone != null)
			{
				CameraAvatar.instance.TargetAvatar = headBone.transform;
			}
		}
	}

	public void SaveAvatar()
	{
		if (!SaveAvatar("MyFairyAvatar", currentFairyAvatar, true))
		{
			Utils.DebugLog("App failed to save your Avatar.");
		}
	}

	public void TurnFairyLeft()
	{
		currentFairyAvatar.TurnLeft();
	}

	public void TurnFairyRight()
	{
		currentFairyAvatar.TurnRight();
	}

	public void OnChangeItemLockedEvent(int fairyLevelRequired)
	{
		StellaLockedItemResponse(fairyLevelRequired);
	}

	/// <summary>
	/// With saveAvatar true the change counts as wearing: it is logged as "Wear" and persisted at
	/// once. With false it is a try-on that is only logged. Either way the clothes counter grows
	/// and a chat line may follow.
	/// </summary>
	public void OnChangeItemEvent(EquipmentItem item, string anim, bool saveAvatar, int index = -1)
	{
		currentFairyAvatar.ChangeItem(item, anim, index);
		if (saveAvatar)
		{
			GoogleAnalytics.LogEvent("Style", "Wear", item.CurrentSlot + "_" + item.Template.Name);
			SaveAvatar();
		}
		else
		{
			GoogleAnalytics.LogEvent("Style", "TryOn", item.CurrentSlot + "_" + item.Template.Name);
		}
		PlayerManager.UpdateNumClothesChanged();
		StellaRandomResponse(item.Template.ItemCategory);
		if (currentState == eState.WELCOME)
		{
			welcomeCounter++;
		}
	}

	/// <summary>
	/// Throttled separately from random chat: a level hint, for example the locked text followed by
	/// " 5", shows at most once per 3 seconds.
	/// </summary>
	private void StellaLockedItemResponse(int fairyLevelRequired)
	{
		if (!(lockedChatTimer > 0f))
		{
			string[] text = new string[1] { TextManager.GetText("STELLA_CHAT_LOCKED") + " " + fairyLevelRequired };
			GuiSpeechBubbles.instance.RequestSpeechBubble(stellaScript02.Head, text, true);
			lockedChatTimer = 3f;
		}
	}

	/// <summary>
	/// roll is 0 to 99 and values from 51 upward return, so a line is chosen 51% of the time.
	/// Values 0 to 24 pick the _01 text and 25 to 50 pick _02; roll 30 on Hair gives
	/// STELLA_CHAT_HAIR_02.
	/// </summary>
	private void StellaRandomResponse(Category category)
	{
		if (chatTimer > 0f)
		{
			return;
		}
		string response = string.Empty;
		int roll = UnityEngine.Random.Range(0, 100);
		if (roll >= 51)
		{
			return;
		}
		switch (category)
		{
		case Category.Top:
			response = ((roll < 25) ? TextManager.GetText("STELLA_CHAT_TOP_01") : TextManager.GetText("STELLA_CHAT_TOP_02"));
			break;
		case Category.Trousers:
			response = ((roll < 25) ? TextManager.GetText("STELLA_CHAT_LEGS_01") : TextManager.GetText("STELLA_CHAT_LEGS_02"));
			break;
		case Category.Feet:
			response = ((roll < 25) ? TextManager.GetText("STELLA_CHAT_FEET_01") : TextManager.GetText("STELLA_CHAT_FEET_02"));
			break;
		case Category.Hair:
			response = ((roll < 25) ? TextManager.GetText("STELLA_CHAT_HAIR_01") : TextManager.GetText("STELLA_CHAT_HAIR_02"));
			break;
		case Category.Accessory:
			response = ((roll < 25) ? TextManager.GetText("STELLA_CHAT_BRACELET_01") : TextManager.GetText("STELLA_CHAT_BRACELET_02"));
			break;
		}
		// Categories outside the five listed leave response empty, so nothing is shown and
		// chatTimer is not reset.
		if (!(string.Empty == response))
		{
			string[] text = new string[1] { response };
			if (stellaScript02 == null)
			{
				Utils.DebugLog("Stella's an airhead");
			}
			else
			{
				GuiSpeechBubbles.instance.RequestSpeechBubble(stellaScript02.Head, text, true);
			}
			if (text == null)
			{
				Utils.DebugLog("Stella has nothing to say");
			}
			chatTimer = 5f;
		}
	}

	/// <summary>
	/// Closing a bubble returns NORMAL, ENTERING_SCENE and EXITING_SCENE to NORMAL; WELCOME,
	/// ROOM_INFO and SAVING_FAIRY are left unchanged.
	/// </summary>
	public void OnSpeechBubbleClosedEvent()
	{
		eState eState2 = currentState;
		if (eState2 == eState.WELCOME)
		{
			return;
		}
		switch (eState2)
		{
		default:
			return;
		case eState.NORMAL:
		case eState.ENTERING_SCENE:
		case eState.EXITING_SCENE:
			break;
		}
		currentState = eState.NORMAL;
	}

	private void OnWatchGraduationCeremony()
	{
		OnGoToErrandLocationEvent(eAlfeaLocation.WATCH_GRAD_CEREMONY);
	}

	/// <summary>
	/// Avatar packs are passed to the sliding menu in this scene. Any other pack is stored under
	/// OpenSceneWithPack and CurrentPackName in PlayerPrefs before leaving for the dormitory.
	/// </summary>
	private void OnStylePackPurchasedEvent(string packId, bool isAvatarPack)
	{
		if (isAvatarPack)
		{
			if (SlidingMenuAvatar.instance != null)
			{
				SlidingMenuAvatar.instance.OnStylePackPurchasedEvent(packId);
			}
		}
		else
		{
			PlayerPrefs.SetInt("OpenSceneWithPack", 1);
			PlayerPrefs.SetString("CurrentPackName", packId);
			OnGoToErrandLocationEvent(eAlfeaLocation.DORMITORY);
		}
	}

	private void OnFadeInCompletedEvent()
	{
		// Unsubscribes itself so that only the fade started in Start is handled here.
		TransitionManager.OnFadeInCompletedEvent -= OnFadeInCompletedEvent;
		UIManager.instance.blockInput = false;
		InputManagerAvatar.instance.BlockInput(false);
		if (currentState == eState.ENTERING_SCENE)
		{
			currentState = eState.NORMAL;
		}
	}

	/// <summary>
	/// Runs after the fade started by OnGoToScene. The avatar upload under "fairyAvatar16" happens
	/// whatever the state, but a scene loads only in EXITING_SCENE.
	/// </summary>
	private void OnFadeOutCompletedEvent()
	{
		TransitionManager.OnFadeOutCompletedEvent -= OnFadeOutCompletedEvent;
		GoogleAnalytics.LogEvent("Room", "Exit", "Boutique", (int)roomTimer);
		if (currentFairyAvatar != null && ServerManager.instance != null)
		{
			JSON json = currentFairyAvatar.GetJSON();
			if (json != null)
			{
				ServerManager.instance.SavePlayerData("fairyAvatar16", json.serialized);
			}
		}
		if (currentState == eState.EXITING_SCENE)
		{
			eGameStageWelcome currentGameStage = PlayerManager.CurrentGameStage;
			// Players at any of these early stages are sent to the dormitory whatever target was
			// chosen, and their stage moves on to VISITED_WARDROBE.
			if (currentGameStage == eGameStageWelcome.INVALID || currentGameStage == eGameStageWelcome.NULL || currentGameStage == eGameStageWelcome.REGISTERED_PLAYER || currentGameStage == eGameStageWelcome.VISITED_MS_FARAGONDA || currentGameStage == eGameStageWelcome.VISITED_DORM_1 || currentGameStage == eGameStageWelcome.VISITED_DORM_2)
			{
				PlayerManager.CurrentGameStage = eGameStageWelcome.VISITED_WARDROBE;
				PlayerPrefs.SetString("GameInfo_LoadingScene", "Room_Dorm");
				Application.LoadLevel("LoadingScreen");
			}
			else if (string.Empty != nextScene)
			{
				// The loading screen scene loads first, with the real destination stored under
				// GameInfo_LoadingScene.
				PlayerPrefs.SetString("GameInfo_LoadingScene", nextScene);
				Application.LoadLevel("LoadingScreen");
			}
			else
			{
				Utils.DebugLog("Warning: No 'next scene' found!");
			}
		}
	}

	private void OnBlockInputEvent(bool isBlocked)
	{
		InputManagerAvatar.instance.BlockInput(isBlocked);
	}

	/// <summary>
	/// Every exit path goes through here. nextScene is stored first because the fade-out handler
	/// reads it, and the avatar is saved before the fade begins. EXITING_SCENE is set last and is
	/// the state OnFadeOutCompletedEvent needs before it loads anything.
	/// </summary>
	private void OnGoToScene(string room)
	{
		nextScene = room;
		if (null != PopupBuyItem.instance)
		{
			PopupBuyItem.instance.Hide();
		}
		UIManager.instance.blockInput = true;
		InputManagerAvatar.instance.BlockInput(true);
		SaveAvatar();
		TransitionManager.OnFadeOutCompletedEvent += OnFadeOutCompletedEvent;
		TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("ButtonClick");
		}
		if (GuiSpeechBubbles.instance != null)
		{
			GuiSpeechBubbles.instance.OnHideGuiEvent();
		}
		if (ToastDisplayManager.instance != null)
		{
			ToastDisplayManager.instance.OnToastPressed();
		}
		currentState = eState.EXITING_SCENE;
	}

	private void OnGoToAlfeaEvent()
	{
		OnGoToScene("MainMenu");
	}

	private void OnGoToBoutiqueEvent()
	{
	}

	private void OnGoToDormEvent()
	{
		OnGoToScene("Room_Dorm");
	}

	/// <summary>
	/// tabIndex 1 opens the messages list and 2 the friends list; any other value leaves the popup
	/// on its default panel. The player stays in the scene.
	/// </summary>
	private void OnGoToMyClubEvent(int tabIndex)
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

	private void OnOpenDiaryEvent()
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

	private void OnOpenOptionsEvent()
	{
		if (null != PopupBuyItem.instance)
		{
			PopupBuyItem.instance.Hide();
		}
		if (null != PopupOptions.instance)
		{
			PopupOptions.instance.Show(PopupOptions.eOptionsPage.OPTIONS);
		}
	}

	private void OnOpenRoomInfoEvent()
	{
		if (null != PopupBuyItem.instance)
		{
			PopupBuyItem.instance.Hide();
		}
		// The state remains ROOM_INFO until the popup calls back with OK or Cancel.
		PopupManager.instance.ShowBoutiqueIntroPanel(this);
		currentState = eState.ROOM_INFO;
	}

	private void OnOpenLevelUpEvent()
	{
		Utils.DebugLog("Opening Faragonda's Room to Level Up");
	}

	private void OnGoToBloomsDormEvent()
	{
		OnGoToErrandLocationEvent(eAlfeaLocation.BLOOMS_DORMITORY);
	}

	private void OnGoToFriendsDormEvent()
	{
		OnGoToErrandLocationEvent(eAlfeaLocation.FRIENDS_DORMITORY);
	}

	/// <summary>
	/// Maps a location to its scene name; the level-up notification is routed here as well.
	/// BOUTIQUE and NULL do nothing because the player is already here, and NON_LOCALE_OPEN_MY_CLUB
	/// opens a popup without leaving.
	/// </summary>
	internal void OnGoToErrandLocationEvent(eAlfeaLocation location)
	{
		switch (location)
		{
		case eAlfeaLocation.ALFEA_CASTLE:
			OnGoToScene("MainMenu");
			break;
		case eAlfeaLocation.BLOOMS_DORMITORY:
			OnGoToScene("Room_Bloom");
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
			// The ceremony scene depends on the current fairy level; a ceremony type other than
			// the three named leaves the player where they are.
			switch (PlayerManager.GetLevelUpCeremonyType(PlayerManager.FairyLevel))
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
		case eAlfeaLocation.BOUTIQUE:
		case eAlfeaLocation.NULL:
			break;
		}
	}

	/// <summary>
	/// For a local avatar a failed load falls back to the DefaultAvatar resource under
	/// Avatars/Templates/. The path built into text is only used for the log, the fallback's own
	/// result is ignored, and the method returns true either way.
	/// </summary>
	public static bool LoadAvatar(string FileName, FairyAvatar destFairyAvatar, bool bIsLocalAvatar)
	{
		if (bIsLocalAvatar)
		{
			Utils.DebugLog("Loading avatar locally: " + FileName);
			if (!LoadJSON(FileName, destFairyAvatar, bIsLocalAvatar))
			{
				string fileFolderPath = GetFileFolderPath(false);
				string text = fileFolderPath + "DefaultAvatar";
				Utils.DebugLog("Doesn't exist - Loading avatar from resources: " + text);
				LoadJSON("DefaultAvatar", destFairyAvatar, false);
			}
		}
		else
		{
			Utils.DebugLog("Loading avatar from resources: " + FileName);
			LoadJSON(FileName, destFairyAvatar, bIsLocalAvatar);
		}
		return true;
	}

	/// <summary>
	/// Writes through SaveJSON into encrypted prefs under FileName plus "16", then returns true.
	/// </summary>
	private bool SaveAvatar(string FileName, FairyAvatar destFairyAvatar, bool bIsLocalAvatar)
	{
		Utils.DebugLog("Saving avatar: " + FileName);
		SaveJSON(FileName, destFairyAvatar);
		return true;
	}

	/// <summary>
	/// Reads FileName.txt from the local save folder and parses it without touching an avatar
	/// object; returns null when the file is absent.
	/// </summary>
	public static FairyData LoadFairyData(string Filename)
	{
		string fileFolderPath = GetFileFolderPath(true);
		string text = fileFolderPath + Filename + ".txt";
		if (File.Exists(text))
		{
			StreamReader streamReader = new StreamReader(text);
			string data = streamReader.ReadToEnd();
			streamReader.Close();
			return FairyAvatar.ReadJSONToData(data);
		}
		Debug.LogWarning("couldn't find file " + text);
		return null;
	}

	/// <summary>
	/// For a local load, the encrypted prefs entry under Filename plus "16" takes priority and is
	/// parsed with ReadJSON16, while a text file in the save folder is read with ReadJSON. For a
	/// resource load, Resources.Load receives the path without an extension. Returns false only
	/// when the local file or the resource is missing.
	/// </summary>
	private static bool LoadJSON(string Filename, FairyAvatar destFairyAvatar, bool bIsLocalLevel)
	{
		string fileFolderPath = GetFileFolderPath(bIsLocalLevel);
		string filePath = fileFolderPath + Filename;
		if (bIsLocalLevel)
		{
			if (EncryptedPlayerPrefs.HasKey(Filename + "16"))
			{
				string savedJson = EncryptedPlayerPrefs.GetString(Filename + "16");
				ParseJSON16(savedJson, destFairyAvatar);
			}
			else
			{
				if (!File.Exists(filePath + ".txt"))
				{
					return false;
				}
				StreamReader streamReader = new StreamReader(filePath + ".txt");
				string inputText = streamReader.ReadToEnd();
				ParseJSON(inputText, destFairyAvatar);
				streamReader.Close();
			}
		}
		else
		{
			TextAsset textAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
			if (textAsset != null)
			{
				Stream stream = new MemoryStream(textAsset.bytes);
				StreamReader streamReader = new StreamReader(stream);
				string inputText = streamReader.ReadToEnd();
				ParseJSON(inputText, destFairyAvatar);
				streamReader.Close();
				stream.Close();
			}
			else
			{
				Utils.DebugLog("Failed to open text asset JSON for reading avatar (" + filePath + ")");
				return false;
			}
		}
		return true;
	}

	private static void ParseJSON16(string Contents, FairyAvatar destFairyAvatar)
	{
		destFairyAvatar.ReadJSON16(Contents);
	}

	/// <summary>
	/// Stores the serialized avatar under Filename plus "16", the key LoadJSON checks first, so a
	/// saved avatar takes priority over any text file.
	/// </summary>
	private void SaveJSON(string Filename, FairyAvatar destFairyAvatar)
	{
		JSON json = destFairyAvatar.GetJSON();
		EncryptedPlayerPrefs.SetString(Filename + "16", json.serialized);
	}

	private static void ParseJSON(string InputText, FairyAvatar destFairyAvatar)
	{
		destFairyAvatar.ReadJSON(InputText);
	}

	/// <summary>
	/// Local paths end with a slash so a file name can be appended directly. The editor, Windows
	/// player and Android use the persistent data path. Other platforms use the personal folder,
	/// with "Documents" appended when it does not already end with that word.
	/// </summary>
	private static string GetFileFolderPath(bool bIsLocalAvatar)
	{
		if (bIsLocalAvatar)
		{
			string folderPath = string.Empty;
			if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.Android)
			{
				folderPath = Application.persistentDataPath + "/";
			}
			else
			{
				string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				if (!documentsPath.EndsWith("Documents"))
				{
					documentsPath = Path.Combine(documentsPath, "Documents");
				}
				folderPath = documentsPath + "/";
			}
			return folderPath;
		}
		// Non-local paths are relative to a Resources folder, as expected by the Resources.Load
		// call in LoadJSON.
		string result = "Avatars/Templates/";
		return result;
	}
}
