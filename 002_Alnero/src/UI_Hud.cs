/*
 * Drives the top HUD: it animates the hearts, sapphires and experience readouts toward values
 * pushed by PlayerManager events, and it keeps track of which panel (main menu, social or premium
 * shop) is open. Events set destination values, and UpdateHudValues steps the displayed values
 * toward them on a short timer, snapping at once when a value falls. OpenPanel and PanelClosed
 * track the current IHudManagedPanel, so opening one panel closes the other. It also creates the
 * shop and the simulator popups from Resources prefabs on demand, polls errand status, and offers
 * a developer reset.
 */
using UnityEngine;

/// <summary>
/// UI_Hud
/// </summary>
public class UI_Hud : MonoBehaviour
{
	public enum Rooms
	{
		None = 0,

		Alfea = 1,
		Dorm = 2,
		Boutique = 3,

		Faragonda = 4,
		
		Herb = 5,
		Greenhouse = 6,
		Potions = 7,
		
		Palladium= 8,
		Archive = 9,
		Spells = 10,
		History = 11,
		
		Lab = 12,
		
		Simulator = 13,
	}
	
	/// <summary>
	/// Prefabs are cached in static fields, so each is loaded from Resources at most once and
	/// shared by every HUD instance.
	/// </summary>
	private static GameObject pfbSimulatorSpellPopup = null;
	private static GameObject pfbSimulatorLockedPopup = null;

	public GameObject m_pfbSimulatorPopup;
	/// <summary>
	/// Non-null while a simulator popup is showing. OpenSimulatorPopupEvent returns early in that
	/// case, so only one popup exists at a time.
	/// </summary>
	private GameObject m_CurSimulatorPopup;


	/// <summary>
	/// Set in Start to the most recently started HUD.
	/// </summary>
	internal static UI_Hud instance;
	
	/// <summary>
	/// Parent of the HUD object, set in Start. GetRoot prefers its UIRoot, and UIPressed does not
	/// count hovering over it as touching the UI.
	/// </summary>
	private static GameObject hudRoot;

	public UI_Menu m_menu;
	public UI_Social m_social;
	private static GameObject m_shopPrefab = null;

	public UILabel m_lblSapphires;
	public UILabel m_lblHearts;
	public UILabel m_lblPlayerName;
	public UILabel m_lblLvlText;
	public UISprite m_expBackground;
	public UISprite m_expForeground;

	public UI_QuestComplete m_questCompletePopup;

	public UIPanel m_pnlLvlUp;

	public UISprite 	m_imgMenuUnderlay;
	public UI_RoomInfoStrip m_roomInfo;
	
	//Settings:
	private float currencyInGameSpeed			= 1f;
	private float currencyPremiumSpeed			= 1f;
	private float expBarSpeed					= 1f;
	/// <summary>
	/// Countdown between animation ticks in UpdateHudValues. After the first tick it is reset to
	/// 0.03 seconds.
	/// </summary>
	private double displayTimer					= 0.3f;
	
	//Internal:
	private IHudManagedPanel m_currentPanel;
	
	/// <summary>
	/// Each cur/dst pair holds the value on screen and the value it is moving toward. Start sets
	/// both to the same value, so nothing animates on load.
	/// </summary>
	private int curCurrencyInGame;
	private int dstCurrencyInGame;
	private int curCurrencyPremium;
	private int dstCurrencyPremium;
	private float curExperience;
	private float dstExperience;
	private int dstLevel;
	private int curLevel;
	
	private float timerErrandStatusUpdate = 0;
	
	private UI_PremiumShop m_shopPage;

	#region GameObject Events

	internal GameObject AlertPanel{get{return this.gameObject;}}

	void OnEnable()
	{
		PlayerManager.CurrencyUpdateEvent			+= OnCurrencyUpdateEvent;
		PlayerManager.ExperienceAndLevelUpdateEvent += OnExperienceLevelEvent;
	}
	
	void OnDisable()
	{
		PlayerManager.CurrencyUpdateEvent			-= OnCurrencyUpdateEvent;
		PlayerManager.ExperienceAndLevelUpdateEvent -= OnExperienceLevelEvent;
	}
	
