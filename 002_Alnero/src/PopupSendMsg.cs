/*
 * Runs a modal panel for sending a sticker to a friend's dormitory. Show and Hide switch the panel
 * camera and the "GuiElements" child together and raise the static BlockInputEvent with true or
 * false. Show fills both text lines and sets a flag that the next Update uses to scroll the list.
 * The send button reads the chosen radio button, sends it with the stored friend id, records the
 * like and then hides the panel.
 */
using System;
using UnityEngine;

public class PopupSendMsg : MonoBehaviour
{
	private GameObject guiElements = null;
	
	public SpriteText txtInfo1 = null;
	public SpriteText txtInfo2 = null;
	public GameObject closeButton = null;
	public UIScrollList scrollList;
	public Camera renderCamera = null;
	
	public UIRadioBtn[] emoticons = null;
	
	private bool showScrollArea = false;

	public static event Action<bool> BlockInputEvent;
	public static PopupSendMsg instance = null;

	
	public void Show( )
	{
		if( BlockInputEvent!=null )
		{
			BlockInputEvent( true );
		}
		renderCamera.gameObject.SetActive( true );
		guiElements.SetActive( true );

		string info1 = TextManager.GetText ("POPUP_SENDMSG_INFO1");
		string info2 = TextManager.GetText ("POPUP_SENDMSG_INFO2");

		// In Bloom's own dormitory the close button is hidden and "(Player)" becomes the localized
		// Bloom name. Anywhere else the close button is shown and "(Player)" becomes the name
		// saved under LastSelectedFriendNik.
		if (Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.BLOOMS_DORMITORY)
		{
			closeButton.SetActive(false);
			info1 = info1.Replace("(Player)", TextManager.GetText ("CHARACTER_BLOOM"));
			info2 = info2.Replace("(Player)", TextManager.GetText ("CHARACTER_BLOOM"));
		}
		else
		{
			closeButton.SetActive(true);
			string friendName = PlayerPrefs.GetString("LastSelectedFriendNik");
			info1 = info1.Replace("(Player)", friendName);
			info2 = info2.Replace("(Player)", friendName);
		}

		txtInfo1.Text = info1;
		txtInfo2.Text = info2;

		// The scroll is not done here but in the next Update, which clears the flag so it runs
		// once per Show.
		showScrollArea = true;
	}
	
	public void Hide( )
	{
		if( BlockInputEvent!=null )
		{
			BlockInputEvent( false );
		}
		renderCamera.gameObject.SetActive( false );
		guiElements.SetActive( false );
	}
	
	void Update()
	{
		if (showScrollArea)
		{
			showScrollArea = false;
			scrollList.ScrollPosition = 0.3f;
			scrollList.ScrollToItem(2, 2.25f);
		}
	}
	
	void Awake()
	{
		PopupSendMsg.instance = this;
		// caching some transforms
		guiElements = transform.FindChild("GuiElements").gameObject;

		if( (null != guiElements) ) // null check to avoid crash on this method call
			guiElements.SetActive( false );
	}

	void OnEnable()
	{
		if (emoticons != null && emoticons.Length > 0)
		{
			// Each radio button calls OnEmoticonPressed on this component by name, so picking a
			// sticker only plays a sound. The choice itself is read later from the buttons' Value.
			for (int i = 0; i < emoticons.Length; i++)	// set callback to all radio buttons
			{
				emoticons[i].scriptWithMethodToInvoke = this;
				emoticons[i].methodToInvoke = "OnEmoticonPressed";
			}
		}
	}
	
	void OnItemSelectedEvent()
	{
	}
	
	void OnTapOutsidePanelEvent()
	{
		Hide ();
	}
	
	void OnEmoticonPressed()
	{
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Ok", 1.0f);
		}
	}

	void OnSendMsgButtonPressed()
	{
		if (Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.FRIENDS_DORMITORY)
		{
			// see which sticker is selected
			int sticker = 0;
			// If several buttons report Value true, the last index wins. If none does, sticker
			// stays 0.
			for (int i = 0; i < emoticons.Length; i++)
			{
				if (emoticons[i].Value == true)
				{
					sticker = i;
				}
			}
			// send emot
			string id = PlayerPrefs.GetString("LastSelectedFriendUid");
			if (ServerManager.instance != null)
			{
				ServerManager.instance.LikeFriendsDorm(id, sticker);
			}
			// store action
			Helpers.MarkFriendsDormAsLiked((int)TimeManager.GetTime(), id);
			// tracking
			GoogleAnalytics.LogEvent("Social", "Sticker", sticker.ToString(), 0);
			// sound
			if (null != SoundFXManager.instance)
			{
				SoundFXManager.instance.PlaySound("LoginSuccess", 1.0f);
			}
		}
		// Hide runs in every location, so outside the friends' dormitory this button only closes
		// the panel.
		Hide ();
	}		
}
