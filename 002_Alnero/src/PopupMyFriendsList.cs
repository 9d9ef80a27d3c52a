/*
 * Drives the friends-list sub-panel of My Club. Show checks connectivity, subscribes to
 * ServerManager's friend-list events and starts a fetch; on success the friends' JSON is stored
 * and the scroll list rebuilt with a Bloom row first. Each row's two buttons call
 * OnVisitFriendEvent or OnViewFriendProfileEvent by name, passing the row's index, which is -1 for
 * Bloom. Those methods subscribe friend-data handlers just before requesting a download, and the
 * handlers unsubscribe when the reply arrives, then hand off to PopupMyClub to open the friend's
 * dorm or profile. isFriendSelectBlocked ignores further taps while a request is pending. The
 * handlers that end a request, or OnDisable, clear it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupMyFriendsList : MonoBehaviour
{
    public EMS_UIScrollList scrollList;
    public GameObject       addFriendBtn;
    public GameObject       iconSapphire;
    public GameObject       pfbMyFriendsItem;
    
    public SpriteText       txtInstructions;
    public SpriteText       txtNumFriends;
    public SpriteText       txtErrorMsg;
    
    /// <summary>
    /// True while a friend-data request started by a row tap is outstanding.
    /// </summary>
    private bool            isFriendSelectBlocked = false;
    
    /// <summary>
    /// Replaced as a whole on each successful download. Positions in it are the indices that the
    /// row buttons pass back.
    /// </summary>
    private List<object>    friendsList = new List<object>(64);
    private string          lastFriendSelected = string.Empty;
	
	/// <summary>
	/// Resets the texts and the add button before any network work, so an earlier maxed or error
	/// message does not carry over.
	/// </summary>
	public void Show()
	{
		txtErrorMsg.Text = string.Empty;
        
        addFriendBtn.SetActive(true);
        iconSapphire.SetActive(true);
        txtInstructions.maxWidth = 390.0f;
        txtInstructions.Text = TextManager.GetText("POPUP_ADD_FRIEND_BONUS");
        txtNumFriends.Text = TextManager.GetText("POPUP_FRIENDS") + ":";

        // The connectivity check runs only in builds that are neither the editor nor the Windows
        // player. Elsewhere the fetch is attempted regardless.
        if (!Application.isEditor)
		{
            if (Application.platform != RuntimePlatform.WindowsPlayer)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    txtInstructions.Text = TextManager.GetText("ERROR_NO_INTERNET");
                    scrollList.ClearList(true);
                    // Hides the loading icon, empties the list and returns without subscribing, so
                    // no reply handler is left waiting.
                    PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
                    return;
                }
            }
        }
        
        if (null != ServerManager.instance)
        {
            ServerManager.DownloadFriendListSuccessEvent += OnDownloadFriendListSuccessEvent;
            ServerManager.DownloadFriendListFailEvent += OnDownloadFriendListFailEvent;
            
            // Places the loading icon at a fixed local position in the popup while the fetch runs.
            PopupMyClub.instance.SetLoadingIconState(true, new Vector3(395.0f,99.0f,0.0f));
            
            // Cleared before the fetch so the 50-friend cap and row indices never use the previous
            // list while the reply is pending.
            friendsList.Clear();
            ServerManager.instance.FetchFriendsList();
        }
	}
	
	public void Hide()
	{
        scrollList.ClearList(true);
    }
    
    /// <summary>
    /// Empties the list each time the object is activated so stale rows do not show before a new
    /// fetch fills it.
    /// </summary>
    private void OnEnable()
    {
        scrollList.ClearList(true);
    }
    
    /// <summary>
    /// Removes every server handler this object may have added, so callbacks that arrive after the
    /// panel closes do not reach an inactive UI, and drops the block that they would have cleared.
    /// </summary>
    private void OnDisable()
    {
        isFriendSelectBlocked = false;
        
        ServerManager.DownloadFriendListSuccessEvent -= OnDownloadFriendListSuccessEvent;
        ServerManager.DownloadFriendListFailEvent -= OnDownloadFriendListFailEvent;
        
        ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendDataSuccessEvent;
        ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendDataFailEvent;
        
        ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendToViewSuccessEvent;
        ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendToViewFailEvent;
    }

    private void OnAddFriendEvent()
    {
        // Example: with 50 entries, the count is at least 50, so the add button and sapphire icon
        // are hidden and the maxed text shows. With 49 entries the add-friends panel opens.
        if (friendsList.Count >= 50)
        {
            addFriendBtn.SetActive(false);
            iconSapphire.SetActive(false);
            txtInstructions.Text = TextManager.GetText("POPUP_ADD_FRIEND_MAXED");
            return;
        }
        PopupMyClub.instance.OnShowAddFriendsPanel();
    }

    /// <summary>
    /// Index -1 is the Bloom row. It fails the range check here, so it sends no request and sets
    /// no block.
    /// </summary>
    public void OnViewFriendProfileEvent(int index)
    {
        if (isFriendSelectBlocked)
        {
            return;
        }
        // The flag mirrors the range test below, so it is set exactly when LoadFriendData will be
        // called.
        isFriendSelectBlocked = index >= 0 && index < friendsList.Count;

        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Go", 1.0f);
        }
        
        JSON jsonF = null;
        
        if (index >= 0 && index < friendsList.Count)
        {
            jsonF = friendsList[index] as JSON;
            
            // Writes the friend's nik, uid and any stats under the LastSelectedFriend keys before
            // the request. If "dat" lacks fairyLevel, only the level key is written, as -2, and
            // the other stat keys keep the previous friend's values. If "dat" is absent, no stat
            // keys are written.
            PlayerPrefs.SetString("LastSelectedFriendNik", jsonF.ToString("nik"));
            PlayerPrefs.SetString("LastSelectedFriendUid", jsonF.ToString("uid"));

            JSON jsonDat = jsonF["dat"] as JSON;
            
            if (jsonDat != null)
            {
                if (jsonDat.ContainsJSON("badge"))
                {
                    PlayerPrefs.SetInt("LastSelectedFriendBadge", (jsonF["dat"] as JSON).ToInt("badge"));
                }
                
                if (jsonDat.ContainsJSON("fairyLevel"))
                {
                    PlayerPrefs.SetInt("LastSelectedFriendLevel", (jsonF["dat"] as JSON).ToInt("fairyLevel"));
                    PlayerPrefs.SetInt("LastSelectedFriendAvatarItems", (jsonF["dat"] as JSON).ToInt("numAvatarItems"));
                    PlayerPrefs.SetInt("LastSelectedFriendDormItems", (jsonF["dat"] as JSON).ToInt("numDormItems"));
                    PlayerPrefs.SetInt("LastSelectedFriendCombinedSkills", (jsonF["dat"] as JSON).ToInt("totalSkillValue"));
                }
                else
                {
                    PlayerPrefs.SetInt("LastSelectedFriendLevel", -2);
                }
            }
            
            // Subscribed just before the request so the reply finds a handler. Each handler
            // removes both subscriptions when it runs.
            ServerManager.DownloadFriendDataSuccessEvent += OnDownloadFriendToViewSuccessEvent;
            ServerManager.DownloadFriendDataFailEvent += OnDownloadFriendToViewFailEvent;
            
            lastFriendSelected = jsonF.ToString("nik");
            Utils.DebugLog("Loading friend data: " + lastFriendSelected);
            ServerManager.instance.LoadFriendData(jsonF.ToString("uid"));
            PopupMyClub.instance.SetLoadingIconState(true, new Vector3(395.0f,99.0f,0.0f));
        }
    }
    
    /// <summary>
    /// Clears the block and asks PopupMyClub to show the friend's profile.
    /// </summary>
    void OnDownloadFriendToViewSuccessEvent()
    {
        ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendToViewSuccessEvent;
        ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendToViewFailEvent;
        
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        
        isFriendSelectBlocked = false;

        PopupMyClub.instance.OnShowFriendProfilePanel();
        
		Utils.DebugLog("OnDownloadFriendToViewSuccessEvent");
    }
    
    /// <summary>
    /// Clears the block so the row can be tapped again, and shows the no-internet text.
    /// </summary>
    void OnDownloadFriendToViewFailEvent()
    {
        ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendToViewSuccessEvent;
        ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendToViewFailEvent;

        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        
        isFriendSelectBlocked = false;
        
        Utils.DebugLog("OnDownloadFriendToViewFailEvent");

        txtInstructions.Text = TextManager.GetText("ERROR_NO_INTERNET");
    }
    
    public void OnVisitFriendEvent(int index)
    {
        if (isFriendSelectBlocked)
        {
            return;
        }
        // The block is set for every index, including -1. The Bloom branch closes the popup
        // through PopupMyClub, which deactivates this object, and OnDisable then clears the flag.
        isFriendSelectBlocked = true;
        
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Go", 1.0f);
        }
        
        JSON jsonF = null;
        
        if (index == -1)
        {
            PopupMyClub.instance.OnGoToBloomsDormEvent();
        }
        else if (index >= 0 && index < friendsList.Count)
        {
            jsonF = friendsList[index] as JSON;
            
            PlayerPrefs.SetString("LastSelectedFriendNik", jsonF.ToString("nik"));
            PlayerPrefs.SetString("LastSelectedFriendUid", jsonF.ToString("uid"));

            ServerManager.DownloadFriendDataSuccessEvent += OnDownloadFriendDataSuccessEvent;
            ServerManager.DownloadFriendDataFailEvent += OnDownloadFriendDataFailEvent;

            PopupMyClub.instance.SetLoadingIconState(true, new Vector3(395.0f,99.0f,0.0f));
            
            lastFriendSelected = jsonF.ToString("nik");
            Utils.DebugLog("Loading friend data: " + lastFriendSelected);
            ServerManager.instance.LoadFriendData(jsonF.ToString("uid"));
            
            // Logged only for friend visits, not for the Bloom dorm.
            GoogleAnalytics.LogEvent("Social", "Visit", string.Empty, 0);
        }
    }
    
    /// <summary>
    /// Fills the list with each friend's server entry. It stays subscribed (see Show) until a
    /// failure or OnDisable.
    /// </summary>
    void OnDownloadFriendListSuccessEvent(List<UIFriendSummary> foundFriends)
    {
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        // Keeps only each summary's Json so the list holds the same objects that rows and taps
        // read from.
        friendsList = foundFriends.ConvertAll<object>(f => f.Json);
        BuildScrollList();
    }
    
    /// <summary>
    /// Unsubscribes both list handlers, so the next Show must subscribe again before a retry.
    /// </summary>
    void OnDownloadFriendListFailEvent(string error)
    {
        ServerManager.DownloadFriendListSuccessEvent -= OnDownloadFriendListSuccessEvent;
        ServerManager.DownloadFriendListFailEvent -= OnDownloadFriendListFailEvent;
        
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        
        isFriendSelectBlocked = false;
        
        Utils.DebugLog("OnDownloadFriendListFailEvent: " + error);
        txtInstructions.Text = TextManager.GetText("ERROR_NO_INTERNET");
        scrollList.ClearList(true);
    }
    
    /// <summary>
    /// The block flag is not cleared here; closing the panel for the dorm visit clears it (OnDisable).
    /// </summary>
    void OnDownloadFriendDataSuccessEvent()
    {
        ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendDataSuccessEvent;
        ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendDataFailEvent;
        
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        // This call closes the popup, which disables this object and runs OnDisable.
        PopupMyClub.instance.OnGoToFriendsDormEvent();
		
		Utils.DebugLog("OnDownloadFriendDataSuccessEvent");
    }
    
    void OnDownloadFriendDataFailEvent()
    {
        ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendDataSuccessEvent;
        ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendDataFailEvent;
        
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        
        // Clears the block so another friend can be tried, and shows the can't-find-dorm message
        // with the friend's name.
        isFriendSelectBlocked = false;
        
		Utils.DebugLog("OnDownloadFriendDataFailEvent");
        
        txtInstructions.Text = TextManager.GetText("POPUP_CANT_FIND_DORM_01") + " " + lastFriendSelected + "'s " + TextManager.GetText("POPUP_CANT_FIND_DORM_02");
    }
    
    /// <summary>
    /// Each row's buttons are wired by method name with the row's index as the parameter. The Bloom
    /// row is built first with the maximum fairy level, badge 0 and rank 0.
    /// </summary>
    private void BuildScrollList()
    {
        scrollList.ClearList(true);
        
        UIListItemContainer    item = null;
        UIEZButton             btn = null;
        
        item = (UIListItemContainer)scrollList.CreateItem(pfbMyFriendsItem);
        var scrollItem = item.transform.FindChild("Manager").GetComponent<ScrollListMyFriendsItem>();
        
        btn = item.transform.FindChild("btnGoToFriendsDorm").GetComponent<UIEZButton>();
        btn.methodToInvoke = "OnVisitFriendEvent";
        btn.scriptWithMethodToInvoke = this;
        // -1 sends Bloom taps to the special branches of the two tap handlers.
        btn.invokationParameter1 = -1;

        btn = item.transform.FindChild("btnViewFriendsProfile").GetComponent<UIEZButton>();
        btn.methodToInvoke = "OnViewFriendProfileEvent";
        btn.scriptWithMethodToInvoke = this;
        btn.invokationParameter1 = -1;

        scrollItem.Init("Bloom", PlayerManager.MaxFairyLevel(), 0, string.Empty, 0);
        
        JSON                jsonF = null;
        
        if (friendsList == null)
        {
            return;
        }
        
        if (friendsList.Count > 0)
        {
            for (int i = 0; i < friendsList.Count; i++)
            {
                jsonF = friendsList[i] as JSON;
                
                if (jsonF == null)
                {
                    continue;
                }

                item = (UIListItemContainer)scrollList.CreateItem(pfbMyFriendsItem);
                scrollItem = item.transform.FindChild("Manager").GetComponent<ScrollListMyFriendsItem>();
                
                btn = item.transform.FindChild("btnGoToFriendsDorm").GetComponent<UIEZButton>();
                btn.methodToInvoke = "OnVisitFriendEvent";
                btn.scriptWithMethodToInvoke = this;
                // i indexes friendsList directly, so a tap always reaches its own entry even when
                // earlier non-JSON entries were skipped.
                btn.invokationParameter1 = i;

                btn = item.transform.FindChild("btnViewFriendsProfile").GetComponent<UIEZButton>();
                btn.methodToInvoke = "OnViewFriendProfileEvent";
                btn.scriptWithMethodToInvoke = this;
                btn.invokationParameter1 = i;
                
                // Defaults: a friend with no "dat" shows level 0, and one whose "dat" lacks
                // fairyLevel shows -2. A missing badge is later replaced by 2.
                long badge = -1;
                long level = 0;
                JSON jsonDat = jsonF["dat"] as JSON;
                
                if (jsonDat != null)
                {
                    if (jsonDat.ContainsJSON("badge"))
                    {
                        badge = jsonDat.ToInt("badge");
                    }
                    
                    if (jsonDat.ContainsJSON("fairyLevel"))
                    {
                        level = jsonDat.ToInt("fairyLevel");
                    }
                    else
                    {
                        level = -2;
                    }
                }
                
                // Only badges 1 to 7 are used as given. For example, 6 shows 6, while 0, -1 or 8
                // show 2. Rank i+1 starts at 1 because Bloom holds 0.
                if (badge > 0 && badge <= 7)
                {
                    scrollItem.Init(jsonF.ToString("nik"), (int)level, (int)badge, jsonF.ToString("uid"), (i+1));
                }
                else
                {
                    scrollItem.Init(jsonF.ToString("nik"), (int)level, 2, jsonF.ToString("uid"), (i+1));
                }
            }
        }
    }
}
