/*
 * Drives the slide-in game menu and the switching of its tab pages. SetState and UpdateState move
 * the menu through Closed, Opening, Open and Closing, sliding it between two stored positions and
 * fading an underlay over a 0.4 s ramp. Page changes happen in two phases: ChangeTab starts
 * closing the current page and queues the next, and Update opens the queued page once the current
 * one reports Closed. The static PageOnOpen is read by SetOpeningInfo when opening begins and is
 * then reset, and Closed sets it back to Quest, so it must be set before each opening that should
 * show another page.
 */
using UnityEngine;


public class UI_Menu : MonoBehaviour, IHudManagedPanel {

	static MenuPage m_pageOnOpen	= MenuPage.Bag;

	/// <summary>
	/// Write-only. Awake overwrites it with Quest, so a value set before this menu's Awake has no
	/// effect.
	/// </summary>
	internal static MenuPage PageOnOpen	{	set { m_pageOnOpen = value; }}
		
	public enum MenuState	
	{ None  = 0		
	, Opening  			
	, Open 				
	, Closing  			
	, Closed    
	}
	
	public enum MenuPage
	{ None  			= 0		
	, Map  				
	, Quest 			
	, Story	 			
	, Bag	    			
	, Narrative
	, StoryDetails			
	, Settings
	}

	public UI_Hud m_hudRoot;
	public UISprite m_background;

	MenuState m_currentState	= MenuState.None;
	internal MenuState CurrentState	{	get{ return m_currentState;}}
	internal static float TabTransitionTime		= 0.1f;

	/// <summary>
	/// Seconds for a full open or close. Each frame adds deltaTime / 0.4 to m_currentTransition, so
	/// at 60 fps about 24 frames take it from 0 to 1.
	/// </summary>
	static float MenuOpeningTime 					= 0.4f;
	/// <summary>
	/// Progress of the current open or close, from 0 to 1.
	/// </summary>
	float m_currentTransition 						= 0;
		
	public GameObject m_tabMenu;
	public GameObject m_tabQuests;
	public GameObject m_tabBag;
	public GameObject m_tabStory;

	public UI_MenuMap m_mapPage;
	public UI_MenuStory m_storyPage;
	public UI_MenuQuests m_questsPage;
	public UI_MenuBag m_bagPage;
	public UI_MenuSettings m_settingsPage;
	public UI_NarrativeQuest m_narrativePage;
	public UI_StoryDetail m_storyDetailsPage;

	/// <summary>
	/// Taken from the HUD in Start. It stays null when m_hudRoot is unassigned, and each use checks
	/// for that.
	/// </summary>
	UISprite m_imgMenuUnderlay;

	/// <summary>
	/// m_currentPage is the page shown or opening, m_nextPage is the page queued by ChangeTab, and
	/// m_openingPage and m_openingTab are what SetOpeningInfo picked for this opening.
	/// </summary>
	IMenuTabPage m_currentPage;
	IMenuTabPage m_nextPage;
	IMenuTabPage m_openingPage;
	GameObject m_openingTab;
	
	Vector3 m_menuOpenPos;
	Vector3 m_menuClosedPos;

	UIToggle m_currentTab;
	/// <summary>
	/// Fairy level at or below which the tutorial lock in UpdateState applies, compared with
	/// PlayerManager.FairyLevel.
	/// </summary>
	int m_tutorialActivelvl;

	void Start()
	{
		Utils.DebugLog("Start");
		if(m_hudRoot != null)
		{
			m_imgMenuUnderlay = m_hudRoot.m_imgMenuUnderlay;
		}

		// Start runs after Awake, so the menu ends up deactivated in Closed, with the quests page
		// already chosen by Awake.
		SetState(MenuState.Closed);
	}
			
	void Awake()
	{
		Utils.DebugLog("Awake");
		// The open position is wherever the menu sits at Awake. The closed position is 800 units
		// lower only when m_background is set; otherwise both are equal and opening or closing
		// only fades the underlay.
		m_menuOpenPos = this.gameObject.transform.localPosition;
		m_menuClosedPos = m_menuOpenPos;
		if (m_background != null)
		{
			m_menuClosedPos.y -= 800;
		}

		m_currentPage = null;
		// These four pages are marked closed before anything opens; the bag, quests and settings
		// pages are not touched here.
		m_storyPage.SetOpenState(MenuState.Closed);
		m_narrativePage.SetOpenState(MenuState.Closed);
		m_mapPage.SetOpenState(MenuState.Closed);
		m_storyDetailsPage.SetOpenState(MenuState.Closed);
		// Makes the quests page the starting page: SetOpeningInfo opens it and sets m_currentPage,
		// which Update then relies on.
		PageOnOpen = MenuPage.Quest;
		SetOpeningInfo();

	}