	void UpdateHudValues()
	{
		displayTimer -= Time.deltaTime;
		
		if(displayTimer < 0)
		{
			displayTimer = .03f;

			// Hearts count up by the speed set in OnCurrencyUpdateEvent and are clamped so they
			// never overshoot. A gap of 400 gives a speed of 10, which reaches the target in 40
			// ticks.
			if(curCurrencyInGame < dstCurrencyInGame)
			{
				curCurrencyInGame += (int)currencyInGameSpeed;
				
				if(curCurrencyInGame > dstCurrencyInGame)
				{
					curCurrencyInGame = dstCurrencyInGame;
				}
				
				if(m_lblHearts != null)
				m_lblHearts.text = curCurrencyInGame.ToString();
				// A sound plays whenever the shown count lands on a multiple of 8. With speeds
				// above 1, some multiples are stepped over, so fewer sounds play.
				if((curCurrencyInGame & 7) == 0 && null != SoundFXManager.instance)
				{
					SoundFXManager.instance.PlaySound("HeartAdded");
				}
			}
			if(curCurrencyPremium < dstCurrencyPremium)
			{
				curCurrencyPremium += (int)currencyPremiumSpeed;
				
				if(curCurrencyPremium > dstCurrencyPremium)
				{
					curCurrencyPremium = dstCurrencyPremium;
				}
				
				if(m_lblSapphires != null)
				m_lblSapphires.text = curCurrencyPremium.ToString();
				if((curCurrencyPremium & 7) == 0 && null != SoundFXManager.instance)
				{
					SoundFXManager.instance.PlaySound("SapphireAdded");
				}
			}
			// Experience uses a fractional step with no minimum, so the bar closes the gap in
			// about 40 ticks.
			if(curExperience < dstExperience)
			{
				curExperience += expBarSpeed;
				
				if(curExperience > dstExperience)
				{
					curExperience = dstExperience;
				}
				
				UpdateExpUI();
			}
			// The level rises by one per tick rather than by a computed step.
			if(curLevel < dstLevel)
			{
				curLevel++;
				UpdateExpUI();
			}
			
			
			
		}
	}
	
	#endregion
	
	#region Utility

	internal static float GetUIWidth()
	{
		UIRoot root = GetRoot();
		
		// Scales the screen width into UIRoot units using the height ratio. With activeHeight 640
		// on a 1280x720 screen, 1280 * 640/720 = 1137.8, which rounds up to 1138.
		float adjustment = (float)root.activeHeight / Screen.height;
		float spriteWidth = Mathf.Ceil( Screen.width * adjustment );

		return spriteWidth;
	}
	
	internal static UIRoot GetRoot()
	{
		// Uses the HUD's parent when Start has run. Otherwise it falls back to the first
		// registered UIRoot, and to null when there is none.
		if(hudRoot != null)
		{
			return hudRoot.GetComponent<UIRoot>();
		}
		else if (UIRoot.list.Count > 0) // check my own references
		{
			return UIRoot.list[0];
		}
		else
		{
			return null;
		}
	}

	internal static bool UIPressed()
	{
		// True when the NGUI camera is hovering over any object other than the HUD root.
		if(UICamera.hoveredObject != null && UICamera.hoveredObject != hudRoot)
		{
			return true;
		}
		return false;
	}

	#endregion





	#region Initialisation

	void Start ()
	{
		instance = this;
		
		// Stores the parent rather than the HUD itself as the root used by GetRoot and UIPressed.
		hudRoot = this.gameObject.transform.parent.gameObject;
        
		if(this.m_menu != null && m_menu.CurrentState == UI_Menu.MenuState.Closed)
		{
			m_menu.gameObject.SetActive(true);
		}
		
		if(this.m_social != null && m_social.CurrentState == UI_Menu.MenuState.Closed)
		{
			m_social.gameObject.SetActive(true);
		}

		// The HUD stays hidden for a new player until the FARAGONDAS_OFFICE location has been
		// visited.
		if( PlayerManager.FairyLevel <= 0 &&
		    PlayerManager.IsLocationVisited(eAlfeaLocation.FARAGONDAS_OFFICE) == false)
		{
			this.gameObject.SetActive( false );
		}

		curCurrencyInGame			= dstCurrencyInGame				= PlayerManager.CurrencyInGame;
		curCurrencyPremium			= dstCurrencyPremium			= PlayerManager.CurrencyPremium;
		curExperience				= dstExperience					= PlayerManager.Experience;
		curLevel					= dstLevel						= PlayerManager.GetFairyLevel();
		
		m_lblHearts.text			= curCurrencyInGame.ToString();
		m_lblSapphires.text			= curCurrencyPremium.ToString();
		m_lblPlayerName.text		= PlayerManager.Name;
		m_lblLvlText.text			= curLevel.ToString();
		
		UpdateExpUI();
		
		m_questCompletePopup.gameObject.SetActive(false);
		
		// The VideoAdManager is created as a child of the HUD, so it lives and is destroyed with
		// it.
		GameObject vAMan = new GameObject("VideoAdManager", typeof(VideoAdManager));
		vAMan.transform.parent = this.gameObject.transform;
	}
	
