/*
 * Shows a profile card for either the player or the last selected friend and computes completion
 * percentages for it. Player values come from PlayerManager, and friend values from PlayerPrefs
 * keys beginning "LastSelectedFriend". Each score becomes a percent that is written as text and
 * drawn by SetBarScale. The game percent is the average of the scores the view shows. Each Show
 * replaces the avatar renderer object and switches the button set for the state, and Hide destroys
 * that renderer. Removing a friend is a server request guarded by isRemovingFriend; both of its
 * handlers detach themselves and return to the friends list.
 */
using UnityEngine;

public class PopupMyProfile : MonoBehaviour
{
	/// <summary>
	/// Chooses which data source and which button set Show uses.
	/// </summary>
	public enum eState
	{
		PLAYER = 0,
		FRIEND,
	}
	
	public GameObject badFriendDataPanel;
	public GameObject pfbAvatarRenderer;
	public UIEZButton btnGoToBoutique;
	public UIEZButton btnSendMessage;
	public UIEZButton btnGoToDorm;
	public UIEZButton btnRemoveFriend;
	public UIEZButton btnShare;
	public UIEZButton btnVisitFriend;
	public PackedSprite sprEnergyIcon;
	public SimpleSprite sprAvatar;
	public SpriteText txtPlayerName;
	public SpriteText txtFairyLevel;
	public SpriteText txtBelievixPercent;
	public SpriteText txtBoutiquePercent;
	public SpriteText txtDormPercent;
	public SpriteText txtSkillsPercent;
	public SpriteText txtGamePercent;
	public Transform believixPercentBar;
	public Transform boutiquePercentBar;
	public Transform dormPercentBar;
	public Transform skillsPercentBar;
	public Transform gamePercentBar;
	
	/// <summary>
	/// The renderer object created from pfbAvatarRenderer by Show; it is destroyed on the next Show
	/// or on Hide.
	/// </summary>
	private GameObject avatarRenderer;
	
	private eState currentState;
	/// <summary>
	/// True from sending a remove request until either reply arrives. Meanwhile it blocks a second
	/// removal and the send-message button.
	/// </summary>
	private bool isRemovingFriend;
	
