/*
 * Runs the add-friend flow as a chain of server event subscriptions: search for the typed name,
 * then add the friend found, then send that friend a notification. Each stage subscribes the
 * success and failure handlers for its request before making it, and each handler removes both
 * handlers of its own pair, so each handler fires once per request. The page deactivates itself as
 * soon as the request starts, but the handlers stay attached to ServerManager's static events and
 * still run. Open and close animation state is passed by reference to MenuTabStatics.
 */
using UnityEngine;

public class UI_AddFriend : MonoBehaviour, IMenuTabPage {
	
	public UILabel m_FriendName;

    private UIWidget m_pageWidget;
    private UI_Menu.MenuState m_currentOpenState;
    private float m_openTransition;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Advances the open or close transition every frame while the page is active.
        UpdateOpenState();
	}
	
	public void btnAddFriendBackPressed()
	{
        gameObject.SetActive(false);
	}
	
	public void btnAddFriendPressed()
	{
        ServerManager.SearchForFriendSuccessEvent += OnSearchForFriendSuccessEvent; // but we need a 2nd handler to add this friend
        ServerManager.SearchForFriendFailEvent += OnSearchForFriendFailEvent;
        ServerManager.instance.SearchForFriend(m_FriendName.text);
        // Deactivating does not cancel the request; the handlers below are still subscribed.
        gameObject.SetActive(false);
	}

    private void OnSearchForFriendSuccessEvent() // add new friend confirmed
    {
        ServerManager.SearchForFriendSuccessEvent -= OnSearchForFriendSuccessEvent; // here we remove first old listener
        ServerManager.SearchForFriendFailEvent -= OnSearchForFriendFailEvent;

        Utils.DebugLog("OnSearchForFriendSuccessEvent");
        ServerManager.AddFriendSuccessEvent += OnAddFriendSuccessEvent;
        ServerManager.AddFriendFailEvent += OnAddFriendFailEvent;

        // When the add request cannot be started, the add handlers are removed at once because no
        // reply will come, and the loading icon is hidden. When it starts, the friends-added
        // counter increases before the server confirms.
        if (false == ServerManager.instance.AddNewFriend())
        {
            ServerManager.AddFriendSuccessEvent -= OnAddFriendSuccessEvent;
            ServerManager.AddFriendFailEvent -= OnAddFriendFailEvent;

			if(PopupMyClub.instance != null)
			{
				PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
			}
        }
        else
        {
            PlayerManager.NumFriendsAddedToFriendList++;
        }
    }

    private void OnSearchForFriendFailEvent(string error)
    {
        ServerManager.SearchForFriendSuccessEvent -= OnSearchForFriendSuccessEvent;
        ServerManager.SearchForFriendFailEvent -= OnSearchForFriendFailEvent;

		Utils.DebugLog("OnSearchForFriendListFailEvent: " + error);
        // Any error other than the exact "ERROR_NO_INTERNET" string is shown as friend-not-found
        // and logged as a Search analytics event.
        if (error == "ERROR_NO_INTERNET")
        {
            Utils.showMessage(gameObject.transform.parent.gameObject, string.Empty, TextManager.GetText("ERROR_NO_INTERNET"));
        }
        else
        {
			GoogleAnalytics.LogEvent("Social", "Search", string.Empty, 0);
            Utils.showMessage(gameObject.transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_FRIEND_NOT_FOUND"));
        }
    }
	
    private void OnAddFriendSuccessEvent(string friendUID, int numGems)
    {
        ServerManager.AddFriendSuccessEvent -= OnAddFriendSuccessEvent;
        ServerManager.AddFriendFailEvent -= OnAddFriendFailEvent;
        // Notification handlers are attached before the request is sent, so a fast reply still
        // reaches them.
        ServerManager.AddedFriendNotificationSuccessEvent += OnAddedFriendNotificationSuccessEvent;
        ServerManager.AddedFriendNotificationFailEvent += OnAddedFriendNotificationFailEvent;

        ServerManager.instance.SendAddFriendNotification(friendUID);

		Utils.DebugLog("OnAddFriendSuccessEvent: " + m_FriendName.text);
		GoogleAnalytics.LogEvent("Social", "Friend", string.Empty, 0);
        // A zero or negative gem count from the server gives no currency.
        if (numGems > 0)
        {
            PlayerManager.AddPremiumCurrency(numGems, true);
        }
		Utils.showMessage(gameObject.transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_FRIEND_ADDED_01") + " " + m_FriendName.text + " " + TextManager.GetText("POPUP_FRIEND_ADDED_02")); 
		// Assumes the parent object carries a UI_Friends component, which is refreshed to show the
		// new friend.
		gameObject.transform.parent.gameObject.GetComponent<UI_Friends>().Show();
    }

    private void OnAddFriendFailEvent(string error)
    {
        ServerManager.AddFriendSuccessEvent -= OnAddFriendSuccessEvent;
        ServerManager.AddFriendFailEvent -= OnAddFriendFailEvent;

		if(PopupMyClub.instance != null)
		{
			PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		}

		Utils.DebugLog("OnAddFriendFailEvent: " + error);
    }

    private void OnAddedFriendNotificationSuccessEvent()
    {
        ServerManager.AddedFriendNotificationSuccessEvent -= OnAddedFriendNotificationSuccessEvent;
        ServerManager.AddedFriendNotificationFailEvent -= OnAddedFriendNotificationFailEvent;

        Utils.DebugLog("OnAddedFriendNotificationSuccessEvent");
    }

    private void OnAddedFriendNotificationFailEvent()
    {
        ServerManager.AddedFriendNotificationSuccessEvent -= OnAddedFriendNotificationSuccessEvent;
        ServerManager.AddedFriendNotificationFailEvent -= OnAddedFriendNotificationFailEvent;

        Utils.DebugLog("OnAddedFriendNotificationFailEvent");
    }

    public UI_Menu.MenuState CurrentOpenState
    {
        get { return m_currentOpenState; }
    }

    /// <summary>
    /// The widget is looked up once, on first use, and reused after that.
    /// </summary>
    public void SetOpenState(UI_Menu.MenuState newState)
    {
        if (m_pageWidget == null)
        {
            m_pageWidget = gameObject.GetComponent<UIWidget>();
        }

        MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public void UpdateOpenState()
    {
        MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public GameObject PageObject
    {
        get { return gameObject; }
    }
}
