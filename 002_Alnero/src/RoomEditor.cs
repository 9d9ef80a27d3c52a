/*
 * Runs a single room scene. It loads the room's layout, handles object placement and the camera
 * swivel, and runs crafting and skill-study tasks for the location. It also opens and closes
 * popups, polls the server for messages, settings and theme data, and leaves through a loading
 * scene. Update calls the delegate in m_CurrentState each frame, but ChangeState only queues the
 * next delegate and raises the exiting flag, so on the next frame the old state's exit branch
 * installs the new one, whose first call only clears its entering flag. Inside the editing state,
 * m_RoomEditorState chooses the frame's work, and popup open and close methods move it between
 * values. Server requests are counted up when sent and down in static-event callbacks, which
 * setupEvents subscribes in Awake and OnDestroy removes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoomEditor : MonoBehaviour 
{
    //=========================================
    //  Enumeration Types
    //=========================================
	enum ePanelPosition
	{
		/// <summary>
		/// Panel layout values: IsItemPanelVisible maps PP_CATEGORIES_AND_ITEMS to the higher Y
		/// position and every other value to the lower one. SetRoomEditorActive forces
		/// PP_ROOM_NAME_ONLY for rooms whose catalogue source is None.
		/// </summary>
		PP_INVISIBLE,
		PP_CATEGORIES,
		PP_CATEGORIES_AND_ITEMS,
        PP_ROOM_NAME_ONLY
	};

    /// <summary>
    /// Records which popup was opened last. AddCurrentCraftingItemTask and the craft-info Buy
    /// branch read it to choose between the crafting and learning template lists, so it must be set
    /// before the craft-info popup is answered.
    /// </summary>
    enum ePopupType
    {
        PT_DIARY,
        PT_MYCLUB,
        PT_SHOP,
        PT_OPTIONS,
        PT_SENDMSG,
        PT_SPECIALOFFER,
        PT_UPGRADEAPP,
        PT_SIMULATORPOPUP,
        PT_CRAFTING_ITEM_START,
        PT_LEARNING_ITEM_START,
        PT_BUYITEM
    };

    /// <summary>
    /// Sub-state inside the editing state delegate. RoomEditorEditing switches on it every frame,
    /// and IsPopupActive treats a subset of these values as blocking popups.
    /// </summary>
    internal enum eRoomEditorState
	{
		RES_EDITING,									//  	Select objects and set behaviours.
		RES_MOVINGCAMERA,								//		Swivelling the camera around 90 degrees.
        RES_POPUP_CRAFT_INFO,                           //      Prompt to ask if player wants to begin crafting an item and waits for input.
        RES_POPUP_CRAFT_BUYITEM,                        //      Player has decided they want to buy an item they're crafting and wait for input.
        RES_POPUP_CRAFT_INPROGRESS,                     //      Player has decided to advance the crafting timer on an item and wait for input.
        RES_POPUP_ROOM_INTRO,
        RES_BUYITEMPOPUP,
        RES_DIARYPOPUP,
        RES_MYCLUBPOPUP,
        RES_SHOPPOPUP,
        RES_OPTIONSPOPUP,
        RES_SENDMSGPOPUP,
        RES_SPECIALOFFERPOPUP,
        RES_UPGRADEAPPPOPUP,
        RES_SIMULATORPOPUP
	};
	
    //========================================
    //  Other Types
    //========================================

    private StateRoomEditor m_StateInitialise;
    /// <summary>
    /// Each state is a delegate over one of the three RoomEditor* methods. Awake builds them once,
    /// and m_CurrentState only ever holds one of them.
    /// </summary>
    private StateRoomEditor m_StateEditing;
    private StateRoomEditor m_StateExiting;
    /// <summary>
    /// m_CurrentState runs each frame. m_NextState holds the state queued by ChangeState until the
    /// current state's exit branch copies it over.
    /// </summary>
    private StateRoomEditor m_CurrentState;
    private StateRoomEditor m_NextState;
    /// <summary>
    /// The two flags give every state three phases: entering on the first call after a switch,
    /// running when both are false, and exiting once ChangeState sets the second. No code path here
    /// sets both to true together.
    /// </summary>
    private bool m_bEnteringState;
    private bool m_bExitingState;
    private bool m_bASyncLoading;

    int m_CurrentCategoryIndex = -1;

    /// <summary>
    /// Set by SetRoomEditorActive. When false, the RES_EDITING frame skips play-area input, gizmo
    /// control and selection tracking, but objects and the camera still update.
    /// </summary>
    bool m_bRoomEditorInputActive = true;
    bool m_bRoomEditorAllowObjectSelection = true;
    /// <summary>
    /// Index of the object the move/rotate gizmo held on the previous editing frame, -1 for none.
    /// Comparing it with the current index detects the select and deselect edges that pause and
    /// resume the AI.
    /// </summary>
    int  m_ObjectSelectedLastFrame = -1;
    /// <summary>
    /// Seconds until the next message poll. The large start value holds the poll off until
    /// RoomEditorInitialise sets it to 3. After that, UpdateMessages sets 3600 when a request goes
    /// out, and either fetch callback shortens it to 45.
    /// </summary>
    float m_TimeUntilNextMessageFetch = 1000.0f;

    //=========================================
    //  Static data
    //=========================================
    public static RoomEditor instance;

    public Camera m_RenderCamera;
	public Camera m_GUICamera;
    public GameObject m_pfbBackgroundObject;

    public GameObject m_pfbGUIGoToButtons;
    public GameObject m_pfbGUICurrencyInfo;
    public GameObject m_pfbGUIRoomBanner;
    public GameObject m_pfbGUIToastPopup;
    public GameObject m_pfbGUIDailyBonusPopup;
    public GameObject m_pfbGUIKikoPopup;
    /// <summary>
    /// Created by CheckItemEarlyFinish the first time the advance prompt is needed, then only
    /// hidden and re-shown, so one instance serves the whole scene.
    /// </summary>
    private PopupAdvanceCraft m_popupAdvanceCraft;

    public GameObject m_pfbMyClubPopup;
    /// <summary>
    /// Each m_Cur* field holds the live instance of the matching m_pfb* popup, or null. The open
    /// methods return early while it is non-null, so at most one copy of each popup exists at a
    /// time.
    /// </summary>
    GameObject m_CurMyClubPopup;

    public GameObject m_pfbShopPopup;
    GameObject m_CurShopPopup;

    public GameObject m_pfbOptionsPopup;
    GameObject m_CurOptionsPopup;

    public GameObject m_pfbSendMsgPopup;
    GameObject m_CurSendMsgPopup;

    public GameObject m_pfbSpecialOfferPopup;
    GameObject m_CurSpecialOfferPopup;

    public GameObject m_pfbUpgradeAppPopup;
    GameObject m_CurUpgradeAppPopup;

    public GameObject[] m_pfbLightList;

    public GameObject m_AvatarResources;

	private bool	m_bItemsPanelActive;
	/// <summary>
	/// Visibility is kept as a flag plus a position that callers set together; IsItemPanelVisible
	/// hands both to the panel code.
	/// </summary>
	private ePanelPosition m_ItemsPanelPosition;
	private float	m_ItemsPanelDefaultYPos;
    private ePopupType m_PopupType;

	/// <summary>
	/// Set whenever a craft or learning task is queued. In this class only Awake and
	/// ResetPurchasedInventoryItemOrSkill clear it, so callers see it until they reset it.
	/// </summary>
	internal bool	m_bInventorySkillPurchased;
	/// <summary>
	/// Index into the template list for the room's item category. It is chosen in
	/// OnInventoryItemButtonPressed or OnSkillItemButtonPressed and read back when the player buys
	/// or starts the task.
	/// </summary>
	private int		m_InventorySkillItemIndex;
	/// <summary>
	/// Premium price returned when the buy-item popup is set up. It is charged on confirm and sent
	/// with the analytics events.
	/// </summary>
	private int		m_InventorySkillItemPrice;
    private LevelObjectTypes m_ObjectStoreCmp;

    /// <summary>
    /// Editing sub-state. Popup open methods set their own value here, and their BlockInput close
    /// handlers set it back to RES_EDITING.
    /// </summary>
    internal eRoomEditorState m_RoomEditorState;
    /// <summary>
    /// View index 0 to 3. UpdateIsometricCameraAngle maps it to a yaw of 315, 45, 135 or 225
    /// degrees, and the play-area conversions take their 45 degree rotation sign and axis flip from
    /// it.
    /// </summary>
    private int m_IsometricAngle;
    /// <summary>
    /// Target view queued by OnCategoryRotateScreenButtonPressed; it becomes m_IsometricAngle on
    /// the first swivel frame.
    /// </summary>
    private int m_NewIsometricAngle;

    /// <summary>
    /// Seconds left in a camera swivel, started at 0.48 and counted down in RES_MOVINGCAMERA.
    /// </summary>
    private float m_CameraMoveTimer;
    /// <summary>
    /// Seconds since this editor was created, advanced in Update. Settings polls wait until it
    /// passes 10, and the exit analytics event reports it as a whole number.
    /// </summary>
    private float m_RoomTimer;

    private RoomInfo m_RoomInfo;
    /// <summary>
    /// True while the room's first task still has time left. StartRoomTaskInfo only reloads task
    /// info while this is false, and UpdateRoomTaskInfo clears it once the finish time passes.
    /// </summary>
    private bool m_bRoomTaskActive;
    /// <summary>
    /// Finish time of the room's current task in TimeManager time; time remaining is this value
    /// minus TimeManager.GetTime(), so a negative result means finished.
    /// </summary>
    internal double m_CurrentRoomTimestamp;
    private string m_RoomTaskName;
    /// <summary>
    /// Skill bonus for inventory-list rooms, or -1 for every other catalogue source, as set by
    /// StartRoomTaskInfo.
    /// </summary>
    private float m_RoomTaskPerformanceBonus;

    /// <summary>
    /// Whether this location was already marked visited before this visit; Awake reads it before
    /// marking the room.
    /// </summary>
    private bool m_bRoomVisitedPreviously;

    /// <summary>
    /// Count of outstanding server requests. It goes up when a save, settings, theme or message
    /// request is sent and down in the matching success or fail callback.
    /// </summary>
    private int m_NumServerActionsActive;

    /// <summary>
    /// Guards the settings callbacks so only replies to requests sent by UpdateSettings are handled
    /// and counted down.
    /// </summary>
    private bool m_bRetrievingSettings;

    /// <summary>
    /// True while m_GameDataWWW is downloading. It blocks a second download and tells
    /// UpdateSettings to check for completion.
    /// </summary>
    private bool m_bRetrievingGameData;
    private int m_NewGameDataVersion;
    /// <summary>
    /// Expected checksum parsed from the download URL, or 0 when the URL holds none; downloaded
    /// bytes are written only when their checksum equals it.
    /// </summary>
    private uint m_NewGameDataChecksum;
    private WWW m_GameDataWWW;

    /// <summary>
    /// Scene name that the exiting state stores in PlayerPrefs for the loading screen; every exit
    /// path sets it before queuing the exiting state.
    /// </summary>
    private string m_ExitScene;

    //================================================================================
    // Functions
    //================================================================================

    void Awake()
    {
        // Static singleton reference; the latest RoomEditor to wake replaces it.
        instance = this;

        // The machine starts in the initialise state with the entering flag set, so the first
        // Update only clears that flag and the room loads on the second.
        m_StateInitialise = new StateRoomEditor(RoomEditorInitialise);
        m_StateEditing = new StateRoomEditor(RoomEditorEditing);
        m_StateExiting = new StateRoomEditor(RoomEditorExiting);
        m_bEnteringState = true;
        m_bExitingState = false;
        m_CurrentState = m_NextState = m_StateInitialise;
        m_bItemsPanelActive = false;
        m_ItemsPanelPosition = ePanelPosition.PP_INVISIBLE;
        m_bInventorySkillPurchased = false;
        m_bRoomTaskActive = false;
        m_NumServerActionsActive = 0;
        m_bRetrievingSettings = false;
        m_bRetrievingGameData = false;

        // Both scene lookups go by object name and component name. A missing ObjectTypesStore
        // leaves the store null without a message.
        GameObject ObjectTypesObj = GameObject.Find("ObjectTypesStore");
        m_ObjectStoreCmp = null;
        if (ObjectTypesObj)
        {
            m_ObjectStoreCmp = ObjectTypesObj.GetComponent("LevelObjectTypes") as LevelObjectTypes;
        }

        // Get the RoomInfo object from the scene
        GameObject RoomInfoObj = GameObject.Find("RoomInfo");
        // The rest of this method and most of the class dereference m_RoomInfo without a check, so
        // the scene needs a RoomInfo object carrying that component.
        m_RoomInfo = null;
        if (RoomInfoObj)
        {
            m_RoomInfo = RoomInfoObj.GetComponent("RoomInfo") as RoomInfo;
        }
        else
        {
            Debug.LogError("No RoomInfo object found!");
        }

        CreateLights();

        // Subscriptions made here are removed in OnDestroy; the handler lists in the two places
        // must stay matched.
        setupEvents();

        Instantiate(m_pfbBackgroundObject);
        Instantiate(m_AvatarResources);

        // Picks up a task already running at this location, so the timer state is known before the
        // first editing frame.
        StartRoomTaskInfo();

        // Room entry is logged with the location name. The matching exit log in RoomEditorExiting
        // adds the seconds spent.
        GoogleAnalytics.LogEvent("Room", "Enter", m_RoomInfo.m_AlfeaLocation.ToString(), 0);
        m_RoomTimer = 0.0f;
        m_bRoomVisitedPreviously = false;
        // The three listed locations are never marked visited here. For every other location, the
        // flag captured below reflects the state before this visit and the location is then
        // marked, so the first entry sees false and later ones see true.
        if (m_RoomInfo.m_AlfeaLocation != eAlfeaLocation.BLOOMS_DORMITORY &&
            m_RoomInfo.m_AlfeaLocation != eAlfeaLocation.FARAGONDAS_OFFICE && 
            m_RoomInfo.m_AlfeaLocation != eAlfeaLocation.DORMITORY)
        {
            if (PlayerManager.IsLocationVisited(m_RoomInfo.m_AlfeaLocation))
            {
                m_bRoomVisitedPreviously = true;
            }
            PlayerManager.SetLocationVisited(m_RoomInfo.m_AlfeaLocation, true);
        }
    }

    /// <summary>
    /// Removes every static-event subscription made in setupEvents. The events are static, so
    /// without this a destroyed editor would keep receiving callbacks. Removing with a new delegate
    /// works because delegates over the same target and method compare equal.
    /// </summary>
    void OnDestroy()
    {
        ServerManager.FetchMessagesSuccessEvent -= new Action<List<object>, JSON>(OnFetchMessagesSuccessEvent);
        ServerManager.FetchMessagesFailEvent -= new Action(OnFetchMessagesFailEvent);
        ServerManager.DownloadThemeDataSuccessEvent -= new Action<JSON>(OnDownloadThemeDataSuccessEvent);
        ServerManager.DownloadThemeDataFailEvent -= new Action(OnDownloadThemeDataFailEvent);
        ServerManager.FetchSettingsSuccessEvent -= new Action<JSON>(OnFetchSettingsSuccessEvent);
        ServerManager.FetchSettingsFailEvent -= new Action(OnFetchSettingsFailEvent);
        ServerManager.SavePlayerDataSuccessEvent -= new Action<string>(OnSavePlayerDataSuccessEvent);
        ServerManager.SavePlayerDataFailEvent -= new Action(OnSavePlayerDataFailEvent);

        PopupMyClub.GoToBloomsDormEvent -= new Action(OnGoToBloomsDormEvent);
        PopupMyClub.GoToBoutiqueEvent -= new Action(OnGoToBoutiqueEvent);
        PopupMyClub.GoToPlayerDormEvent -= new Action(OnGoToDormEvent);
        PopupMyClub.GoToFriendsDormEvent -= new Action(OnGoToFriendsDormEvent);

        KikoDisplayManager.NewsOpenEvent -= new Action(OnNewsOpenEvent);
        GuiConstantsCurrency.OpenRoomInfoEvent -= new Action(OnOpenRoomInfoEvent);
        GuiConstantsCurrency.OpenOptionsEvent -= new Action(OnOpenOptionsEvent);
        GuiConstantsCurrency.LevelUpEvent -= new Action<eAlfeaLocation>(OnGoToLevelUpScene);
        GuiButtonsTopLeft.OpenDiaryEvent -= new Action(OnOpenDiaryEvent);
        GuiButtonsTopLeft.GoToMyClubEvent -= new Action<int>(OnOpenMyClubEvent);

        PlayerManager.TreasureMadeAvailableEvent -= new Action(OnTreasureMadeAvailableEvent);
        ToastManager.OnToastGoToLocation -= new Action<eAlfeaLocation>(OnGoToDiaryLocationEvent);
        PopupErrands.GoToErrandLocation -= new Action<eAlfeaLocation>(OnGoToDiaryLocationEvent);
        PlayerManager.WatchGraduationCeremony -= new Action(OnWatchGraduationCeremony);
        PopupShop.StylePackPurchased -= new Action<string, bool>(OnStylePackPurchasedEvent);
    }

    // Use this for initialization
    void Start() 
    {
        // Start runs after Awake, so the sub-state is editing before the state machine first
        // reaches RoomEditorEditing.
        m_RoomEditorState = eRoomEditorState.RES_EDITING;

        //  Init class instances
        playarea.instance.Init();
		// The play area and gizmo manager are initialised before the gizmo is registered;
		// RoomEditorInitialise later selects it by the same "MoveRotate" name.
		gizmomanager.instance.Init();

		// Register our gizmo's with the manager
		gizmomanager.instance.RegisterGizmo("MoveRotate", gizmomoverotate.instance);
		// Ready at once for this room's cameras: an item can be placed before editing input is on.
		gizmomoverotate.instance.Init();

		// The room opens with the small category panel; SetRoomEditorActive can change this later.
		m_bItemsPanelActive = true;
		m_ItemsPanelPosition = ePanelPosition.PP_CATEGORIES;

        // Dorm music plays in the player's and friends' dorms and a random track plays elsewhere.
        // Both need MusicLibrary.instance, and nothing plays if it is missing.
        if (m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.FRIENDS_DORMITORY || m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.DORMITORY)
        {
            if (null != MusicLibrary.instance)
            {
                MusicLibrary.instance.PlayMusic(MusicLibrary.eTrack.DORM);
            }
        }
        else
        {
            if (null != MusicLibrary.instance)
            {
                MusicLibrary.instance.PlayRandomAlfeaTrack();
            }
        }
	}

    void Update()
    {
        if( this == null)
        {
            Debug.LogError("Roomeditor shouldn't be null");
            return;
        }
        // Runs the current state delegate. A state change requested during this call takes effect
        // on the next frame through that state's exit branch.
        m_CurrentState(false);

        // The room timer advances after the state has run, in every state including initialise and
        // exiting.
        m_RoomTimer += Time.deltaTime;
    }

    /// <summary>
    /// Only queues the switch. The current state runs its exit branch on the next call, which
    /// installs newState and sets the entering flag for it.
    /// </summary>
    private void ChangeState(StateRoomEditor newState)
    {
        m_NextState = newState;
        m_bEnteringState = false;
        m_bExitingState = true;
    }

    //============================================================================================
    // Room Editor States
    //============================================================================================
    private void RoomEditorInitialise(bool bOnPostRender)
    {
        // The first call only clears the entering flag. The running branch below does the loading
        // once, because it ends by queuing the editing state.
        if (m_bEnteringState)
        {
            m_bEnteringState = false;
        }
        else if (!m_bExitingState)
        {
            // load the level
            int CurFairyLevel = PlayerManager.GetFairyLevel();
            // Friends' dorms load with unlock stage -1 instead of the player's fairy level.
            if (m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.FRIENDS_DORMITORY)
            {
                CurFairyLevel = -1;             // Load everything
            }

            // CreateTreasurePickup below picks a random floor position, so the level and its
            // objects must exist first.
            LoadLevel(m_RoomInfo.m_bAttemptLocalRoomLoad, CurFairyLevel);
            if (m_RoomInfo.GetCutSceneName() != null && m_RoomInfo.GetCutSceneName().Length > 0)
            {
                CutSceneManager.instance.LoadCutScene(m_RoomInfo.GetCutSceneName());
            }

            // Treasure is created now if it is already available; OnTreasureMadeAvailableEvent
            // covers it becoming available later in the visit.
            if (PlayerManager.IsTreasureAvailable)
            {
                CreateTreasurePickup();
            }

            // First AI refresh passes true; the editing state later calls it with false when an
            // object is deselected.
            AIManager.instance.StartRefresh(true);

            gizmomanager.instance.SetGizmo("MoveRotate");
            gizmomoverotate.instance.SetActionType(gizmomoverotate.eMoveRotateAction.MRA_MOVEROTATE);

            gizmomoverotate.instance.LockImmovableObjects(false);

            // ChangeState only queues the switch, so the remaining lines of this branch still run
            // in this frame.
            ChangeState(m_StateEditing);

            // The first message poll goes out three seconds into the room, replacing the long
            // value the field started with.
            m_TimeUntilNextMessageFetch = 3.0f;

            // The fade-in starts while the state change is still pending.
            TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 0.5f);
        }
        else
        {
            // Exit branch: installs the queued state, whose entering branch runs on the next
            // frame.
            m_bEnteringState = true;
            m_bExitingState = false;
            m_CurrentState = m_NextState;
        }
    }

	/// <summary>
	/// Main per-frame state. It ticks cutscenes, tasks, messages and the settings and theme polls,
	/// then does the work of the current sub-state. Popups opened elsewhere only change
	/// m_RoomEditorState; this switch then polls their buttons until they close.
	/// </summary>
	private void RoomEditorEditing(bool bOnPostRender)
	{
		//  Check to see if we are entering this state.
		if(m_bEnteringState)
		{
			m_bEnteringState = false; 
		}
		//  Can we actually UPDATE here?
		else if(!m_bExitingState )
        {
            // These background updates run whatever the sub-state, including while a popup is
            // open.
            CutSceneManager.instance.Tick();

            TaskManager.Update();
            UpdateRoomTaskInfo();

            UpdateMessages();
            // Settings polling waits until ten seconds in the room. UpdateSettings also finishes
            // any pending game-data download, so that check waits as well.
            if ( m_RoomTimer > 10.0f )
            {
                UpdateSettings();
            }
            UpdateTheme();

			// Sub-states with no case here (diary, club, shop, options, send message, special
			// offer, upgrade, simulator) do no per-frame work; their popups hand control back
			// through the BlockInput handlers.
			switch(m_RoomEditorState)
			{
				case eRoomEditorState.RES_EDITING:
                    if (m_bRoomEditorInputActive)
                    {
                        playarea.instance.Update();
                        gizmomoverotate.instance.SetObjectSelectionAllowed(m_bRoomEditorAllowObjectSelection);
                        gizmomanager.instance.DeltaTimeUpdate(Time.deltaTime);
                            
                        gizmomanager.instance.ControlUpdate(Time.deltaTime, null, null, null, null, null, null);

                        // Selection edges: last frame 5 and now -1 resumes the AI and restarts its
                        // refresh if it is ready; last frame -1 and now 5 pauses it. No change in
                        // either direction does nothing.
                        int selectedObject = gizmomoverotate.instance.GetCurrentObject();
                        if (selectedObject == -1)
                        {
                            if (m_ObjectSelectedLastFrame != -1)
                            {
                                if (AIManager.instance.IsReady())
                                {
                                    AIManager.instance.StartRefresh(false);
                                }

                                AIManager.instance.PauseAI(false);
                            }
                        }
                        else
                        {
                            if (m_ObjectSelectedLastFrame == -1)
                            {
                                AIManager.instance.PauseAI(true);
                            }
                        }
                        m_ObjectSelectedLastFrame = selectedObject;
                    }

                    // Objects update with a fixed 1/60 second step rather than the frame time, and
                    // they update even while editor input is off.
                    LevelManager.instance.UpdateObjects(0.016666668f);

                    // we need to update the camera offset...
                    playarea.instance.UpdatePlayAreaPOI(Time.deltaTime);
                    // The camera follows the play-area point of interest on every editing frame.
                    // During a swivel this is skipped, and the point is rebuilt from the camera
                    // when the swivel ends.
                    UpdateCameraFromPlayArea();

				    break;
				
                case eRoomEditorState.RES_MOVINGCAMERA:
				    // On the frame the timer drops below zero, the sub-state returns to editing
				    // and the play-area point is recomputed from where the camera sits. The angle
				    // update below still runs once more on that frame.
				    m_CameraMoveTimer -= Time.deltaTime;
                    if (m_CameraMoveTimer < 0.0f)
                    {
                        m_RoomEditorState = eRoomEditorState.RES_EDITING;
                        UpdatePlayAreaFromCamera();                        
                    }
				    UpdateIsometricCameraAngle();
				    break;

                case eRoomEditorState.RES_BUYITEMPOPUP:
                    break;

                case eRoomEditorState.RES_POPUP_CRAFT_BUYITEM:
                    playarea.instance.Update();
                    // Buttons are read once per press through WasButtonPressed; only indexes 0 and
                    // 1 are handled.
                    if (PopupManagerCraftBuyItem.instance.WasButtonPressed())
                    {
                        switch (PopupManagerCraftBuyItem.instance.GetButtonPressed())
                        {
                            case 0:         // Cancel
                                m_RoomEditorState = eRoomEditorState.RES_EDITING;
                                PopupManagerCraftBuyItem.instance.SetPanelActive(false);
                                SetUIMask(0);
                                break;
                            case 1:         // Confirm
                                m_RoomEditorState = eRoomEditorState.RES_EDITING;
                                PopupManagerCraftBuyItem.instance.SetPanelActive(false);
                                SetUIMask(0);
                                // Confirm adds the task with a duration just below zero and
                                // removes the items, runs the task manager at once, then charges
                                // the price found when the popup was set up.
                                AddCurrentCraftingItemTask(false, -0.00001f, true);
                                TaskManager.Update();
                                PlayerManager.UsePremiumCurrency(m_InventorySkillItemPrice, true);
                                break;
                            default:
                                // Invalid index
                                break;
                        }
                    }
                    break;

                case eRoomEditorState.RES_POPUP_CRAFT_INPROGRESS:
                    playarea.instance.Update();
                    // buttonState is polled every frame without a was-pressed check. Values other
                    // than 0 or 1 leave the prompt open and the sub-state unchanged.
                    switch (m_popupAdvanceCraft.buttonState)
                    {
                        case 0:         // Cancel
                            m_RoomEditorState = eRoomEditorState.RES_EDITING;
                            m_popupAdvanceCraft.gameObject.SetActive(false);
                            SetUIMask(0);
                            // Cancel logs an analytics event with the current task name and the
                            // stored price.
                            GoogleAnalytics.LogEvent("Cancel", "Gems", m_RoomTaskName, m_InventorySkillItemPrice);
                            break;
                        case 1:         // Confirm
                            m_RoomEditorState = eRoomEditorState.RES_EDITING;
                            m_popupAdvanceCraft.gameObject.SetActive(false);
                            SetUIMask(0);
                            // Confirm acts on the first task at this location: its timestamp
                            // becomes now, and the price comes from the time that was left. For
                            // example, an old finish time 600 s ahead charges
                            // GetCraftSkillPrice(600).
                            List<string> CurTasks = TaskManager.GetTaskIdsByLocation(m_RoomInfo.m_AlfeaLocation);
                            if (CurTasks.Count > 0)
                            {
                                string CurTask = CurTasks[0];
                                double OldTimestamp = TaskManager.GetTaskTimestamp(CurTask);
                                TaskManager.SetTaskTimestamp(CurTask, TimeManager.GetTime());
                                m_CurrentRoomTimestamp = TimeManager.GetTime();
                                float fCurTimeRemaining = (float)(OldTimestamp - TimeManager.GetTime());
                                int Price = Helpers.GetCraftSkillPrice(fCurTimeRemaining);
                                PlayerManager.UsePremiumCurrency(Price, true);
                            }
                            break;
                    }                    
                    break;

                case eRoomEditorState.RES_POPUP_ROOM_INTRO:
                    playarea.instance.Update();
                    break;
                
                // Craft-info answers: 0 opens the purchase prompt, 1 starts the task with its
                // normal duration, and 2 closes without action.
                case eRoomEditorState.RES_POPUP_CRAFT_INFO:
                    playarea.instance.Update();
                    if (PopupGeneralManager.instance.WasButtonPressed())
                    {
                        switch (PopupGeneralManager.instance.GetButtonPressed())
                        {
                            case 0:         // Buy
                                m_RoomEditorState = eRoomEditorState.RES_POPUP_CRAFT_BUYITEM;
                                                
                                // The price comes from the template at m_InventorySkillItemIndex
                                // in the same category list the button handlers indexed, so both
                                // lookups must return the list in the same order.
                                switch (m_PopupType)
                                {
                                case ePopupType.PT_CRAFTING_ITEM_START:
                                    List<CraftTemplate> CurTemplateList = CraftTemplateManager.GetTemplatesByType(Utils.getCategoryFromInventoryItemType(m_RoomInfo.m_InventoryItemType));
                                    CraftTemplate CurTemplate = CurTemplateList[m_InventorySkillItemIndex];
                                    m_InventorySkillItemPrice = PopupManagerCraftBuyItem.instance.SetupInventoryItem(CurTemplate);
                                    break;
                                case ePopupType.PT_LEARNING_ITEM_START:
                                    List<SkillTemplate> CurTemplateList2 = SkillTemplateManager.GetTemplatesByCategory(Utils.getCategoryFromInventoryItemType(m_RoomInfo.m_InventoryItemType));
                                    SkillTemplate CurTemplate2 = CurTemplateList2[m_InventorySkillItemIndex];
                                    m_InventorySkillItemPrice = PopupManagerCraftBuyItem.instance.SetupSkillItem(CurTemplate2);
                                    break;
                                }
                                PopupManagerCraftBuyItem.instance.SetPanelActive(true);
                                break;
                            case 1:         // Craft
                                m_RoomEditorState = eRoomEditorState.RES_EDITING;
                                PopupGeneralManager.instance.SetPanelActive(false, string.Empty);
                                SetUIMask(0);
                                // Normal start: standard duration, with the required items
                                // removed.
                                AddCurrentCraftingItemTask(true, 0.0f, true);
                                
                                break;
                            case 2:         // Cancel
                                m_RoomEditorState = eRoomEditorState.RES_EDITING;
                                PopupGeneralManager.instance.SetPanelActive(false, string.Empty);
                                SetUIMask(0);
                                break;
                            default:
                                // Invalid index
                                break;
                    }
                    }
                    break;

            }
        }
		// are we exiting?
		else
		{
            // Exit branch: the same hand-over to the queued state as in the other states.
            m_bEnteringState = true;
			m_bExitingState = false;
			m_CurrentState = m_NextState;
		}
	}

	/// <summary>
	/// Leaves the room. The entering call dismisses any toast and logs the exit with the seconds
	/// spent. The running branch then waits on the fade-out that every exit path starts alongside
	/// ChangeState.
	/// </summary>
	private void RoomEditorExiting(bool bOnPostRender)
	{
        if (m_bEnteringState)
        {
			m_bEnteringState = false;

            if (ToastDisplayManager.instance != null)
            {
                ToastDisplayManager.instance.OnToastPressed();
            }

            GoogleAnalytics.LogEvent("Room", "Exit", m_RoomInfo.m_AlfeaLocation.ToString(), (int)m_RoomTimer);
        }
		else if(!m_bExitingState)
		{
            // Each frame until the fade ends nothing happens. Then the target scene is stored
            // under GameInfo_LoadingScene and the LoadingScreen scene is loaded.
            if (!TransitionManager.instance.IsInTransition())
            {
                // This transition is handled in the splash screen

                PlayerPrefs.SetString("GameInfo_LoadingScene", m_ExitScene);

                // load the level.
                Application.LoadLevel("LoadingScreen");


            }
        }
        else
        {
            m_bEnteringState = true;
            m_bExitingState = false;

            m_CurrentState = m_NextState;

        }

	
	}
    
    public void MarkRoomVisited()
    {
        PlayerManager.SetLocationVisited(m_RoomInfo.m_AlfeaLocation, true);
    }

    /// <summary>
    /// Setting the timer back below 10 also delays the settings poll again.
    /// </summary>
    public void ResetRoomTimer(float Time = 0.0f)
    {
        m_RoomTimer = Time;
    }

    /// <summary>
    /// Reads the stored flag, which Awake has already set for most locations, so it can differ from
    /// m_bRoomVisitedPreviously.
    /// </summary>
    public bool IsRoomVisited()
    {
        return PlayerManager.IsLocationVisited(m_RoomInfo.m_AlfeaLocation);
    }

    public void RefreshGUI()
    {
    }

    /// <summary>
    /// Queues the chosen craft or learning task for this location, using m_PopupType and
    /// m_InventorySkillItemIndex. With bUseStandardDuration false, fDurationOverride replaces the
    /// computed duration; the buy path passes a value just below zero. The room task info is
    /// refreshed right after adding, so the room timer picks up the new task.
    /// </summary>
    private void AddCurrentCraftingItemTask(bool bUseStandardDuration, float fDurationOverride, bool bRemoveItemsFromInventory)
    {
        switch (m_PopupType)
        {
        case ePopupType.PT_CRAFTING_ITEM_START:
            {
                List<CraftTemplate> CurTemplateList = CraftTemplateManager.GetTemplatesByType(Utils.getCategoryFromInventoryItemType(m_RoomInfo.m_InventoryItemType));
                CraftTemplate CurTemplate = CurTemplateList[m_InventorySkillItemIndex];

		        // The purchase is marked before items are taken; HasPurchasedInventoryItemOrSkill
		        // reports it to callers.
		        m_bInventorySkillPurchased = true;

                if (bRemoveItemsFromInventory)
                {
                    UseInventoryItems(CurTemplate);
                }

                // The skill bonus is a percentage that shortens the craft time. For example, bonus
                // 25 and template duration 120 give a modifier of (100 - 25) / 100 = 0.75 and a
                // duration of 90; the floor plus 0.9 then gives 90.9. A bonus over 100 clamps the
                // modifier to 0, which leaves 0.9.
                float SkillPerformanceModifier = Mathf.Clamp((100.0f - PlayerManager.GetSkillBonus(m_RoomInfo.m_InventoryItemType)) / 100.0f, 0,1);
                float TaskDuration = CurTemplate.Duration * SkillPerformanceModifier;
                TaskDuration = Mathf.Floor(TaskDuration) + 0.9f;
          
                if (!bUseStandardDuration)
                {
                    TaskDuration = fDurationOverride;
                }

                TaskManager.AddTask(eTaskType.CRAFT_ITEM, CurTemplate.Item.Name, TaskDuration, m_RoomInfo.m_AlfeaLocation, true);

                // Refreshes m_RoomTaskName and the timer from the new task. The analytics event
                // below uses that name, so the refresh must come first.
                StartRoomTaskInfo();

                if (!bUseStandardDuration)
                {
                    // Spend events are logged only for bought tasks, with the stored price.
                    GoogleAnalytics.LogEvent("Spend", "Item", m_RoomTaskName, m_InventorySkillItemPrice);
                }
            }
            break;
        case ePopupType.PT_LEARNING_ITEM_START:
            {
                List<SkillTemplate> CurSkillList = SkillTemplateManager.GetTemplatesByCategory(Utils.getCategoryFromInventoryItemType(m_RoomInfo.m_InventoryItemType));
                SkillTemplate CurSkill = CurSkillList[m_InventorySkillItemIndex];
            
			    m_bInventorySkillPurchased = true;

                if (bRemoveItemsFromInventory)
                {
                    UseInventoryItems(CurSkill);
                }

		        // The completion time is the settings entry for the next skill level; level 2
		        // reads entry 3. An empty result falls back to "10", which gives 10.9. A
		        // non-numeric entry makes int.Parse throw.
		        int CurSkillLevel = PlayerManager.GetSkillLevel(CurSkill);
		        
                string SkillTime = SettingsManager.GetSettingsItem("SKILL_COMPLETION_TIME", CurSkillLevel + 1);
                int CurSkillDuration = int.Parse((SkillTime != string.Empty ? SkillTime : "10"));
                float TaskDuration = CurSkillDuration + 0.9f;
          
                if (!bUseStandardDuration)
                {
                    TaskDuration = fDurationOverride;
                }

                TaskManager.AddTask(eTaskType.STUDY_SKILL, CurSkill.Name, TaskDuration, m_RoomInfo.m_AlfeaLocation, true);

                StartRoomTaskInfo();

                if (!bUseStandardDuration)
                {
                    GoogleAnalytics.LogEvent("Spend", "Skill", m_RoomTaskName, m_InventorySkillItemPrice);
                }
            }
            break;
        }
    }

    /// <summary>
    /// Per-frame task check for task rooms. Rooms with catalogue source None or StickerCollection
    /// are skipped. A hit on the FinishCraftingEarlyTrigger cutscene trigger opens the advance
    /// prompt. The active flag drops once the finish time has passed, which lets StartRoomTaskInfo
    /// load the next task.
    /// </summary>
    private void UpdateRoomTaskInfo()
    {
        if (m_RoomInfo.m_ObjectCatalogueSource == LevelObjectCatalogueSource.None)
        {
            return;
        }
        if (m_RoomInfo.m_ObjectCatalogueSource == LevelObjectCatalogueSource.StickerCollection)
        {
            return;
        }

        if (CutSceneManager.instance.GetNumTriggerHits("FinishCraftingEarlyTrigger", true) > 0)
        {
            CheckItemEarlyFinish();
        }


        if (m_RoomTaskPerformanceBonus >= 0.0f)
        {
            if (m_bRoomTaskActive)
            {
                double CurTime = TimeManager.GetTime();
                float fCurTimeRemaining = (float)(m_CurrentRoomTimestamp - CurTime);
                if (fCurTimeRemaining <= 0.0f)
                {
                    m_bRoomTaskActive = false;
                }
            }
        }
        else
        {
            if (m_bRoomTaskActive)
            {
                double CurTime = TimeManager.GetTime();
                float fCurTimeRemaining = (float)(m_CurrentRoomTimestamp - CurTime);
                if (fCurTimeRemaining <= 0.0f)
                {
                    m_bRoomTaskActive = false;
                }
            }
        }
	}

    /// <summary>
    /// StartRoomTaskInfo overwrites this with the localised item name of the room's first task.
    /// </summary>
    public string RoomTaskName
    {
        get
        {
            return m_RoomTaskName;
        }
        set
        {
            m_RoomTaskName = value;
        }
    }

    /// <summary>
    /// Loads timer info for the first task at this location, but only when the room shows a task
    /// timer and no task is already tracked. The task counts as active only if its finish time is
    /// still ahead. A finished task leaves the flag false, but the name and timestamp still update.
    /// </summary>
    private void StartRoomTaskInfo()
    {
        if (m_RoomInfo.m_ShowTaskTimer && !m_bRoomTaskActive)
        {
            List<string> CurTasks = TaskManager.GetTaskIdsByLocation(m_RoomInfo.m_AlfeaLocation);
            if (CurTasks.Count > 0)
            {
                string CurTask = CurTasks[0];
                double CurTimestamp = TaskManager.GetTaskTimestamp(CurTask);
                m_RoomTaskName = TextManager.GetText(TaskManager.GetTaskItemName(CurTask));

                // Inventory-list rooms store the skill bonus; every other source stores -1.
                if (m_RoomInfo.m_ObjectCatalogueSource == LevelObjectCatalogueSource.InventoryList)
                {
                    m_RoomTaskPerformanceBonus = PlayerManager.GetSkillBonus(m_RoomInfo.m_InventoryItemType);
                }
                else
                {
                    m_RoomTaskPerformanceBonus = -1.0f;
                }

                m_CurrentRoomTimestamp = CurTimestamp;

                float fCurTimeRemaining = (float)(m_CurrentRoomTimestamp - TimeManager.GetTime());
                if (fCurTimeRemaining > 0.0f)
                {
                    m_bRoomTaskActive = true;
                }
            }
        }
    }

    public int GetIsometricAngle()
    {
        return m_IsometricAngle;
    }
    
    /// <summary>
    /// Returns 0 when the HUD or its menu is missing or the menu is not open. It returns 1 when the
    /// menu is open on the Quest page and 2 when it is open on any other page.
    /// </summary>
    public int GetErrandsPopupState()
    {
        if (UI_Hud.instance != null && UI_Hud.instance.m_menu != null && UI_Hud.instance.m_menu.CurrentState == UI_Menu.MenuState.Open)
        {
            if (UI_Hud.instance.m_menu.GetCurrentPage() == UI_Menu.MenuPage.Quest)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        return 0;
    }

    /// <summary>
    /// Blocking popup states. The diary, club, shop and options states are not in this list;
    /// ArePopupsOpen covers club, shop and options through their live instances.
    /// </summary>
    public bool IsPopupActive()
    {
        if (m_RoomEditorState == eRoomEditorState.RES_POPUP_CRAFT_INFO || m_RoomEditorState == eRoomEditorState.RES_POPUP_CRAFT_BUYITEM || m_RoomEditorState == eRoomEditorState.RES_POPUP_CRAFT_INPROGRESS || m_RoomEditorState == eRoomEditorState.RES_POPUP_ROOM_INTRO || m_RoomEditorState == eRoomEditorState.RES_SENDMSGPOPUP || m_RoomEditorState == eRoomEditorState.RES_SPECIALOFFERPOPUP || m_RoomEditorState == eRoomEditorState.RES_UPGRADEAPPPOPUP || m_RoomEditorState == eRoomEditorState.RES_SIMULATORPOPUP || m_RoomEditorState == eRoomEditorState.RES_BUYITEMPOPUP)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Takes up to three required items, each call deferring its save, then saves once. Null slots
    /// are skipped, and the template arrays need at least three entries.
    /// </summary>
    private void UseInventoryItems(CraftTemplate template)
    {
		for (int i = 0; i < 3; i++)
		{
            if (template.ItemRequired[i] != null)
            {
                PlayerManager.UseInventoryItem(template.ItemRequired[i].Name, template.NumberRequired[i], false);        // Defer save call
            }
		}
        PlayerManager.SavePlayerData();      
    }

    /// <summary>
    /// The skill path takes one required item, passing true as the last argument, and makes no
    /// separate save call.
    /// </summary>
    private void UseInventoryItems(SkillTemplate CurItem)
    {
        if (CurItem.ItemRequired != null)
        {
            PlayerManager.UseInventoryItem(CurItem.ItemRequired.Name, CurItem.NumberItemsRequired, true);
        }
    }


   //============================================================================================
   // Room Editor Methods
   //============================================================================================

    public void LoadLevel(bool bAttemptLocalRoomLoad, int UnlockStage)
    {
        // attempt to load the saved room
        if (bAttemptLocalRoomLoad)
        {
            // A local load tries the saved room first. When that fails, the same room name is
            // loaded again with the last flag false. Objects are created for the unlock stage on
            // every path.
            if (!LevelManager.instance.LoadLevel(m_RoomInfo.m_RoomName, true, true))
            {
                string DefFileName = m_RoomInfo.m_RoomName;

                LevelManager.instance.LoadLevel(DefFileName, true, false);           // Load colllision only, do not save as current
                LevelManager.instance.CreateObjects(true, UnlockStage);
            }
            else
            {
                LevelManager.instance.CreateObjects(true, UnlockStage);
            }
        }
        else
        {
			// Without a local load, the saved copy is never tried.
			string FileName = m_RoomInfo.m_RoomName;
			Utils.DebugLog("Loading room layout '" + FileName + "'");
            LevelManager.instance.LoadLevel(FileName, true, false);           // Load colllision only, do not save as current
			LevelManager.instance.CreateObjects(true, UnlockStage);
        }

        // Toggle the floor display options
        LevelManager.instance.ToggleObjectTypeDisplay(LevelObjectType.CollisionOnly);
    }

    /// <summary>
    /// Saves the room and pushes changed data to the server. Friends' dorm layouts are not saved.
    /// The player's dorm recounts placed items and, for local saves, uploads its layout, plus its
    /// theme unless ThemeSet exists in PlayerPrefs. Each upload increments the pending-request
    /// counter, which the save callbacks count down.
    /// </summary>
    public void SaveLevel(bool bLocal)
    {
        if( m_RoomInfo.m_AlfeaLocation != eAlfeaLocation.FRIENDS_DORMITORY )
        {
            LevelManager.instance.SaveLevel( m_RoomInfo.m_RoomName, bLocal );
        }

        // The recount runs with both decoration flags false, so only placed objects are recorded.
        if (m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.DORMITORY)
        {
            UpdatePlacedDormItems(false, false);
        }

        if (bLocal && m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.DORMITORY)
        {
            JSON DormLayout16 = LevelManager.instance.GetJSON16();
            if (DormLayout16 != null && ServerManager.instance != null)
            {
                ServerManager.instance.SavePlayerData("dormLayout16", DormLayout16.serialized);
                m_NumServerActionsActive++;
            }

            JSON Theme = Alnero.DeviceTest.GetJSON();
            if (Theme != null && ServerManager.instance != null)
            {
                bool bPlayerChoseTheme = PlayerPrefs.HasKey("ThemeSet");
                if (!bPlayerChoseTheme)
                {
                    ServerManager.instance.SavePlayerData("Theme", Theme.serialized);
                    m_NumServerActionsActive++;
                }
            }
        }

        // Player data goes up as two separate saves, each counted. The dirty flag is cleared
        // before sending, whether or not a server instance exists.
        if(PlayerManager.IsDataDirty)
        {
            PlayerManager.IsDataDirty = false;
            
            if( ServerManager.instance != null)
            {
                ServerManager.instance.SavePlayerData("playerManager16", PlayerManager.GetJSON16());
                m_NumServerActionsActive++;
                ServerManager.instance.SavePlayerData("Badge", PlayerManager.GetBadgeJSON());
                m_NumServerActionsActive++;
            }
        }

        if (ErrandManager.IsDataDirty)
        {
            ErrandManager.IsDataDirty = false;

            if (ServerManager.instance != null)
            {
                ServerManager.instance.SavePlayerData("errandManager16", ErrandManager.GetJSON());
                m_NumServerActionsActive++;
            }
        }
    }

    /// <summary>
    /// Rebuilds the dorm's placed-item list from the level. It resets the list and records every
    /// object whose template is not in the Editor category. It adds the wallpaper or flooring only
    /// when the matching flag is set, then saves player data once; each DormItemPlaced call passes
    /// false and leaves the save to the end.
    /// </summary>
    public void UpdatePlacedDormItems(bool bWallpaperAltered, bool bFlooringAltered)
    {
        PlayerManager.ResetItemsPlaced();
        for (int i = 0, NumObjects = LevelManager.instance.GetNumObjects(); i < NumObjects; i++)
        {
            LevelObject  pCurObject = LevelManager.instance.GetObject(i);
                
            ItemTemplate pTemplate = pCurObject.Template;
            if (pTemplate != null && pTemplate.ItemCategory != Category.Editor)
            {
                PlayerManager.DormItemPlaced(pCurObject.Template.Name, pTemplate.ItemCategory, false);
			}
        }

        if (bWallpaperAltered && LevelManager.instance.GetWallpaper() != null)
        {
            PlayerManager.DormItemPlaced(LevelManager.instance.GetWallpaper().Name, Category.DecorationWallpaper, false);
        }

        if (bFlooringAltered && LevelManager.instance.GetFlooring() != null)
        {
            PlayerManager.DormItemPlaced(LevelManager.instance.GetFlooring().Name, Category.DecorationFlooring, false);
        }

        PlayerManager.SavePlayerData();        
    }

    /// <summary>
    /// Places the orthographic camera over the play-area point of interest. The point scales by
    /// 2/320 horizontally and 2/190 vertically and rotates by 45 degrees, with the sign set by the
    /// view; views 2 and 3 flip both axes. Example: point (160, 0) in view 0 becomes (1, 0),
    /// rotating by 0.785 rad gives (0.707, 0.707), so the camera sits at (0.707, 1.2, 0.707). A
    /// zoom scale of 2 gives orthographic size 1.
    /// </summary>
    private void UpdateCameraFromPlayArea()
    {
        float PerspectiveHorizontal = 2.0f;                 // The projection width if we aren't using perspective projection
        float fHorizontal = playarea.instance.GetPlayAreaXPOI() * PerspectiveHorizontal / 320.0f;
        float fVertical = playarea.instance.GetPlayAreaYPOI() * PerspectiveHorizontal / 190.0f;

        // Get the angle required to rotate the camera
        float fAngle = 0.0f;
        switch (m_IsometricAngle)
        {
            case 0: fAngle = 0.78539f; break;
            case 1: fAngle = -0.78539f; break;
            case 2: fAngle = 0.78539f; break;
            case 3: fAngle = -0.78539f; break;
        }

        float fCropHoriz = fHorizontal * Mathf.Cos(fAngle) - fVertical * Mathf.Sin(fAngle);
        float fCropVert = fHorizontal * Mathf.Sin(fAngle) + fVertical * Mathf.Cos(fAngle);
        if (m_IsometricAngle >= 2)
        {
            fCropHoriz = -fCropHoriz;
            fCropVert = -fCropVert;
        }

        m_RenderCamera.transform.position = new Vector3(fCropHoriz, 1.2f, fCropVert);
        m_RenderCamera.orthographicSize = 1.0f / playarea.instance.GetPlayAreaZoomScale() * PerspectiveHorizontal;
    }

    /// <summary>
    /// Inverse of UpdateCameraFromPlayArea: undoes the flip, rotates by the opposite angle and
    /// scales back. Continuing that example, (0.707, 0.707) in view 0 rotates by -0.785 rad to (1,
    /// 0) and scales to (160, 0). It uses the new view index, so the camera position, which the
    /// swivel leaves unchanged, maps to the point that keeps the camera in place.
    /// </summary>
    private void UpdatePlayAreaFromCamera()
    {
        // Update the play area from the render camera
        float PerspectiveHorizontal = 2.0f;                 // The projection width if we aren't using perspective projection
        
        float fX = m_RenderCamera.transform.position.x;
        float fZ = m_RenderCamera.transform.position.z;

        if (m_IsometricAngle >= 2)
        {
            fX = -fX;
            fZ = -fZ;
        }
        

        // Get the angle required to rotate the camera back to the pre-camera rotation area
        float fAngle = 0.0f;
        switch (m_IsometricAngle)
        {
            case 0: fAngle = -0.78539f; break;
            case 1: fAngle = 0.78539f; break;
            case 2: fAngle = -0.78539f; break;
            case 3: fAngle = 0.78539f; break;
        }

        float fHoriz = fX * Mathf.Cos(fAngle) - fZ * Mathf.Sin(fAngle);
        float fVert = fX * Mathf.Sin(fAngle) + fZ * Mathf.Cos(fAngle);

        float fHorizontal = fHoriz * 320.0f / PerspectiveHorizontal;
        float fVertical = fVert * 190.0f / PerspectiveHorizontal;
        playarea.instance.SetRealPlayAreaXPOI(fHorizontal);
        playarea.instance.SetRealPlayAreaYPOI(fVertical);
    }

    /// <summary>
    /// Mouse position converted into GUI camera world space, with Y negated.
    /// </summary>
    private Vector2 GetGUICameraMousePos()
    {
        // Get mouse position in the gui camera coordinates

		Vector3 GuiPos = m_GUICamera.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y ) );

        return new Vector2(GuiPos.x, -GuiPos.y);	
    }

    public void OnFinalLetterSkipped()
    {
        CutSceneManager.instance.ActionShowFinalLetter(false);
        CutSceneManager.instance.ActionShowBloomixLetter(true);
    }

    /// <summary>
    /// Returns to the main menu through the exiting state without saving the room first, unlike
    /// most exits.
    /// </summary>
    public void OnBloomixLetterSkipped()
    {
        m_ExitScene = "MainMenu";
        ChangeState(m_StateExiting);
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
    }

    /// <summary>
    /// Switches editor input and object selection on or off, and lays out the items panel after
    /// resetting the gizmo. Rooms with no catalogue show only the room name, whichever panel choice
    /// was made above.
    /// </summary>
    public void SetRoomEditorActive(bool bActive, bool bPanelActive, bool bAllowObjectSelection)
    {
        gizmomoverotate.instance.Reset();

        m_bRoomEditorInputActive = bActive;
        m_bRoomEditorAllowObjectSelection = bAllowObjectSelection;
        
        if (!bPanelActive)
        {
            m_bItemsPanelActive = false;
            m_ItemsPanelPosition = ePanelPosition.PP_INVISIBLE;
        }
        else
        {
            m_bItemsPanelActive = true;
            m_ItemsPanelPosition = ePanelPosition.PP_CATEGORIES;
            // OnStylePackPurchasedEvent sets OpenSceneWithPack before sending the player to the
            // dorm. Here it opens the full panel on the item list, and the flag is cleared so this
            // happens once.
            if (PlayerPrefs.GetInt("OpenSceneWithPack", 0) == 1)
            {
                m_bItemsPanelActive = true;
                m_ItemsPanelPosition = ePanelPosition.PP_CATEGORIES_AND_ITEMS;
                PlayerPrefs.SetInt("OpenSceneWithPack", 0);
                OpenItemList();
            }
        }
        if (m_RoomInfo.m_ObjectCatalogueSource == LevelObjectCatalogueSource.None)
        {
            m_ItemsPanelPosition = ePanelPosition.PP_ROOM_NAME_ONLY;
        }
    }

	public void ResetPurchasedInventoryItemOrSkill()
	{
		m_bInventorySkillPurchased = false;
	}

	public bool HasPurchasedInventoryItemOrSkill()
	{
		return m_bInventorySkillPurchased;
	}

    /// <summary>
    /// True when the first task here reports ready to harvest; the item button handlers use it to
    /// refuse a new task.
    /// </summary>
    public bool IsItemReadyToHarvest()
    {
        List<string> CurTasks = TaskManager.GetTaskIdsByLocation(m_RoomInfo.m_AlfeaLocation);
        if (CurTasks.Count > 0)
        {
            string CurTask = CurTasks[0];
            if (TaskManager.IsTaskReadyToHarvest(CurTask))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the advance prompt when a task here is still running and its price is above zero, and
    /// returns whether it opened. It does nothing while a blocking popup state is up. The remaining
    /// time gives the price: a finish time 300 s ahead gives GetCraftSkillPrice(300). The prompt is
    /// set up from the item or skill template named by the task, according to the task type.
    /// </summary>
    public bool CheckItemEarlyFinish()
    {
        if (IsPopupActive())
        {
            return false;
        }

        List<string> CurTasks = TaskManager.GetTaskIdsByLocation(m_RoomInfo.m_AlfeaLocation);
        if (CurTasks.Count > 0)
        {
            string CurTask = CurTasks[0];
            double CurTimestamp = TaskManager.GetTaskTimestamp(CurTask);
            float fCurTimeRemaining = (float)(CurTimestamp - TimeManager.GetTime());
            int Price = Helpers.GetCraftSkillPrice(fCurTimeRemaining);
            if (Price > 0 && TaskManager.IsTaskInProgress(CurTask))
            {
                string CurItemID = TaskManager.GetTaskItemId(CurTask);

                m_RoomEditorState = eRoomEditorState.RES_POPUP_CRAFT_INPROGRESS;
                // Mask 1 routes input to the popup layer; the CRAFT_INPROGRESS case in the editing
                // state then polls the prompt's buttonState.
                SetUIMask(1);

                if (m_popupAdvanceCraft == null)
                {
                    m_popupAdvanceCraft = ((GameObject)Instantiate(Resources.Load<GameObject>("UI/ScenePrefabs/popupAdvance"))).GetComponent<PopupAdvanceCraft>();
                    // The new prompt is parented under the craft panel found by its scene path, at
                    // unit scale and 140 units down.
                    m_popupAdvanceCraft.transform.parent = GameObject.Find("UI Root/objCraftPanel").transform;
                    m_popupAdvanceCraft.transform.localScale = Vector3.one;
                    m_popupAdvanceCraft.transform.localPosition = new Vector3(0.0f, -140.0f);
                }
                else
                {
                    m_popupAdvanceCraft.gameObject.SetActive(true);
                }

                switch (TaskManager.GetTaskItemType(CurTask))
                {
                case eTaskType.CRAFT_ITEM:
                    ItemTemplate CurTemplate = ItemTemplateManager.getTemplateFromName(CurItemID);
                    m_popupAdvanceCraft.SetupInventoryItem(CurTemplate, CurTimestamp);
                    break;
                case eTaskType.STUDY_SKILL:
                    SkillTemplate template = SkillTemplateManager.GetTemplateByName(CurItemID);
                    m_popupAdvanceCraft.SetupSkillItem(template, CurTimestamp);
                    break;
                }
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// True if any club, shop or options popup instance exists; these have their own sub-states,
	/// which IsPopupActive does not list.
	/// </summary>
	public bool ArePopupsOpen()
	{
		if (m_CurMyClubPopup != null)
		{
			return true;
		}

        if (m_CurShopPopup != null)
		{
			return true;
		}

		if (m_CurOptionsPopup != null)
		{
			return true;
		}		

		return false;
	}

	public eAlfeaLocation GetCurrentLocation()
	{
		return m_RoomInfo.m_AlfeaLocation;
	}

    /// <summary>
    /// Both save outcomes count the request as finished.
    /// </summary>
    public void OnSavePlayerDataSuccessEvent(string Key)
    {
        m_NumServerActionsActive--;
    }

    public void OnSavePlayerDataFailEvent()
    {
        m_NumServerActionsActive--;
    }

    /// <summary>
    /// Shared exit path. It resets the gizmo, saves the room locally when the room loads locally,
    /// and records the target scene. It then queues the exiting state and starts the 0.5 s fade-out
    /// that RoomEditorExiting waits on.
    /// </summary>
    private void OnGoToScene(string SceneName)
    {
        gizmomoverotate.instance.Reset();
        if (m_RoomInfo.m_bAttemptLocalRoomLoad)
        {
            SaveLevel(true);
        }
        
        m_ExitScene = SceneName;
        ChangeState(m_StateExiting);
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
    }

    /// <summary>
    /// Sets the mask of the last UI camera in UIManager so that camera handles only the listed
    /// layers, then refreshes pointers. Codes: 0 editor, 1 general popup, 3 buy-to-craft, 4 diary,
    /// 5 shop, 6 level-up layer (used by send message), 7 club, 8 options. Codes 9 and 10 reuse the
    /// level-up layer, 11 is buy items and 12 the popup layer. A code with no case, such as 2,
    /// leaves the mask as it was.
    /// </summary>
    private void SetUIMask(int MaskType)
    {
        Utils.DebugLog("SetUIMask:" + MaskType);
        int UICamera = UIManager.instance.uiCameras.Length - 1;

        switch (MaskType)
        {
        case 0:         // Room editor     

            // Masks combine one bit per layer; for instance, layers 8 and 9 give (1 << 8) | (1 <<
            // 9) = 768.
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("GUI") | 1 << LayerMask.NameToLayer("GUIItemSelection"));
            UIManager.instance.SetupPointers();
            break;

        case 1:     // General popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("GUIPopup") |  1 << LayerMask.NameToLayer("GUIItemSelection"));
            UIManager.instance.SetupPointers();
            break;

        case 3:     // Buy item to enable crafting popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("BuyItems") |  1 << LayerMask.NameToLayer("GUIItemSelection"));
            UIManager.instance.SetupPointers();
            break;

        case 4:     // Diary Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("Diary"));
            UIManager.instance.SetupPointers();
            break;

        case 5:     // Shop Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("Shop"));
            UIManager.instance.SetupPointers();
            break;

        case 6:     // Level Up Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("LevelUp"));
            UIManager.instance.SetupPointers();
            break;

        case 7:     // My Club Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("MyClub"));
            UIManager.instance.SetupPointers();
            break;

        case 8:     // Options Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("Options"));
            UIManager.instance.SetupPointers();
            break;

        case 9:     // Special Offer Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("LevelUp"));
            UIManager.instance.SetupPointers();
            break;

        case 10:    // Upgrade app Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("LevelUp"));
            UIManager.instance.SetupPointers();
            break;
        case 11:    // Buy Item Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("BuyItems"));
            UIManager.instance.SetupPointers();
            break;
        case 12:    // Buy Message Popup
            UIManager.instance.uiCameras[UICamera].mask = (1 << LayerMask.NameToLayer("GUIPopup"));
            UIManager.instance.SetupPointers();
            break;


        }

    }

    // Object selection popup menu
    public void OnSelectionRotateButtonPressed()
    {
        // These selection-menu buttons forward to the gizmo, which acts on the selected object.
        gizmomoverotate.instance.RotateSelectedObject();
    }
    public void OnSelectionDeleteButtonPressed()
    {
       gizmomoverotate.instance.DeleteSelectedObject();
    }
    public void OnSelectionMaterial0ButtonPressed()
    {
        gizmomoverotate.instance.IncrementMaterial(0);
    }
    public void OnSelectionMaterial1ButtonPressed()
    {
        gizmomoverotate.instance.IncrementMaterial(1);
    }
    public void OnSelectionMaterial2ButtonPressed()
    {
        gizmomoverotate.instance.IncrementMaterial(2);
    }

    /// <summary>
    /// Handler for the static treasure event; CreateTreasurePickup rechecks level, location and
    /// collection.
    /// </summary>
    private void OnTreasureMadeAvailableEvent()
    {
        if (PlayerManager.IsTreasureAvailable)
        {
            CreateTreasurePickup();
        }
    }
    
    private void CreateLights()
    {
        foreach (GameObject CurObject in m_pfbLightList)
        {
            Instantiate(CurObject);
        }
    }

    /// <summary>
    /// Spawns the treasure only for fairy levels 1 to 9, only in the location PlayerManager chose,
    /// and only while it is uncollected.
    /// </summary>
    private void CreateTreasurePickup()
    {
        int FairyLevel = PlayerManager.GetFairyLevel();
        if (FairyLevel < 1 || FairyLevel > 9)
        {
            return;
        }

        eAlfeaLocation TreasureLocation = PlayerManager.GetTreasureLocation();
        if (TreasureLocation != m_RoomInfo.m_AlfeaLocation)
        {
            return;
        }

        if (PlayerManager.IsTreasureCollected)
        {
            return;
        }

        // On a free floor spot, from the cutscene prefabs like its pick-up effect (TreasurePickupRoom)
        Vector3 Position = Vector3.zero;
        LevelManager.instance.GetRandomFloorPosition(ref Position);
        GameObject Treasure = null;
        CutSceneManager.instance.ActionCreateObject("Treasure", Position.x, Position.y, Position.z, 0.0f, "pfbTreasureRoom", false, string.Empty, string.Empty, false, ref Treasure);
    }

    // Sets up the GUI
    private void CreateGUIPanels()
    {
        // Creates the go-to buttons, currency, toast, daily-bonus and news panels. It points their
        // placement, button and sprite components at the GUI camera, and routes button calls to
        // this component except for the three target methods named in the check below.
        Debug.LogWarning("create gui panels");
        GameObject GoToButtonsPanel = Instantiate( m_pfbGUIGoToButtons ) as GameObject;
        GameObject CurrencyInfoPanel = Instantiate(m_pfbGUICurrencyInfo) as GameObject;
        GameObject RoomBannerPanel = null;

        Instantiate(m_pfbGUIToastPopup);
        Instantiate(m_pfbGUIDailyBonusPopup);
        Instantiate(m_pfbGUIKikoPopup);

        // set to gui camera
        EZScreenPlacement[] EZScreenPlacementArray = GoToButtonsPanel.GetComponentsInChildren<EZScreenPlacement>();
        foreach( EZScreenPlacement EZScreenPlace in EZScreenPlacementArray )
        {
            EZScreenPlace.renderCamera = m_GUICamera;
        }

        EZScreenPlacement[] EZScreenPlacementArray2 = CurrencyInfoPanel.GetComponentsInChildren<EZScreenPlacement>();
        foreach (EZScreenPlacement EZScreenPlace in EZScreenPlacementArray2)
        {
            EZScreenPlace.renderCamera = m_GUICamera;
        }

        if (RoomBannerPanel != null)
        {
            EZScreenPlacement[] EZScreenPlacementArray3 = RoomBannerPanel.GetComponentsInChildren<EZScreenPlacement>();
            foreach (EZScreenPlacement EZScreenPlace in EZScreenPlacementArray3)
            {
                EZScreenPlace.renderCamera = m_GUICamera;
            }

            RoomBanner[] RoomBannerArray = RoomBannerPanel.GetComponentsInChildren<RoomBanner>();
            foreach (RoomBanner RoomB in RoomBannerArray)
            {
                string CurentLocation = Helpers.GetAlfeaLocationName(m_RoomInfo.m_AlfeaLocation);
                if (PlayerManager.Name != null)
                {
                    CurentLocation = CurentLocation.Replace("(Player)", PlayerManager.Name);
                }
                RoomB.Title = CurentLocation;
            }
        }

        if (m_RoomInfo.m_ObjectCatalogueSource == LevelObjectCatalogueSource.InventoryList ||
            m_RoomInfo.m_ObjectCatalogueSource == LevelObjectCatalogueSource.SkillsList)
        {
            string CurentLocation = Helpers.GetAlfeaLocationName(m_RoomInfo.m_AlfeaLocation);
            if (PlayerManager.Name != null)
            {
                CurentLocation = CurentLocation.Replace("(Player)", PlayerManager.Name);
            }
        }

        if (m_RoomInfo.m_ObjectCatalogueSource == LevelObjectCatalogueSource.None)
        {
            string CurentLocation = Helpers.GetAlfeaLocationName(m_RoomInfo.m_AlfeaLocation);
            if ( PlayerPrefs.HasKey("LastSelectedFriendNik") )
            {
                CurentLocation = CurentLocation.Replace("(FriendName)", PlayerPrefs.GetString("LastSelectedFriendNik"));
            }
        }

		UIEZButton[] EZButtonsInPanelArray = GoToButtonsPanel.GetComponentsInChildren<UIEZButton>();
		foreach (UIEZButton EZButton in EZButtonsInPanelArray)
		{
			// don't change this one
			if (EZButton.methodToInvoke == "OnOpenMenuEvent" || EZButton.methodToInvoke == "OnOpenDiaryEvent" || EZButton.methodToInvoke == "OnGoToClubEvent")
			{
				continue;
			}

			EZButton.renderCamera = m_GUICamera;
			EZButton.scriptWithMethodToInvoke = this;
		}

        UIEZButton[] EZButtonsInPanelArray2 = CurrencyInfoPanel.GetComponentsInChildren<UIEZButton>();
        foreach (UIEZButton EZButton in EZButtonsInPanelArray2)
        {
            EZButton.renderCamera = m_GUICamera;
            EZButton.scriptWithMethodToInvoke = this;
        }

        PackedSprite[] PackedSpriteInPanelArray2 = CurrencyInfoPanel.GetComponentsInChildren<PackedSprite>();
        foreach (PackedSprite Sprite in PackedSpriteInPanelArray2)
        {
            Sprite.renderCamera = m_GUICamera;
        }
    }

	/// <summary>
	/// Subscribes handlers to static events on the server, popups, HUD and player manager.
	/// OnDestroy removes the same list, so every handler added here needs a matching removal there.
	/// </summary>
	public void setupEvents()
	{
        ServerManager.FetchMessagesSuccessEvent += new Action<List<object>, JSON>(OnFetchMessagesSuccessEvent);
        ServerManager.FetchMessagesFailEvent += new Action(OnFetchMessagesFailEvent);
        ServerManager.DownloadThemeDataSuccessEvent += new Action<JSON>(OnDownloadThemeDataSuccessEvent);
        ServerManager.DownloadThemeDataFailEvent += new Action(OnDownloadThemeDataFailEvent);
        
        ServerManager.FetchSettingsSuccessEvent += new Action<JSON>(OnFetchSettingsSuccessEvent);
        ServerManager.FetchSettingsFailEvent += new Action(OnFetchSettingsFailEvent);
        ServerManager.SavePlayerDataSuccessEvent += new Action<string>(OnSavePlayerDataSuccessEvent);
        ServerManager.SavePlayerDataFailEvent += new Action(OnSavePlayerDataFailEvent);


        PopupMyClub.GoToBloomsDormEvent += new Action(OnGoToBloomsDormEvent);
        PopupMyClub.GoToBoutiqueEvent += new Action(OnGoToBoutiqueEvent);
        PopupMyClub.GoToPlayerDormEvent += new Action(OnGoToDormEvent);
        PopupMyClub.GoToFriendsDormEvent += new Action(OnGoToFriendsDormEvent);

        KikoDisplayManager.NewsOpenEvent += new Action(OnNewsOpenEvent);

        GuiConstantsCurrency.OpenOptionsEvent += new Action(OnOpenOptionsEvent);
        GuiConstantsCurrency.OpenRoomInfoEvent += new Action(OnOpenRoomInfoEvent);
		GuiConstantsCurrency.LevelUpEvent += new Action<eAlfeaLocation>(OnGoToLevelUpScene);

        GuiButtonsTopLeft.OpenDiaryEvent += new Action(OnOpenDiaryEvent);
        GuiButtonsTopLeft.GoToMyClubEvent += new Action<int>(OnOpenMyClubEvent);

        PlayerManager.TreasureMadeAvailableEvent += new Action(OnTreasureMadeAvailableEvent);
        PlayerManager.WatchGraduationCeremony += new Action(OnWatchGraduationCeremony);
        ToastManager.OnToastGoToLocation += new Action<eAlfeaLocation>(OnGoToDiaryLocationEvent);
        PopupErrands.GoToErrandLocation += new Action<eAlfeaLocation>(OnGoToDiaryLocationEvent);

        PopupShop.StylePackPurchased += new Action<string, bool>(OnStylePackPurchasedEvent);
    }

	/// <summary>
	/// Moves Current towards Target by an amount that does not depend on frame rate. dt * DeltaMult
	/// / 0.2 gives a step count: each whole step closes 20% of the gap, and the fraction left
	/// closes a proportional part. At dt 1/60 and mult 9.5 that is 0.79 steps, so no whole step and
	/// 0.158 of the gap. At dt 0.05 it is 2.375: two 20% steps, then 0.075 of what remains.
	/// </summary>
	public void DeltaTend( ref float Current, float Target, float DeltaMult, float fDeltaTime )
	{
		float CACHED_OFFSET = 0.2f;

		float Streching	= fDeltaTime * DeltaMult / CACHED_OFFSET;
		int iLoop = (int)Streching;
		Streching -= iLoop;
		Streching  *= CACHED_OFFSET;

		float CurDifMul;

		for(int i = 0; i < iLoop; i++ )
		{
			CurDifMul = Target - Current;

			Current += CurDifMul * CACHED_OFFSET;
		}

		CurDifMul = Target - Current;
		Current += CurDifMul * Streching;
	}

    /// <summary>
    /// Saves only rooms that load from a local save.
    /// </summary>
    internal void TryToSaveLevel()
    {
        if (m_RoomInfo.m_bAttemptLocalRoomLoad)
        {
            SaveLevel(true);
        }
    }

    /// <summary>
    /// Places an item picked from the list. Wallpaper and flooring replace the room material and
    /// return false, since no object is created. Other items become a static object near the
    /// camera, moved to a random floor spot if needed and selected with the gizmo, and true is
    /// returned. A null template returns true after only the gizmo reset.
    /// </summary>
    internal bool CreateLevelItem(ItemTemplate CurTemplate)
    {
        Utils.DebugLog(" CreateLevelItem:");
        gizmomoverotate.instance.Reset();

        // The grid position comes from the camera: each axis is truncated, Z is negated, and both
        // are multiplied by 4. Camera x 1.7 and z -2.3 give 1 and 2, so (4, 8).
        int NewX = (int)(m_RenderCamera.transform.position.x);
		int NewZ = (int)(-m_RenderCamera.transform.position.z);

        NewX *= 4;
        NewZ *= 4;

		if (CurTemplate == null)
        {
            Utils.DebugLog(" CurTemplate == null:");
            return true;
		}


        // Create the object
        bool bOkToCreate = true;

        switch (CurTemplate.ItemCategory)
        {
            case Category.DecorationWallpaper:
                Utils.DebugLog("case LevelObjectType.WallpaperMaterial:");
                // Setting the same wallpaper again is skipped. Otherwise the placed-item list is
                // rebuilt, and it includes the wallpaper only if SetWallpaper reports a change.
                if (LevelManager.instance.GetWallpaper() != CurTemplate)
                {
                    bool bUpdated = LevelManager.instance.SetWallpaper(CurTemplate);
                    UpdatePlacedDormItems(bUpdated, false);
                }
                bOkToCreate = false;
                break;
            case Category.DecorationFlooring:
                Utils.DebugLog("case LevelObjectType.FlooringMaterial:");
                if (LevelManager.instance.GetFlooring() != CurTemplate)
                {
                    bool bUpdated = LevelManager.instance.SetFlooring(CurTemplate);
                    UpdatePlacedDormItems(false, bUpdated);
                }
                bOkToCreate = false;
                break;
            default:
                Utils.DebugLog("case LevelObjectType.default:");
                int NewIndex = LevelManager.instance.CreateStaticObject(CurTemplate, NewX, NewZ, 0);
                GoogleAnalytics.LogEvent("Dorm", "Place", CurTemplate.Name, 0);
                LevelObject CurLevelObj = LevelManager.instance.GetObject(NewIndex);
                CurLevelObj.SetCreationTimestamp(0.0f);

                bool bFoundFloorAtRandom = false;

                // When the spot is off the floor or hits something impenetrable, up to 10 random
                // floor positions are tried. If none fits, the object keeps the last spot tried,
                // and the play area moves only on success. The random position's Z is negated, as
                // the camera's is above.
                if (!CurLevelObj.IsCurrentlyCollidingWithFloor() || CurLevelObj.IsCurrentlyCollidingWithImpenetrable())
                {
                    List<LevelObject> FloorObjects = LevelManager.instance.GetFloorObjects();
                    for (int i = 0; i < 10; i++)
                    {
                        Vector3 RandomFloorPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        if (LevelManager.instance.GetRandomFloorPosition(ref RandomFloorPosition, false, FloorObjects))
                        {
                            CurLevelObj.SetPosition((int)RandomFloorPosition.x, (int)(-RandomFloorPosition.z));

                            if (CurLevelObj.IsCurrentlyCollidingWithFloor() && !CurLevelObj.IsCurrentlyCollidingWithImpenetrable())
                            {
                                bFoundFloorAtRandom = true;
                                break;
                            }
                        }

                    }
                }

                if (bFoundFloorAtRandom)
                {
                    playarea.instance.MoveToWorldPosition(CurLevelObj.GetRenderPosition(true));
                }

                // The new object is selected, which the editing state's selection check turns into
                // an AI pause on the next frame.
                gizmomoverotate.instance.SetObjectSelection(NewIndex, true);

                // Play the sound
                if (null != SoundFXManager.instance)
                {
                    SoundFXManager.instance.PlaySound("ShowLocationGui", 1.0f);
                }
                break;
        }

        // Saves after every material change or placement; a null template returned before this
        // point.
        TryToSaveLevel();


        // finish
        return bOkToCreate;
    }

    /// <summary>
    /// Same steps as OnGoToScene with a fixed target scene; the next two handlers differ only in
    /// their target.
    /// </summary>
    public void OnGoToDormEvent()
    {
        gizmomoverotate.instance.Reset();
        if (m_RoomInfo.m_bAttemptLocalRoomLoad)
        {
            SaveLevel(true);
        }
        
        m_ExitScene = "Room_Dorm";        
        ChangeState(m_StateExiting);
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
    }

    public void OnGoToFaragondaPressed()
    {
        gizmomoverotate.instance.Reset();
        if (m_RoomInfo.m_bAttemptLocalRoomLoad)
        {
            SaveLevel(true);
        }
        
        m_ExitScene = "Room_Faragonda";
        ChangeState(m_StateExiting);
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
    }

    public void OnSocialButtonPressed()
    {
        gizmomoverotate.instance.Reset();

        if (m_RoomInfo.m_bAttemptLocalRoomLoad)
        {
            SaveLevel(true);
        }
        
        m_ExitScene = "Room_Bloom";
        ChangeState(m_StateExiting);
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
    }
	
	// Called from outside this script
	public void OnReplayCeremony(int ReplayFairyLevel)
	{
		// Nothing to do
		if (ReplayFairyLevel >= PlayerManager.MaxFairyLevel() && Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.FRIENDS_DORMITORY)
		{
			return;
		}

        // The replay flag, return scene and fairy level are stored in PlayerPrefs before the scene
        // change.
        gizmomoverotate.instance.Reset();
        if (m_RoomInfo.m_bAttemptLocalRoomLoad)
        {
            SaveLevel(true);
        }

		PlayerPrefs.SetInt("ReplayLevelUp", 1);
		PlayerPrefs.SetString("ReplayLevelUpReturnScene", Application.loadedLevelName);
		PlayerPrefs.SetInt("ReplayLevelUpFairyLevel", ReplayFairyLevel);
		
        // The ceremony type picks the scene; an unrecognised type leaves m_ExitScene as it was.
        switch (PlayerManager.GetLevelUpCeremonyType(ReplayFairyLevel))
        {
            case "Standard":
		        m_ExitScene = "Room_LevelUp";
                break;
            case "BelievixWings":
                m_ExitScene = "Room_BelievixCeremony";
                break;
            case "BloomixWings":
                m_ExitScene = "Room_BloomixCeremony";
                break;
        }

        ChangeState(m_StateExiting);
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
	}

	/// <summary>
	/// Fairy level 11 or above opens the simulator on the costume panel, and lower levels on the
	/// availability panel; nothing opens without a HUD.
	/// </summary>
	public void OnEnterSimulatorRoom()
	{
        gizmomoverotate.instance.Reset();
		if (PlayerManager.GetFairyLevel() >= 11)
		{
            if (UI_Hud.instance != null)
            {
                UI_Hud.instance.OpenSimulatorPopupEvent(PopupSimulator.eSimPanel.COSTUME); 
            }
        }
		else
		{
			if (UI_Hud.instance != null)
            {
                UI_Hud.instance.OpenSimulatorPopupEvent(PopupSimulator.eSimPanel.AVAILABLE);
            }
		}
	}

	public void OnGoToBoutiqueEvent()
	{
		gizmomoverotate.instance.Reset();
        if (m_RoomInfo.m_bAttemptLocalRoomLoad)
        {
            SaveLevel(true);
        }

        m_ExitScene = "AvatarCreator";        
        ChangeState(m_StateExiting);
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
    }

    /// <summary>
    /// In BLOOMS_DORMITORY the like is a PlayerManager flag. Anywhere else it is recorded with the
    /// current time against the friend uid last stored in PlayerPrefs, and the club popup opens.
    /// </summary>
    public void OnLikeRoomButtonEvent()
	{
		Utils.DebugLog("Room liked");

        if (m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.BLOOMS_DORMITORY)
        {
            PlayerManager.IsBloomsRoomLiked = true;
        }
        else
        {
            string FriendUid = PlayerPrefs.GetString("LastSelectedFriendUid");
            Helpers.MarkFriendsDormAsLiked((int)TimeManager.GetTime(), FriendUid);
        
            OnOpenMyClubEvent(0);
        }
    }

	public void OnTreasureCollectedEvent()
	{
		Utils.DebugLog("Treasure collected");

		// Mark it so it doesn't appear in this room or any other
		PlayerManager.IsTreasureCollected = true;
	}

	/// <summary>
	/// Opens the club popup once; while m_CurMyClubPopup exists, further calls do nothing. tabIndex
	/// 1 opens the messages list, 2 the friends list, and any other value the default view.
	/// </summary>
	public void OnOpenMyClubEvent(int tabIndex)
	{
		if (m_CurMyClubPopup != null)
		{
			return;
		}
        gizmomoverotate.instance.Reset();
        // remap the ui mask
        SetUIMask(7);

		m_RoomEditorState = eRoomEditorState.RES_MYCLUBPOPUP;
		m_PopupType = ePopupType.PT_MYCLUB;

		m_CurMyClubPopup = Instantiate(m_pfbMyClubPopup, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		PopupMyClub MyClubPopup = m_CurMyClubPopup.GetComponent(typeof(PopupMyClub)) as PopupMyClub;
		// OnMyClubBlockInputEvent takes these off again when the club closes; the dorm ones are put
		// on once only (setupEvents may still hold them).
		PopupMyClub.BlockInputEvent += new Action<bool>(OnMyClubBlockInputEvent);
		PopupMyClub.GoToFriendsDormEvent -= new Action(OnGoToFriendsDormEvent);
		PopupMyClub.GoToFriendsDormEvent += new Action(OnGoToFriendsDormEvent);
		PopupMyClub.GoToBloomsDormEvent -= new Action(OnGoToBloomsDormEvent);
		PopupMyClub.GoToBloomsDormEvent += new Action(OnGoToBloomsDormEvent);
		if (MyClubPopup != null)
		{
			MyClubPopup.Show();
			if (tabIndex == 1)
			{
				MyClubPopup.OnShowMessagesListPanel();
			}
			else if (tabIndex == 2)
			{
				MyClubPopup.OnShowFriendsListPanel();
			}
		}
	}

    /// <summary>
    /// The diary is a scene singleton rather than a created popup. It is only shown here, and
    /// OnDiaryBlockInputEvent later detaches it and restores editing.
    /// </summary>
    public void OnOpenDiaryEvent()
    {
        if (null != PopupDiary.instance)
        {
            gizmomoverotate.instance.Reset();
            // remap the ui mask
            SetUIMask(4);

            m_RoomEditorState = eRoomEditorState.RES_DIARYPOPUP;
            m_PopupType = ePopupType.PT_DIARY;

            PopupDiary.BlockInputEvent += new Action<bool>(OnDiaryBlockInputEvent);
            PopupDiary.instance.Show();
        }
    }

    private void OnWatchGraduationCeremony()
    {
        OnGoToDiaryLocationEvent(eAlfeaLocation.WATCH_GRAD_CEREMONY);
    }

	/// <summary>
	/// Maps a location to its scene or action. A request for the current room is ignored except for
	/// the friends' dorm, so one friend's dorm can lead to another, and NULL does nothing. LEVEL_UP
	/// picks the ceremony scene for the current fairy level, and NON_LOCALE_OPEN_MY_CLUB opens the
	/// club popup without leaving. Locations with no case do nothing.
	/// </summary>
	public void OnGoToDiaryLocationEvent(eAlfeaLocation Location)
	{
        // ignore player dorm
        if (Location == m_RoomInfo.m_AlfeaLocation && Location != eAlfeaLocation.FRIENDS_DORMITORY)
        {
            return;
        }

        if (Location == eAlfeaLocation.NULL)
        {
            return;
        }

		switch (Location)
		{
			case eAlfeaLocation.NULL:                   break;
			case eAlfeaLocation.ALFEA_CASTLE:           OnGoToScene("MainMenu");         break;
			case eAlfeaLocation.BLOOMS_DORMITORY:       OnGoToScene("Room_Bloom");       break;
			case eAlfeaLocation.BOUTIQUE:               OnGoToScene("AvatarCreator");    break;
			case eAlfeaLocation.DORMITORY:              OnGoToScene("Room_Dorm");        break;
			case eAlfeaLocation.FRIENDS_DORMITORY:      OnGoToScene("Room_FriendsDorm"); break;
			case eAlfeaLocation.FARAGONDAS_OFFICE:      OnGoToScene("Room_Faragonda");   break;
			case eAlfeaLocation.GREENHOUSE:             OnGoToScene("Room_Greenhouse");  break;
			case eAlfeaLocation.HERBOLOGY:              OnGoToScene("Room_Herbology");   break;
			case eAlfeaLocation.HISTORY_OF_MAGIC:       OnGoToScene("Room_HistoryOfMagic"); break;
			case eAlfeaLocation.MAGIC_ARCHIVE:          OnGoToScene("Room_MagicArchive"); break;
			case eAlfeaLocation.TECNA_LAB:              OnGoToScene("Room_TecnaLab");    break;
			case eAlfeaLocation.ELEMENTAL_SPELLS:       OnGoToScene("Room_ElementalSpells"); break;
			case eAlfeaLocation.POTIONS_LAB:            OnGoToScene("Room_PotionsLab");  break;
			case eAlfeaLocation.PALLADIUM_LAB:          OnGoToScene("Room_PalladiumLab"); break;
            case eAlfeaLocation.LEVEL_UP:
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
            case eAlfeaLocation.NON_LOCALE_OPEN_MY_CLUB:  OnOpenMyClubEvent(0); break; 
            case eAlfeaLocation.WATCH_GRAD_CEREMONY: OnGoToScene("Room_LevelUp");       break;
			case eAlfeaLocation.SIMULATOR_ROOM: OnGoToScene("Room_SimulatorRoom");       break;
		}
	}

    /// <summary>
    /// Close protocol shared by the popups. true means the popup wants input again, so its mask is
    /// reapplied. false means it closed, so the handlers are detached, the instance destroyed, the
    /// sub-state set back to editing and the editor mask restored. The other BlockInput handlers
    /// below follow the same pattern.
    /// </summary>
    public void OnMyClubBlockInputEvent(bool bBlockInput)
	{
		if (bBlockInput)
		{
			// restore UI mask
            SetUIMask(7);
		}
		else
		{
			PopupMyClub.BlockInputEvent -= new Action<bool>(OnMyClubBlockInputEvent);
			PopupMyClub.GoToFriendsDormEvent -= new Action(OnGoToFriendsDormEvent);
			PopupMyClub.GoToBloomsDormEvent -= new Action(OnGoToBloomsDormEvent);
			Destroy(m_CurMyClubPopup);
			m_CurMyClubPopup = null;

			m_RoomEditorState = eRoomEditorState.RES_EDITING;

            SetUIMask(0);
        }
    }

	/// <summary>
	/// Same protocol for the diary, which is not destroyed because it is a scene singleton.
	/// </summary>
	public void OnDiaryBlockInputEvent(bool bBlockInput)
	{
		if (bBlockInput)
		{
			// restore UI mask
            SetUIMask(4);
		}
		else
		{
			PopupDiary.BlockInputEvent -= new Action<bool>(OnDiaryBlockInputEvent);

			m_RoomEditorState = eRoomEditorState.RES_EDITING;

            SetUIMask(0);
        }
	}

	/// <summary>
	/// Stores the pack and raises the OpenSceneWithPack flag first. Avatar packs go to the
	/// boutique. In the player's dorm the item list opens now and the flag is cleared. Anywhere
	/// else the player is sent to the dorm, where SetRoomEditorActive reads the flag.
	/// </summary>
	public void OnStylePackPurchasedEvent(string PackID, bool isAvatarPack)
	{
		PlayerPrefs.SetInt("OpenSceneWithPack", 1);
		PlayerPrefs.SetString("CurrentPackName", PackID);
		if (isAvatarPack)
		{
			OnGoToDiaryLocationEvent(eAlfeaLocation.BOUTIQUE);
		}
		else if (Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.DORMITORY)
		{
			m_bItemsPanelActive = true;
			m_ItemsPanelPosition = ePanelPosition.PP_CATEGORIES_AND_ITEMS;
			PlayerPrefs.SetInt("OpenSceneWithPack", 0);
			OpenItemList();
		}
		else
		{
			OnGoToDiaryLocationEvent(eAlfeaLocation.DORMITORY);
		}
	}

    // The items panel is the room's customise panel (the dorm has one): it opens on the items.
    private void OpenItemList()
    {
        UI_CustomisePanel ItemList = FindObjectOfType(typeof(UI_CustomisePanel)) as UI_CustomisePanel;
        if (ItemList != null)
        {
            ItemList.OpenBoutique();
        }
    }

    public void OnOpenRoomInfoEvent()
    {
        OnOpenRoomInfo(true);
    }

    public void OnOpenRoomInfo(bool bIgnoreVisitedFlag)
    {
        if (GuiConstantsCurrency.instance != null)
        {
            GuiConstantsCurrency.instance.ShowRoomInfoButton();
        }

        if (!bIgnoreVisitedFlag)
        {
            if (m_bRoomVisitedPreviously)
            {
                return;
            }
        }
    }

    /// <summary>
    /// News opens only when neither a blocking popup state nor a club, shop or options popup is up.
    /// </summary>
    public void OnNewsOpenEvent()
    {
        if (IsPopupActive())
        {
            return;
        }
        if (ArePopupsOpen())
        {
            return;
        }

        OnOpenOptionsEventPage(PopupOptions.eOptionsPage.NEWS);
    }

	public void OnOpenShopEvent(int Tab)
	{
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("OpenDiaryShop", 1.0f);
        }

		OnOpenShopEventMain(Tab);
	}

	/// <summary>
	/// One shop at a time. Show opens on the hearts tab, and ShowTab then switches to the requested
	/// one.
	/// </summary>
	private void OnOpenShopEventMain(int TabIndex)
	{
		if (m_CurShopPopup != null)
		{
			return;
		}
        gizmomoverotate.instance.Reset();
        
        // remap the ui mask
        SetUIMask(5);
		
		m_RoomEditorState = eRoomEditorState.RES_SHOPPOPUP;
		m_PopupType = ePopupType.PT_SHOP;

		m_CurShopPopup = Instantiate(m_pfbShopPopup, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		PopupShop ShopPopup = m_CurShopPopup.GetComponent(typeof(PopupShop)) as PopupShop;
		PopupShop.BlockInputEvent += new Action<bool>(OnShopBlockInputEvent);
		if (ShopPopup != null)
		{
			ShopPopup.Show((int)PopupShop.eShopTabs.HEARTS);
            ShopPopup.ShowTab(TabIndex);
        }
	}

    public void OnShopBlockInputEvent(bool bBlockInput)
	{
		if (bBlockInput)
		{
			// restore UI mask
            SetUIMask(5);
		}
		else
		{
			PopupShop.BlockInputEvent -= new Action<bool>(OnShopBlockInputEvent);
			Destroy(m_CurShopPopup);
			m_CurShopPopup = null;

			m_RoomEditorState = eRoomEditorState.RES_EDITING;

            SetUIMask(0);
        }
    }

    public void OnOpenOptionsEvent()
    {
        OnOpenOptionsEventPage(PopupOptions.eOptionsPage.OPTIONS);
    }

    /// <summary>
    /// Both the options button and the news event arrive here, with different start pages.
    /// </summary>
    private void OnOpenOptionsEventPage(PopupOptions.eOptionsPage Page)
    {
        if (m_CurOptionsPopup != null)
        {
            return;
        }
        gizmomoverotate.instance.Reset();
        // remap the ui mask
        SetUIMask(8);
		
		m_RoomEditorState = eRoomEditorState.RES_OPTIONSPOPUP;
		m_PopupType = ePopupType.PT_OPTIONS;

		m_CurOptionsPopup = Instantiate(m_pfbOptionsPopup, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		PopupOptions OptionsPopup = m_CurOptionsPopup.GetComponent( typeof(PopupOptions) ) as PopupOptions;
        PopupOptions.BlockInputEvent += new Action<bool>(OnOptionsBlockInputEvent);
        if (OptionsPopup != null)
        {
            OptionsPopup.Show(Page);
        }
    }

	public void OnOptionsBlockInputEvent(bool bBlockInput)
	{
		if (bBlockInput)
        {
            // restore UI mask
            SetUIMask(8);
        }
        else
        {
            PopupOptions.BlockInputEvent -= new Action<bool>(OnOptionsBlockInputEvent);
            Destroy(m_CurOptionsPopup);
            m_CurOptionsPopup = null;

            m_RoomEditorState = eRoomEditorState.RES_EDITING;

            SetUIMask(0);
        }
    }

	public void OnLevelUpLevelEvent()
	{
		OnGoToLevelUpScene(eAlfeaLocation.LEVEL_UP);
	}

	public void OnGoToLevelUpScene(eAlfeaLocation Location)
	{
		OnGoToDiaryLocationEvent(eAlfeaLocation.LEVEL_UP);
	}

	public void OnGoToFriendsDormEvent()
	{
		OnGoToDiaryLocationEvent(eAlfeaLocation.FRIENDS_DORMITORY);
	}

	public void OnGoToBloomsDormEvent()
	{
		OnGoToDiaryLocationEvent(eAlfeaLocation.BLOOMS_DORMITORY);
	}

	public void OnOpenSendMsgEvent()
	{
		if (m_CurSendMsgPopup != null)
		{
			return;
		}
        gizmomoverotate.instance.Reset();
        // remap the ui mask
        SetUIMask(6);

		m_RoomEditorState = eRoomEditorState.RES_SENDMSGPOPUP;
		m_PopupType = ePopupType.PT_SENDMSG;

        m_CurSendMsgPopup = Instantiate(m_pfbSendMsgPopup, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        PopupSendMsg SendMsgPopup = m_CurSendMsgPopup.GetComponent(typeof(PopupSendMsg)) as PopupSendMsg;
		PopupSendMsg.BlockInputEvent += new Action<bool>(OnSendMsgBlockInputEvent);
		if (SendMsgPopup != null)
		{
			SendMsgPopup.Show();
		}
	}
	
	public void OnSendMsgBlockInputEvent(bool bBlockInput)
	{
		if (bBlockInput)
		{
            // snap back UI mask to level up mask
            SetUIMask(6);
        }
        else
        {
            PopupSendMsg.BlockInputEvent -= new Action<bool>(OnSendMsgBlockInputEvent);
            Destroy(m_CurSendMsgPopup);
            m_CurSendMsgPopup = null;

            m_RoomEditorState = eRoomEditorState.RES_EDITING;

            SetUIMask(0);
        }
    }

    /// <summary>
    /// Returns whether the offer popup opened. It returns false while a blocking popup state is up,
    /// while Helpers reports an open popup, or while an offer popup already exists.
    /// OnFetchSettingsSuccessEvent records the day only on true.
    /// </summary>
    public bool OnOpenSpecialOfferEvent(string Type, string Image, string Text)
    {
        if( IsPopupActive() )
        {
            return false;
        }

        if (Helpers.ArePopupsActive())
        {
            return false;
        }

        if (m_CurSpecialOfferPopup != null)
        {
            return false;
        }
        gizmomoverotate.instance.Reset();
        // remap the ui mask
        SetUIMask(9);

        m_RoomEditorState = eRoomEditorState.RES_SPECIALOFFERPOPUP;
        m_PopupType = ePopupType.PT_SPECIALOFFER;

        m_CurSpecialOfferPopup = Instantiate(m_pfbSpecialOfferPopup, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        PopupSpecialOffer SpecialOfferPopup = m_CurSpecialOfferPopup.GetComponent(typeof(PopupSpecialOffer)) as PopupSpecialOffer;
        PopupSpecialOffer.BlockInputEvent += new Action<bool>(OnSpecialOfferBlockInputEvent);
        if (SpecialOfferPopup != null)
        {
            SpecialOfferPopup.Show(Type,Image, Text);
        }

        return true;
    }

    public void OnSpecialOfferBlockInputEvent(bool bBlockInput)
    {
        if (bBlockInput)
        {
            // restore UI mask
            SetUIMask(9);
        }
        else
        {
            PopupSpecialOffer.BlockInputEvent -= new Action<bool>(OnSpecialOfferBlockInputEvent);
            Destroy(m_CurSpecialOfferPopup);
            m_CurSpecialOfferPopup = null;

            m_RoomEditorState = eRoomEditorState.RES_EDITING;

            SetUIMask(0);

            // After closing, a taken offer opens the shop on the tab for its type (Hearts,
            // Sapphires or Pack); other types open nothing.
            if (PopupSpecialOffer.instance.WasOfferTaken())
            {
                string CurOfferType = PopupSpecialOffer.instance.GetOfferType();
                switch (CurOfferType)
                {
                    case "Hearts":
                        OnOpenShopEvent((int)PopupShop.eShopTabs.HEARTS);
                        break;
                    case "Sapphires":
                        OnOpenShopEvent((int)PopupShop.eShopTabs.SAPPHIRES);
                        break;
                    case "Pack":
                        OnOpenShopEvent((int)PopupShop.eShopTabs.STYLEPACKS);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Opened by the settings handler when the server's upgrade version is newer than the current
    /// one.
    /// </summary>
    public void OnOpenUpgradeAppEvent()
    {
        if (m_CurUpgradeAppPopup != null)
        {
            return;
        }
        gizmomoverotate.instance.Reset();
        // remap the ui mask
        SetUIMask(10);

        m_RoomEditorState = eRoomEditorState.RES_UPGRADEAPPPOPUP;
        m_PopupType = ePopupType.PT_UPGRADEAPP;

        m_CurUpgradeAppPopup = Instantiate(m_pfbUpgradeAppPopup, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        PopupUpgradeApp UpgradeAppPopup = m_CurUpgradeAppPopup.GetComponent(typeof(PopupUpgradeApp)) as PopupUpgradeApp;
        PopupUpgradeApp.BlockInputEvent += new Action<bool>(OnUpgradeAppBlockInputEvent);
        if (UpgradeAppPopup != null)
        {
            UpgradeAppPopup.Show();
        }
    }

    public void OnUpgradeAppBlockInputEvent(bool bBlockInput)
    {
        if (bBlockInput)
        {
            // snap back UI mask to level up mask
            SetUIMask(10);
        }
        else
        {
            PopupUpgradeApp.BlockInputEvent -= new Action<bool>(OnUpgradeAppBlockInputEvent);
            Destroy(m_CurUpgradeAppPopup);
            m_CurUpgradeAppPopup = null;

            m_RoomEditorState = eRoomEditorState.RES_EDITING;

            SetUIMask(0);
        }
    }
    
    public void OnOpenSimulatorPopupEvent(PopupSimulator.eSimPanel PanelType)
	{
        gizmomoverotate.instance.Reset();
    }

    /// <summary>
    /// Closing the simulator returns to editing with the editor mask.
    /// </summary>
    public void OnSimulatorPopupBlockInputEvent(GameObject closingObject)
    {
        // restore UI mask
        SetUIMask(0);
        m_RoomEditorState = eRoomEditorState.RES_EDITING;
    }

    public void OnGoToCastleEvent()
    {
        gizmomoverotate.instance.Reset();
        if (m_RoomInfo.m_bAttemptLocalRoomLoad)
        {
            SaveLevel(true);
        }
        
        m_ExitScene = "MainMenu";
        ChangeState(m_StateExiting);
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
    }

	public void SetCategoryPanelActive(bool bActive)
	{
	}

	public void SetItemPanelVisible(bool bActive)
	{
		if (!bActive)
		{
			m_bItemsPanelActive = false;
			m_ItemsPanelPosition = ePanelPosition.PP_INVISIBLE;
		}
		else
		{
			m_bItemsPanelActive = true;
			m_ItemsPanelPosition = ePanelPosition.PP_CATEGORIES_AND_ITEMS;
		}
	}

	// an item in the list has been selected, placement it
	public void OnInventoryItemButtonPressed(int ItemIndex)
    {
        // A running task here opens the advance prompt instead, and a finished one waiting for
        // harvest blocks the new one. Only a room with neither reaches the confirmation popup.
        if (CheckItemEarlyFinish())
        {
            return;
        }

        if (IsItemReadyToHarvest())
        {
            return;
        }

        List<CraftTemplate> CurTemplateList = CraftTemplateManager.GetTemplatesByType(Utils.getCategoryFromInventoryItemType(m_RoomInfo.m_InventoryItemType));

        int PlayerFairyLevel = PlayerManager.GetFairyLevel();
        bool bNotEnoughUps = false;
        // Too low a level only flags the popup, which also receives the level required.
        if (PlayerFairyLevel < CurTemplateList[ItemIndex].LevelRequired)
        {
            bNotEnoughUps = true;
        }

        // The stored index must address the same list when the popup answer arrives.
        m_InventorySkillItemIndex = ItemIndex;

        SetUIMask(1);

        m_RoomEditorState = eRoomEditorState.RES_POPUP_CRAFT_INFO;
        m_PopupType = ePopupType.PT_CRAFTING_ITEM_START;

        string PanelText = "Start crafting '" + CurTemplateList[ItemIndex].Item.Name + "'?";
        PopupGeneralManager.instance.SetupInventoryItem(CurTemplateList[ItemIndex], bNotEnoughUps, CurTemplateList[ItemIndex].LevelRequired);
        PopupGeneralManager.instance.SetPanelActive(true, PanelText);

        return;
	}

    // a skill in the list has been selected, advance towards it
    public void OnSkillItemButtonPressed(int ItemIndex)
    {
        int MaxFairyLevel = PlayerManager.MaxFairyLevel();
        if (CheckItemEarlyFinish())
        {
            return;
        }

        if (IsItemReadyToHarvest())
        {
            return;
        }

        List<SkillTemplate> CurSkillList = SkillTemplateManager.GetTemplatesByCategory(Utils.getCategoryFromInventoryItemType(m_RoomInfo.m_InventoryItemType));
        
        // check if we have enough ups to be able to craft this skill
        int PlayerFairyLevel = PlayerManager.GetFairyLevel();
        int CurSkillLevel = PlayerManager.GetSkillLevel(CurSkillList[ItemIndex]);

        bool bNotEnoughUps = false;
        // Learning is refused when the skill level has reached the player's fairy level, or is at
        // least the maximum level minus one. Player level 4 with skill level 4 is refused; with
        // maximum level 10, skill level 9 is refused at any player level.
        if (CurSkillLevel >= PlayerFairyLevel || CurSkillLevel >= MaxFairyLevel - 1)
        {
            bNotEnoughUps = true;
        }

        m_InventorySkillItemIndex = ItemIndex;

        SetUIMask(1);

        m_RoomEditorState = eRoomEditorState.RES_POPUP_CRAFT_INFO;
        m_PopupType = ePopupType.PT_LEARNING_ITEM_START;

        string PanelText = "Start learning '" + CurSkillList[ItemIndex].Name + "'?";
        // The popup is given the player's fairy level plus one.
        PopupGeneralManager.instance.SetupSkillItem(CurSkillList[ItemIndex], bNotEnoughUps, PlayerFairyLevel + 1);
        PopupGeneralManager.instance.SetPanelActive(true, PanelText);

        return;
    }

	public void OnCategoryLoadButtonPressed()
	{


	}
	
	public void OnCategorySaveButtonPressed()
	{
	}

   /// <summary>
   /// Finds the list index whose item or skill id equals templateID and passes it to the matching
   /// button handler. With no match, or another catalogue source, nothing happens.
   /// </summary>
   public void SelectRequiredItem(int templateID)
   {
       switch (m_RoomInfo.m_ObjectCatalogueSource)
       {
           case LevelObjectCatalogueSource.InventoryList:
                    List<CraftTemplate> CurTemplateList = CraftTemplateManager.GetTemplatesByType(Utils.getCategoryFromInventoryItemType(m_RoomInfo.m_InventoryItemType));
                    for (int counter = 0; counter < CurTemplateList.Count; counter++)
                    {
                        if (CurTemplateList[counter].Item.ItemID == templateID)
                        {
                            OnInventoryItemButtonPressed(counter);
                            return;
                        }                 
                    }
               break;
           case LevelObjectCatalogueSource.SkillsList:
                    List<SkillTemplate> CurSkillList = SkillTemplateManager.GetTemplatesByCategory(Utils.getCategoryFromInventoryItemType(m_RoomInfo.m_InventoryItemType));
                    for (int counter = 0; counter < CurSkillList.Count; counter++)
                    {
                        if (CurSkillList[counter].SkillTemplateID == templateID)
                        {
                            OnSkillItemButtonPressed(counter);
                            return;
                        }
                    }
               break;

       }
   }


    /// <summary>
    /// Direction 1 steps the view index down, wrapping 0 to 3; any other value steps it up,
    /// wrapping 3 to 0. The swivel then runs for 0.48 s in RES_MOVINGCAMERA.
    /// </summary>
    public void OnCategoryRotateScreenButtonPressed(int Direction)
    {
        if (Direction == 1)
        {
            m_NewIsometricAngle = m_IsometricAngle - 1;
            if (m_NewIsometricAngle < 0)
            {
                m_NewIsometricAngle = 3;
            }
        }
        else
        {
            m_NewIsometricAngle = m_IsometricAngle + 1;
            if (m_NewIsometricAngle > 3)
            {
                m_NewIsometricAngle = 0;
            }
        }

        m_RoomEditorState = eRoomEditorState.RES_MOVINGCAMERA;
        m_CameraMoveTimer = 0.48f;
    }

	/// <summary>
	/// Commits the new view index and eases the camera yaw towards 315, 45, 135 or 225 degrees.
	/// </summary>
	private void UpdateIsometricCameraAngle()
	{
        m_IsometricAngle = m_NewIsometricAngle;
        Vector3 CurEulerAngles = m_RenderCamera.transform.eulerAngles;

        float DestAngle = 0.0f;
        switch (m_IsometricAngle)
        {
            case 0: DestAngle = 315.0f; break;
            case 1: DestAngle = 45.0f; break;
            case 2: DestAngle = 135.0f; break;
            case 3: DestAngle = 225.0f; break;
        }

        // Takes the short way round. Current yaw 315 with target 45 gives a delta of -270, so the
        // target becomes 405 and the camera turns +90 degrees instead of -270. A delta of exactly
        // 180 either way is left as it is.
        float fDelta = DestAngle - CurEulerAngles.y;
        if (fDelta < -180.0f)
        {
            DestAngle += 360.0f;
        }
        if (fDelta > 180.0f)
        {
            DestAngle -= 360.0f;
        }

        // At 60 fps DeltaTend closes about 15.8% of the gap per frame. Over the 0.48 s swivel
        // (about 29 frames) that leaves under 1% of 90 degrees, and the yaw is not eased further
        // once editing resumes.
        DeltaTend(ref CurEulerAngles.y, DestAngle, 9.5f, Time.deltaTime);

        m_RenderCamera.transform.eulerAngles = CurEulerAngles;
	}

	/// <summary>
	/// YPos is always written: 138 for the full panel and 317 otherwise. The return value is the
	/// active flag alone.
	/// </summary>
	public bool IsItemPanelVisible(ref float YPos)
	{
        if (m_ItemsPanelPosition == ePanelPosition.PP_CATEGORIES_AND_ITEMS)
        {
            YPos = 138.0f;
        }
        else
        {
            YPos = 317.0f;
        }

		if (m_bItemsPanelActive)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Toggles between the full panel and hidden. It is ignored while a blocking popup state is up
	/// and in all three dorm locations.
	/// </summary>
	public void OnCategoryListPressed()
	{
        if (IsPopupActive())
        {
            return;
        }
        if (m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.DORMITORY)
        {
            return;
        }
        if (m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.FRIENDS_DORMITORY)
        {
            return;
        }
        if (m_RoomInfo.m_AlfeaLocation == eAlfeaLocation.BLOOMS_DORMITORY)
        {
            return;
        }

        // Toggle the items panel
        if (!m_bItemsPanelActive)
        {
            m_bItemsPanelActive = true;
            m_ItemsPanelPosition = ePanelPosition.PP_CATEGORIES_AND_ITEMS;
        }
        else
        {
            m_bItemsPanelActive = false;
            m_ItemsPanelPosition = ePanelPosition.PP_INVISIBLE;
        }
	}

	/// <summary>
	/// A hidden panel opens full; a shown panel, full or small, drops to the categories-only
	/// position, so this button never hides it.
	/// </summary>
	public void OnItemsPanelButtonPressed()
	{
        // Show the main panel or the small panel
        if (!m_bItemsPanelActive)
	    {
            m_bItemsPanelActive = true;
            m_ItemsPanelPosition = ePanelPosition.PP_CATEGORIES_AND_ITEMS;
	    }
	    else
	    {
            m_bItemsPanelActive = true;
            m_ItemsPanelPosition = ePanelPosition.PP_CATEGORIES;
	    }	
	}
    
    //  Asynchronous
    void UpdateSettings()
    {
        // See if we got the wwww result
        if (m_bRetrievingGameData && m_GameDataWWW.isDone)
        {
            // The finished download is handled once, since the flag drops first. A failed download
            // is not retried until a later settings reply starts a new one.
            m_bRetrievingGameData = false;
            if (string.IsNullOrEmpty(m_GameDataWWW.error) && m_GameDataWWW.bytes != null)
            {
                Utils.DebugLog("Updated Game Data OK");
                // Bytes are written to the game data zip only when their checksum matches the one
                // taken from the URL. A mismatch, an error or a file that cannot be created only
                // logs.
                uint checksum = Pathfinding.Util.Checksum.GetChecksum(m_GameDataWWW.bytes);

                if (checksum == m_NewGameDataChecksum)
                {
                    string FolderPath = Helpers.GetFileFolderPath();
                    string FullPath = FolderPath + "fairyclub.zip";

                    System.IO.FileStream stream = null;
                    try
                    {
                        stream = new System.IO.FileStream(FullPath, System.IO.FileMode.Create);
                    }
                    catch
                    {
                        Utils.DebugLog("GameData file creation exception: " + FullPath);
                    }

                    if (stream != null)
                    {
                        // The new version number is stored once the file has opened, before the
                        // bytes are written.
                        PlayerPrefs.SetInt("GameDataVersion", m_NewGameDataVersion);
                        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
                        writer.Write(m_GameDataWWW.bytes);
                        writer.Close();
                        stream.Close();
                    }
                }
                else
                {
                    Utils.DebugLog("Game Data update checksum mismatch: " + checksum.ToString("X") + " " + m_NewGameDataChecksum.ToString("X"));
                }
            }
            else
            {
                Utils.DebugLog("Game Data updated error: " + m_GameDataWWW.error);
            }
        }
        
        // After the download check, a new settings poll needs a fairy level above 0. It then
        // passes a random gate: Range(0, 100) returns 0 to 99 and only 0 or 1 continue, so about 2
        // frames in 100. Finally it waits for the stored check time.
        if (PlayerManager.GetFairyLevel() <= 0)
        {
            return;
        }

        if (UnityEngine.Random.Range(0, 100) > 1)
        {
            return;
        }

        int CurrentGMT = (int)TimeManager.GetTime();
        if (!PlayerPrefs.HasKey("NewsCheckTime"))
        {
            PlayerPrefs.SetInt("NewsCheckTime", CurrentGMT);
        }
        int NewsCheckTime = PlayerPrefs.GetInt("NewsCheckTime");

        // On first run the check time is set to now, so the first frame through the gate sends a
        // request, and the next is due 420 s later.
        if (CurrentGMT >= NewsCheckTime)
        {
            // Every 7 minutes, check the server
            PlayerPrefs.SetInt("NewsCheckTime", CurrentGMT + 420);

            if (ServerManager.instance != null)
            {
                ServerManager.instance.GetPlayerSettings();
                m_NumServerActionsActive++;
                m_bRetrievingSettings = true;
            }
        }
    }

    /// <summary>
    /// Handles only replies to UpdateSettings requests. It copies every MSG_SYS field into
    /// PlayerPrefs, where the message handler looks up system message text. It then checks, in
    /// order, the app upgrade (which ends the handler), the game data download, the special offer,
    /// the news and the coupon switch.
    /// </summary>
    public void OnFetchSettingsSuccessEvent(JSON settings)
    {
        if (!m_bRetrievingSettings)
        {
            return;
        }
        m_bRetrievingSettings = false;
        m_NumServerActionsActive--;

        List<string> keys = settings.GetFieldsContaining("MSG_SYS");
        foreach (string key in keys)
        {
            PlayerPrefs.SetString(key, settings.ToString(key));
        }

        // Check upgrade version
        string UpgradeVersion = settings.ToString("upgradeVersion");
        string CurrentVersion = SettingsManager.GetSettingsItem("CURRENT_VERSION");

        if (!string.IsNullOrEmpty(UpgradeVersion) && !string.IsNullOrEmpty(CurrentVersion))
        {
            // System.Version compares each part as a number, so 1.4.10 is newer than 1.4.2. A
            // string that is not a version makes the constructor throw.
            System.Version newv = new System.Version(UpgradeVersion);
            System.Version curv = new System.Version(CurrentVersion);
            if (newv.CompareTo(curv) > 0)
            {
                OnOpenUpgradeAppEvent();
                return;
            }
        }

        // Download game data
        string GameDataVersion = settings.ToString("gameDataVersion");
        string DownloadURL = settings.ToString("gameDataURL");

        // A download starts only when none is running and the server version is above the stored
        // one.
        if (!string.IsNullOrEmpty(GameDataVersion) && !string.IsNullOrEmpty(DownloadURL) && !m_bRetrievingGameData)
        {
            int NewVersion = int.Parse(GameDataVersion);
            // The installed version defaults to 1 when none is stored, so a server version of 2 or
            // more starts a download.
            int CurVersion = PlayerPrefs.GetInt("GameDataVersion", 1);

            if (NewVersion > CurVersion)
            {
                m_bRetrievingGameData = true;
                m_NewGameDataVersion = NewVersion;
                // The request starts here; UpdateSettings checks isDone on later frames.
                m_GameDataWWW = new WWW(DownloadURL);
                
                m_NewGameDataChecksum = 0;

                // The expected checksum is the 8 hex digits right after the "fairyclub_" marker,
                // which is 10 characters long; "...fairyclub_00AB12CD.zip" gives 0x00AB12CD. A
                // missing marker or a parse failure keeps 0.
                int CSIndex = DownloadURL.IndexOf("fairyclub_");
                if (CSIndex != -1)
                {
                    try
                    {
                        m_NewGameDataChecksum = uint.Parse(DownloadURL.Substring(CSIndex + 10, 8), System.Globalization.NumberStyles.HexNumber);
                    }
                    catch
                    {
                        m_NewGameDataChecksum = 0;
                    }
                }

                Utils.DebugLog("Updating game data (" + m_NewGameDataChecksum.ToString("X") + ") from " + CurVersion + " to " + NewVersion);
            }            
        }

        // Check current offers
        string OfferStart = settings.ToString("OfferStart");
        string OfferEnd = settings.ToString("OfferEnd");
        string OfferPlatform = settings.ToString("Platform");

        string OfferType = settings.ToString("OfferType");
        string OfferImage = settings.ToString("OfferImage");
        string OfferText = settings.ToString("OfferText");
        if (string.IsNullOrEmpty(OfferText))
        {
            OfferText = string.Empty;
        }
        
        // All five offer fields must be present, the platform field must contain the marker tested
        // below, and the player needs fairy level 1 or more.
        if (!string.IsNullOrEmpty(OfferStart) && !string.IsNullOrEmpty(OfferEnd) && !string.IsNullOrEmpty(OfferPlatform) && !string.IsNullOrEmpty(OfferImage) && !string.IsNullOrEmpty(OfferType))
        {
            bool bValidOffer = false;
            if (OfferPlatform.Contains("Google"))
            {
                bValidOffer = true;
            }

            if (PlayerManager.GetFairyLevel() >= 1 && bValidOffer)
            {
                DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // Day numbers count from the Unix epoch. The offer bounds get one hour added
                // before truncating, so a bound at 23:30 counts as the next day. The current day
                // uses the local clock, and the offer runs from start day to end day inclusive.
                int OfferStartDay = (int)(((DateTime.Parse(OfferStart) - Epoch) + (new TimeSpan(1, 0, 0))).Days);
                int OfferEndDay = (int)(((DateTime.Parse(OfferEnd) - Epoch) + (new TimeSpan(1, 0, 0))).Days);
                int CurrentDay = (int)(((System.DateTime.Now - Epoch).Days));

                if (CurrentDay >= OfferStartDay && CurrentDay <= OfferEndDay)
                {
                    // Days the offer was shown are kept in PlayerPrefs, so it shows at most once
                    // per day.
                    int[] OfferList = PlayerPrefsX.GetIntArray("OfferPopupDayList", 0);
                    bool bAlreadyDisplayedToday = false;
                    foreach (int CurDay in OfferList)
                    {
                        if (CurDay == CurrentDay)
                        {
                            bAlreadyDisplayedToday = true;
                        }
                    }

                    if (!bAlreadyDisplayedToday)
                    {
                        // A day is added only when the popup actually opened; a refusal leaves the
                        // day free for a later reply.
                        if (OnOpenSpecialOfferEvent(OfferType, OfferImage, OfferText))
                        {
                            System.Array.Resize(ref OfferList, OfferList.Length + 1);
                            OfferList[OfferList.Length - 1] = CurrentDay;
                            PlayerPrefsX.SetIntArray("OfferPopupDayList", OfferList);
                        }
                    }
                }
            }
        }



        string NewsHead = settings.ToString("NewsHead");
        string NewsStory = settings.ToString("NewsStory");
        string NewsImage = settings.ToString("NewsImage");

        // A news change is detected by comparing the summed hash codes of headline and story with
        // those of the stored pair, which default to "NULL". On a change, the three values are
        // stored with "NULL" for empty ones, and the news character is triggered.
        int ServerHashCode = NewsHead.GetHashCode() + NewsStory.GetHashCode();
        int ClientHashCode = PlayerPrefs.GetString("NewsHead", "NULL").GetHashCode() + PlayerPrefs.GetString("NewsText", "NULL").GetHashCode();

        Utils.DebugLog("Comparing news " + ServerHashCode + " with existing news " + ClientHashCode);
        if (ServerHashCode != ClientHashCode)
        {
            PlayerPrefs.SetString("NewsHead", string.IsNullOrEmpty(NewsHead) ? "NULL" : NewsHead);
            PlayerPrefs.SetString("NewsText", string.IsNullOrEmpty(NewsStory) ? "NULL" : NewsStory);
            PlayerPrefs.SetString("NewsImageURL", string.IsNullOrEmpty(NewsImage) ? "NULL" : NewsImage);

            if (KikoDisplayManager.instance != null)
            {
                KikoDisplayManager.instance.TriggerKikoNews();
            }
        }

        // The coupon switch is 1 only for "on"; any other non-empty value sets 0, and a missing
        // value leaves the stored flag alone.
        string CouponCodeActive = settings.ToString("iOScoupon");
        if (!string.IsNullOrEmpty(CouponCodeActive))
        {
            if (CouponCodeActive == "on")
            {
                PlayerPrefs.SetInt("CouponCodeActive", 1);
            }
            else
            {
                PlayerPrefs.SetInt("CouponCodeActive", 0);
            }
        }
    }

    /// <summary>
    /// Counts down only requests this class sent.
    /// </summary>
    public void OnFetchSettingsFailEvent()
    {
        if (m_bRetrievingSettings)
        {
            m_bRetrievingSettings = false;
            m_NumServerActionsActive--;
        }
    }

    /// <summary>
    /// Theme poll with the same fairy-level and random gates as UpdateSettings, and a 300 s
    /// interval kept in ThemeCheckTime.
    /// </summary>
    void UpdateTheme()
    {
        if (PlayerManager.GetFairyLevel() <= 0)
        {
            return;
        }
        if (UnityEngine.Random.Range(0, 100) > 1)
        {
            return;
        }

        int CurrentGMT = (int)TimeManager.GetTime();
        if (!PlayerPrefs.HasKey("ThemeCheckTime"))
        {
            PlayerPrefs.SetInt("ThemeCheckTime", CurrentGMT);
        }
        int ThemeCheckTime = PlayerPrefs.GetInt("ThemeCheckTime");

        if (CurrentGMT >= ThemeCheckTime)
        {
            // Every 5 minutes, check the server
            PlayerPrefs.SetInt("ThemeCheckTime", CurrentGMT + 300);

            if (ServerManager.instance != null)
            {
                ServerManager.instance.LoadThemeData();
                m_NumServerActionsActive++;
            }
        }
    }

    /// <summary>
    /// The counter drops first, even for a null reply. A Trix value of "Icy" selects the winter
    /// theme; anything else stores the default.
    /// </summary>
    private void OnDownloadThemeDataSuccessEvent(JSON OutData)
    {
        m_NumServerActionsActive--;
        if (OutData == null)
        {
            return;
        }

        Utils.DebugLog("Fetched theme data ok");
        bool bTrixWinter = false;
        if (OutData["Trix"] != null && OutData["Trix"].ToString() == "Icy")
        {
            bTrixWinter = true;
        }

        if (bTrixWinter)
        {
            EncryptedPlayerPrefs.SetInt("CurrentTheme", (int)Alnero.ThemeManager.eThemes.WINTER);
        }
        else
        {
            EncryptedPlayerPrefs.SetInt("CurrentTheme", (int)Alnero.ThemeManager.eThemes.DEFAULT);
        }
    }

    private void OnDownloadThemeDataFailEvent()
    {
        m_NumServerActionsActive--;
    }

    /// <summary>
    /// Counts down the poll timer. On expiry it sends one message request and sets 3600 s, which
    /// the reply or failure handler replaces with 45 s.
    /// </summary>
    void UpdateMessages()
	{
        m_TimeUntilNextMessageFetch -= Time.deltaTime;
        if (m_TimeUntilNextMessageFetch < 0.0f)
        {
            m_TimeUntilNextMessageFetch = 3600.0f;
            if (ServerManager.instance != null)
            {
                ServerManager.instance.GetPlayerMessages();
                m_NumServerActionsActive++;
            }
        }
    }

    /// <summary>
    /// Handles each fetched message by its text prefix: Like, RestoreDorm, RestoreAll, AddedFriend
    /// or Message; other texts are ignored. A missing sender defaults to "Somebody" and missing
    /// text to "Like{0}". The sender's code comes from WhoMapping, or the default code when the
    /// sender is not mapped.
    /// </summary>
    public void OnFetchMessagesSuccessEvent(List<object> MessageList, JSON WhoMapping)
    {
        m_NumServerActionsActive--;
        foreach (var message in MessageList)
        {
            JSON CurMessage = message as JSON;
            string CurWho = CurMessage.ToString("nik");
            if (string.IsNullOrEmpty(CurWho))
            {
                CurWho = "Somebody";
            }

            string CurMsg = CurMessage.ToString("msg");
            if (string.IsNullOrEmpty(CurMsg))
            {
                CurMsg = "Like{0}";
            }

            string CurWhoFairyCode = "10000000";
            if (WhoMapping != null && WhoMapping.ContainsJSON(CurWho))
            {
                CurWhoFairyCode = WhoMapping.ToString(CurWho);
            }
            
            // The content is the text between the first pair of braces: "Like{5}" splits into
            // "Like", "5" and "", so the content is "5". Text without braces gives empty content.
            string[] CurMsgParts = CurMsg.Split(new char[] { '{', '}' });
            string CurMsgContent = CurMsgParts.Length > 1 ? CurMsgParts[1] : string.Empty;
            if (CurMsg.StartsWith("Like"))
            {                
                // send a toast
                int LikeValue;
                if (!int.TryParse(CurMsgContent, out LikeValue))
                {
                    Utils.DebugLog("Received a malformed like message - " + CurMsg);
                    continue;
                }
                // The like value clamps to 0..19 and offsets the toast character from
                // UMBRIXHUMAN1; 25 becomes 19. Each like then awards the hearts and XP read from
                // settings and saves.
                LikeValue = Mathf.Max(0, LikeValue);
                LikeValue = Mathf.Min(19, LikeValue);
                
                string ToastMsg = TextManager.GetText("POPUP_LIKED_MESSAGE");
                ToastMsg = ToastMsg.Replace("(FriendName)", CurWho);

                ToastManager.AddToast((eAlfeaCharacter)((int)eAlfeaCharacter.UMBRIXHUMAN1 + LikeValue), eAlfeaLocation.ALFEA_CASTLE, ToastMsg, eScreenLocation.BOTTOM, new Vector2(0.0f, 0.0f), eToastAction.NONE, eToastFXType.ROOMLIKED, string.Empty, true, 0, 0);

                // donation of hearts/xp for a liked room...

                int HeartsToDonate = int.Parse(SettingsManager.GetSettingsItem("LIKE_FRIENDS_ROOM_HEARTS_AWARDED"));
                int XPValue = int.Parse(SettingsManager.GetSettingsItem("LIKE_FRIENDS_ROOM_XP_AWARDED"));

                PlayerManager.AddInGameCurrency(HeartsToDonate, false);
                PlayerManager.UpdateExperience(XPValue, false);
                PlayerManager.SavePlayerData();
            }
            else if (CurMsg.StartsWith("RestoreDorm"))
            {
                // Each restore message adds one subscription pair before loading; each handler run
                // removes one pair.
                ServerManager.DownloadPlayerDataSuccessEvent += new Action(OnDownloadPlayerDataSuccessEvent);
                ServerManager.DownloadPlayerDataFailEvent += new Action(OnDownloadPlayerDataFailEvent);
                ServerManager.instance.LoadPlayerDormData();
            }
            else if (CurMsg.StartsWith("RestoreAll"))
            {
                ServerManager.DownloadPlayerDataSuccessEvent += new Action(OnDownloadPlayerDataSuccessEvent);
                ServerManager.DownloadPlayerDataFailEvent += new Action(OnDownloadPlayerDataFailEvent);
                ServerManager.instance.LoadPlayerData();
            }
            else if (CurMsg.StartsWith("AddedFriend"))
            {
                string ToastMsg = TextManager.GetText("POPUP_ADDEDFRIEND_MESSAGE");
                ToastMsg = ToastMsg.Replace("(FriendName)", CurWho);

                eMessageType msgType = eMessageType.ADDED_AS_FRIEND;

                PlayerManager.AddPlayerMessage(CurWhoFairyCode, CurWho, msgType, -1, -1, "POPUP_ADDEDFRIEND_MESSAGE", true);
                PlayerManager.SavePlayerData();
                ToastManager.AddToast(eAlfeaCharacter.KIKO1, eAlfeaLocation.ALFEA_CASTLE, ToastMsg, eScreenLocation.BOTTOM, new Vector2(0.0f, 0.0f), eToastAction.NONE, eToastFXType.ROOMLIKED, string.Empty, true, 0, 0);
            }
            else if (CurMsg.StartsWith("Message"))
            {
                // Message content is "colour,sound,key": "3,1,KEY" gives colour 3, sound 1 and key
                // KEY. Any other shape is skipped.
                string[] parsed = CurMsgContent.Split(new char[] { ',' });
                int ColourIndex;
                int SoundIndex;
                if (parsed.Length == 3 && int.TryParse(parsed[0], out ColourIndex) && int.TryParse(parsed[1], out SoundIndex))
                {
                    string SystemMessage = parsed[2];

                    eMessageType CurMsgType = eMessageType.NULL;
                    string ToastMsg = null;

                    // A sender code containing the default code marks a system message. Its text
                    // must already be in PlayerPrefs under the key, copied there by the settings
                    // handler; otherwise it is skipped without a toast. Friend messages use the
                    // key as a text id instead.
                    if (CurWhoFairyCode.Contains("10000000"))
                    {
                        if (PlayerPrefs.HasKey(SystemMessage))
                        {
                            CurMsgType = eMessageType.SYSTEM;

                            string MsgContent = PlayerPrefs.GetString(SystemMessage);
                            ToastMsg = TextManager.GetText("TOASTMSG_SYSTEM");
                            ToastMsg = ToastMsg.Replace("(MsgContent)", MsgContent);

                            PlayerManager.AddPlayerMessage(CurWhoFairyCode, CurWho, CurMsgType, ColourIndex, SoundIndex, MsgContent, false);
                            PlayerManager.SavePlayerData();
                        }
                        else
                        {
                            Utils.DebugLog("Received a system message - " + SystemMessage + " - that we don't have text for");
                            continue;
                        }
                    }
                    else
                    {
                        CurMsgType = eMessageType.FRIEND;
                        ToastMsg = TextManager.GetText("TOASTMSG_FRIEND");
                        ToastMsg = ToastMsg.Replace("(MsgContent)", TextManager.GetText(SystemMessage));
                        ToastMsg = ToastMsg.Replace("(FriendName)", CurWho);

                        PlayerManager.AddPlayerMessage(CurWhoFairyCode, CurWho, CurMsgType, ColourIndex, SoundIndex, SystemMessage, true);
                        PlayerManager.SavePlayerData();
                    }

                    
                    
                    ToastManager.AddToast(eAlfeaCharacter.KIKO1, eAlfeaLocation.ALFEA_CASTLE, ToastMsg, eScreenLocation.BOTTOM, new Vector2(0.0f, 0.0f), eToastAction.OPEN_MESSAGES, eToastFXType.MESSAGE, string.Empty, true, ColourIndex, SoundIndex);
                }
            }
        }
        // The next poll comes 45 s after each reply, replacing the 3600 s set when the request
        // went out.
        m_TimeUntilNextMessageFetch = 45.0f;
    }

    public void OnFetchMessagesFailEvent()
    {
        m_NumServerActionsActive--;
        m_TimeUntilNextMessageFetch = 45.0f;
    }

    private void OnDownloadPlayerDataSuccessEvent()
    {
        ServerManager.DownloadPlayerDataSuccessEvent -= new Action(OnDownloadPlayerDataSuccessEvent);
        ServerManager.DownloadPlayerDataFailEvent -= new Action(OnDownloadPlayerDataFailEvent);
        
        PlayerManager.LoadPlayerData(); // Load the old Fairy's data (OnLoadSaveData tries to load distant player files for friends dorms)
        ErrandManager.LoadPlayerData();    // Load up old Fairy errands
        m_RoomInfo.m_bAttemptLocalRoomLoad = false;     // Server change needs to be saved server-side only
        // This goes through OnGoToDiaryLocationEvent, which does nothing when the current room is
        // already ALFEA_CASTLE.
        OnGoToDiaryLocationEvent(eAlfeaLocation.ALFEA_CASTLE);
    }

    private void OnDownloadPlayerDataFailEvent()
    {
        ServerManager.DownloadPlayerDataSuccessEvent -= new Action(OnDownloadPlayerDataSuccessEvent);
        ServerManager.DownloadPlayerDataFailEvent -= new Action(OnDownloadPlayerDataFailEvent);
        Utils.DebugLog("Failed to download player data from server");
    }
}