	void OnEnable()
	{
		UIToggle tempToggle = m_currentTab;
	}

	void Update()
	{
		UpdateState();
		// Finishes a switch queued by ChangeTab. Only once the old page has finished closing does
		// the queued page become current and start Opening.
		if (m_nextPage != null && m_currentPage.CurrentOpenState == MenuState.Closed)
		{
			m_currentPage = m_nextPage;
			m_nextPage.SetOpenState( MenuState.Opening);
		}
	}


	internal void UpdateState()
	{
		switch(m_currentState)
		{
			case MenuState.Closing:
			{
				// Closing mirrors Opening: t goes from 0 to 1 while the menu moves from the open
				// to the closed position and the underlay fades from 1 to 0.
				float transitionMult = Time.deltaTime / MenuOpeningTime;
				m_currentTransition += transitionMult;
				if (m_currentTransition >= 1) 
				{
					m_currentTransition = 1;
					SetState(MenuState.Closed);
				}

				else
				{
					if (m_imgMenuUnderlay != null)
					{
						m_imgMenuUnderlay.alpha = 1-m_currentTransition;
					}
					Vector3 moveDist = m_menuClosedPos-m_menuOpenPos;
					this.gameObject.transform.localPosition = m_menuOpenPos + (moveDist * m_currentTransition) ;
				}
				break;
			}
			case MenuState.Open:
			{
				// Applies a pending opening tab once the tutorial lock no longer holds. Only that
				// tab's toggle is left on, it becomes m_currentTab, and m_openingTab is cleared so
				// this runs once per opening.
				if(m_currentTab != m_openingTab &&  m_openingTab != null && PlayerManager.FairyLevel > m_tutorialActivelvl &&   m_openingTab != null)
				{
					m_tabQuests.GetComponent<UIToggle>().value = (m_openingTab == m_tabQuests);
					m_tabMenu.GetComponent<UIToggle>().value = (m_openingTab == m_tabMenu);
					m_tabStory.GetComponent<UIToggle>().value = (m_openingTab == m_tabStory);
					m_tabBag.GetComponent<UIToggle>().value = (m_openingTab == m_tabBag);
					m_currentTab = m_openingTab.GetComponent<UIToggle>();
					m_openingTab = null;
				}
				break;
			}
			case MenuState.Opening:
			{
				float transitionMult = Time.deltaTime / MenuOpeningTime;
				m_currentTransition += transitionMult;
				if (m_currentTransition >= 1) 
				{
					m_currentTransition = 1;
					SetState(MenuState.Open);
				}
				
				else
				{
					if (m_imgMenuUnderlay != null)
					{
						m_imgMenuUnderlay.alpha = m_currentTransition;
					}
					Vector3 moveDist = m_menuClosedPos-m_menuOpenPos;
					// Example: at t = 0.25 the menu still has 75% of the drop left, and the
					// underlay is at alpha 0.25.
					this.gameObject.transform.localPosition = m_menuOpenPos + (moveDist * (1-m_currentTransition)) ;
				}

				// Tutorial lock: while the fairy level is at or below m_tutorialActivelvl and
				// another tab is current, the quests tab is forced on and the other tab buttons
				// are disabled during the opening.
				if(m_currentTab.gameObject != m_tabQuests && PlayerManager.FairyLevel <= m_tutorialActivelvl)
				{
					m_tabQuests.GetComponent<UIToggle>().value = true;
					m_tabMenu.GetComponent<UIToggle>().value = false;
					m_tabMenu.GetComponent<UIButton>().isEnabled = false;
					m_tabStory.GetComponent<UIButton>().isEnabled = false;
					m_tabBag.GetComponent<UIButton>().isEnabled = false;

				}

				else if(m_currentTab != m_openingTab && m_openingTab != null && PlayerManager.FairyLevel > m_tutorialActivelvl && m_openingTab != null)
				{
					m_tabQuests.GetComponent<UIToggle>().value = (m_openingTab == m_tabQuests);
					m_tabMenu.GetComponent<UIToggle>().value = (m_openingTab == m_tabMenu);
					m_tabStory.GetComponent<UIToggle>().value = (m_openingTab == m_tabStory);
					m_tabBag.GetComponent<UIToggle>().value = (m_openingTab == m_tabBag);
					m_currentTab = m_openingTab.GetComponent<UIToggle>();
				}
				
				break;
			}
		}
	}

