using UnityEngine;

/// <summary>
/// The HUD's social panel: slides in and out as UI_Menu does (with MenuTabStatics' slide of a page)
/// and shows one page at a time, the friends list or the mail, chosen with its two tab toggles.
/// </summary>
public class UI_Social : MonoBehaviour, IHudManagedPanel, IMenuTabPage
{
	public enum MenuPage
	{
		Friends,
		Mail
	}

	static MenuPage m_pageOnOpen = MenuPage.Friends;

	/// <summary>
	/// The page the next opening shows; after each close it is Friends again.
	/// </summary>
	internal static MenuPage PageOnOpen { set { m_pageOnOpen = value; } }

	public UIToggle m_tabFriends;
	public UIToggle m_tabMail;
	public UI_Friends m_friendsPage;
	public UI_Mail m_mailPage;

	static float MenuOpeningTime = 0.4f;

	UI_Menu.MenuState m_currentState = UI_Menu.MenuState.None;
	internal UI_Menu.MenuState CurrentState { get { return m_currentState; } }

	float m_currentTransition = 0;
	Vector3 m_menuOpenPos;
	Vector3 m_menuClosedPos;
	UIWidget m_pageWidget;
	IMenuTabPage m_currentPage;

	void Awake()
	{
		m_menuOpenPos = transform.localPosition;
		// Closed, the panel waits 800 units below, as the menu does.
		m_menuClosedPos = m_menuOpenPos - new Vector3(0, 800, 0);
		m_friendsPage.SetOpenState(UI_Menu.MenuState.Closed);
		m_mailPage.SetOpenState(UI_Menu.MenuState.Closed);
		// A tab turned on by the player switches page; one turned on here follows the page.
		EventDelegate.Set(m_tabFriends.onChange, delegate
		{
			if (m_tabFriends.value && m_currentPage != (IMenuTabPage)m_friendsPage)
				btnFriendsPressed();
		});
		EventDelegate.Set(m_tabMail.onChange, delegate
		{
			if (m_tabMail.value && m_currentPage != (IMenuTabPage)m_mailPage)
				btnMailPressed(false, null);
		});
	}

	void Start()
	{
		SetState(UI_Menu.MenuState.Closed);
	}

	void Update()
	{
		MenuTabStatics.UpdateOpenStatePosition(this, ref m_currentState, ref m_pageWidget, ref m_currentTransition, false, true, m_menuOpenPos, m_menuClosedPos, MenuOpeningTime);
	}

	public UI_Menu.MenuState CurrentOpenState { get { return m_currentState; } }
	public void SetOpenState(UI_Menu.MenuState newState) { SetState(newState); }
	public GameObject PageObject { get { return gameObject; } }

	/// <summary>
	/// Closed deactivates the panel, any other state activates it; opening a closed panel shows the
	/// PageOnOpen page.
	/// </summary>
	internal void SetState(UI_Menu.MenuState newState)
	{
		bool bWasClosed = m_currentState == UI_Menu.MenuState.Closed || m_currentState == UI_Menu.MenuState.None;
		gameObject.SetActive(newState != UI_Menu.MenuState.Closed);
		if (newState == UI_Menu.MenuState.Closed)
			m_pageOnOpen = MenuPage.Friends;
		MenuTabStatics.ChangeState(this, newState, ref m_currentState, ref m_pageWidget, ref m_currentTransition, false, true, m_menuOpenPos, m_menuClosedPos);

		if (bWasClosed && (newState == UI_Menu.MenuState.Opening || newState == UI_Menu.MenuState.Open))
		{
			if (m_pageOnOpen == MenuPage.Mail)
				btnMailPressed(false, null);
			else
				btnFriendsPressed();
		}
	}

	public void btnFriendsPressed()
	{
		ShowPage(m_friendsPage);
	}

	/// <summary>
	/// Shows the mail page: with bBackButton the compose screen for the friend, whose Back returns
	/// to the friend's profile; without, the mail list, fetched again.
	/// </summary>
	public void btnMailPressed(bool bBackButton, UIFriendSummary friendSummary)
	{
		if (bBackButton)
		{
			gotoCreateMail(UI_CreateMail.BackScreen.FriendProfile, friendSummary);
			return;
		}
		ShowPage(m_mailPage);
		m_mailPage.showMailList();
	}

	public void gotoCreateMail(UI_CreateMail.BackScreen backScreen, UIFriendSummary friendSummary)
	{
		ShowPage(m_mailPage);
		m_mailPage.showCreateMail(backScreen, friendSummary);
	}

	// The old page is snapped closed, as UI_Menu does on opening.
	void ShowPage(IMenuTabPage page)
	{
		if (page != m_currentPage)
		{
			if (m_currentPage != null)
				m_currentPage.SetOpenState(UI_Menu.MenuState.Closed);
			m_currentPage = page;
			page.SetOpenState(UI_Menu.MenuState.Opening);
		}
		m_tabFriends.value = page == (IMenuTabPage)m_friendsPage;
		m_tabMail.value = page == (IMenuTabPage)m_mailPage;
	}

	public void ClosedByHud()
	{
		SetState(UI_Menu.MenuState.Closed);
	}
}
