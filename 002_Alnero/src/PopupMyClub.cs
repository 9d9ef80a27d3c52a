/*
 * Runs the My Club popup, a singleton MonoBehaviour that shows one sub-panel at a time (profile,
 * friends list, add friend, messages or send message) inside a My Club container, next to a
 * separate social-sharing container. Show raises BlockInputEvent(true), opens the player's profile
 * and turns on the popup camera. Each full close ends in KillPanel, which deactivates every panel
 * and container, turns the camera off and raises BlockInputEvent(false). Sub-panel scripts call
 * back through the static instance to switch panels, move the loading icon or leave for a dorm or
 * the boutique, and the GoTo events pass that navigation to their subscribers. A countdown in
 * Update restores the instruction text a few seconds after a failed dorm load.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupMyClub : MonoBehaviour
{
    /// <summary>
    /// Tracks the current view. Apart from the NULL start value, only MY_PROFILE, MY_FRIENDS_LIST
    /// and ADD_FRIEND are assigned here. Only MY_FRIENDS_LIST is ever tested, to decide whether a
    /// finished friend-list download rebuilds the list.
    /// </summary>
    enum ePanelState
    {
        CLOSED = 0,
        OPEN,
        MY_PROFILE,
        MY_FRIENDS_LIST,
        MY_FRIEND,
        ADD_FRIEND,
        MY_MESSAGES,
        SEND_MESSAGES,
        NUM_STATES,
        NULL
    }

    /// <summary>
    /// Raised with true by Show and with false by KillPanel. Input is released only when the popup
    /// closes through KillPanel.
    /// </summary>
    public static event System.Action<bool> BlockInputEvent;
    /// <summary>
    /// Raised by the matching OnGoTo methods. GoToFriendsDormEvent is also raised after a
    /// friend-data download succeeds. Each raise is null-checked because an event may have no
    /// subscribers.
    /// </summary>
    public static event System.Action GoToBloomsDormEvent;
    public static event System.Action GoToFriendsDormEvent;
    public static event System.Action GoToPlayerDormEvent;
    public static event System.Action GoToBoutiqueEvent;

	/// <summary>
	/// Holds whichever instance ran Awake last. PopupMyFriendsList reaches this popup only through
	/// this field, so it must be set before any of its calls.
	/// </summary>
	public static PopupMyClub instance = null;
	
    public GameObject 		containerMyClub;
    public GameObject 		containerSocialSharing;
	public GameObject 		guiMyProfile;
    public GameObject 		guiMyFriendsList;
    public GameObject		guiAddFriends;
    public GameObject 		guiMyMessages;
    public GameObject 		guiSendMessage;
	public GameObject		guiIconNewMessage;
    /// <summary>
    /// Replaced in Awake by the child named CameraMyClub, so any inspector value is discarded.
    /// </summary>
    public GameObject       thisCamera;
    public GameObject       btnBlockInputRear;
    public GameObject       btnBlockInputFront;
	
	//RADIO BUTTONS
	public EMS_UIRadioBtn	rBtnMe;
	public EMS_UIRadioBtn 	rBtnMessages;
	public EMS_UIRadioBtn	rBtnFriends;

	//FRIENDS LIST	  
    public UIScrollList     scrollListFriends;
    public GameObject       pfbFriendItem;
	
	//ADD FRIENDS		
    public UIEZButton       btnBack;
    public UITextField      txtfieldFriendName;
	
	//MESSAGES
	public SpriteText		txtErrorMsg;
    public SpriteText       txtMyClubInstruction;
    public GameObject       sprLoadingIcon;
	
	/// <summary>
	/// Stays NULL until OnEnable or a panel switch assigns a view.
	/// </summary>
	private ePanelState		currentState = ePanelState.NULL;
    /// <summary>
    /// Read by BuildItemsScrollList. A null or empty list produces only the Bloom row.
    /// </summary>
    private List<object>    friendsList = new List<object>(16);
    /// <summary>
    /// Inserted into the can't-find-dorm message built in OnDownloadFriendDataFailEvent.
    /// </summary>
    private string          lastFriendSelected = string.Empty;

    /// <summary>
    /// Seconds left before the red error text in txtMyClubInstruction reverts. A value of zero or
    /// below means no countdown is running.
    /// </summary>
    private float           timer = 0.0f;
    
    private bool            isActive = false;
    
    private PopupMyProfile 	popupMyProfile;
    private PopupMyFriendsList popupMyFriendsList;
    private PopupMyMessages popupMyMessages;
    private PopupSendMessage popupSendMessage;
    
	/// <summary>
	/// Hides every container and sub-panel before first use and caches each sub-panel's popup
	/// script. Each gui object must carry its matching component, and a CameraMyClub child must
	/// exist, because later calls use these references without null checks.
	/// </summary>
	void Awake()
	{
        instance = this;
        thisCamera = transform.FindChild("CameraMyClub").gameObject;
        
        containerMyClub.SetActive(false);
        containerSocialSharing.SetActive(false);
        guiMyProfile.SetActive(false);
		guiMyFriendsList.SetActive(false);
        guiAddFriends.SetActive(false);
        guiMyMessages.SetActive(false);
		guiSendMessage.SetActive(false);
        
        popupMyProfile = guiMyProfile.GetComponent<PopupMyProfile>();
        popupMyFriendsList = guiMyFriendsList.GetComponent<PopupMyFriendsList>();
        popupMyMessages = guiMyMessages.GetComponent<PopupMyMessages>();
        popupSendMessage = guiSendMessage.GetComponent<PopupSendMessage>();
	}
	
	/// <summary>
	/// Clears any leftover error text each time the object is enabled and resets the view to the
	/// profile.
	/// </summary>
	public void OnEnable()
	{
        txtErrorMsg.gameObject.SetActive(true);
		txtErrorMsg.Text = string.Empty;
		
		currentState = ePanelState.MY_PROFILE;
	}
	
    /// <summary>
    /// Example: OnDownloadFriendDataFailEvent sets timer to 3.0. At 60 frames a second it drops by
    /// about 0.0167 per frame and crosses zero after about 180 frames. At that point the
    /// instruction text is reset once to white with the visit-friend prompt. The timer then stays
    /// at or below zero, so the reset does not repeat.
    /// </summary>
    void Update()
    {
        if (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            
            if (timer <= 0.0f)
            {
                txtMyClubInstruction.SetColor(Color.white);
                txtMyClubInstruction.Text = TextManager.GetText("POPUP_MY_CLUB_VISIT_FRIEND");
            }
        }
    }
    
	/// <summary>
	/// Order matters here: input is blocked first, then the radio group, loading icon and
	/// notification badge are reset. Next the profile sub-panel opens, and only then are the camera
	/// and isActive switched on.
	/// </summary>
	public void Show()
	{
        if (BlockInputEvent != null)
        {
            BlockInputEvent(true);
        }
        
        btnBlockInputRear.SetActive(true);
        btnBlockInputFront.SetActive(true);
        
        // Selects the Me radio button and clears the rest of its group to match the profile view
        // that OnShowMyClubEvent opens below.
        rBtnMe.SetState(0);
        rBtnMe.ResetRadioButtonsInGroup();
        
        SetLoadingIconState(false, Vector3.zero);
        
		CheckForNotifications ();
		
        // Hides the new-message icon in the top-left buttons while the club is open. A null check
        // covers the case where that bar does not exist.
        if (null != GuiButtonsTopLeft.instance)
		{
            GuiButtonsTopLeft.instance.HideIconNewMessage();
			GuiButtonsTopLeft.instance.CheckNotificationsHideNewMessageIcon();
		}
        
        OnShowMyClubEvent();
        
        thisCamera.SetActive(true);

        isActive = true;
	}

	/// <summary>
	/// Closes everything through ClosePanel and KillPanel, then clears the flag that IsActive
	/// reports.
	/// </summary>
	public void Hide()
	{
		ClosePanel();
		isActive = false;
	}
	
	/// <summary>
	/// pos is a local position. Callers pass Vector3.zero when hiding the icon, so the icon is also
	/// moved back to the origin.
	/// </summary>
	public void SetLoadingIconState(bool isVisible, Vector3 pos)
	{
		if (isVisible)
		{
			sprLoadingIcon.SetActive(true);
		}
		else
		{
			sprLoadingIcon.SetActive(false);
		}
		
		sprLoadingIcon.transform.localPosition = pos;
	}
	
    public void CheckForNotifications()
    {
        // Makes the badge follow PlayerManager's flag, turning it on or off.
        guiIconNewMessage.SetActive((PlayerManager.IsNewMessageNotification == true) ? true : false);
    }
	
    /// <summary>
    /// Turns the badge on without setting PlayerManager's flag, so a later CheckForNotifications
    /// hides it again if the flag is still false.
    /// </summary>
    public void OnNewMessageEvent()
    {
        guiIconNewMessage.SetActive(true);
    }
    
    public  bool IsActive()
    {
        return isActive;
    }
    
	/// <summary>
	/// isMyClubHidden chooses whether the My Club container shows behind the sharing panel. The
	/// view is reset to profile either way.
	/// </summary>
	public void OnShowSocialSharingPanel(bool isMyClubHidden = false)
	{
        currentState = ePanelState.MY_PROFILE;

        SetLoadingIconState(false, Vector3.zero);

        if (isMyClubHidden)
        {
            containerMyClub.SetActive(false);
        }
        else
        {
            containerMyClub.SetActive(true);
        }
        containerSocialSharing.SetActive(true);

        isActive = true;
	}
    
	/// <summary>
	/// If My Club is not showing behind the sharing panel, the whole popup is closed through Hide.
	/// Otherwise only the sharing container is turned off. isActive is cleared in both cases.
	/// </summary>
	public void OnHideSocialSharingPanel()
	{
        if (! containerMyClub.activeSelf)
        {
            Hide();
        }
        else
        {
            containerSocialSharing.SetActive(false);
        }
        
        isActive = false;
	}

	/// <summary>
	/// Index 1 selects the friends list and index 2 the messages list; see CategorySelected.
	/// </summary>
	public void OnShowFriendsListPanel()
    {
        CategorySelected(1);
	}
	
	public void OnShowMessagesListPanel()
    {
        CategorySelected(2);
	}
	
	/// <summary>
	/// Each panel switch first hides whichever other sub-panels are active, calling the popup
	/// script's Hide before deactivating where a script exists; the add-friends panel has none. It
	/// then activates the target. The activeSelf checks keep Hide from being called on panels that
	/// are already off.
	/// </summary>
	public void OnShowSendMessagePanel()
	{
		if (guiMyProfile.activeSelf)
		{
			popupMyProfile.Hide();
			guiMyProfile.SetActive(false);
		}
		
		if (guiMyFriendsList.activeSelf)
		{
			popupMyFriendsList.Hide();
			guiMyFriendsList.SetActive(false);
		}

        if (guiAddFriends.activeSelf)
        {
            guiAddFriends.SetActive(false);
        }

        if (guiMyMessages.activeSelf)
        {
            popupMyMessages.Hide();
            guiMyMessages.SetActive(false);
        }
        
		if (guiSendMessage.activeSelf == false)
		{
			guiSendMessage.SetActive(true);
		}
        
        // Show runs even when the panel was already active, so reopening it refreshes its
        // contents.
        popupSendMessage.Show();
	}

    /// <summary>
    /// Unlike OnShowAddFriendsPanelEvent, this keeps currentState, the name field and the error
    /// text unchanged.
    /// </summary>
    public void OnShowAddFriendsPanel()
    {
        if (guiMyProfile.activeSelf)
		{
			popupMyProfile.Hide();
			guiMyProfile.SetActive(false);
		}
		
		if (guiMyFriendsList.activeSelf)
		{
			popupMyFriendsList.Hide();
			guiMyFriendsList.SetActive(false);
		}

        if (guiMyMessages.activeSelf)
        {
            popupMyMessages.Hide();
            guiMyMessages.SetActive(false);
        }
        
        if (guiSendMessage.activeSelf)
		{
			popupSendMessage.Hide();
			guiSendMessage.SetActive(false);
		}
		
        if (guiAddFriends.activeSelf == false)
		{
            guiAddFriends.SetActive(true);
		}
    }
	
    /// <summary>
    /// Called by PopupMyFriendsList once a friend's data has downloaded. It reuses guiMyProfile and
    /// shows it in FRIEND mode instead of PLAYER mode.
    /// </summary>
    public void OnShowFriendProfilePanel()
    {
        if (guiMyFriendsList.activeSelf)
        {
            popupMyFriendsList.Hide();
            guiMyFriendsList.SetActive(false);
        }

        if (guiMyMessages.activeSelf)
        {
            popupMyMessages.Hide();
            guiMyMessages.SetActive(false);
        }
        
        if (guiSendMessage.activeSelf)
		{
			popupSendMessage.Hide();
			guiSendMessage.SetActive(false);
		}

        if (guiAddFriends.activeSelf)
        {
            guiAddFriends.SetActive(false);
        }
        
        if (guiMyProfile.activeSelf == false)
        {
            guiMyProfile.SetActive(true);
        }

        popupMyProfile.Show(PopupMyProfile.eState.FRIEND);
    }
    
    /// <summary>
    /// Each GoTo handler raises its event before KillPanel, so subscribers run while the popup and
    /// its camera are still up and before input is unblocked.
    /// </summary>
    public void OnGoToBloomsDormEvent()
    {
        if (GoToBloomsDormEvent != null)
        {
            GoToBloomsDormEvent();
        }
        
        KillPanel();
    }
    
    public void OnGoToFriendsDormEvent()
    {
        if (GoToFriendsDormEvent != null)
        {
            GoToFriendsDormEvent();
        }
        
        KillPanel();
    }
    
    public void OnGoToPlayerDormEvent()
    {
        if (GoToPlayerDormEvent != null)
        {
            GoToPlayerDormEvent();
        }
        
        KillPanel();
    }

    public void OnGoToBoutiqueEvent()
    {
        if (GoToBoutiqueEvent != null)
        {
            GoToBoutiqueEvent();
        }
        
        KillPanel();
    }
    
	void ResetNotifications()
	{
        guiIconNewMessage.SetActive(false);
	}
	
	#region MY_CLUB	
    /// <summary>
    /// Both branches end in KillPanel. The Hide path also clears isActive.
    /// </summary>
    void OnTapOutsidePanelEvent()
    {
        if (containerMyClub.activeSelf || containerSocialSharing.activeSelf)
        {
            Hide();
        }
        else
        {
            KillPanel();
        }
    }
	
	/// <summary>
	/// Activates guiMyProfile before calling its Show so the script runs on an active object. Every
	/// other sub-panel is switched off.
	/// </summary>
	void OnShowMyClubEvent()
	{
        currentState = ePanelState.MY_PROFILE;

        containerMyClub.SetActive(true);
        containerSocialSharing.SetActive(false);
        
        guiMyProfile.SetActive(true);
        popupMyProfile.Show(PopupMyProfile.eState.PLAYER);
        
        guiMyFriendsList.SetActive(false);
        guiAddFriends.SetActive(false);
        guiMyMessages.SetActive(false);
        guiSendMessage.SetActive(false);
	}

    /// <summary>
    /// Only activates the list object and does not call popupMyFriendsList.Show, so no fetch starts
    /// from here.
    /// </summary>
    void OnShowMyFriendsListEvent()
    {
        currentState = ePanelState.MY_FRIENDS_LIST;
        
        containerMyClub.SetActive(true);
        containerSocialSharing.SetActive(false);
        
        guiMyProfile.SetActive(false);
        guiMyFriendsList.SetActive(true);
        guiAddFriends.SetActive(false);
        guiMyMessages.SetActive(false);
        guiSendMessage.SetActive(false);
    }

    /// <summary>
    /// The list is rebuilt only while the friends view is current. The success sound plays either
    /// way.
    /// </summary>
    void OnDownloadFriendListSuccessEvent(List<object> foundFriends)
    {
        // Only build if we are on the current forms
        if (currentState == ePanelState.MY_FRIENDS_LIST)
        {
            BuildItemsScrollList();
        }
        
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("LoginSuccess", 1.0f);
        }
    }
    
    void OnDownloadFriendListFailEvent(string error)
    {
        // Network errors are handled in PopupMyFriendsList
    }

    /// <summary>
    /// Resets the name field to its prompt text and clears any earlier error before the panel
    /// shows.
    /// </summary>
    void OnShowAddFriendsPanelEvent()
    {
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Ok", 1.0f);
        }
        
        currentState = ePanelState.ADD_FRIEND;
        
        containerMyClub.SetActive(true);
        containerSocialSharing.SetActive(false);
        guiMyProfile.SetActive(false);
        guiMyFriendsList.SetActive(false);
        guiAddFriends.SetActive(true);
        guiMyMessages.SetActive(false);
        guiSendMessage.SetActive(false);
        
        txtfieldFriendName.Text = TextManager.GetText("POPUP_FRIEND_NAME");
		txtErrorMsg.Text = string.Empty;
    }
	#endregion
	
    /// <summary>
    /// Removes both handlers first so a single reply is handled once. It then hands off to
    /// GoToFriendsDormEvent and closes the popup.
    /// </summary>
    void OnDownloadFriendDataSuccessEvent()
    {
        ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendDataSuccessEvent;
        ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendDataFailEvent;
        
        if (GoToFriendsDormEvent != null)
        {
            GoToFriendsDormEvent();
        }
        
        KillPanel();
		
		Utils.DebugLog("OnDownloadFriendDataSuccessEvent");
    }
    
    void OnDownloadFriendDataFailEvent()
    {
        ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendDataSuccessEvent;
        ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendDataFailEvent;
        
		Utils.DebugLog("OnDownloadFriendDataFailEvent");
        
        txtMyClubInstruction.SetColor(Color.red);
        // The message is built as the POPUP_CANT_FIND_DORM_01 text, a space, the friend's name,
        // "'s ", then the POPUP_CANT_FIND_DORM_02 text. It stays red for three seconds until
        // Update restores it.
        txtMyClubInstruction.Text = TextManager.GetText("POPUP_CANT_FIND_DORM_01") + " " + lastFriendSelected + "'s " + TextManager.GetText("POPUP_CANT_FIND_DORM_02");
        timer = 3.0f;
    }
    
    /// <summary>
    /// Clears the list, adds a fixed Bloom row with rank 0, then adds one row per JSON entry in
    /// friendsList. Entries that are not JSON are skipped, and their index i is not reused.
    /// </summary>
    private void BuildItemsScrollList()
    {
        scrollListFriends.ClearList(true);
        
        UIListItemContainer       item;
        ScrollListAddFriendItem   scrollItem;
        JSON                json;
        
        // Add the Bloom Dorm item
        item = (UIListItemContainer)scrollListFriends.CreateItem(pfbFriendItem);
        scrollItem = item.transform.FindChild("Manager").GetComponent<ScrollListAddFriendItem>();
        scrollItem.Init("Bloom", 0, string.Empty, 0);
        
        if (friendsList == null)
        {
            return;
        }
        
        // Add all the friend items
        if (friendsList.Count > 0)
        {
            for (int i = 0; i < friendsList.Count; i++)
            {
                json = friendsList[i] as JSON;

                if (json == null)
                {
                    continue;
                }

                item = (UIListItemContainer)scrollListFriends.CreateItem(pfbFriendItem);
                scrollItem = item.transform.FindChild("Manager").GetComponent<ScrollListAddFriendItem>();
                
                long badge = -1;
                
                // Any of a missing "dat", a "dat" that is not JSON, or a missing "badge" key
                // leaves badge at -1, which the range check below replaces with 2.
                try
                {
                    badge = ((json["dat"] as JSON).ToInt("badge"));
                }
                catch(System.NullReferenceException)
                {
                }
                catch(System.InvalidCastException)
                {
                }
                catch(System.Collections.Generic.KeyNotFoundException)
                {
                }
                
                // Only badges 1 to 7 are used as given. For example, 4 stays 4, while 0, -1 or 9
                // all show as badge 2. Rows are numbered i+1 because the Bloom row holds 0.
                if (badge > 0 && badge <= 7)
                {
                    scrollItem.Init(json.ToString("nik"), (int)badge, json.ToString("uid"), (i+1));
                }
                else
                {
                    scrollItem.Init(json.ToString("nik"), 2, json.ToString("uid"), (i+1));
                }
            }
        }
    }
    
	/// <summary>
	/// Of the sub-panel scripts, only popupMyProfile gets a Hide call; the other panels are just
	/// deactivated. isActive is not changed here.
	/// </summary>
	void KillPanel()
	{
        thisCamera.SetActive(false);
        popupMyProfile.Hide();
		guiMyProfile.SetActive(false);
        guiMyFriendsList.SetActive(false);
        guiAddFriends.SetActive(false);
        guiMyMessages.SetActive(false);
        guiSendMessage.SetActive(false);
        containerMyClub.SetActive(false);
        containerSocialSharing.SetActive(false);
        
        if (BlockInputEvent != null)
        {
            BlockInputEvent(false);
        }
        
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("ClosePanel", 1.0f);
        }
	}

	void ClosePanel()
	{
		KillPanel();
	}
	
	#region CATEGORY SELECTION	
	/// <summary>
	/// Category 0 and any unknown value open the profile, 1 opens the friends list and 2 opens
	/// messages. Each case hides the other panels, shows its own, logs an analytics event and
	/// re-selects its radio button after a delay.
	/// </summary>
	void CategorySelected(int category)
	{
		switch(category)
		{
			case 0:
			default:
				if (guiMyFriendsList.activeSelf)
				{
					popupMyFriendsList.Hide();
					guiMyFriendsList.SetActive(false);
				}

                if (guiAddFriends.activeSelf)
                {
                    guiAddFriends.SetActive(false);
                }

                if (guiMyMessages.activeSelf)
                {
                    popupMyMessages.Hide();
                    guiMyMessages.SetActive(false);
                }
                
				if (guiSendMessage.activeSelf)
				{
					guiSendMessage.SetActive(false);
				}

				if (guiMyProfile.activeSelf == false)
				{
					guiMyProfile.SetActive(true);
				}
                
                popupMyProfile.Show(PopupMyProfile.eState.PLAYER);
                // Invoke looks the method up by name, so renaming a Force method requires changing
                // this string too. The 0.1-second delay applies the radio-button state after the
                // current call has finished.
                Invoke("ForceMyProfileRButtonActive", 0.1f);
				
				// Google Analytics
				GoogleAnalytics.LogEvent("UI", "Open", "Profile", 0);
				break;
			case 1:
				if (guiMyProfile.activeSelf)
				{
					popupMyProfile.Hide();
					guiMyProfile.SetActive(false);
				}

                if (guiAddFriends.activeSelf)
                {
                    guiAddFriends.SetActive(false);
                }

                if (guiMyMessages.activeSelf)
                {
                    popupMyMessages.Hide();
                    guiMyMessages.SetActive(false);
                }
                
				if (guiSendMessage.activeSelf)
				{
					guiSendMessage.SetActive(false);
				}
				
				if (guiMyFriendsList.activeSelf == false)
				{
					guiMyFriendsList.SetActive(true);
				}
                
                popupMyFriendsList.Show();
                Invoke("ForceFriendsRButtonActive", 0.1f);
                
				// Google Analytics
				GoogleAnalytics.LogEvent("UI", "Open", "Friends", 0);
				break;
			case 2:
                // Opening messages clears the new-message flag everywhere: the badge here,
                // PlayerManager's flag and the top-left icon.
                guiIconNewMessage.SetActive(false);
                PlayerManager.IsNewMessageNotification = false;
                if (null != GuiButtonsTopLeft.instance)
                {
                    GuiButtonsTopLeft.instance.CheckNotificationsHideNewMessageIcon();
                }
                
				if (guiMyProfile.activeSelf)
				{
					popupMyProfile.Hide();
					guiMyProfile.SetActive(false);
				}

				if (guiMyFriendsList.activeSelf)
				{
					popupMyFriendsList.Hide();
					guiMyFriendsList.SetActive(false);
				}
                
                if (guiAddFriends.activeSelf)
                {
                    guiAddFriends.SetActive(false);
                }
                
				if (guiSendMessage.activeSelf)
				{
					guiSendMessage.SetActive(false);
				}

                if (guiMyMessages.activeSelf == false)
                {
                    guiMyMessages.SetActive(true);
                }
                
                popupMyMessages.Show();
                Invoke("ForceMessageRButtonActive", 0.1f);
				
				// Google Analytics
				GoogleAnalytics.LogEvent("UI", "Open", "Messages", 0);
				
				break;
		}
		
        // The same sound plays for all three categories.
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("OpenDiaryShop", 1.0f);
        }
	}
	#endregion
    
    /// <summary>
    /// Sets the given button to state 0 and clears the rest of its radio group. The three Force
    /// methods differ only in which button they set.
    /// </summary>
    void ForceMyProfileRButtonActive()
    {
        rBtnMe.SetState(0);
        rBtnMe.ResetRadioButtonsInGroup();
    }
    
    void ForceFriendsRButtonActive()
    {
        rBtnFriends.SetState(0);
        rBtnFriends.ResetRadioButtonsInGroup();
    }
    
    void ForceMessageRButtonActive()
    {
        rBtnMessages.SetState(0);
        rBtnMessages.ResetRadioButtonsInGroup();
    }
}
