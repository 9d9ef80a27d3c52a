/*
 * A Unity IMGUI test panel that drives a WebServices client against a host picked from an
 * inspector list, with one tab for each feature under test. Initialise builds the client for the
 * chosen host and restores the identity saved in PlayerPrefs under keys prefixed "Player{n}",
 * where n is the host index. OnGUI then shows the host picker, the registration panel or the tab
 * view, depending on state. Tab methods start coroutines through StartRequest, which sets Busy;
 * each coroutine yields its request and reports through RequestOK, which clears Busy. Request
 * fields act as caches: while one is null, its tab starts a new fetch, so coroutines set a field
 * to null to force a refresh.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Alnero;

public class ManualTests : MonoBehaviour {

    /// <summary>
    /// Index of the chosen host in HostLabels and HostUrls, or -1 before one is picked; it also
    /// forms the PlayerPrefs key prefix.
    /// </summary>
    int HostChoice = -1;
    /// <summary>
    /// The declaration order sets the order of the tab list, and every name must keep its
    /// four-character "TAB_" prefix, which TabSelectGUI strips to make the label.
    /// </summary>
    enum TestTab {
        TAB_REGISTER,
        TAB_FRIENDS,
        TAB_DATA,
        TAB_SCORES,
        TAB_MESSAGES,
        TAB_NEWS,
        TAB_DEVICE,
        TAB_COUPON,
        TAB_PACKS,
    }
    /// <summary>
    /// Because this is a constant, the registered branch of RegisterTabGUI is reached only through
    /// PlayerWS.Registered.
    /// </summary>
    private const bool pretendRegistered = false; //  Change this to allow editing of the name after registration for testing renames.
    string LastRequestInfo = string.Empty;
    public string[] HostLabels;
    /// <summary>
    /// Indexed with positions taken from HostLabels, so it needs an entry for every label.
    /// </summary>
    public string[] HostUrls;
    string NewName = string.Empty;
    string SearchName = string.Empty;
    public Font UIFont;
    public int UIFontSize;

    public Texture SearchButtonTx;
    public Texture AddButtonTx;
    public Texture[] BadgeTextures;

    WebServices PlayerWS;
    Vector2 FriendScroll = Vector2.zero;

    /// <summary>
    /// Set by StartRequest and cleared by RequestOK; while it is set, several tabs hide their
    /// action buttons or skip drawing.
    /// </summary>
    bool Busy;
    RequestStatus LastRequestStatus;

    IRequest SearchRequest;
    IRequest FriendsRequest;
    string SelectedFriendUID;
    string FriendReward = string.Empty;

    TestTab SelectedTab;
    /// <summary>
    /// -2 means the badge has not been read from PlayerPrefs yet, while -1 is the PlayerPrefs
    /// default for "no badge stored".
    /// </summary>
    int BadgeNumber = -2;
    long PlayerScore = 0;
    /// <summary>
    /// Stays -1 until FetchScores succeeds; the player's own row is drawn only for ranks above
    /// zero.
    /// </summary>
    long PlayerRank = -1;
    Vector2 ScoreScroll = Vector2.zero;
    IRequest ScoresRequest;

    /// <summary>
    /// Seconds between message polls.
    /// </summary>
    public int MessagePollingInterval = 30;

    IRequest MessagesRequest;
    double LastMessageTime;
    List<string> MyMessages = new List<string>();
    Vector2 LikesScroll = Vector2.zero;

    IRequest NewsRequest;
    Texture2D NewsImage;
    string NewsHead;
    string NewsText;

    string CouponCode = string.Empty;
    IRequest CouponRequest;
    long CouponHearts;
    long CouponGems;
    public string ResourceType = "pack";
    public string ResourceLang = "en";

    IRequest PackRequest;
    Vector2 PackScroll = Vector2.zero;

    // Use this for initialization
    void Start () {
        HostChoice = -1;
        PlayerWS = null;
        NewName = string.Empty;
        Busy = false;

        // With the default interval of 30 and a start time t0, this gives t0-25, so the poll test
        // Time.time - LastMessageTime >= 30 first passes at t0+5, five seconds after start.
        LastMessageTime = Time.time - MessagePollingInterval + 5;

        // DeviceTabGUI draws device details only once DeviceTest.Manufacturer is non-null.
        DeviceTest.Init();
    }
    /// <summary>
    /// Needs a valid HostChoice. Builds a fresh client, restores any saved identity for that host,
    /// and resets badge, score, friend, search, message and pack state so those tabs fetch again
    /// for the new host or identity.
    /// </summary>
    void Initialise()
    {
        PlayerWS= new WebServices(HostUrls[HostChoice]);
        string prefix= string.Format("Player{0}",HostChoice);
        string uid = PlayerPrefs.GetString(prefix + "Uid", string.Empty);
        // An empty uid means this host has no saved player yet, or Forget has blanked the entry.
        if (uid != string.Empty) {
            string nick = PlayerPrefs.GetString(prefix + "Nick", string.Empty);
            string secret = PlayerPrefs.GetString(prefix + "Secret", string.Empty);
            PlayerWS.Initialise (uid, secret, nick);
            NewName = nick;
        }
        BadgeNumber = -2;
        PlayerRank = -1;
        PlayerScore = 0;
        FriendsRequest = null;
        ScoresRequest = null;
        SearchRequest = null;
        MessagesRequest = null;
        MyMessages.Clear ();
        PackRequest = null;
    }
    /// <summary>
    /// Shows the host picker until a client exists, then the registration panel until the client
    /// reports it is registered, and the tabs after that. Unity may call this several times per
    /// frame, so every automatic fetch is guarded by a null request field or Busy.
    /// </summary>
    void OnGUI () {
        if (UIFont != null)
            SetupFont ();
        if (PlayerWS == null)
            ChooseHostGUI ();
        else if (PlayerWS.Registered)
            MainTestGUI ();
        else
            RegisterTabGUI ();
        StatusGUI ();
        // Sits in the bottom-right corner, 150 pixels from the right edge, and its height follows
        // UIFontSize.
        if (GUI.Button(new Rect(Screen.width - 150, Screen.height - UIFontSize - 16, 140, UIFontSize + 6), "QUIT"))
        {
          Application.Quit (); // Doesn't work on web player.
        }
    }
    void SetupFont()
    {
        GUI.skin.button.font = UIFont;
        GUI.skin.label.font = UIFont;
        GUI.skin.textField.font = UIFont;
        GUI.skin.toggle.font = UIFont;
        GUI.skin.button.fontSize = UIFontSize;
        GUI.skin.label.fontSize = UIFontSize;
        // Text fields use a font 4 points smaller than the other controls.
        GUI.skin.textField.fontSize = UIFontSize - 4;
        GUI.skin.toggle.fontSize = UIFontSize;
    }
    void ChooseHostGUI()
    {
        int bh = UIFontSize + 8;
        // Each host button takes bh plus a 10-pixel gap. For example, with UIFontSize 16, bh is
        // 24, and three hosts give ht = 3*34+10 = 112; the group is centred and adds 20 pixels for
        // its title.
        float ht = HostLabels.Length * (bh + 10) + 10;
        GUI.BeginGroup(new Rect((Screen.width - 200) * 0.5f, (Screen.height - ht) * 0.5f, 200, ht + 20), "Hosts");
        GUI.Box(new Rect(   0, 20,   200, ht), string.Empty);
        for (int i = 0; i < HostLabels.Length; ++i) {
            if (GUI.Button(new Rect(10, (bh + 10) * i + 30, 180, bh), HostLabels[i])) {
                HostChoice= i;
                Initialise();
                // Stops after the first clicked button so Initialise runs once per click.
                break;
            }
        }
        GUI.EndGroup();
        return;
    }
    void MainTestGUI()
    {
        GUI.Box( new Rect((Screen.width - 200) * 0.5f,  10, 200,  20), PlayerWS.PlayerNick + " on " + HostLabels[HostChoice]);
        TabSelectGUI ();
        // TAB_REGISTER reuses RegisterTabGUI, which shows its Rename and Forget branch because the
        // player is registered here.
        switch (SelectedTab) {
        case TestTab.TAB_REGISTER:
            RegisterTabGUI ();
            break;
        case TestTab.TAB_DATA:
            DataTabGUI ();
            break;
        case TestTab.TAB_FRIENDS:
            FriendsTabGUI ();
            break;
        case TestTab.TAB_SCORES:
            ScoresTabGUI ();
            break;
        case TestTab.TAB_MESSAGES:
            MessagesTabGUI ();
            break;
        case TestTab.TAB_NEWS:
            NewsTabGUI ();
            break;
        case TestTab.TAB_DEVICE:
            DeviceTabGUI ();
            break;
        case TestTab.TAB_COUPON:
            CouponTabGUI ();
            break;
        case TestTab.TAB_PACKS:
            PacksTabGUI ();
            break;
        }
    }
    void TabSelectGUI() {
        int height = 40;
        foreach (TestTab tab in Enum.GetValues(typeof(TestTab)) ) {
            // Removes the "TAB_" prefix, so TAB_FRIENDS becomes "FRIENDS".
            string text= tab.ToString().Substring(4);
            bool toggle = ( SelectedTab == tab );
            if (toggle) {
                GUI.Box(new Rect(1, height-1, 182, UIFontSize + 8), string.Empty);
            }
            // Drawn with the label style. Only a toggle that returns true assigns SelectedTab, so
            // clicking the tab that is already selected leaves it selected.
            toggle = GUI.Toggle (new Rect(5, height, 180, UIFontSize + 8),  toggle, text, "label");
            if (toggle) {
                SelectedTab = tab;
            }
            height += UIFontSize + 10;
        }
    }
    void DataTabGUI() {
        bool ChangedBadge = false;
        // Get current badge from local storate if not got already.
        if (BadgeNumber == -2) {
            string prefix= string.Format("Player{0}",HostChoice);
            // Reads the badge stored for this host, or -1 if none is stored.
            BadgeNumber= PlayerPrefs.GetInt( prefix+"Badge",-1);
        }
        GUI.BeginGroup(new Rect(200, 40, Screen.width - 210, 300));
        GUI.Box(new Rect(   0, 0, Screen.width - 210, 300), "Badge");
        for (int i= 0; i < BadgeTextures.Length; ++i) {
            // Two columns 70 pixels apart: index i goes to column i%2 and row i>>1, so i=5 lands
            // at x=75, y=165.
            if (GUI.Button(new Rect(5+(i%2)*70, 25+(i>>1)*70,  64, 64), BadgeTextures [i])) {
                BadgeNumber= i;
                ChangedBadge= true;
            }
        }
        GUI.Box(new Rect(150, 25,  130, 130), string.Empty);

        // Skips the preview for -1 and for any stored index that lies outside the current texture
        // array.
        if (0 <= BadgeNumber && BadgeNumber < BadgeTextures.Length) {
            GUI.Label(new Rect(151, 26,  128, 128), BadgeTextures [BadgeNumber]);
        }
        GUI.EndGroup();
        // Started after EndGroup; ChangeBadge saves the choice to the server and to PlayerPrefs.
        if (ChangedBadge) {
            StartRequest(ChangeBadge(BadgeNumber), "Saving...");
        }
    }
    void DeviceTabGUI()
    {
        int bh = UIFontSize + 8;
        int WW = Screen.width - 210;
        GUI.BeginGroup(new Rect(200, 40, WW, 300));
        GUI.Box(new Rect(   0, 0, WW, 300), "Device");
        if (DeviceTest.Manufacturer != null) {
            GUI.Label(new Rect(5, 5,  WW - 10,  bh), "Manufacturer: " + DeviceTest.Manufacturer);
            GUI.Label(new Rect(5, 10+bh,  WW - 10,  bh), "Model: " + DeviceTest.Model);
            GUI.Label(new Rect(5, 20+3*bh,  WW - 10,  bh), "CRC :" + DeviceTest.Feature.ToString("X"));
        }
        GUI.EndGroup();
    }
    void FriendsTabGUI() {
        int bh = UIFontSize + 8;
        bool DoSearch= false, DoAdd= false, DoRem= false, DoLike= false;
        string uid= string.Empty;
        // Fetches the friend list automatically when idle. Unity runs a coroutine up to its first
        // yield inside StartCoroutine, so FetchFriends assigns FriendsRequest before this pass
        // ends, and later passes do not start a second fetch.
        if (! Busy) {
            if (PlayerWS.Registered) {
                if (FriendsRequest == null) {
                    SelectedFriendUID= null;
                    StartRequest (FetchFriends (), "Looking for friends...");
                }
            }
        }
        GUI.BeginGroup (new Rect(200, 40, Screen.width - 210, 300));
        GUI.Box(new Rect(   0, 0, Screen.width - 210, 300), string.Empty);
        SearchName = GUI.TextField (new Rect(5, 5, 180, bh), SearchName);
        if (! Busy)
            DoSearch = GUI.Button (new Rect(190, 5, bh, bh), SearchButtonTx);
        if (SearchRequest != null && SearchRequest.Status == RequestStatus.STATUS_OK) {
            List<object> niks= SearchRequest.Result["niks"] as List<object>;
            // The Add button appears only when the exact-name search returned a single match, and
            // that match supplies the uid to add.
            if (niks.Count == 1) {
                uid= (niks[0] as JSON).ToString("uid");
                DoAdd = GUI.Button (new Rect(200+bh, 5, bh, bh), AddButtonTx);
            } else {
                Debug.LogWarning ("Name not found");
            }
        }
        if (FriendsRequest != null && FriendsRequest.Status == RequestStatus.STATUS_OK) {
            List<object> links= FriendsRequest.Result["link"] as List<object>;
            // If no row's toggle is on during this pass, the selection is cleared. This covers
            // both a deselect and a selected friend who is gone after a refresh, and it hides
            // Remove and Like.
            bool FoundSelection= false;
            if (links != null) {
                GUI.Box(new Rect(   5, 75,  310, 250), string.Empty);
                FriendScroll= GUI.BeginScrollView(new Rect(5,75,310,250), FriendScroll, new Rect(0,0,310,bh * links.Count));
                for (int i= 0; i < links.Count; ++i) {
                    JSON link= links[i] as JSON;
                    bool IsSelected= (SelectedFriendUID == link.ToString("uid"));
                    if (GUI.Toggle(new Rect(0,bh*i,250,bh), IsSelected, link.ToString("nik"))) {
                        SelectedFriendUID= link["uid"] as string;
                        FoundSelection = true;
                    }
                    // Stays -1 when "dat" is missing, is not a JSON object, or has no "badge" key;
                    // any of these leaves the row without an icon.
                    long badge = -1L;
                    try { badge = (link["dat"] as JSON).ToInt ("badge"); }
                    catch (NullReferenceException) { }
                    catch (InvalidCastException) { }
                    catch (KeyNotFoundException) { }
                    if (0 <= badge && badge < BadgeTextures.Length) {
                        GUI.Label (new Rect(260, bh * i, 40, 40), BadgeTextures [badge] );
                    }
                }
                if (! FoundSelection) {
                    SelectedFriendUID= null;
                }
                GUI.EndScrollView ();
            } else {
                Debug.LogError ("No [link] entry in Result");
            }
            if (SelectedFriendUID != null) {
                if (! Busy) {
                    DoRem = GUI.Button (new Rect(320, 75, 200, bh), "Remove");
                    DoLike = GUI.Button (new Rect(320, 90+bh, 200, bh), "Like");
                }
            }
            GUI.Label (new Rect(320, 100+2*bh, 300, bh), FriendReward);
        }
        GUI.EndGroup ();
        // Each pass starts at most one action, in this order of priority: search, add, remove,
        // like. It starts only after the GUI group is closed.
        if (DoSearch) {
            StartRequest (SearchForPlayer (), "Searching...");
        }
        else if (DoAdd) {
            // Clears the previous reward text so only the outcome of this add is shown.
            FriendReward= string.Empty;
            StartRequest (AddFriend (uid), "Adding friend...");
        }
        else if (DoRem) {
            StartRequest (RemoveFriend (SelectedFriendUID), "Removing friend...");
        }
        else if (DoLike) {
            StartRequest (LikeFriend (SelectedFriendUID), "Liking...");
        }
    }
    void ScoresTabGUI() {
        int bh = UIFontSize + 8;
        // While a request is running, the whole scores panel is skipped, not just its buttons.
        if(Busy)
            return;

        // FetchScores assigns ScoresRequest as it starts, so this runs once until LikeFriend sets
        // it back to null.
        if (PlayerWS.Registered && ScoresRequest == null) {
            StartRequest (FetchScores (), "Fetching scores...");
        }
        GUI.BeginGroup (new Rect(200, 40, Screen.width - 210, 315+2*bh));
        GUI.Box(new Rect(   0, 0, Screen.width - 210, 315+2*bh), string.Empty);
        GUI.Label (new Rect(5, 5, 80, bh),  "Rank");
        GUI.Label (new Rect(90, 5, 200, bh),  "Name");
        GUI.Label (new Rect(300, 5, 100, bh),  "Score");
        if (PlayerRank > 0) {
            GUI.Label (new Rect(5, 10+bh, 80, bh),  string.Format("#{0}",PlayerRank));
            GUI.Label (new Rect(90, 10+bh, 200, bh), PlayerWS.PlayerNick);
            // "{0, 6}" right-aligns the score in six characters, so 42 shows as "    42".
            GUI.Label (new Rect(300, 10+bh, 100, bh), string.Format("{0, 6}",PlayerScore));
        }
        GUI.BeginGroup (new Rect(5, 10+2*bh, 410, 250));
        GUI.Box(new Rect(   0, 0, 410, 250), string.Empty);
        // The scroll content is a fixed ten rows tall, matching the top-10 request in FetchScores.
        ScoreScroll= GUI.BeginScrollView(new Rect(0,0,410,250), ScoreScroll, new Rect(0,0,410,10*bh));
        if (ScoresRequest != null && ScoresRequest.Status == RequestStatus.STATUS_OK) {
            List<object> scores= ScoresRequest.Result["tab"] as List<object>;
            for (int i= 0; i < scores.Count; ++i) {
                JSON item= scores[i] as JSON;
                long Rank= item.ToInt ( "rank");
                long Best= item.ToInt ( "best");
                string Nik= item.ToString ( "nik");
                GUI.Label (new Rect(5,bh*i,80,bh),  string.Format("#{0}",Rank));
                GUI.Label (new Rect(90,bh*i,200,bh),  Nik);
                GUI.Label (new Rect(300,bh*i,100,bh),  string.Format("{0, 6}",Best));
            }
        }
        GUI.EndScrollView ();
        GUI.EndGroup ();
        GUI.EndGroup ();
    }
    void RegisterTabGUI() {
        if(Busy)
            return;
        bool DoRegister = false, DoReReg = false, DoRename = false, DoForget = false;
        int bh = UIFontSize + 8;

        GUI.BeginGroup (new Rect(200, 40, Screen.width - 210, 20 + 2 * bh));
        GUI.Box(new Rect(   0, 0, 600, 20 + 2 * bh), string.Empty);
        // An unregistered player gets Register and Re-Register; a registered one gets Rename and
        // Forget.
        if (! (PlayerWS.Registered || pretendRegistered) ) {
            GUI.Label (new Rect(5, 5, 120, bh),  "Name:");
            NewName = GUI.TextField (new Rect(130, 5, 180, bh), NewName);
            // Trimmed on every pass, so leading and trailing spaces are never sent.
            NewName=NewName.Trim();
            DoRegister = GUI.Button (new Rect(320, 5, 180, bh), "Register");
            DoReReg = GUI.Button (new Rect(320, bh + 10, 180, bh), "Re-Register");
        } else {
            GUI.Label (new Rect(5, 5, 120, bh),  "Name:");
            NewName = GUI.TextField (new Rect(130, 5, 180, bh), NewName);
            NewName=NewName.Trim();
            // Rename is offered only when the trimmed name is non-empty.
            if (NewName != string.Empty) {
                DoRename = GUI.Button (new Rect(320, 5, 180, bh), "Rename");
            }
            DoForget = GUI.Button (new Rect(320, bh + 10, 180, bh), "Forget");
        }
        GUI.EndGroup ();
        if (DoRegister) {
            StartRequest (RegisterPlayer (), "Registering...");
        }
        if (DoReReg) {
            StartRequest (ReRegisterPlayer (), "Re-registering...");
        }
        if (DoRename) {
            StartRequest (RenamePlayer (), "Renaming...");
        }
        if (DoForget) {
            // Blanks the saved uid, nick and secret for this host. Initialise then finds an empty
            // uid and builds an unregistered client, so OnGUI returns to the registration panel.
            string prefix = string.Format ("Player{0}", HostChoice);
            PlayerPrefs.SetString (prefix + "Uid", string.Empty);
            PlayerPrefs.SetString (prefix + "Nick", string.Empty);
            PlayerPrefs.SetString (prefix + "Secret", string.Empty);
            PlayerPrefs.Save ();
            NewName = string.Empty;
            Initialise ();
        }
    }
    void MessagesTabGUI() {
        int bh = UIFontSize + 8;
        bool DoClear = false;
        // Polls only when no message request is cached and the interval has passed. Once a fetch
        // has run, MessagesRequest stays set, so the next poll waits until Clear resets it.
        if (MessagesRequest == null && (Time.time - LastMessageTime) >= MessagePollingInterval) {
            StartRequest (FetchMessages (), "Fetching messages...");
        }
        GUI.BeginGroup (new Rect(200, 40, Screen.width - 210, 300));
        GUI.Box(new Rect(   0, 0, Screen.width - 210, 300), string.Empty);
        GUI.Box(new Rect(   5, 5, 400, 290), string.Empty);
        // The content height grows by one row per stored message, plus a 10-pixel margin.
        LikesScroll= GUI.BeginScrollView(new Rect(5,5,400,290), LikesScroll, new Rect(0,0,290,bh*MyMessages.Count+10));
        for (int i= 0; i < MyMessages.Count; ++i) {
                GUI.Label (new Rect(0,i*bh+5,390,UIFontSize),  string.Format("{0} likes you", MyMessages [i]));
        }
        GUI.EndScrollView ();
        DoClear = GUI.Button (new Rect (410, 50, 100, bh), "Clear");
        GUI.EndGroup ();
        // Empties the list, drops the cached request and resets the timer the same way Start does,
        // so the next poll comes five seconds later.
        if (DoClear) {
            MyMessages.Clear ();
            MessagesRequest= null;
            LastMessageTime = Time.time - MessagePollingInterval + 5;
        }
    }
    void NewsTabGUI() {
        int bh = UIFontSize + 8;
        // FetchNews assigns NewsRequest as soon as it starts, and nothing in this class sets it
        // back to null, so news is fetched once per run.
        if (NewsRequest == null) {
            StartRequest (FetchNews (), "Fetching news...");
        }
        GUI.BeginGroup (new Rect(200, 40, Screen.width - 210, 300));
        GUI.Box(new Rect(   0, 0, Screen.width - 210, 300), string.Empty);
        GUI.Label (new Rect(5, 5, Screen.width - 220, bh),  NewsHead);
        // NewsImage stays null until a download succeeds, so the box is drawn empty until then.
        GUI.Box(new Rect(5, bh+10, 400, 100), NewsImage);
        GUI.Box(new Rect(5, bh+115, Screen.width - 220, 3*bh), NewsText);
        GUI.EndGroup ();
    }
    void CouponTabGUI() {
        int bh = UIFontSize + 8;
        int WW = Screen.width - 210;
        bool DoRedeem = false;
        GUI.BeginGroup (new Rect(200, 40, WW, 300));
        GUI.Box(new Rect(   0, 0, WW, 300), "Coupon Codes");
        CouponCode= GUI.TextField(new Rect(5, 5, 180, bh), CouponCode);
        if (! Busy)
            DoRedeem = GUI.Button (new Rect(200, 5, 180, bh), "Redeem");

        // The amounts are shown only after a successful redemption; RedeemCoupon zeroes them
        // before it reads the result.
        if (CouponRequest != null && CouponRequest.Status == RequestStatus.STATUS_OK) {
            GUI.Label (new Rect(5, 10+bh,  WW - 10,  bh), CouponGems.ToString() + " gems");
            GUI.Label (new Rect(5, 20+2*bh,  WW - 10,  bh), CouponHearts.ToString() + " hearts");
        }
        GUI.EndGroup ();
        if (DoRedeem)
            StartRequest (RedeemCoupon (), "Checking...");
    }
    void PacksTabGUI()
    {
        int bh = UIFontSize + 8;
        int WW = Screen.width - 210;
        // Until the pack request succeeds, this tab draws nothing; after that the list is not
        // refetched, because PackRequest is cleared only by Initialise.
        if (PackRequest == null) {
            if (PlayerWS.Registered) {
                StartRequest(FetchPacks(), "Fetching resources...");
            }
        } else if (PackRequest.Status == RequestStatus.STATUS_OK) {
            GUI.BeginGroup (new Rect(200, 40, WW, 300));
            GUI.Box(new Rect(0, 0, WW, 300), "Packs");
            // Uses an empty list when the result has no "pages" entry.
            List<object> pages = WebData.Get<List<object>>(PackRequest.Result, "pages", new List<object>() { } );
            PackScroll = GUI.BeginScrollView( new Rect(5, 5, WW - 10, 290), PackScroll, new Rect(0, 0, WW - 10, pages.Count * bh + 10));
            for (int p= 0; p < pages.Count; ++p) {
                JSON page= pages[p] as JSON;
                // An entry that is not a JSON object leaves its row blank.
                if(page == null) continue;
                GUI.Label(new Rect(0,p*bh, 200,bh), page.ToString("head"));
                GUI.Label(new Rect(205,p*bh, 400,bh), page.ToString("text"));
                GUI.Label(new Rect(610,p*bh, 200,bh), page.ToString("price"));
            }
            GUI.EndScrollView();
            GUI.EndGroup ();
        }
    }
    void StatusGUI() {
        // The status bar stays hidden until the first request starts.
        if (LastRequestStatus == RequestStatus.NONE && ! Busy)
            return;

        GUI.BeginGroup (new Rect(50, Screen.height - 50, Screen.width - 300, 40));
        GUI.Box(new Rect(   0, 0, Screen.width - 300, 40), string.Format("{0} : {1}", LastRequestStatus, LastRequestInfo));
        GUI.EndGroup ();
    }

    /// <summary>
    /// Each coroutine calls this once its request finishes. It records the status, shows the given
    /// info on success or the request's Error on failure, and clears Busy.
    /// </summary>
    bool RequestOK(IRequest req, string info) {
        bool ok = (req.Status == RequestStatus.STATUS_OK);
        LastRequestStatus = req.Status;
        LastRequestInfo = ok ? info : req.Error;
        Busy = false;
        return ok;
    }
    /// <summary>
    /// Busy and PENDING are set before the coroutine starts, so the GUI is locked from the first
    /// frame of the request.
    /// </summary>
    void StartRequest(IEnumerator routine, string info) {
        Busy = true;
        LastRequestStatus = RequestStatus.PENDING;
        LastRequestInfo = info;
        StartCoroutine (routine);
    }

    /// <summary>
    /// On success, the new credentials are saved under this host's prefix so Initialise can restore
    /// them on a later run. A banned player gets " (BAN)" added to the status text.
    /// </summary>
    IEnumerator RegisterPlayer() {
        IRequest req = PlayerWS.RegisterPlayer (NewName, "en_GB");
        yield return StartCoroutine (req);
        if (RequestOK (req, "Registered")) {
            string prefix = string.Format ("Player{0}", HostChoice);
            PlayerPrefs.SetString (prefix + "Uid", PlayerWS.PlayerUid);
            PlayerPrefs.SetString (prefix + "Nick", PlayerWS.PlayerNick);
            PlayerPrefs.SetString (prefix + "Secret", PlayerWS.PlayerSecret);
            PlayerPrefs.Save ();
            if (PlayerWS.PlayerBanned) 
                LastRequestInfo += " (BAN)";
        }
    }
    IEnumerator ReRegisterPlayer() {
        IRequest req = PlayerWS.ReRegisterPlayer (NewName, "en_GB");
        yield return StartCoroutine (req);
        // The second RequestOK below replaces this status, so the bar ends up showing the outcome
        // of the badge fetch.
        if (RequestOK (req, "Registered")) {
            string prefix= string.Format("Player{0}",HostChoice);
            PlayerPrefs.SetString( prefix+"Uid",PlayerWS.PlayerUid);
            PlayerPrefs.SetString( prefix+"Nick",PlayerWS.PlayerNick);
            PlayerPrefs.SetString( prefix+"Secret",PlayerWS.PlayerSecret);
            PlayerPrefs.Save ();
            // Get Badge data
            req = PlayerWS.GetPlayerData("Badge", null);
            yield return StartCoroutine (req);
            if (RequestOK(req, "Got badge")) {
                try {
                    // Falls back to 0 when "badge" is absent, and is cast to int because
                    // PlayerPrefs stores only int values.
                    long badge= WebData.Get<long>(req.Result, "badge", 0);
                    string key= string.Format("Player{0}Badge",HostChoice);
                    PlayerPrefs.SetInt( key,(int)badge);
                    PlayerPrefs.Save ();
                } catch (KeyNotFoundException) { }
            }
        }
    }
    /// <summary>
    /// Only the nickname changes, so only the Nick key is saved again.
    /// </summary>
    IEnumerator RenamePlayer() {
        IRequest req = PlayerWS.ChangeNickname (NewName);
        yield return StartCoroutine (req);
        if (RequestOK (req, "Renamed")) {
            string prefix= string.Format("Player{0}",HostChoice);
            PlayerPrefs.SetString( prefix+"Nick",PlayerWS.PlayerNick);
            PlayerPrefs.Save ();
        }

    }
    /// <summary>
    /// The request is kept in SearchRequest so FriendsTabGUI can read the matched names from it.
    /// </summary>
    IEnumerator SearchForPlayer() {
        SearchRequest = PlayerWS.SearchPlayerExact (SearchName);
        yield return StartCoroutine (SearchRequest);
        RequestOK (SearchRequest, "Found");
    }
    IEnumerator FetchFriends() {
        FriendsRequest = PlayerWS.GetLinkedData ("Badge");
        yield return StartCoroutine (FriendsRequest);
        if (RequestOK (FriendsRequest, "Found")) {
            // Shows how many entries are in the "link" list of the result.
            LastRequestInfo = string.Format ("Friends Found: {0}",
                (FriendsRequest.Result ["link"] as List<object>).Count);
        }
    }
    /// <summary>
    /// On success, the "gems" value (0 if absent) sets the reward text, and FriendsRequest is set
    /// to null so the list reloads with the new friend.
    /// </summary>
    IEnumerator AddFriend( string other) {
        IRequest req = PlayerWS.LinkPlayer (other);
        yield return StartCoroutine (req);
        if (RequestOK (req, "Added")) {
            long gem= WebData.Get<long> (req.Result, "gems", 0);
            if (gem > 0) {
                FriendReward = string.Format ("{0} gems", gem);
            } else {
                FriendReward = "No reward";
            }
            FriendsRequest = null;
        }
    }
    IEnumerator RemoveFriend( string other) {
        IRequest req = PlayerWS.UnlinkPlayer (other);
        yield return StartCoroutine (req);
        // Setting FriendsRequest to null makes FriendsTabGUI reload the list without the removed
        // friend.
        if ( RequestOK(req, "Removed") ) {
            FriendsRequest = null;
        }
    }
    IEnumerator LikeFriend(string other) {
        // Rates the friend with a value of 1 on the "Ratings" board, the same board that
        // FetchScores reads.
        IRequest req = PlayerWS.RatePlayer (other, "Like", "Ratings", 1);
        yield return StartCoroutine (req);
        if (RequestOK (req, "Liked")) {
            // A successful like sets ScoresRequest to null so the Scores tab fetches again and
            // shows the changed ratings.
            if (ScoresRequest != null && ScoresRequest.Status != RequestStatus.NONE) {
                ScoresRequest = null;
            }
        }
    }
    /// <summary>
    /// The badge is written to PlayerPrefs whether or not the server save succeeded.
    /// </summary>
    IEnumerator ChangeBadge(int badge) {
        IDictionary<string,object> body = WebData.QuickDict ("badge", badge);
        IRequest req = PlayerWS.StorePlayerData ("Badge", body);
        yield return StartCoroutine (req);
        RequestOK (req, "Saved");
        string key= string.Format ("Player{0}Badge", HostChoice);
        PlayerPrefs.SetInt (key, badge);
        PlayerPrefs.Save ();
    }
    /// <summary>
    /// Runs two requests in sequence. Only the second goes through RequestOK; the top-10 list is
    /// drawn whenever ScoresRequest reports STATUS_OK. Best score and rank fall back to -1 when
    /// absent.
    /// </summary>
    IEnumerator FetchScores() {
        ScoresRequest= PlayerWS.TopNScores ("Ratings", 10);
        yield return StartCoroutine (ScoresRequest);
        IRequest req= PlayerWS.GetPlayerScoreAndRank ("Ratings");
        yield return StartCoroutine (req);
        if (RequestOK (req, "Got scores")) {
            PlayerScore= WebData.Get<long>(req.Result, "best", -1);
            PlayerRank = WebData.Get<long>(req.Result, "rank", -1);
        }
    }
    IEnumerator FetchMessages() {
        // Set before the request is sent, so the polling interval counts from when the fetch
        // began.
        LastMessageTime= Time.time;
        MessagesRequest = PlayerWS.RecvMessages (20);
        yield return StartCoroutine (MessagesRequest);
        if (RequestOK (MessagesRequest, "Done")) {
            List<object> mss = MessagesRequest.Result["mss"] as List<object>;
            // Example: a result with 3 entries shows "3 new messages".
            switch (mss.Count) {
            case 0: LastRequestInfo = "No new messages"; break;
            case 1: LastRequestInfo = "1 new message"; break;
            default: LastRequestInfo = string.Format("{0} new messages",mss.Count); break;
            }
            for (int i= 0; i < mss.Count; ++i) {
                JSON mdict = mss[i] as JSON;
                string name= mdict.ToString ("nik");
                // An empty nick is shown as "Somebody".
                if (name == string.Empty) name= "Somebody";
                MyMessages.Add (name);
            }
        }
    }
    /// <summary>
    /// Reads the "en" settings; NewsHead, NewsStory and NewsImage are keys inside its "strings"
    /// object.
    /// </summary>
    IEnumerator FetchNews() {
        NewsRequest = PlayerWS.GetSettings ("en") ;
        yield return StartCoroutine (NewsRequest);
        if (RequestOK (NewsRequest, "Done")) {
            JSON  settings= NewsRequest.Result["strings"] as JSON;
            NewsHead= settings.ToString ("NewsHead");
            NewsText= settings.ToString ("NewsStory");
            string NewsImageURL= settings.ToString ("NewsImage");
            // With no image URL the old picture is cleared. A failed download or an empty texture
            // keeps whatever image was already loaded.
            if (NewsImageURL != null) {
                WWW imagewww = new WWW (NewsImageURL);
                yield return imagewww;
                if (string.IsNullOrEmpty (imagewww.error) && imagewww.texture != null) {
                    NewsImage = imagewww.texture;
                }
            } else {
                NewsImage = null;
            }
        }
    }
    IEnumerator RedeemCoupon() {
        CouponRequest = PlayerWS.RedeemCoupon (CouponCode);
        yield return StartCoroutine (CouponRequest);
        // Zeroed before the result is read, so a failed redemption never leaves amounts from an
        // earlier coupon.
        CouponGems = 0;
        CouponHearts = 0;
        if (RequestOK (CouponRequest, "Done")) {
            IDictionary<string,object> result = CouponRequest.Result;
            CouponGems = WebData.Get<long> (result, "gems", 0);
            CouponHearts = WebData.Get<long> (result, "hearts", 0);
        }
    }
    IEnumerator FetchPacks() {
        // ResourceLang and ResourceType come from the inspector and default to "en" and "pack".
        PackRequest = PlayerWS.GetResourceList (ResourceLang, ResourceType);
        yield return StartCoroutine (PackRequest);
        RequestOK (PackRequest, "Done");
    }
}
