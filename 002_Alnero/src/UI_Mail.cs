/*
 * Builds the mail tab, a scrolling list of the player's messages in which each row is marked by
 * whether its sender is in the downloaded friends list, and switches between that list and the
 * compose panel. Showing the list asks ServerManager for the friends list and builds the rows in
 * the success callback; with no ServerManager it builds them at once against an empty friends
 * list. Adding a sender as a friend runs a chain of server calls (search, then add, then notify),
 * where each handler subscribes the next step's handlers and removes its own. A successful add
 * fetches the friends list again, so the rows are rebuilt with fresh friend flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_Mail : MonoBehaviour, IMenuTabPage
{
    /// <summary>
    /// Used to flag message rows as from a friend and to find reply targets; a successful download
    /// replaces it with the list that download returns.
    /// </summary>
    private List<UIFriendSummary> m_friendsList = new List<UIFriendSummary>(64);
    /// <summary>
    /// One container per instantiated message row, kept so clearMessages can destroy the rows
    /// before a rebuild.
    /// </summary>
    private List<MessageContainer> m_playerMessages = new List<MessageContainer>();
    private UIWidget m_pageWidget;
    /// <summary>
    /// These fields are passed by ref to MenuTabStatics, so that helper reads and updates the tab
    /// state in place.
    /// </summary>
    private UI_Menu.MenuState m_currentOpenState;
    public GameObject m_MailList;
    public GameObject m_CreateMail;
    public GameObject m_MailItemsPanel;
    public GameObject m_mailItemMaster;
    public GameObject m_mailItemSpacer;
    /// <summary>
    /// Sender name of the latest add request, kept across the asynchronous search and add so the
    /// success popup can show it.
    /// </summary>
    public string m_FriendName;
    public GameObject m_lblLiteNoFriends;
    private float m_openTransition;
    
    void Start()
    {
    }

    void Update()
    {
        // Advances the tab's open or close transition once per frame.
        this.UpdateOpenState();
    }

    public void showMailList()
    {
        this.m_CreateMail.SetActive(false);
        this.m_MailList.SetActive(true);
        // With a ServerManager the rows are built in OnDownloadFriendListSuccessEvent; without one
        // they are built now and no row is flagged as from a friend.
        if (null != ServerManager.instance)
        {
            // Both download handlers remove both subscriptions whichever one fires, so each fetch
            // reaches this page once.
            ServerManager.DownloadFriendListSuccessEvent += new Action<List<UIFriendSummary>>(this.OnDownloadFriendListSuccessEvent);
            ServerManager.DownloadFriendListFailEvent += new Action<string>(this.OnDownloadFriendListFailEvent);
            ServerManager.instance.FetchFriendsList();
        }
        else
        {
            if (this.m_friendsList != null)
            {
                this.m_friendsList.Clear();
            }
            this.parseMessages();
        }
    }

    public void clearMessages()
    {
        // Each container is destroyed before the list is cleared; clearing the list alone would
        // leave the row objects under the panel.
        for (int i = 0; i < this.m_playerMessages.Count; i++)
        {
            this.m_playerMessages[i].Destroy();
        }
        this.m_playerMessages.Clear();
        this.m_MailItemsPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    public void parseMessages()
    {
        // Clearing first lets this run again after each friends download without stacking
        // duplicate rows.
        this.clearMessages();
        List<PlayerManager.PlayerMessage> playerMessages = PlayerManager.GetPlayerMessages();
        // Row pitch is taken from the template sprite's height, so rows stack edge to edge
        // downward.
        float messageHeight = this.m_mailItemMaster.GetComponent<UISprite>().height;
        Utils.DebugLog("message count=" + playerMessages.Count);
        for (int i = 0; i < playerMessages.Count; i++)
        {
            GameObject messageGO = (GameObject) UnityEngine.Object.Instantiate(this.m_mailItemMaster);
            messageGO.transform.parent = this.m_MailItemsPanel.transform;
            messageGO.transform.localScale = Vector3.one;
            messageGO.transform.localPosition = new Vector3(0f, -messageHeight * i, 0f);
            bool isFriend = false;
            // The sender's Name is compared by exact string equality with each friend's Nik, and
            // the scan stops at the first match.
            for (int j = 0; j < this.m_friendsList.Count; j++)
            {
                if (playerMessages[i].Name == this.m_friendsList[j].Nik)
                {
                    isFriend = true;
                    break;
                }
            }
            GameObject spacerGO = null;
            // Spacers go only between rows, so n messages get n-1 spacers; with height 80, spacer
            // 2 sits at -(2 - 0.5) * 80 = -120, halfway between row 1 at -80 and row 2 at -160.
            if (i > 0)
            {
                spacerGO = (GameObject) UnityEngine.Object.Instantiate(this.m_mailItemSpacer);
                spacerGO.transform.parent = this.m_MailItemsPanel.transform;
                spacerGO.transform.localScale = Vector3.one;
                spacerGO.transform.localPosition = new Vector3(0f, -messageHeight * (i - 0.5f), 0f);
            }
            MessageContainer container = new MessageContainer(this, messageGO, spacerGO, playerMessages[i], isFriend);
            this.m_playerMessages.Add(container);
        }
        this.m_MailItemsPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Shows the compose panel and hides the list; Setup receives the chosen friend and the screen
    /// to return to.
    /// </summary>
    public void showCreateMail(UI_CreateMail.BackScreen backScreen, UIFriendSummary friendSummary)
    {
        this.m_CreateMail.SetActive(true);
        this.m_CreateMail.GetComponent<UI_CreateMail>().Setup(friendSummary, backScreen);
        this.m_MailList.SetActive(false);
    }

    /// <summary>
    /// Looks up the sender in the friends list by Nik; if the sender is not a friend the reply does
    /// nothing.
    /// </summary>
    internal void replyPressed(PlayerManager.PlayerMessage m_message)
    {
        UIFriendSummary friend = null;
        for (int i = 0; i < this.m_friendsList.Count; i++)
        {
            if (this.m_friendsList[i].Nik == m_message.Name)
            {
                friend = this.m_friendsList[i];
                break;
            }
        }
        if (friend != null)
        {
            this.showCreateMail(UI_CreateMail.BackScreen.Mail, friend);
        }
    }

    /// <summary>
    /// Starts the add chain by searching for the sender's name; OnSearchForFriendSuccessEvent
    /// carries it on to AddNewFriend.
    /// </summary>
    internal void addFrienndPressed(PlayerManager.PlayerMessage m_message)
    {
        ServerManager.SearchForFriendSuccessEvent += new Action(this.OnSearchForFriendSuccessEvent);
        ServerManager.SearchForFriendFailEvent += new Action<string>(this.OnSearchForFriendFailEvent);
        this.m_FriendName = m_message.Name;
        ServerManager.instance.SearchForFriend(this.m_FriendName);
    }

    /// <summary>
    /// Replaces the friends list with the downloaded one and rebuilds the rows so their friend
    /// flags match it; this runs after showMailList and after a successful add.
    /// </summary>
    private void OnDownloadFriendListSuccessEvent(List<UIFriendSummary> foundFriends)
    {
        ServerManager.DownloadFriendListSuccessEvent -= new Action<List<UIFriendSummary>>(this.OnDownloadFriendListSuccessEvent);
        ServerManager.DownloadFriendListFailEvent -= new Action<string>(this.OnDownloadFriendListFailEvent);
        Utils.DebugLog("OnDownloadFriendListSuccessEvent");
        if (this.m_friendsList != null)
        {
            this.m_friendsList.Clear();
        }
        this.m_friendsList = foundFriends;
        this.parseMessages();
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("LoginSuccess", 1f);
        }
    }

    /// <summary>
    /// A failed download only unsubscribes and logs; the current rows and friends list stay as they
    /// were.
    /// </summary>
    private void OnDownloadFriendListFailEvent(string error)
    {
        ServerManager.DownloadFriendListSuccessEvent -= new Action<List<UIFriendSummary>>(this.OnDownloadFriendListSuccessEvent);
        ServerManager.DownloadFriendListFailEvent -= new Action<string>(this.OnDownloadFriendListFailEvent);
        Utils.DebugLog("OnDownloadFriendListFailEvent: " + error);
    }

    /// <summary>
    /// Removes the download, add and notification handlers while the page is disabled, so their
    /// later results do not reach this page.
    /// </summary>
    private void OnDisable()
    {
        ServerManager.DownloadFriendListSuccessEvent -= new Action<List<UIFriendSummary>>(this.OnDownloadFriendListSuccessEvent);
        ServerManager.DownloadFriendListFailEvent -= new Action<string>(this.OnDownloadFriendListFailEvent);
        ServerManager.AddedFriendNotificationSuccessEvent -= new Action(this.OnAddedFriendNotificationSuccessEvent);
        ServerManager.AddedFriendNotificationFailEvent -= new Action(this.OnAddedFriendNotificationFailEvent);
        ServerManager.AddFriendSuccessEvent -= new Action<string, int>(this.OnAddFriendSuccessEvent);
        ServerManager.AddFriendFailEvent -= new Action<string>(this.OnAddFriendFailEvent);
    }

    /// <summary>
    /// The add handlers are subscribed before AddNewFriend is called, so they are in place whenever
    /// its result is raised.
    /// </summary>
    private void OnSearchForFriendSuccessEvent()
    {
        ServerManager.SearchForFriendSuccessEvent -= new Action(this.OnSearchForFriendSuccessEvent);
        ServerManager.SearchForFriendFailEvent -= new Action<string>(this.OnSearchForFriendFailEvent);
        Utils.DebugLog("OnSearchForFriendSuccessEvent");
        ServerManager.AddFriendSuccessEvent += new Action<string, int>(this.OnAddFriendSuccessEvent);
        ServerManager.AddFriendFailEvent += new Action<string>(this.OnAddFriendFailEvent);
        // When AddNewFriend returns false, no add result is awaited, so the handlers are removed
        // at once and the loading icon is hidden; when it returns true the counter is raised right
        // away, before the result arrives.
        if (!ServerManager.instance.AddNewFriend())
        {
            ServerManager.AddFriendSuccessEvent -= new Action<string, int>(this.OnAddFriendSuccessEvent);
            ServerManager.AddFriendFailEvent -= new Action<string>(this.OnAddFriendFailEvent);
            if (PopupMyClub.instance != null)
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
        ServerManager.SearchForFriendSuccessEvent -= new Action(this.OnSearchForFriendSuccessEvent);
        ServerManager.SearchForFriendFailEvent -= new Action<string>(this.OnSearchForFriendFailEvent);
        Utils.DebugLog("OnSearchForFriendListFailEvent: " + error);
        // The no-internet error gets its own text; any other error is logged to analytics and
        // shown to the player as friend not found.
        if (error == "ERROR_NO_INTERNET")
        {
            Utils.showMessage(base.gameObject.transform.parent.gameObject, string.Empty, TextManager.GetText("ERROR_NO_INTERNET"));
        }
        else
        {
            GoogleAnalytics.LogEvent("Social", "Search", string.Empty, 0);
            Utils.showMessage(base.gameObject.transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_FRIEND_NOT_FOUND"));
        }
    }

    /// <summary>
    /// The notification handlers are subscribed before the notification is sent to the new friend's
    /// UID; each of them removes both subscriptions.
    /// </summary>
    private void OnAddFriendSuccessEvent(string friendUID, int numGems)
    {
        ServerManager.AddFriendSuccessEvent -= new Action<string, int>(this.OnAddFriendSuccessEvent);
        ServerManager.AddFriendFailEvent -= new Action<string>(this.OnAddFriendFailEvent);
        ServerManager.AddedFriendNotificationSuccessEvent += new Action(this.OnAddedFriendNotificationSuccessEvent);
        ServerManager.AddedFriendNotificationFailEvent += new Action(this.OnAddedFriendNotificationFailEvent);
        ServerManager.instance.SendAddFriendNotification(friendUID);
        Utils.DebugLog("OnAddFriendSuccessEvent: " + this.m_FriendName);
        GoogleAnalytics.LogEvent("Social", "Friend", string.Empty, 0);
        // Gems are added only when the server reports a positive amount; zero or negative adds
        // nothing.
        if (numGems > 0)
        {
            PlayerManager.AddPremiumCurrency(numGems, true);
        }
        // The popup text is made of ADDED_01, a space, the stored name, a space, then ADDED_02.
        Utils.showMessage(base.gameObject.transform.parent.gameObject, string.Empty, (TextManager.GetText("POPUP_FRIEND_ADDED_01") + " " + this.m_FriendName) + " " + TextManager.GetText("POPUP_FRIEND_ADDED_02"));
        // The friends list is fetched again so OnDownloadFriendListSuccessEvent rebuilds the rows
        // with the new friend flagged.
        ServerManager.DownloadFriendListSuccessEvent += new Action<List<UIFriendSummary>>(this.OnDownloadFriendListSuccessEvent);
        ServerManager.DownloadFriendListFailEvent += new Action<string>(this.OnDownloadFriendListFailEvent);
        ServerManager.instance.FetchFriendsList();
    }

    private void OnAddFriendFailEvent(string error)
    {
        ServerManager.AddFriendSuccessEvent -= new Action<string, int>(this.OnAddFriendSuccessEvent);
        ServerManager.AddFriendFailEvent -= new Action<string>(this.OnAddFriendFailEvent);
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        Utils.DebugLog("OnAddFriendFailEvent: " + error);
    }

    /// <summary>
    /// The notification result only unsubscribes and logs; nothing in the tab changes.
    /// </summary>
    private void OnAddedFriendNotificationSuccessEvent()
    {
        ServerManager.AddedFriendNotificationSuccessEvent -= new Action(this.OnAddedFriendNotificationSuccessEvent);
        ServerManager.AddedFriendNotificationFailEvent -= new Action(this.OnAddedFriendNotificationFailEvent);
        Utils.DebugLog("OnAddedFriendNotificationSuccessEvent");
    }

    private void OnAddedFriendNotificationFailEvent()
    {
        ServerManager.AddedFriendNotificationSuccessEvent -= new Action(this.OnAddedFriendNotificationSuccessEvent);
        ServerManager.AddedFriendNotificationFailEvent -= new Action(this.OnAddedFriendNotificationFailEvent);
        Utils.DebugLog("OnAddedFriendNotificationFailEvent");
    }

    public UI_Menu.MenuState CurrentOpenState
    {
        get
        {
            return this.m_currentOpenState;
        }
    }

    /// <summary>
    /// The UIWidget is looked up on the first call and cached, then the state change is passed to
    /// MenuTabStatics.
    /// </summary>
    public void SetOpenState(UI_Menu.MenuState newState)
    {
        if (m_pageWidget == null)
        {
            m_pageWidget = this.gameObject.GetComponent<UIWidget>();
        }
        MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
        // Both Open and Opening reset the count of outstanding mail notifications to zero, so the
        // badge clears as soon as the tab starts to open.
        if ((newState == UI_Menu.MenuState.Open) || (newState == UI_Menu.MenuState.Opening))
        {
            UI_Notifications.NumMailNotificationsOutstanding = 0;
        }
    }

    public void UpdateOpenState()
    {
        MenuTabStatics.UpdateOpenState(this, ref this.m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public GameObject PageObject
    {
        get
        {
            return this.gameObject;
        }
    }
}
