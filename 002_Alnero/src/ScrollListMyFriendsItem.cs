/*
 * Fills one friend row of a scroll list with a name, a fairy-level line, a state label and a badge
 * frame on the background sprite. Awake finds the widgets among the siblings under the parent
 * transform. Init writes the texts and stores the clamped badge and the uid. Update applies the
 * badge frame once after each Init through the isBadgeSetup flag. Both Init, while enabled, and
 * OnEnable, once a uid is stored, call SetupAvatarIcon, which hides the avatar sprite.
 */
using UnityEngine;

public class ScrollListMyFriendsItem : MonoBehaviour 
{
	// all the children invar gameobjects
	private PackedSprite sprBackground = null;
	private SimpleSprite sprAvatarIcon = null;
	private PackedSprite sprFairyState = null;
	private GameObject fairyLevelIcon = null;

	private SpriteText txtName = null;
	private SpriteText txtLevel = null;
	private SpriteText txtFairyState = null;

	private int itemBadge;
	private string friendUID = string.Empty;
	private bool isBadgeSetup = false;
	private bool isEnabled = false;

	private class FriendAvatarIcon
	{
	  
		public FriendAvatarIcon()
		{
			texture = new Texture2D( 128, 128, TextureFormat.ARGB32, false);
			inUse = false;
			uid = string.Empty;
		}

		public Texture2D texture;
		public bool inUse;
		public string uid = string.Empty;
	}	

	public void Init(string name, int fairyLevel, int badge, string uid, int index = -1)
	{
		txtName.Text ="Friend's Name" ;
		txtLevel.Text = TextManager.GetText("POPUP_LEVEL") + " " + fairyLevel.ToString();
		fairyLevelIcon.SetActive(true);
		// fairyLevel is either a level or one of two flags. -1 shows the maximum level with state
		// frame 1. -2 hides the wing icon and level text and shows the training state. Any other
		// level below the maximum counts as training.
		if( fairyLevel == -1)
		{
			txtLevel.Text = TextManager.GetText("POPUP_LEVEL") + " " + PlayerManager.MaxFairyLevel();
			sprFairyState.PlayAnim (1); 
			txtFairyState.Text = TextManager.GetText("POPUP_PROFILE_BELIEVIX_FAIRY");
		}
		else if (fairyLevel == -2)
		{
			fairyLevelIcon.SetActive(false);
			txtLevel.Text = string.Empty;
			sprFairyState.PlayAnim (0); 
			txtFairyState.Text = TextManager.GetText("POPUP_FAIRY_TRAINING");
		}
        else if( fairyLevel < PlayerManager.MaxFairyLevel())
		{
			sprFairyState.PlayAnim (0); 
			txtFairyState.Text = TextManager.GetText("POPUP_FAIRY_TRAINING");
		}
		else
		{
			sprFairyState.PlayAnim (1); 
			txtFairyState.Text = TextManager.GetText("POPUP_PROFILE_BELIEVIX_FAIRY");
		}

		// badge counts from 1 and becomes a frame index clamped to LVL1 through LVL7_8_UNLOCKED.
		// For example, badge 0 gives -1, which is raised to LVL1.
		itemBadge = badge - 1;
		if(itemBadge < (int)KikuManagerController.Level.LVL1)
			itemBadge = (int)KikuManagerController.Level.LVL1;

		if(itemBadge > (int)KikuManagerController.Level.LVL7_8_UNLOCKED)
			itemBadge = (int)KikuManagerController.Level.LVL7_8_UNLOCKED;

		friendUID = uid;
		// Cleared so that the next Update plays the background badge frame once for the new data.
		isBadgeSetup = false;

		txtName.Text = name;
		if( isEnabled)
			SetupAvatarIcon();
	}

	private bool SetIcon( string itemArtId)
	{
		return false;
	}

	// Use this for initialization
	void Awake()
	{
		sprBackground = transform.parent.FindChild("sprIconFriendBg").GetComponent<PackedSprite>();
		sprAvatarIcon = sprBackground.transform.FindChild("sprIcon").GetComponent<SimpleSprite>();

		sprFairyState = transform.parent.FindChild("sprFairyState").GetComponent<PackedSprite>();
		fairyLevelIcon = transform.parent.FindChild("sprWingLevel").gameObject;
		txtName = transform.parent.FindChild("txtName").GetComponent<SpriteText>();
		txtLevel = transform.parent.FindChild("txtFairyLevel").GetComponent<SpriteText>();	
		txtFairyState = transform.parent.FindChild("txtFairyState").GetComponent<SpriteText>();	

		txtName.Text = string.Empty;
		txtLevel.Text = string.Empty;		
		txtFairyState.Text = string.Empty;

	}

	void OnEnable () 
	{
		// Only a row that has already received a uid refreshes its avatar when it is enabled.
		if( friendUID != string.Empty)
		    SetupAvatarIcon();
		isEnabled = true;
	}

	void OnDisable () 
	{
		isEnabled = false;
	}

	public void Update()
	{
		if( isBadgeSetup == false)
		{
			isBadgeSetup = true;
			sprBackground.PlayAnim(itemBadge);
		}
	}

	private void SetupAvatarIcon()
	{
		sprAvatarIcon.gameObject.SetActive(false);    
	}



}
