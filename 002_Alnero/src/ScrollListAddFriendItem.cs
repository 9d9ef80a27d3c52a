/*
 * Holds a reusable avatar texture record and a friend list row that shows a name and a badge
 * background, with the badge animation applied on the first Update after each Init.
 */
using UnityEngine;

// use this class to store raw pixel data of avatar icon
public class FriendAvatarIcon
{
	public Texture2D texture = null;
	public bool inUse = false;			// flag to indicate that this icon is being used or not
	public string uid = string.Empty;	// user id
	
	public FriendAvatarIcon()
	{
		// Allocates a 128 by 128 RGBA texture without mipmaps.
		texture = new Texture2D(128, 128, TextureFormat.RGBA32, false);
		inUse = false;
		uid = string.Empty;
	}
}

public class ScrollListAddFriendItem : MonoBehaviour
{
	public Shader shader = null;
	
	//--
	private PackedSprite sprBackground = null;
	private SpriteText txtName = null;
	private SimpleSprite sprAvatarIcon = null;
	private string itemMaterial = string.Empty;
	private string friendUID = string.Empty;
	private int itemIndex = 0;
	private int itemBadge = 0;
	
	//--
	private bool bEnabled = false;
	private bool bBadgeSetup = false;
	
	// -----------------------------------
	
	private void OnEnable()
	{
		// A row that was given a uid before it was enabled sets up its icon here instead of in
		// Init.
		if (friendUID != string.Empty)
		{
			SetupAvatarIcon();			
		}
		
		bEnabled = true;
	}
	
	private void OnDisable()
	{
		bEnabled = false;
	}
	
	public void Init(string name, int badge, string uid, int index = -1)
	{
		itemIndex = index;
		
		// Badge numbers map to animations 0 to 6: badge 1 gives 0, badge 0 or less gives 0, and
		// badge 9 gives 6.
		itemBadge = badge - 1;
		if (itemBadge < 0) itemBadge = 0;
		if (itemBadge > 6) itemBadge = 6;

		friendUID = uid;
		
		// Leaves the badge animation to the next Update.
		bBadgeSetup = false;
		
		txtName.Text = name;
		
		//--
		if (true == bEnabled)
		{
			SetupAvatarIcon();					
		}
	}
	
	// -----------------------------------
	
	public void Update()
	{
		// Runs once per Init and plays the badge animation stored there.
		if (false == bBadgeSetup)
		{
			bBadgeSetup = true;
			sprBackground.PlayAnim(itemBadge);
		}
	}
	
	private void SetupAvatarIcon()
	{
		sprAvatarIcon.gameObject.SetActive(false);
	}
	
	public void Init(AvatarItemData itemData, Texture2D texIcon, string itemMaterialName, int index = -1)
	{
	}
	
	// -----------------------------------
	
	private void Awake()
	{
		// Looks up siblings through the parent, so this component must sit on a child of a row
		// root that holds sprBackground, sprAvatarIcon and a SpriteText named txtName.
		sprBackground = transform.parent.FindChild("sprBackground").GetComponent<PackedSprite>();
		
		sprAvatarIcon = transform.parent.FindChild("sprAvatarIcon").GetComponent<SimpleSprite>();		
		
		SpriteText[] stList = transform.parent.GetComponentsInChildren<SpriteText>();
		foreach (SpriteText st in stList)
		{
			if (st.gameObject.name == "txtName")
			{
				txtName = st;
			}
		}
	}
	
	// -----------------------------------
	
	private void OnSelectedEvent()
	{
		// Only logs and returns when no material is set and the index is negative.
		if (string.Empty == itemMaterial && itemIndex < 0)
		{
			Utils.DebugLog("ScrollListAvatarItem: Button data not assigned");
			return;
		}		
	}
}