	internal	void SetState( MenuState newState)
	{

		Utils.DebugLog("SetState:"+newState.ToString());

		
		// Activation is handled first. Every state but Closed makes the menu and underlay active,
		// and Closed deactivates both, which stops Update and any queued page switch until the
		// menu is shown again.
		if (newState != MenuState.Closed)
		{
			if (m_imgMenuUnderlay != null && m_imgMenuUnderlay.gameObject.activeSelf == false)
			{
				m_imgMenuUnderlay.gameObject.SetActive(true);
			}
			if (this.gameObject.activeSelf == false)
			{
				this.gameObject.SetActive(true);
			}
		}
		else
		{
			if (m_imgMenuUnderlay != null && m_imgMenuUnderlay.gameObject.activeSelf == true)
			{
				m_imgMenuUnderlay.gameObject.SetActive(false);
			}
			if (this.gameObject.activeSelf == true)
			{
				this.gameObject.SetActive(false);
			}
		}

		
		
		switch(newState)
		{

			case MenuState.Closed:
			{
				this.gameObject.transform.localPosition = m_menuClosedPos;
				if (m_imgMenuUnderlay != null)
				{
					m_imgMenuUnderlay.alpha = 0;
				}
				// Returns the next opening to the quests page unless PageOnOpen is set again
				// before then.
				PageOnOpen = MenuPage.Quest;
				break;
			}
			case MenuState.Open:
			{
				this.gameObject.transform.localPosition = m_menuOpenPos;
				if (m_imgMenuUnderlay != null)
				{
					m_imgMenuUnderlay.alpha = 1;
				}
				break;
			}
			case MenuState.Closing:
			{
				// Reversing mid-way keeps the menu where it is. If opening reached t = 0.3, with
				// 70% of the drop left, closing continues from t = 0.7, which gives the same
				// position.
				if (m_currentState == MenuState.Opening)
				{
					m_currentTransition =1- m_currentTransition;
				}
				else
				{ 
					m_currentTransition =0;
				}
				if (m_imgMenuUnderlay != null)
				{
					m_imgMenuUnderlay.alpha = 1-m_currentTransition;
				}
				break;
			}
			case MenuState.Opening:
			{
				// Picks and opens the page requested through PageOnOpen before the slide starts.
				SetOpeningInfo();
				if (m_currentState == MenuState.Closing)
				{
					m_currentTransition =1- m_currentTransition;
				}
				else
				{ 
					m_currentTransition =0;
				}
				
				m_currentTransition =  0;
				
				
				if (m_imgMenuUnderlay != null)
				{
					m_imgMenuUnderlay.alpha = m_currentTransition;
				}
				break;
			}
		}

		
		// Stored last, so the branches above can still read the previous state.
		m_currentState = newState;
	}

	/// <summary>
	/// Starts closing the current page at once; the new page opens only from Update after the old
	/// one reports Closed. A second call before then replaces the queued page.
	/// </summary>
	void ChangeTab(IMenuTabPage nextPage)
	{

		Utils.DebugLog("ChangeTab");
			if (m_currentPage != null)
			{
				m_currentPage.SetOpenState(MenuState.Closing);
			}
			m_nextPage = nextPage;
	}

	public void TabsPressed(GameObject tabPressed)
	{
		UIToggle toggleComp = tabPressed.GetComponent<UIToggle>();

		// A toggle whose value is false is ignored, so only a tab that is now selected changes the
		// page and is recorded as m_currentTab.
		if (toggleComp.value == false)
		{
			Utils.DebugLog("TabsPressed:"+tabPressed.name + " toggleComp.value == false");
			return;
		}
		m_currentTab = toggleComp;


		Utils.DebugLog("TabsPressed:"+tabPressed.name);

		// Pressing the tab of the page already shown does nothing. The menu tab leads to the map
		// page.
		if (tabPressed == m_tabMenu)
		{
			if (m_currentPage != m_mapPage)
			{
				ChangeTab(m_mapPage);
			}

		}
		else if (tabPressed == m_tabQuests)
		{
			if (m_currentPage != m_questsPage)
			{
				ChangeTab(m_questsPage);
			}
		}
		else if (tabPressed == m_tabStory)
		{
			if (m_currentPage != m_storyPage)
			{
				ChangeTab(m_storyPage);
			}		
		}
		else if (tabPressed == m_tabBag)
		{
			Utils.DebugLog("TabsPressed m_tabBag");
			if (m_currentPage != m_bagPage)
			{
				ChangeTab(m_bagPage);
			}
		}

	}
	internal void OpenPage(MenuPage newPage)
	{
		// Maps the enum to a page and queues it through ChangeTab. None, or a page that is already
		// current, changes nothing.
		switch (newPage)
		{
			case MenuPage.Map:
			if (m_currentPage != m_mapPage)
			{
				ChangeTab(m_mapPage);
			}		
			break;
			
			case MenuPage.Quest:
			if (m_currentPage != m_questsPage)
			{
				ChangeTab(m_questsPage);
			}		
			break;
			
			case MenuPage.Story:
			if (m_currentPage != m_storyPage)
			{
				ChangeTab(m_storyPage);
			}		
			break;
			
			case MenuPage.Bag:
			if (m_currentPage != m_bagPage)
			{
				ChangeTab(m_bagPage);
			}		
			break;
			
			case MenuPage.Narrative:
			if (m_currentPage != m_narrativePage)
			{
				ChangeTab(m_narrativePage);
			}		
			break;
			
			case MenuPage.StoryDetails:
			if (m_currentPage != m_storyDetailsPage)
			{
				ChangeTab(m_storyDetailsPage);
			}		
			break;
			case MenuPage.Settings:
			if (m_currentPage != m_settingsPage)
			{
				ChangeTab(m_settingsPage);
			}		
			break;
		}
	}