	/////////////////////////////////////////////////////////////////
	#region PUBLIC
	public void Show(eState state)
	{
		currentState = state;
		isRemovingFriend = false;
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		badFriendDataPanel.SetActive(false);
		if (avatarRenderer != null)
			Destroy(avatarRenderer);
		// Destroying the previous object first keeps repeated Show calls from piling up renderer
		// objects.
		avatarRenderer = Instantiate(pfbAvatarRenderer) as GameObject;
		int bel, boutique, dorm, skills, game;
		
		if (currentState == eState.PLAYER)
		{
			AvatarRenderer.instance.Show(AvatarRenderer.RenderChar.Player);
			txtPlayerName.Text = PlayerManager.Name;
			txtFairyLevel.Text = TextManager.GetText("POPUP_LEVEL") + " " + PlayerManager.FairyLevel + " " + TextManager.GetText("POPUP_PROFILE_BELIEVIX_FAIRY");
			sprEnergyIcon.PlayAnim(PlayerManager.House);	// HOUSE ICON
			
			bel = 0;
			boutique = 0;
			dorm = 0;
			skills = 0;
			game = 0;
			
			// BELIEVIX FAIRY
			txtBoutiquePercent.Text = string.Empty;
			// The player view has no boutique or dorm score. Their text is blanked and their
			// vertical bars get percentage 0, which is a y scale of 1.
			SetBarScale(boutiquePercentBar, false, 0);
			txtDormPercent.Text = string.Empty;
			SetBarScale(dormPercentBar, false, 0);
			
			// Level as a share of the maximum: level 15 of 30 gives round(0.5 × 100) = 50.
			bel = Mathf.RoundToInt((float)PlayerManager.FairyLevel / (float)PlayerManager.MaxFairyLevel() * 100f);
			txtBelievixPercent.Text = bel + "%";
			game += bel;
			SetBarScale(believixPercentBar, false, bel);
			
			// SKILLS
			skills = Mathf.RoundToInt(PlayerManager.GetSkillsValueCombined() / (SkillTemplateManager.GetNumSkills() * SkillTemplateManager.MaxSkillLevel) * 100f);
			txtSkillsPercent.Text = skills + "%";
			game += skills;
			SetBarScale(skillsPercentBar, false, skills);
			
			// GAME
			game = Mathf.RoundToInt(game / (2f * 100f) * 100f);
			txtGamePercent.Text = game + "%";
			SetBarScale(gamePercentBar, true, game);
			
			btnGoToBoutique.gameObject.SetActive(true);
			btnSendMessage.gameObject.SetActive(false);
			btnGoToDorm.gameObject.SetActive(true);
			btnRemoveFriend.gameObject.SetActive(false);
			btnShare.gameObject.SetActive(true);
			btnVisitFriend.gameObject.SetActive(false);
		}
		else if (currentState == eState.FRIEND)
		{
			AvatarRenderer.instance.Show(AvatarRenderer.RenderChar.Friend);
			txtPlayerName.Text = PlayerPrefs.GetString("LastSelectedFriendNik");
			sprEnergyIcon.PlayAnim(PlayerPrefs.GetInt("LastSelectedFriendBadge"));	// HOUSE ICON
			// A stored level of -2 shows the bad-data panel instead of a level text; the
			// percentages and bars are then left as they were.
			if (PlayerPrefs.GetInt("LastSelectedFriendLevel") == -2)
			{
				txtFairyLevel.Text = string.Empty;
				badFriendDataPanel.SetActive(true);
			}
			else
			{
				txtFairyLevel.Text = TextManager.GetText("POPUP_LEVEL") + " " + PlayerPrefs.GetInt("LastSelectedFriendLevel") + " " + TextManager.GetText("POPUP_PROFILE_BELIEVIX_FAIRY");
				
				bel = 0;
				boutique = 0;
				dorm = 0;
				skills = 0;
				game = 0;
				
				// BELIEVIX FAIRY
				bel = Mathf.RoundToInt((float)PlayerPrefs.GetInt("LastSelectedFriendLevel") / (float)PlayerManager.MaxFairyLevel() * 100f);
				txtBelievixPercent.Text = bel + "%";
				game += bel;
				SetBarScale(believixPercentBar, false, bel);
				// BOUTIQUE
				boutique = Mathf.RoundToInt((float)PlayerPrefs.GetInt("LastSelectedFriendAvatarItems") / (float)AvatarItemsManager.GetNumItems() * 100f);
				txtBoutiquePercent.Text = boutique + "%";
				game += boutique;
				SetBarScale(boutiquePercentBar, false, boutique);
				// DORM
				dorm = Mathf.RoundToInt((float)PlayerPrefs.GetInt("LastSelectedFriendDormItems") / (float)DormItemsManager.GetNumItems() * 100f);
				txtDormPercent.Text = dorm + "%";
				game += dorm;
				SetBarScale(dormPercentBar, false, dorm);
				// SKILLS
				skills = Mathf.RoundToInt(PlayerPrefs.GetInt("LastSelectedFriendCombinedSkills") / (SkillTemplateManager.GetNumSkills() * SkillTemplateManager.MaxSkillLevel) * 100f);
				txtSkillsPercent.Text = skills + "%";
				game += skills;
				SetBarScale(skillsPercentBar, false, skills);
				// GAME
				game = Mathf.RoundToInt(game / (4f * 100f) * 100f);
				txtGamePercent.Text = game + "%";
				SetBarScale(gamePercentBar, true, game); 
			}
			
			// The friend view shows the send-message, remove and visit buttons in place of the
			// player's boutique, dorm and share buttons.
			btnGoToBoutique.gameObject.SetActive(false);
			btnSendMessage.gameObject.SetActive(true);
			btnGoToDorm.gameObject.SetActive(false);
			btnRemoveFriend.gameObject.SetActive(true);
			btnShare.gameObject.SetActive(false);
			btnVisitFriend.gameObject.SetActive(true);
		}
	}
	