	#endregion
	
	#region Update

	void Update ()
	{
		// Update the currents:
		UpdateHudValues();
		
		// The level-up panel follows PlayerManager every frame, but SetActive is only called when
		// the state differs.
		if(this.m_pnlLvlUp.gameObject.activeSelf != PlayerManager.IsLevelUpAvailable())
		{
			this.m_pnlLvlUp.gameObject.SetActive( PlayerManager.IsLevelUpAvailable() );
		}

		timerErrandStatusUpdate -= Time.deltaTime;
		// Errand status is polled at most every half second rather than every frame.
		if(timerErrandStatusUpdate < 0)
		{
			timerErrandStatusUpdate = 0.5f;
			ErrandManager.UpdateErrandsStatus();
		}
		
		// Developer shortcut: Alt+R wipes saved progress through FullReset.
		if ( Input.GetKeyDown(KeyCode.R) && Input.GetKey(KeyCode.LeftAlt) ) // Alt + R 
		{
			FullReset();
		}
	}
	
	private void UpdateExpUI()
	{
		float target = PlayerManager.ExperienceTarget;
		// The bar fraction is capped at 1. With a background width of 200, 150 experience and a
		// target of 400, the fraction is 0.375 and the foreground width is 75.
		float currentPercent = this.curExperience / target;
		
		if(currentPercent > 1)
			currentPercent = 1;
			
		float newWidth = this.m_expBackground.width * currentPercent;
		m_expForeground.width = Mathf.FloorToInt(newWidth);

		m_lblLvlText.text = curLevel.ToString();
	}
	#endregion

	#region Public callbacks: Button presses
	
	public void MenuToggle()
	{
		IHudManagedPanel toReturn = m_currentPanel;
		
		if(m_menu != null)
		{
			// An open menu starts closing and gives up its panel slot. A closed menu claims the
			// slot, which closes any other panel. Menus that are opening or closing are ignored.
			if(m_menu.CurrentState == UI_Menu.MenuState.Open)
			{
				m_menu.SetState(UI_Menu.MenuState.Closing);
				PanelClosed(m_menu);
			}
			else if(m_menu.CurrentState == UI_Menu.MenuState.Closed )
			{
				OpenPanel(m_menu);
				// Switching over from the social panel opens the menu instantly instead of
				// animating it.
				if(toReturn == m_social)
				{
					m_menu.SetState(UI_Menu.MenuState.Open);
				}
				else
				{
					m_menu.SetState(UI_Menu.MenuState.Opening);
				}
			}
		}
	}
	
	#endregion

	private void SetCurrencies()
	{
		m_lblHearts.text = curCurrencyInGame.ToString();
		m_lblSapphires.text = curCurrencyPremium.ToString();
	}
	
	#region CurrencyUpdateEvent
	
	public void OnExperienceLevelEvent(int level, int experience, int expTarget, bool isLevelUpAvailable = false )
	{
		dstExperience = expTarget;
		dstExperience = experience;
		
		// Falling values snap at once; only rising ones animate.
		if(dstExperience < curExperience)
		{
			curExperience = dstExperience;
			UpdateExpUI();
		}
		
		expBarSpeed = (dstExperience - curExperience)/40;

		// Update level
		dstLevel = level;
	
		if(dstLevel < curLevel)
		{
			curLevel = dstLevel;
			UpdateExpUI();
		}
	}

	public void OnCurrencyUpdateEvent( bool isInGameAwarded, int inGameAmount, bool isPremiumAwarded, int premiumAmount )
	{
		Utils.DebugLog("OnCurrencyUpdateEvent: Hud");
		
		dstCurrencyInGame = inGameAmount;
		if(dstCurrencyInGame < curCurrencyInGame)
		{
			curCurrencyInGame = dstCurrencyInGame;
			SetCurrencies();
		}
		
		dstCurrencyPremium = premiumAmount;
		if(dstCurrencyPremium < curCurrencyPremium)
		{
			curCurrencyPremium = dstCurrencyPremium;
			SetCurrencies();
		}

		// Each speed is a fortieth of the remaining gap, floored at 1 so that small gaps still
		// move. UpdateHudValues casts the speeds to int.
		currencyInGameSpeed = (dstCurrencyInGame - curCurrencyInGame)/40f;
		if(currencyInGameSpeed < 1)
			currencyInGameSpeed = 1;
		
		currencyPremiumSpeed = (dstCurrencyPremium - curCurrencyPremium)/40f;
		if(currencyPremiumSpeed < 1)
			currencyPremiumSpeed = 1;
	}
	
	
	#endregion