	/// <summary>
	/// Unlike ChangeTab, this switches at once. The old page is set straight to Closed with no
	/// closing animation, the new one is set to Opening, and m_currentPage is set here rather than
	/// through Update.
	/// </summary>
	void SetOpeningInfo()
	{
		m_openingTab = null;
		m_openingPage = null;
		Utils.DebugLog("SetOpeningInfo m_pageOnOpen:"+m_pageOnOpen.ToString());


		// Narrative shares the quests tab, StoryDetails the story tab and Settings the menu tab.
		// None leaves both fields null, so nothing is switched.
		switch (m_pageOnOpen)
		{
			case MenuPage.Map:
				m_openingTab = m_tabMenu;
				m_openingPage = m_mapPage;
				break;
			
			case MenuPage.Quest:
				m_openingTab = m_tabQuests;
				m_openingPage = m_questsPage;
				break;
			
			case MenuPage.Story:
				m_openingTab = m_tabStory;
				m_openingPage = m_storyPage;
				break;
			
			case MenuPage.Bag:
				m_openingTab = m_tabBag;
				m_openingPage = m_bagPage;
				break;
			
			case MenuPage.Narrative:
				m_openingTab = m_tabQuests;
				m_openingPage = m_narrativePage;
				break;
			
			case MenuPage.StoryDetails:
				m_openingTab = m_tabStory;
				m_openingPage = m_storyDetailsPage;
				break;

		case MenuPage.Settings:
				m_openingTab = m_tabMenu;
				m_openingPage = m_settingsPage;
				break;
		default:
			break;
		}
		
		if (m_openingPage != null && m_openingPage != m_currentPage)
		{
			if (m_currentPage != null)
			{
				Utils.DebugLog("SetOpeningInfo m_currentPage:"+m_currentPage.PageObject.name);
				m_currentPage.SetOpenState(MenuState.Closed);
			}
			if (m_openingPage != null)
			{
				m_openingPage.SetOpenState(MenuState.Opening);
			}
			m_currentPage = m_openingPage;
		}
		if (m_openingTab != null)
		{
			m_openingTab.GetComponent<UIToggle>().startsActive = true;
		}
		// Consumed here, so a later call without a new PageOnOpen keeps the current page.
		m_pageOnOpen = MenuPage.None;

	}
	/// <summary>
	/// Reverse of the page mapping. Returns None when no page is current or the current one matches
	/// none.
	/// </summary>
	internal MenuPage GetCurrentPage()
	{
		if (m_currentPage == m_questsPage)
			return MenuPage.Quest;
		if (m_currentPage == m_bagPage)
			return MenuPage.Bag;
		if (m_currentPage == m_mapPage)
			return MenuPage.Map;
		if (m_currentPage == m_narrativePage)
			return MenuPage.Narrative;
		if (m_currentPage == m_settingsPage)
			return MenuPage.Settings;
		if (m_currentPage == m_storyPage)
			return MenuPage.Story;
		if (m_currentPage == m_storyDetailsPage)
			return MenuPage.StoryDetails;
		return MenuPage.None;
	}

	   

	internal void OpenNarrativeQuest(ErrandData playerErrand)
	{
		// Data is set before the switch so the page already holds it when it opens.
		m_narrativePage.SetData(playerErrand);
		OpenPage(MenuPage.Narrative);
	}
	internal void OpenStoryDetails(StoryKey storyEntry)
	{
		// Goes to ChangeTab directly, with the same effect as OpenPage(StoryDetails).
		m_storyDetailsPage.SetData(storyEntry);
		if (m_currentPage != m_storyDetailsPage)
		{
			ChangeTab(m_storyDetailsPage);
		}
	}

	public void OpenSettings()
	{
		if (m_currentPage != m_settingsPage)
		{
			ChangeTab(m_settingsPage);
		}
	}

	public void OpenMapPage()
	{
		this.OpenPage(MenuPage.Map);
	}

	public void ClosedByHud()
	{
		// Jumps straight to Closed with no closing animation, deactivating the menu.
		this.SetState(MenuState.Closed);
	}
}