	public void Hide()
	{
		if (avatarRenderer != null)
		{
			Destroy(avatarRenderer);
			avatarRenderer = null;
		}
	}
	#endregion
	/////////////////////////////////////////////////////////////////// 
	#region EVENTS
	private void OnShareWithFriendEvent()
	{
		PopupMyClub.instance.OnShowSocialSharingPanel(false);
	}
	
	private void OnGoToBoutiqueEvent()
	{
		PopupMyClub.instance.OnGoToBoutiqueEvent();
	}
	
	private void OnGoToDormEvent()
	{
		PopupMyClub.instance.OnGoToPlayerDormEvent();
	}

	private void OnSendMessageEvent()
	{
		// Ignored while a removal is pending.
		if (isRemovingFriend)
			return;
		
		PopupMyClub.instance.OnShowSendMessagePanel();
	}
	
	private void OnRemoveFriendEvent()
	{
		if (isRemovingFriend)
			return;
		
		Utils.DebugLog("OnRemoveFriendEvent");
		// Handlers attach just before the request, and both detach on whichever reply arrives
		// first.
		ServerManager.RemoveFriendSuccessEvent += OnRemoveFriendSuccessEvent;
		ServerManager.RemoveFriendFailEvent += OnRemoveFriendFailEvent;
		PopupMyClub.instance.SetLoadingIconState(true, new Vector3(395f, 99f, 0f));
		isRemovingFriend = true;
		// The friend removed is the one whose uid was last stored in PlayerPrefs, not one held by
		// this popup.
		ServerManager.instance.RemoveExistingFriend(PlayerPrefs.GetString("LastSelectedFriendUid"));
	}
	
	private void OnRemoveFriendSuccessEvent()
	{
		Utils.DebugLog("OnRemoveFriendEvent - Success");
		ServerManager.RemoveFriendSuccessEvent -= OnRemoveFriendSuccessEvent;
		ServerManager.RemoveFriendFailEvent -= OnRemoveFriendFailEvent;
		isRemovingFriend = false;
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		// Success and failure both return to the friends list; only success logs the analytics
		// event.
		PopupMyClub.instance.OnShowFriendsListPanel();
		// ANALYTICS - SOCIAL
		GoogleAnalytics.LogEvent("Social", "Unfriend", string.Empty, 0);
	}
	
	private void OnRemoveFriendFailEvent(string error)
	{
		Utils.DebugLog("OnRemoveFriendEvent - Fail - " + error);
		ServerManager.RemoveFriendSuccessEvent -= OnRemoveFriendSuccessEvent;
		ServerManager.RemoveFriendFailEvent -= OnRemoveFriendFailEvent;
		isRemovingFriend = false;
		PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		PopupMyClub.instance.OnShowFriendsListPanel();
	}
	
	private void OnVisitFriendEvent()
	{
		PopupMyClub.instance.OnGoToFriendsDormEvent();
	}
	#endregion
	/////////////////////////////////////////////////////////////////// 
	#region PRIVATE
	private void SetBarScale(Transform bar, bool scaleXAxis, int percentage)
	{
		// Horizontal bars, used for the game total, scale x to percentage / 100: 40 gives x = 0.4.
		// Values below 0 are held at x = 0 and values above 100 at x = 1.
		if (scaleXAxis)
		{
			if (percentage < 0)
				bar.localScale = new Vector3(0f, 1f, 1f);
			else if (percentage > 100)
				bar.localScale = new Vector3(1f, 1f, 1f);
			else
				bar.localScale = new Vector3(percentage / 100f, 1f, 1f);
		}
		else
		{
			// Vertical bars scale y to 1 − percentage / 100, so 30 gives 0.7 and 100 gives 0.
			// Below 0 sets y to 0, and above 100 sets y to 1.
			if (percentage < 0)
				bar.localScale = new Vector3(1f, 0f, 1f);
			else if (percentage > 100)
				bar.localScale = new Vector3(1f, 1f, 1f);
			else
				bar.localScale = new Vector3(1f, 1f - (percentage / 100f), 1f);
		}
	}
	#endregion

}