	#region Errand Popup
	
	internal void OpenCompletePopupForErrand(ErrandData playerErrand)
	{
		m_questCompletePopup.SetData(playerErrand);
		m_questCompletePopup.gameObject.SetActive(true);
		
		// The menu is set straight to Closed, with no closing animation.
		m_menu.SetState(UI_Menu.MenuState.Closed);
	}
	
	public void CloseCompletePopup()
	{
		// The popup is hidden before QuestComplete runs.
		m_questCompletePopup.gameObject.SetActive(false);
		m_questCompletePopup.QuestComplete();
	}
	
	#endregion

	#region Social Touches
	/// <summary>
	/// Starts the closing animation of whichever of the menu, social panel or shop is current, and
	/// clears m_currentPanel. Nothing happens if no panel is current.
	/// </summary>
	public void CloseOpenMenu()
	{
		IHudManagedPanel toReturn = m_currentPanel;
		if(toReturn == m_menu)
		{
			m_currentPanel = null;
			m_menu.SetState(UI_Menu.MenuState.Closing);
		}
		else if(toReturn == m_social)
		{
			m_currentPanel = null;
			m_social.SetState(UI_Menu.MenuState.Closing);
		}
		else if(toReturn == m_shopPage && m_shopPage != null)
		{
			m_currentPanel = null;
			m_shopPage.SetOpenState(UI_Menu.MenuState.Closing);
		}
	}

	public void toggleSocial()
	{
		IHudManagedPanel tempToReturn = m_currentPanel;
		
		// OpenPanel runs before the state check, so another open panel is closed even when this
		// call ends up closing the social panel. In that case PanelClosed clears the slot again.
		OpenPanel(m_social);
		if(m_social != null)
		{
			if(m_social.CurrentState == UI_Menu.MenuState.Open)
			{
				m_social.SetState(UI_Menu.MenuState.Closing);
				PanelClosed(m_social);
			}
			else if(m_social.CurrentState == UI_Menu.MenuState.Closed)
			{
				if(tempToReturn == m_menu)
				{
					m_social.SetState(UI_Menu.MenuState.Open);
				}
				else
				{
					m_social.SetState(UI_Menu.MenuState.Opening);
				}
			}
		}
	}

	#endregion

	public void LevelUp()
	{
		UI_MenuMap.GoToScreen(eAlfeaLocation.LEVEL_UP);
	}

	#region PanelManagement
	
	/// <summary>
	/// Keeps at most one managed panel current. A different current panel is told to close through
	/// ClosedByHud first. Always returns true.
	/// </summary>
	internal bool OpenPanel(IHudManagedPanel managedPanel)
	{
        if (m_currentPanel != null && m_currentPanel != managedPanel)
		{
			m_currentPanel.ClosedByHud();
		}
	
		m_currentPanel = managedPanel;

        return true;
	}
	
	/// <summary>
	/// Clears the slot only if the reporting panel is the current one, so a late close from a panel
	/// that was already replaced leaves the new panel alone.
	/// </summary>
	internal void PanelClosed(IHudManagedPanel managedPanel)
	{
        if (m_currentPanel == managedPanel)
		{
			m_currentPanel = null;
		}
	}
	
	/// <summary>
	/// Creates the shop once per HUD under the HUD's own parent, at unit scale and zero position,
	/// and passes this HUD to it through SetUp.
	/// </summary>
	private void CreateShop()
	{
		Utils.DebugLog("CreateShop");
		if(m_shopPage == null)
		{
			if(m_shopPrefab == null)
			{
				m_shopPrefab = Resources.Load("UI/ScenePrefabs/UIShop") as GameObject;
			}

			m_shopPage = ((GameObject)GameObject.Instantiate(m_shopPrefab)).GetComponent<UI_PremiumShop>();

			m_shopPage.gameObject.transform.parent = this.gameObject.transform.parent;
			m_shopPage.gameObject.transform.localScale = new Vector3(1,1,1);
			m_shopPage.gameObject.transform.localPosition = new Vector3(0,0,0);
			m_shopPage.SetUp(this);
		}
	}

	public void OpenShopOnHearts()
	{
		Utils.DebugLog("OpenShopOnHearts");
		CreateShop();
		// The opening animation starts only if the shop is not already open. The category request
		// and the panel claim happen either way.
		if(m_shopPage != null && m_shopPage.CurrentOpenState != UI_Menu.MenuState.Open)
		{
			m_shopPage.SetOpenState(UI_Menu.MenuState.Opening);
		}
		m_shopPage.SetNextState(UI_PremiumShop.PremiumShopCategory.Hearts);
		OpenPanel(m_shopPage);
	}
	
