using UnityEngine;
using System.Linq;


/// <summary>
/// Profile page for one friend or for the built-in heroine. The heroine is recognised only by the
/// nickname "Bloom", so a real friend with that nickname gets her buttons and dorm.
/// </summary>
public class UI_FriendProfile : MonoBehaviour, IMenuTabPage {
	private UIWidget m_pageWidget;
	private UI_Menu.MenuState m_currentOpenState;
	private float m_openTransition = 0f;

	public GameObject pfbAvatarRenderer = null;

	public UISprite m_fairyPower;
	public UILabel m_fairyName;
	public UILabel m_fairyDescription;
	public GameObject m_RemoveButton;
	public GameObject m_MessageButton;

	private GameObject avatarRenderer = null;
	UIFriendSummary m_activeFriend = null;

	public UI_Social m_UIsocial;
	
	private bool isRemovingFriend = false;



	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		UpdateOpenState();
	}
	
	
	public void Setup(UIFriendSummary friendSummary)
	{
		// The avatar is rebuilt only when the friend changes or none exists yet. Reopening the
		// same friend keeps the current renderer and buttons and only refreshes the level and
		// badge.
		if (friendSummary.Nik != m_fairyName.text || avatarRenderer == null)
		{
			if(avatarRenderer != null)
			{
				Destroy(avatarRenderer);
				avatarRenderer = null;
			}
			avatarRenderer = Instantiate(pfbAvatarRenderer) as GameObject;

			// Show Bloom buttons
			if(friendSummary.Nik == "Bloom")
			{
				// The heroine cannot be messaged or removed, so both buttons are hidden for her.
				AvatarRenderer.instance.Show( AvatarRenderer.RenderChar.Bloom );
				m_MessageButton.SetActive(false);
				m_RemoveButton.SetActive(false);
			}
			else // Show player buttons
			{
				AvatarRenderer.instance.Show( AvatarRenderer.RenderChar.Friend );
				m_MessageButton.SetActive(true);
				m_RemoveButton.SetActive(true);
			}

			m_fairyName.text = friendSummary.Nik;
		}

		string textFairyLevel = friendSummary.FairyLevel.ToString();
		// Levels of 10 and above get the " BLOOMIX" suffix, e.g. 12 shows as "12 BLOOMIX". The
		// list entry applies the same rule.
		if (friendSummary.FairyLevel >= 10)
		{
			textFairyLevel +=  " BLOOMIX";
		}
		
		m_fairyDescription.text = TextManager.GetText("SOCIAL_FR_LEVEL").Replace("(level)", textFairyLevel);
		
		// Badge is 1-based here. Badges 1 and 2 both give the fire icon, and badge 0, -1 or
		// anything above 7 leaves the previous sprite in place.
		switch(friendSummary.Badge-1)
		{
		case 0:
			m_fairyPower.spriteName = "btn_fireMagic";
			break;
			
		case 1:
			m_fairyPower.spriteName = "btn_fireMagic";
			break;
			
		case 2:
			m_fairyPower.spriteName = "btn_lightMagic";
			break;
			
		case 3:
			m_fairyPower.spriteName = "btn_lifeMagic";
			break;
			
		case 4:
			m_fairyPower.spriteName = "btn_morphixMagic";
			break;
			
		case 5:
			m_fairyPower.spriteName = "btn_airMagic";
			break;
			
		case 6:
			m_fairyPower.spriteName = "btn_technoMagic";
			break;
			
		default:
			break;
		}

		// Saved for the later Message, Remove and Visit Dorm presses.
		m_activeFriend = friendSummary;
	}

	void OnDisable()
	{
		// Tied to this page's lifetime, so closing the profile always drops the rendered avatar.
		if(avatarRenderer != null)
		{
			Destroy(avatarRenderer);
			avatarRenderer = null;
		}
	}

	// Removes selected Friend from your friends list. -- Friend Profile Callback.
	public void FP_RemovePressed()
	{
		// While a removal is pending, further presses are ignored so the server handlers are not
		// subscribed twice.
		if(isRemovingFriend)
		{
			// Block you from trying again if remove already started.
			return;
		}

		Utils.DebugLog("OnRemoveFriendEvent");
		
		// Setup Event Manager Callbacks.
		ServerManager.RemoveFriendSuccessEvent += OnRemoveFriendSuccessEvent;
		ServerManager.RemoveFriendFailEvent += OnRemoveFriendFailEvent;

		if(PopupMyClub.instance != null)
		{
			PopupMyClub.instance.SetLoadingIconState(true, new Vector3(395.0f, 99.0f, 0.0f));
		}
		
		// Start call to server.
		isRemovingFriend = true;
		// The flag is cleared only by the success or fail handler. If neither arrives, Remove
		// stays blocked until the component is recreated.
		ServerManager.instance.RemoveExistingFriend(m_activeFriend.Uid);
	}
	
	// Loads a Message to the active Friend. -- Friend Profile Callback.
	public void FP_Message()
	{
		m_UIsocial.gotoCreateMail(UI_CreateMail.BackScreen.FriendProfile, m_activeFriend);
	}

	// Loads Dorm of the active Friend or BLoom. -- Friend Profile Callback.
	public void FP_VisitDorm()
	{
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Go", 1.0f);
		}
		
		if(m_activeFriend.Nik == "Bloom")
		{
			UI_MenuMap.GoToScreen(eAlfeaLocation.BLOOMS_DORMITORY);
		}
		else
		{
			UI_MenuMap.GoToScreen(eAlfeaLocation.FRIENDS_DORMITORY);
		}
	}

	// Callback for Removing a friend successfully.
	private void OnRemoveFriendSuccessEvent()
	{
		Utils.DebugLog("OnRemoveFriendEvent - Success");
		
		// Remove Event Manager Callbacks.
		ServerManager.RemoveFriendSuccessEvent -= OnRemoveFriendSuccessEvent;
		ServerManager.RemoveFriendFailEvent -= OnRemoveFriendFailEvent;
		
		isRemovingFriend = false;

		// Assumes the profile object is a child of the object holding UI_Friends.
		GameObject profilePanel = gameObject.transform.parent.gameObject;
		UI_Friends FriendsPanel = profilePanel.GetComponent<UI_Friends>();

		FriendsPanel.FP_BackPressed();

		// Show() fetches the list again, so the removed friend drops off.
		FriendsPanel.Show();

		// Set Play event.
		GoogleAnalytics.LogEvent("Social", "Unfriend", string.Empty, 0);
	}
	
	// Callback for failing to remove a friend.
	private void OnRemoveFriendFailEvent(string error)
	{
		Utils.DebugLog("OnRemoveFriendEvent - Fail - "+error);
		
		// Remove Event Manager Callbacks.
		ServerManager.RemoveFriendSuccessEvent -= OnRemoveFriendSuccessEvent;
		ServerManager.RemoveFriendFailEvent -= OnRemoveFriendFailEvent;
		
		isRemovingFriend = false;

		gameObject.transform.parent.gameObject.GetComponent<UI_Friends>().FP_BackPressed();

		// Unlike the success path, this reloads the list through PopupMyClub when that instance
		// exists.
		if(PopupMyClub.instance != null)
		{
			PopupMyClub.instance.OnShowFriendsListPanel();	
		}
	}

	public UI_Menu.MenuState CurrentOpenState { get { return m_currentOpenState; } }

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

	public GameObject PageObject { get { return gameObject; } }
}
