/*
 * Lets the player send the friend stored under the "LastSelectedFriendNik" and
 * "LastSelectedFriendUid" keys a sticker from one of seven categories plus a canned message.
 * OnEnable loads the message keys once and calls Show. Show resets the selection and rebuilds the
 * message list, whose radio buttons call OnMessageSelectedEvent with their index.
 * OnSendMessageEvent checks that both picks exist, locks every list and subscribes to the
 * ServerManager send events. The success and failure handlers each unsubscribe both events and
 * unlock the lists. Success then returns to the friends list, while failure shows an error and
 * keeps the picks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSendMessage : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public EMS_UIRadioBtn rBtnKiko;
	
	public UIScrollList scrollListKiko;
	public UIScrollList scrollListPet1;
	public UIScrollList scrollListPet2;
	public UIScrollList scrollListPet3;
	public UIScrollList scrollListPet4;
	public UIScrollList scrollListPet5;
	public UIScrollList scrollListPet6;
	
	public UIScrollList scrollListMessages;
	public GameObject pfbFriendMessage;
	
	public SpriteText txtFriendName;
	public SpriteText txtInstruction;

	public GameObject comingSoonTxt;
	#endregion

	#region private members
	/// <summary>
	/// Index of the shown sticker list: 0 is the Kiko list and 1 to 6 are the pet lists. It is sent
	/// along with the sticker.
	/// </summary>
	int 		curStickerCategory;
	/// <summary>
	/// Text keys of the canned messages. A message radio button passes back its position in this
	/// list.
	/// </summary>
	List<string> messages;
	/// <summary>
	/// -1 means no sticker picked; it is reset every time the category changes or the popup opens.
	/// </summary>
	int curSticker = -1;
	/// <summary>
	/// Empty means no message picked; it is reset when the popup opens, as the rebuilt list shows
	/// none picked.
	/// </summary>
	string curMessage = string.Empty;
	/// <summary>
	/// True while a send awaits the server's reply; further sends are ignored until a handler
	/// clears it.
	/// </summary>
	bool isMessagingBlocked = false;
	/// <summary>
	/// Set on every OnEnable and not cleared in this class, so categories 3 to 6 show the
	/// coming-soon text instead of their lists.
	/// </summary>
	bool isStickersBlocked = false;
	
	/// <summary>
	/// Seconds left before a temporary prompt in txtInstruction is replaced by the normal
	/// instruction.
	/// </summary>
	float errorTimer = 0f;
	#endregion
	
	public void Show()
	{
		Utils.DebugLog("OnSendMessageEvent " + PlayerPrefs.GetString("LastSelectedFriendNik") + " : " + PlayerPrefs.GetString("LastSelectedFriendUid"));
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		txtFriendName.Text = PlayerPrefs.GetString("LastSelectedFriendNik");
		txtInstruction.Text = TextManager.GetText("POPUP_SEND") + " " + PlayerPrefs.GetString("LastSelectedFriendNik") + " " + TextManager.GetText("POPUP_A_MESSAGE");
		
		rBtnKiko.SetState(0);
		rBtnKiko.ResetRadioButtonsInGroup();
		curStickerCategory = 0;
		curSticker = -1;
		curMessage = string.Empty;
		// Only the Kiko buttons are cleared here because Kiko is the category shown; the other
		// lists are cleared when their category is chosen.
		foreach(GameObject obj in scrollListKiko.sceneItems)
			obj.GetComponentInChildren<UIRadioBtn>().Value = false;
		
		scrollListKiko.gameObject.SetActive(true);
		scrollListPet1.gameObject.SetActive(false);
		scrollListPet2.gameObject.SetActive(false);
		scrollListPet3.gameObject.SetActive(false);
		scrollListPet4.gameObject.SetActive(false);
		scrollListPet5.gameObject.SetActive(false);
		scrollListPet6.gameObject.SetActive(false);

		comingSoonTxt.SetActive(false);
		
		BuildScrollListMessages();
	}
	
	/// <summary>
	/// Only the sticker lists are turned off; the message list and the coming-soon text keep their
	/// state.
	/// </summary>
	public void Hide()
	{
		scrollListKiko.gameObject.SetActive(false);
		scrollListPet1.gameObject.SetActive(false);
		scrollListPet2.gameObject.SetActive(false);
		scrollListPet3.gameObject.SetActive(false);
		scrollListPet4.gameObject.SetActive(false);
		scrollListPet5.gameObject.SetActive(false);
		scrollListPet6.gameObject.SetActive(false);
	}
	
	#region MONOBEHAVIOUR_METHODS
	void OnEnable()
	{
		// Keys are read on the first enable only and reused on later openings.
		if(null == messages) messages = TextManager.GetFriendMessageKeys();
		isStickersBlocked = true;
		
		Show();
	}

	void Update()
	{
		// For example, after a missing-pick prompt sets 4, the instruction is rebuilt once about
		// four seconds of frame time have passed.
		if(errorTimer > 0)
		{
			errorTimer -= Time.deltaTime;
			if(errorTimer <= 0)
			{
				txtInstruction.Text = TextManager.GetText("POPUP_SEND") + " " + PlayerPrefs.GetString("LastSelectedFriendNik") + " " + TextManager.GetText("POPUP_A_MESSAGE");
			}
		}
	}
	#endregion
	
	#region EVENT HANDLERS
	/// <summary>
	/// 
	/// </summary>
	/// <param name="category"></param>
	void OnStickerCategorySelectedEvent(int category)
	{
		comingSoonTxt.SetActive(false);
		
		// The category is stored even when it is blocked, and the blocked list's buttons are still
		// reset below.
		curStickerCategory = category;
		
		scrollListKiko.gameObject.SetActive(false);
		scrollListPet1.gameObject.SetActive(false);
		scrollListPet2.gameObject.SetActive(false);
		scrollListPet3.gameObject.SetActive(false);
		scrollListPet4.gameObject.SetActive(false);
		scrollListPet5.gameObject.SetActive(false);
		scrollListPet6.gameObject.SetActive(false);
		
		// For a category outside 0 to 6, items stays null, every list stays hidden and no buttons
		// are reset, but the sticker pick is still cleared.
		GameObject[] items = null;
		switch(category)
		{
			case 0:
				scrollListKiko.gameObject.SetActive(true);
				items = scrollListKiko.sceneItems;
				break;
			case 1:
				scrollListPet1.gameObject.SetActive(true);
				items = scrollListPet1.sceneItems;				
				break;
			case 2:
				scrollListPet2.gameObject.SetActive(true);
				items = scrollListPet2.sceneItems;
				break;
			case 3:
				if(isStickersBlocked)
				{
					comingSoonTxt.SetActive(true);
					scrollListPet3.gameObject.SetActive(false);
				}
				else
				{
					comingSoonTxt.SetActive(false);
					scrollListPet3.gameObject.SetActive(true);
				}
				
				items = scrollListPet3.sceneItems;
				break;
			case 4:
				if(isStickersBlocked)
				{
					comingSoonTxt.SetActive(true);
					scrollListPet4.gameObject.SetActive(false);
				}
				else
				{
					comingSoonTxt.SetActive(false);
					scrollListPet4.gameObject.SetActive(true);
				}
				
				items = scrollListPet4.sceneItems;
				break;
			case 5:
				if(isStickersBlocked)
				{
					comingSoonTxt.SetActive(true);
					scrollListPet5.gameObject.SetActive(false);
				}
				else
				{
					comingSoonTxt.SetActive(false);
					scrollListPet5.gameObject.SetActive(true);
				}
				
				items = scrollListPet5.sceneItems;
				break;
			case 6:
				if(isStickersBlocked)
				{
					comingSoonTxt.SetActive(true);
					scrollListPet6.gameObject.SetActive(false);
				}
				else
				{
					comingSoonTxt.SetActive(false);
					scrollListPet6.gameObject.SetActive(true);
				}
				
				items = scrollListPet6.sceneItems;
				break;
		}
		
		if(null != items)
		{
			foreach(GameObject obj in items)
			{
				UIRadioBtn rBtn = obj.GetComponentInChildren<UIRadioBtn>();
				rBtn.Value = false;
			}
		}
		
		// Changing category always drops the earlier sticker, so a send needs a fresh pick in the
		// current category.
		curSticker = -1;
		if(null != SoundFXManager.instance) SoundFXManager.instance.PlaySound("Ok", 1f);
	}

	void OnStickerSelectedEvent(int sticker)
	{
		// The index is stored as given; the category switch below only picks the log text.
		curSticker = sticker;
		
		switch(curStickerCategory)
		{
			case 0:
				Utils.DebugLog("Kiko sticker: " + sticker);
				break;
			case 1:
				Utils.DebugLog("Pet01 sticker: " + sticker);
				break;
			case 2:
				Utils.DebugLog("Pet02 sticker: " + sticker);
				break;
			case 3:
				Utils.DebugLog("Pet03 sticker: " + sticker);
				break;
			case 4:
				Utils.DebugLog("Pet04 sticker: " + sticker);
				break;
			case 5:
				Utils.DebugLog("Pet05 sticker: " + sticker);
				break;
			case 6:
				Utils.DebugLog("Pet06 sticker: " + sticker);
				break;
		}
		if(null != SoundFXManager.instance) SoundFXManager.instance.PlaySound("Ok", 1f);
	}
	
	void OnMessageSelectedEvent(int message)
	{
		// The index is the invokationParameter1 set in BuildScrollListMessages, so it matches a
		// position in messages. The key, not the translated text, is kept and later sent.
		curMessage = messages[message];
		Utils.DebugLog("Message selected: " + TextManager.GetText(curMessage));
		if(null != SoundFXManager.instance) SoundFXManager.instance.PlaySound("Ok", 1f);
	}
	
		
	void OnSendMessageEvent()
	{
		if(isMessagingBlocked) return;
		
		// The sticker is checked first, so with nothing picked only the sticker prompt appears.
		// Each prompt lasts 4 seconds through errorTimer.
		if(curSticker == -1)
		{
			txtInstruction.Text = TextManager.GetText("POPUP_SELECT_STICKER");
			errorTimer = 4;
			return;
		}
		if(curMessage == string.Empty)
		{	
			txtInstruction.Text = TextManager.GetText("POPUP_SELECT_MESSAGE");
			errorTimer = 4;
			return;
		}
		scrollListKiko.controlIsEnabled = false;
		scrollListPet1.controlIsEnabled = false;
		scrollListPet2.controlIsEnabled = false;
		scrollListPet3.controlIsEnabled = false;
		scrollListPet4.controlIsEnabled = false;
		scrollListPet5.controlIsEnabled = false;
		scrollListPet6.controlIsEnabled = false;
		scrollListMessages.controlIsEnabled = false;
		
		string uId = PlayerPrefs.GetString("LastSelectedFriendUid");
		if(null != ServerManager.instance)
		{
			// The busy flag and handlers are set before the request, so any reply it raises
			// reaches this popup.
			isMessagingBlocked = true;
			ServerManager.SendMessageSuccessEvent += OnSendMessageSuccessEvent;
			ServerManager.SendMessageFailEvent += OnSendMessageFailEvent;
			ServerManager.instance.SendMessageToFriend(uId, curStickerCategory, curSticker, curMessage);
			PopupMyClub.instance.SetLoadingIconState(true, new Vector3(395f, 99f, 0f));
		}
		if(null != SoundFXManager.instance) SoundFXManager.instance.PlaySound("Ok", 1f);
	}
	
	void OnSendMessageSuccessEvent()
	{
		// Both handlers are removed on either outcome, so the next send starts with exactly one
		// subscription each.
		ServerManager.SendMessageSuccessEvent -= OnSendMessageSuccessEvent;
		ServerManager.SendMessageFailEvent -= OnSendMessageFailEvent;
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		
		
		Utils.DebugLog("OnSendMessageSuccessEvent: " + curMessage);
		GoogleAnalytics.LogEvent("Social", "Message",string.Empty, 0);
		isMessagingBlocked = false;
		
		scrollListKiko.controlIsEnabled = true;
		scrollListPet1.controlIsEnabled = true;
		scrollListPet2.controlIsEnabled = true;
		scrollListPet3.controlIsEnabled = true;
		scrollListPet4.controlIsEnabled = true;
		scrollListPet5.controlIsEnabled = true;
		scrollListPet6.controlIsEnabled = true;
		scrollListMessages.controlIsEnabled = true;
		
		// The picks are not cleared here; Show resets them the next time the popup opens.
		PopupMyClub.instance.OnShowFriendsListPanel();
		PlayerManager.NumMessagesSent++;
	}

	void OnSendMessageFailEvent(string error)
	{
		ServerManager.SendMessageSuccessEvent -= OnSendMessageSuccessEvent;
		ServerManager.SendMessageFailEvent -= OnSendMessageFailEvent;
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		
		Utils.DebugLog("OnSendMessageFailEvent: " + error);
		isMessagingBlocked = false;
		
		scrollListKiko.controlIsEnabled = true;
		scrollListPet1.controlIsEnabled = true;
		scrollListPet2.controlIsEnabled = true;
		scrollListPet3.controlIsEnabled = true;
		scrollListPet4.controlIsEnabled = true;
		scrollListPet5.controlIsEnabled = true;
		scrollListPet6.controlIsEnabled = true;
		scrollListMessages.controlIsEnabled = true;
		
		// The picks stay intact so the player can press send again. errorTimer is not set, so
		// unless an earlier countdown is still running, this text stays.
		txtInstruction.Text = TextManager.GetText("POPUP_SEND_MSG_FAIL");
	}
	#endregion
	
	#region UTILITY METHODS
	void BuildScrollListMessages()
	{
		scrollListMessages.gameObject.SetActive(true);
		// The list is cleared first so that reopening the popup does not duplicate the messages.
		scrollListMessages.ClearList(true);
		UIListItemContainer li = null;
		UIRadioBtn rBtn = null;
		bool state = false;
		if(null != messages && messages.Count > 0)
		{
			for(int i = 0; i < messages.Count; i++)
			{
				li = (UIListItemContainer)scrollListMessages.CreateItem(pfbFriendMessage);
				// Each item's active state is saved, forced on while its radio button is found and
				// wired, then restored. GetComponentInChildren skips inactive objects by default.
				state = li.gameObject.activeSelf;
				li.gameObject.SetActive(true);
				rBtn = li.GetComponentInChildren<UIRadioBtn>();
				rBtn.methodToInvoke = "OnMessageSelectedEvent";
				rBtn.scriptWithMethodToInvoke = this;
				// The index becomes the argument of OnMessageSelectedEvent; for example, the third
				// item passes 2, which selects messages[2].
				rBtn.invokationParameter1 = i;
				rBtn.Text = TextManager.GetText(messages[i]);
				li.gameObject.SetActive(state);
			}
		}
		
	}
	#endregion
}