	public void OpenShopOnSapphires()
	{
		Utils.DebugLog("OpenShopOnSapphires");
		CreateShop();
		if(m_shopPage != null && m_shopPage.CurrentOpenState != UI_Menu.MenuState.Open)
		{
			m_shopPage.SetOpenState(UI_Menu.MenuState.Opening);
		}
		m_shopPage.SetNextState(UI_PremiumShop.PremiumShopCategory.Sapphires);
		OpenPanel(m_shopPage);
	}

	#endregion
	
	#region Top Bussines

	public void OpenSimulatorPopupEvent (PopupSimulator.eSimPanel PanelType)
	{
		if (m_CurSimulatorPopup != null)
			return;
		
		if (RoomEditor.instance != null)
		{
			RoomEditor.instance.OnOpenSimulatorPopupEvent(PanelType);
		}
		
		GameObject prefab = null;
		
		// COSTUME panels use the spell-purchase prefab, and every other panel type uses the locked
		// prefab.
		if (PanelType == PopupSimulator.eSimPanel.COSTUME)
		{
			if (pfbSimulatorSpellPopup == null)
			{
				pfbSimulatorSpellPopup = Resources.Load ("UI/Simulator/pnlSpellPurchase") as GameObject;
			}
			prefab = pfbSimulatorSpellPopup;
		}
		else
		{
			if (pfbSimulatorLockedPopup == null)
			{
				pfbSimulatorLockedPopup = Resources.Load ("UI/Simulator/pnlSimulatorLocked") as GameObject;
			}
			prefab = pfbSimulatorLockedPopup;
		}
		
		gizmomoverotate.instance.Reset();
		
		m_CurSimulatorPopup = GameObject.Instantiate( prefab, Vector3.zero, Quaternion.identity ) as GameObject;
		UI_SpellPanel popup_SimPanel = m_CurSimulatorPopup.GetComponent( typeof(UI_SpellPanel) ) as UI_SpellPanel;
		UI_InfoPanel popup_InfoPanel = m_CurSimulatorPopup.GetComponent( typeof(UI_InfoPanel) ) as UI_InfoPanel;
		
		// The popup is placed under the UI root at unit scale and at the origin.
		m_CurSimulatorPopup.transform.parent = GetRoot().transform;
		m_CurSimulatorPopup.transform.localScale = new Vector3(1,1,1);
		m_CurSimulatorPopup.transform.localPosition = new Vector3( 0, 0, 0);
		
		// Both close paths lead to OnSimulatorPopupBlockInputEvent. The spell panel's event is
		// static, and that handler removes the subscription again.
		if ( popup_SimPanel != null )
		{
			UI_SpellPanel.BlockInputEvent += OnSimulatorPopupBlockInputEvent;
		}
		
		if ( popup_InfoPanel != null )
		{
			popup_InfoPanel.CloseCallback += OnSimulatorPopupBlockInputEvent;
		}
	}
	
	public void OnSimulatorPopupBlockInputEvent (GameObject closingObject)
	{
		if (RoomEditor.instance != null)
		{
			RoomEditor.instance.OnSimulatorPopupBlockInputEvent(closingObject);
		}
		
		UI_SpellPanel popup_SimPanel = m_CurSimulatorPopup.GetComponent( typeof(UI_SpellPanel) ) as UI_SpellPanel;
		
		// Only a spell panel closed with the PLAY action sends the player to the simulator room.
		if ( ( popup_SimPanel != null ) && ( popup_SimPanel.PopupAction == UI_SimulatorGUIController.eSimPanelAction.PLAY ) )
		{
			if (m_menu != null)
			{
				UI_MenuMap.GoToScreen(eAlfeaLocation.SIMULATOR_ROOM);
			}
		}
		
		UI_SpellPanel.BlockInputEvent -= OnSimulatorPopupBlockInputEvent;
		
		// Destroying the popup and clearing the reference lets OpenSimulatorPopupEvent open a new
		// one.
		Destroy(m_CurSimulatorPopup);
		
		m_CurSimulatorPopup = null;
	}

	#endregion

	#region Developer tools
	
	private void FullReset()
	{
		// Clears player and errand state, Unibiller transactions, all PlayerPrefs and the server
		// registration, then loads the Intro scene.
		PlayerManager.CurrentGameStage = eGameStageWelcome.INVALID;
		PlayerManager.Reset();
		ErrandManager.Reset();
		Unibiller.clearTransactions();
		PlayerPrefs.DeleteAll();
		ServerManager.instance.Unregister();
		
		Application.LoadLevel("Intro");
	}
	
	#endregion

}
