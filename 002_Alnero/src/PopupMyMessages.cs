/*
 * Fills the messages popup: it reads the player's stored messages, asks ServerManager for the
 * friend list, and then builds one scroll-list row per message. While the friend list downloads,
 * the loading icon is shown. Either download callback hides the icon, resets friendsList, rebuilds
 * the rows and turns scroll input back on. Viewing a friend sends a second request. Its success
 * and fail handlers each remove both handlers, so a later friend-data event reaches this popup
 * only after another OnViewFriendEvent. Actions that open another panel turn off scroll-list input
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class PopupMyMessages : MonoBehaviour
{
	public EMS_UIScrollList scrollList;
	public GameObject pfbMyMessagesItem;
	public SpriteText txtNumMessages;
	public SpriteText txtInstructions;
	
	/// <summary>
	/// Null until Show reads it; BuildScrollList treats null or empty as no rows.
	/// </summary>
	private List<PlayerManager.PlayerMessage> messages = null;
	/// <summary>
	/// Holds one JSON entry per friend. It is cleared rather than nulled when a download fails or
	/// there is no server, so DoesFriendExist then returns false.
	/// </summary>
	private List<object> friendsList = null;
	/// <summary>
	/// Kept only so the fail handler can name the friend whose data didn't load.
	/// </summary>
	private string lastFriendSelected = string.Empty;
	
	/// <summary>
	/// Set in Awake. Other code reaches the popup through this single static reference, so the last
	/// instance to wake is the one used.
	/// </summary>
	public static PopupMyMessages instance = null;
    /////////////////////////////////////////////////////////////////
    #region PUBLIC
	public void Show()
	{
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		txtInstructions.Text = TextManager.GetText("POPUP_MSG_INSTRUCTION");
		
		messages = PlayerManager.GetPlayerMessages();
		// The count is shown against a fixed cap of 20: 7 messages give ": 7 / 20". With no
		// message list, only the label is shown.
		if (null != messages)
			txtNumMessages.Text = TextManager.GetText("POPUP_MESSAGES") + ": " + messages.Count + " / 20";
		else
			txtNumMessages.Text = TextManager.GetText("POPUP_MESSAGES") + ":";
		
		// Without a server the friend list can't be fetched, so the rows are built at once from
		// the messages alone.
		if (null != ServerManager.instance)
		{
			PopupMyClub.instance.SetLoadingIconState(true, new Vector3(395f, 99f, 0f));
			// These handlers are removed in OnDisable, not in the callbacks, so they stay attached
			// while the popup is enabled.
			ServerManager.DownloadFriendListSuccessEvent += OnDownloadFriendListSuccessEvent;
			ServerManager.DownloadFriendListFailEvent += OnDownloadFriendListFailEvent;
			ServerManager.instance.FetchFriendsList();
		}
		else
		{
			if (null != friendsList)
				friendsList.Clear();
			BuildScrollList();
			scrollList.controlIsEnabled = true;
		}
	}
	
	public void Hide()
	{
		scrollList.ClearList(true);
	}
	
	public bool DoesFriendExist(string friendUid)
	{
		bool doesFriendExist = false;
		
		// Linear scan comparing each entry's "uid" field; the result is false when the list is
		// null or empty.
		if (null != friendsList && friendsList.Count > 0)
		{
			for (int friend = 0; friend < friendsList.Count; friend++)
			{
				JSON jsonFriend = friendsList[friend] as JSON;
				if (friendUid == jsonFriend.ToString("uid"))
					doesFriendExist = true;
			}
		}
		
		return doesFriendExist;
	}
	
	public void OnSendMessageEvent()
	{
		// Scroll input is disabled before handing over to the club popup's send-message panel.
		scrollList.controlIsEnabled = false;
		PopupMyClub.instance.OnShowSendMessagePanel();
	}
	
	public void OnViewFriendEvent(string friendUid, string friendName)
	{
		scrollList.controlIsEnabled = false;
		lastFriendSelected = friendName;
		// Both handlers are attached for each request, and whichever fires removes both.
		ServerManager.DownloadFriendDataSuccessEvent += OnDownloadFriendDataSuccessEvent;
		ServerManager.DownloadFriendDataFailEvent += OnDownloadFriendDataFailEvent;
		ServerManager.instance.LoadFriendData(friendUid);
	}
	
	public void OnAddFriendEvent()
	{	
		Utils.DebugLog("OnAddFriendEvent - send notification");
		scrollList.controlIsEnabled = false;
		PopupMyClub.instance.OnShowAddFriendsPanel();
	}
	#endregion
	/////////////////////////////////////////////////////////////////// 
	#region MONOBEHAVIOUR
	private void Awake()
	{
		instance = this;
	}
	
	private void OnEnable()
	{
		scrollList.ClearList(true);
	}
	
	private void OnDisable()
	{
		// Detaches the friend-list handlers so a download finishing after the popup closes doesn't
		// rebuild a disabled list.
		ServerManager.DownloadFriendListSuccessEvent -= OnDownloadFriendListSuccessEvent;
		ServerManager.DownloadFriendListFailEvent -= OnDownloadFriendListFailEvent;
	}
	#endregion
	/////////////////////////////////////////////////////////////////// 
	#region SERVER CALLBACKS
	private void OnViewFriendEvent()
	{
		Utils.DebugLog("OnViewFriendEvent");
	}
	
    private void OnDownloadFriendListSuccessEvent(List<UIFriendSummary> foundFriends)
	{
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		
		Utils.DebugLog("OnDownloadFriendListSuccessEvent");
		if (null != friendsList)
			friendsList.Clear();
		// Keeps each friend's server entry, which DoesFriendExist reads.
		friendsList = foundFriends.ConvertAll<object>(f => f.Json);
		BuildScrollList();
		scrollList.controlIsEnabled = true;
	}
	
    private void OnDownloadFriendListFailEvent(string error)
	{
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		
		Utils.DebugLog("OnDownloadFriendListFailEvent: " + error);
		if (null != friendsList)
			friendsList.Clear();
		BuildScrollList();
		scrollList.controlIsEnabled = true;
	}
	
	private void OnDownloadFriendDataSuccessEvent()
	{
		ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendDataSuccessEvent;
		ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendDataFailEvent;
		PopupMyClub.instance.OnGoToFriendsDormEvent();
		Utils.DebugLog("OnDownloadFriendDataSuccessEvent");
	}
	
	private void OnDownloadFriendDataFailEvent()
	{
		ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendDataSuccessEvent;
		ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendDataFailEvent;
		Utils.DebugLog("OnDownloadFriendDataFailEvent");
		scrollList.controlIsEnabled = true;
		// The instruction line is reused for the error: it is turned red and joins the two text
		// parts around the friend's name plus "'s".
		txtInstructions.SetColor(Color.red);
		txtInstructions.Text = TextManager.GetText("POPUP_CANT_FIND_DORM_01") + " " + lastFriendSelected + "'s " + TextManager.GetText("POPUP_CANT_FIND_DORM_02");
	}
	#endregion
	///////////////////////////////////////////////////////////////////
	#region SCROLLLIST
	private void BuildScrollList()
	{
		// Clears first so repeated Show calls don't stack duplicate rows.
		scrollList.ClearList(true);
		
		UIListItemContainer item = null;
		ScrollListMyMessagesItem scriptItem = null;
		
		if (null != messages && messages.Count > 0)
		{
			for (int message = 0; message < messages.Count; message++)
			{
				item = scrollList.CreateItem(pfbMyMessagesItem) as UIListItemContainer;
				// The row prefab must have a child named "Manager" carrying
				// ScrollListMyMessagesItem, which receives that row's message.
				scriptItem = item.transform.FindChild("Manager").GetComponent<ScrollListMyMessagesItem>();
				scriptItem.Init(messages[message]);
			}
		}
	}
	#endregion
}
