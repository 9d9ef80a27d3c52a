/*
 * Drives the avatar dressing menu: a row of category radio buttons above a scroll list of items,
 * both held under a parent object that slides up and down on a tween. Start reads a one-shot style
 * pack request from PlayerPrefs and builds the category row. Each category button is given the
 * method name CategorySelected, this script and an integer code. CategorySelected either shows the
 * buy popup for a locked level pack, or rebuilds the item list through BuildItemsScrollList and
 * schedules DelayedOpenCloseMenu. Opening and closing pass through a TWEENING state that only
 * OnTweenCompleted ends, so toggle requests made mid-slide are dropped. Item icons are cached per
 * category and exposed to other code through GetTexture and the static instance.
 */
using System;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using ED;

/// <summary>
/// Awake stores the component in the static instance, so other scripts reach this menu through
/// SlidingMenuAvatar.instance and the last one awakened wins.
/// </summary>
public class SlidingMenuAvatar : MonoBehaviour
{
	#region Enums
	/// <summary>
	/// Panel slide states; this class only ever assigns CLOSED, TWEENING and OPEN to its state
	/// fields.
	/// </summary>
	private enum ePanelState
	{
		CLOSED,
		TWEENING,
		OPEN,
		NUM_STATES,
		NULL
	}
	#endregion
	
	/// <summary>
	/// Set in Awake; other scripts reach this menu through it.
	/// </summary>
	public static SlidingMenuAvatar instance = null;

	/// <summary>
	/// Holds one radio button per category; BuildCategoryScrollList clears and refills it.
	/// </summary>
	public EMS_UIScrollList categoryPicker; //RadioBtn Scroll List
	/// <summary>
	/// Holds the item buttons of the selected category; BuildItemsScrollList reuses, adds and trims
	/// its entries instead of clearing it.
	/// </summary>
	public EMS_UIScrollList itemPicker; //Item Scroll List
	
	// Prefabs
	public UIEZButton btnBgMainScreen;
	/// <summary>
	/// Category button prefabs; each must contain an EMS_UIRadioBtn in its children, which
	/// BuildCategoryScrollList wires to CategorySelected.
	/// </summary>
	public GameObject pfbRBtnCategorySkin;
	public GameObject pfbRBtnCategoryTop;
	public GameObject pfbRBtnCategoryFace;
	public GameObject pfbRBtnCategoryEyes;
	public GameObject pfbRBtnCategoryHair;
	public GameObject pfbRBtnCategoryLegs;
	public GameObject pfbRBtnCategorySkirt;
	public GameObject pfbRBtnCategoryFeet;
	public GameObject pfbRBtnCategoryBracelet;
	public GameObject pfbRBtnCategoryWatch;
	public GameObject pfbRBtnCategoryNecklace;
	public GameObject pfbRBtnCategoryGlasses;

	/// <summary>
	/// Style pack category prefabs; the Level12 to Level17 buttons are picked by
	/// GetCategoryIconPrefab from a pack's fairy level.
	/// </summary>
	public GameObject pfbRBtnCategoryPackValentine;
	public GameObject pfbRBtnCategoryPackZenvato;
	public GameObject pfbRBtnCategoryLevel12;
	public GameObject pfbRBtnCategoryLevel13;
	public GameObject pfbRBtnCategoryLevel14;
	public GameObject pfbRBtnCategoryLevel15;
	public GameObject pfbRBtnCategoryLevel16;
	public GameObject pfbRBtnCategoryLevel17;

	/// <summary>
	/// Item button prefab; it must have a child named "Manager" carrying ScrollListAvatarItem, or
	/// the FindChild lookups in BuildItemsScrollList fail.
	/// </summary>
	public GameObject pfbBtnAvatarItem;

	/// <summary>
	/// Hidden in OnEnable and OpenPanel, shown only through ShowHighlightArrow.
	/// </summary>
	public GameObject sprHighlightLevelUp;

	/// <summary>
	/// While true, CategorySelected returns before rebuilding anything, and the rotate handlers
	/// ignore input.
	/// </summary>
	public bool IsPanelLocked { get { return isPanelLocked; } }
	
	// Variables
	#region Private Variables
	private GameObject parentGameObject;
	
	// State Machine
	private ePanelState currentState;
	/// <summary>
	/// Records the state before a tween starts; OnTweenCompleted reads it to decide whether the
	/// panel ended up OPEN or CLOSED.
	/// </summary>
	private ePanelState previousState;

	/// <summary>
	/// LeanTween options shared by both slide tweens. The "onComplete" entry names
	/// OnTweenCompleted, the only code here that moves the state out of TWEENING.
	/// </summary>
	private Hashtable hashEaseOutSine;

	/// <summary>
	/// lastCategory holds the integer code of the last handled category and tells a repeat press
	/// apart from a change. lastItem is the item index that the list scrolls to.
	/// </summary>
	private int lastCategory, lastItem;
	/// <summary>
	/// Set only through LockPanel and reset to false in Start.
	/// </summary>
	private bool isPanelLocked;
	
	/// <summary>
	/// Resource entries of the category being shown; it is replaced on every BuildItemsScrollList
	/// call and set to null in OnDisable.
	/// </summary>
	private List<AvatarItemResource> dataList;
	
	// Cached Textures
	private List<Texture2D> texIconsTops = new List<Texture2D>(64);
    /// <summary>
    /// Per-category icon caches, filled lazily by BuildItemsScrollList and searched by GetTexture.
    /// The numbers are initial capacities, not limits. An entry is appended only while the cache
    /// has fewer entries than the category's data list, so later rebuilds reuse cached textures by
    /// list index.
    /// </summary>
    private List<Texture2D> texIconsLegs = new List<Texture2D>(64);
	private List<Texture2D> texIconsSkirts = new List<Texture2D>(64);
	private List<Texture2D> texIconsFeet = new List<Texture2D>(64);
	private List<Texture2D> texIconsFaces = new List<Texture2D>(16);
	private List<Texture2D> texIconsEyes = new List<Texture2D>(16);
	private List<Texture2D> texIconsHair = new List<Texture2D>(64);
    private List<Texture2D> texIconsSkins = new List<Texture2D>(16);
    private List<Texture2D> texIconsBracelets = new List<Texture2D>(16);
    private List<Texture2D> texIconsWatches = new List<Texture2D>(16);
    private List<Texture2D> texIconsNecklaces = new List<Texture2D>(16);
    private List<Texture2D> texIconsGlasses = new List<Texture2D>(16);
	
	/// <summary>
	/// Both targets are world positions worked out in Awake; ClosePanel and OpenPanel tween the
	/// parent object to them.
	/// </summary>
	private Vector3 targetClosedMenu = Vector3.zero;
	private Vector3 targetOpenMenu = Vector3.zero;
	
	/// <summary>
	/// Selects the longer open delay in CategorySelected for the first slide after each enable;
	/// OnEnable sets it back to true.
	/// </summary>
	private bool isFirstTimeViewed = true;

	/// <summary>
	/// Radio button of the style pack category to highlight after a rebuild;
	/// SetCategoryBtnStylePackActive uses it once and then clears it.
	/// </summary>
	private EMS_UIRadioBtn stylePackBtn = null;
	/// <summary>
	/// Pack id whose category should be scrolled to and selected when the category row is next
	/// built; BuildCategoryScrollList always empties it at the end.
	/// </summary>
	private string openAtStylePackId = string.Empty;
	#endregion

	//
	// Public Methods
	//
	public Texture2D GetTexture(eBodyCategory category, string iconName)
	{
		// Looks first in this menu's cache for the category, comparing iconName with each texture
		// name and returning the first match. Categories without a case here, and names not yet
		// cached, fall through to ResourcesAvatar.
		switch(category)
		{
		case eBodyCategory.SKIN:
			foreach(Texture2D tex in texIconsSkins)
			{
				if(iconName == tex.name)
					return (tex);
			}
			break;
		case eBodyCategory.TOP:
			foreach(Texture2D tex in texIconsTops)
			{
				if(iconName == tex.name)
					return (tex);
			}
			break;
		case eBodyCategory.FACE:
			foreach(Texture2D tex in texIconsFaces)
			{
				if(iconName == tex.name)
					return (tex);
			}
			break;
		case eBodyCategory.EYES:
			foreach(Texture2D tex in texIconsEyes)
			{
				if(iconName == tex.name)
					return (tex);
			}
			break;
		case eBodyCategory.HAIR:
			foreach(Texture2D tex in texIconsHair)
			{
				if(iconName == tex.name)
					return (tex);
			}
			break;
		case eBodyCategory.LEGS:
			foreach(Texture2D tex in texIconsLegs)
			{
				if(iconName == tex.name)
					return (tex);
			}
			break;
		case eBodyCategory.SKIRT:
			foreach(Texture2D tex in texIconsSkirts)
			{
				if(iconName == tex.name)
					return (tex);
			}
			break;
		case eBodyCategory.FEET:
			foreach(Texture2D tex in texIconsFeet)
			{
				if(iconName == tex.name)
					return (tex);
			}
			break;
        case eBodyCategory.BRACELET:
            foreach (Texture2D tex in texIconsBracelets)
            {
                if (iconName == tex.name)
                    return (tex);
            }
            break;
        case eBodyCategory.WATCH:
            foreach (Texture2D tex in texIconsWatches)
            {
                if (iconName == tex.name)
                    return (tex);
            }
            break;
        case eBodyCategory.NECKLACE:
            foreach (Texture2D tex in texIconsNecklaces)
            {
                if (iconName == tex.name)
                    return (tex);
            }
            break;
        case eBodyCategory.GLASSES:
            foreach (Texture2D tex in texIconsGlasses)
            {
                if (iconName == tex.name)
                    return (tex);
            }
            break;
		}
		
		// Search in Resources
		Texture2D texReturn = ResourcesAvatar.instance.GetIconTexture(category, iconName);
		// The result is null when neither the cache nor ResourcesAvatar has the icon, so callers
		// must handle a missing texture.
		if(texReturn != null)
			return (texReturn);
		
		return (null);
	}
	
	//
	// Monobehaviour Methods
	//
	private void Awake()
	{
		// Assigned before any other setup, so scripts that use the instance in their own Start
		// find it ready.
		instance = this;
		
		dataList = new List<AvatarItemResource>();
		
		// The menu's parent object is what slides. The component must therefore sit under a
		// parent, or this line throws.
		parentGameObject = transform.parent.gameObject;
		
		// Initial parent gameobject to be behind screen
		parentGameObject.transform.localPosition = Vector3.zero;
		
		// The closed position is read after the parent is snapped to its local origin. For
		// example, a parent at world y 0 gives a closed target of y 0 and an open target of y 194,
		// with x and z kept.
		targetClosedMenu = parentGameObject.transform.position;
		targetOpenMenu = targetClosedMenu + new Vector3(0f, 194f, 0f );
		
		// Built once and passed to every LeanTween.move call from ClosePanel and OpenPanel, so
		// both slides use the same easing and completion callback.
		hashEaseOutSine = new Hashtable();
		hashEaseOutSine.Add("ease", LeanTweenType.easeOutSine);
		hashEaseOutSine.Add("onComplete", "OnTweenCompleted");
		
		// The panel always starts closed at its parent's origin, which matches targetClosedMenu.
		currentState = ePanelState.CLOSED;
		previousState = ePanelState.CLOSED;
	}
	
	private void OnEnable()
	{
		// Each subscription is removed in OnDisable, so disabling the menu stops it from reacting
		// to these static events. Without the matching removal, a destroyed menu would keep
		// receiving them.
		EMS_UIScrollList.InterruptInputDetection += OnInterruptInputEvent;
		
		// Hook up events
		EMS_UIButton.InterruptInputDetection += OnInterruptInputEvent;
		EMS_UIRadioBtn.InterruptInputDetection += OnInterruptInputEvent;
		
		// Each enable hides the level-up arrow and resets the selection memory, so the first
		// category press afterwards counts as a new category and scrolls to item 0.
		sprHighlightLevelUp.SetActive(false);
		
		isFirstTimeViewed = true;
		lastCategory = 0;
		lastItem = 0;
	} 
	
	private void OnDisable()
	{
		// Mirrors the three subscriptions made in OnEnable.
		EMS_UIScrollList.InterruptInputDetection -= OnInterruptInputEvent;
		EMS_UIButton.InterruptInputDetection -= OnInterruptInputEvent;
		EMS_UIRadioBtn.InterruptInputDetection -= OnInterruptInputEvent;

		// Released here; BuildItemsScrollList assigns a new list before reading it, so a later
		// rebuild still works.
		dataList = null;
	}
	
	private void Start()
	{
		// The background button is shown only while the panel is open; OpenPanel and ClosePanel
		// toggle it.
		btnBgMainScreen.gameObject.SetActive(false);
		
		openAtStylePackId = string.Empty;
		// Another scene can ask for this menu to open on a pack by setting OpenSceneWithPack to 1
		// and CurrentPackName to the pack id. An empty name leaves openAtStylePackId empty, so
		// nothing is preselected.
		if(PlayerPrefs.HasKey("OpenSceneWithPack") && PlayerPrefs.GetInt("OpenSceneWithPack") == 1)
		{
			if(PlayerPrefs.HasKey("CurrentPackName") && PlayerPrefs.GetString("CurrentPackName") != string.Empty)
			{
				openAtStylePackId = PlayerPrefs.GetString("CurrentPackName");
			}
			
			// Both keys are cleared whether or not a name was found, so the request is used by one
			// scene load only.
			PlayerPrefs.SetInt("OpenSceneWithPack", 0);
			PlayerPrefs.SetString("CurrentPackName", string.Empty);
		}
		
		// Must run after openAtStylePackId is read above, because BuildCategoryScrollList consumes
		// and then clears it.
		BuildCategoryScrollList();
		
		isPanelLocked = false;
	}

	private void BuildCategoryScrollList()
	{
		// The whole category row is rebuilt from scratch on each call, including the call from
		// OnStylePackPurchasedEvent, so buttons for newly bought packs appear.
		categoryPicker.ClearList(true);

		bool isActive = false;
		UIListItemContainer item = null;
		EMS_UIRadioBtn radioBtn = null;

		// Skin, eyes, feet and the four jewellery categories are shown only when
		// PlayerManager.FairyLevel is above 0; top, hair, legs and skirt are always shown.
		if(PlayerManager.FairyLevel > 0)
		{
			item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategorySkin);
			// The item is switched on while its radio button is looked up, then put back to its
			// previous active state. GetComponentInChildren without includeInactive skips inactive
			// objects, so the lookup could return null on an inactive prefab copy.
			isActive = item.gameObject.activeSelf;
			item.gameObject.SetActive(true);
			radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
			radioBtn.methodToInvoke = "CategorySelected";
			radioBtn.scriptWithMethodToInvoke = this;
			// The integer given to invokationParameter1 is what CategorySelected receives and
			// casts to eBodyCategory, so it must equal that enum's value for the category. The
			// codes used here are 0 skin, 1 top, 5 eyes, 6 hair, 2 legs, 12 skirt, 3 feet, 8
			// bracelet, 9 watch, 10 necklace and 11 glasses.
			radioBtn.invokationParameter1 = 0;
			item.gameObject.SetActive(isActive);
		}

		item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryTop);
		isActive = item.gameObject.activeSelf;
		item.gameObject.SetActive(true);
		radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
		radioBtn.methodToInvoke = "CategorySelected";
		radioBtn.scriptWithMethodToInvoke = this;
		radioBtn.invokationParameter1 = 1;
		item.gameObject.SetActive(isActive);

		if(PlayerManager.FairyLevel > 0)
		{
			item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryEyes);
			isActive = item.gameObject.activeSelf;
			item.gameObject.SetActive(true);
			radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
			radioBtn.methodToInvoke = "CategorySelected";
			radioBtn.scriptWithMethodToInvoke = this;
			radioBtn.invokationParameter1 = 5;
			item.gameObject.SetActive(isActive);
		}

		item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryHair);
		isActive = item.gameObject.activeSelf;
		item.gameObject.SetActive(true);
		radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
		radioBtn.methodToInvoke = "CategorySelected";
		radioBtn.scriptWithMethodToInvoke = this;
		radioBtn.invokationParameter1 = 6;
		item.gameObject.SetActive(isActive);

		item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryLegs);
		isActive = item.gameObject.activeSelf;
		item.gameObject.SetActive(true);
		radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
		radioBtn.methodToInvoke = "CategorySelected";
		radioBtn.scriptWithMethodToInvoke = this;
		radioBtn.invokationParameter1 = 2;
		item.gameObject.SetActive(isActive);

		item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategorySkirt);
		isActive = item.gameObject.activeSelf;
		item.gameObject.SetActive(true);
		radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
		radioBtn.methodToInvoke = "CategorySelected";
		radioBtn.scriptWithMethodToInvoke = this;
		// The buttons appear in the order they are created, not in code order, which is why the
		// skirt sits among the clothes despite its code of 12.
		radioBtn.invokationParameter1 = 12; // INDEX TO PUT THIS IN WITH OTHER CLOTHES
		item.gameObject.SetActive(isActive);

		if(PlayerManager.FairyLevel > 0)
		{
			item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryFeet);
			isActive = item.gameObject.activeSelf;
			item.gameObject.SetActive(true);
			radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
			radioBtn.methodToInvoke = "CategorySelected";
			radioBtn.scriptWithMethodToInvoke = this;
			radioBtn.invokationParameter1 = 3;
			item.gameObject.SetActive(isActive);
		}
		
		// All four jewellery buttons share one fairy level check and are created together in this
		// order.
		if(PlayerManager.FairyLevel > 0)
		{
			item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryBracelet);
			isActive = item.gameObject.activeSelf;
			item.gameObject.SetActive(true);
			radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
			radioBtn.methodToInvoke = "CategorySelected";
			radioBtn.scriptWithMethodToInvoke = this;
			radioBtn.invokationParameter1 = 8; // INDEX TO PUT THIS IN WITH OTHER JEWLEY
			item.gameObject.SetActive(isActive);
			
			item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryWatch);
			isActive = item.gameObject.activeSelf;
			item.gameObject.SetActive(true);
			radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
			radioBtn.methodToInvoke = "CategorySelected";
			radioBtn.scriptWithMethodToInvoke = this;
			radioBtn.invokationParameter1 = 9; // INDEX TO PUT THIS IN WITH OTHER JEWLEY
			item.gameObject.SetActive(isActive);
			
			item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryNecklace);
			isActive = item.gameObject.activeSelf;
			item.gameObject.SetActive(true);
			radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
			radioBtn.methodToInvoke = "CategorySelected";
			radioBtn.scriptWithMethodToInvoke = this;
			radioBtn.invokationParameter1 = 10; // INDEX TO PUT THIS IN WITH OTHER JEWLEY
			item.gameObject.SetActive(isActive);

			item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryGlasses);
			isActive = item.gameObject.activeSelf;
			item.gameObject.SetActive(true);
			radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
			radioBtn.methodToInvoke = "CategorySelected";
			radioBtn.scriptWithMethodToInvoke = this;
			radioBtn.invokationParameter1 = 11;
			item.gameObject.SetActive(isActive);
		}

		// Purchased Style Pack Categories
		UIListItemContainer itemPurchased = null;
		int categoryToDisplay = -1;
		// Owned packs get a category button only when the pack is an avatar pack of the
		// FAIRY_LEVEL type and its id matches the Valentine or Zenvato id from GetCategoryPackId.
		List<PlayerManager.PlayerStylePackData> packs = PlayerManager.GetStylePacksOwned();
		foreach(PlayerManager.PlayerStylePackData packData in packs)
		{
			if(StylePacksManager.GetPackCategory(packData.Id) == "avatar")
			{
				if((int)StylePacksManager.GetPackType(packData.Id) == (int)ePackType.FAIRY_LEVEL)
				{
					if(GetCategoryPackId(eBodyCategory.PACK_VALENTINES) == packData.Id)
					{
						item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryPackValentine);
						isActive = item.gameObject.activeSelf;
						item.gameObject.SetActive(true);
						radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
						radioBtn.methodToInvoke = "CategorySelected";
						radioBtn.scriptWithMethodToInvoke = this;
						radioBtn.invokationParameter1 = (int)eBodyCategory.PACK_VALENTINES;
						item.gameObject.SetActive(isActive);

						// When the pack named in openAtStylePackId gets a button, that button and
						// its category are recorded for the scroll-and-select step at the end.
						if(openAtStylePackId != string.Empty && openAtStylePackId == packData.Id)
						{
							itemPurchased = item;
							stylePackBtn = radioBtn;
							categoryToDisplay = (int)eBodyCategory.PACK_VALENTINES;
						}
					}
					else if(GetCategoryPackId(eBodyCategory.PACK_ZENVATO) == packData.Id)
					{
						item = (UIListItemContainer)categoryPicker.CreateItem(pfbRBtnCategoryPackZenvato);
						isActive = item.gameObject.activeSelf;
						item.gameObject.SetActive(true);
						radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
						radioBtn.methodToInvoke = "CategorySelected";
						radioBtn.scriptWithMethodToInvoke = this;
						radioBtn.invokationParameter1 = (int)eBodyCategory.PACK_ZENVATO;
						item.gameObject.SetActive(isActive);

						if(openAtStylePackId != string.Empty && openAtStylePackId == packData.Id)
						{
							itemPurchased = item;
							stylePackBtn = radioBtn;
							categoryToDisplay = (int)eBodyCategory.PACK_ZENVATO;
						}
					}
				}
			}
		}
		
		// Available Categories
		itemPurchased = null;
		categoryToDisplay = -1;
		packs.Clear();
		packs = PlayerManager.GetStylePacksAvailable();
		foreach(PlayerManager.PlayerStylePackData packData in packs)
		{
			if(StylePacksManager.GetPackCategory(packData.Id) == "avatar")
			{
				if(StylePacksManager.GetPackType(packData.Id) == ePackType.UNLOCKABLE)
				{
					// Available avatar packs of the UNLOCKABLE type get a button whose prefab
					// comes from the pack's fairy level. GetCategoryIconPrefab never returns null
					// when the prefab fields are assigned, because unknown levels fall back to the
					// level 12 button.
					int fairyLevel = StylePacksManager.GetPackFairyLevel(packData.Id);
					GameObject prefab = GetCategoryIconPrefab(fairyLevel);
					
					if(prefab != null)
					{
						item = (UIListItemContainer)categoryPicker.CreateItem(prefab);
						isActive = item.gameObject.activeSelf;
						item.gameObject.SetActive(true);
						radioBtn = item.GetComponentInChildren<EMS_UIRadioBtn>();
						radioBtn.methodToInvoke = "CategorySelected";
						radioBtn.scriptWithMethodToInvoke = this;
						// Works out the category code from the fairy level. It relies on the level
						// pack values following PACK_LEVEL_12 in steps of one, as
						// GetCategoryPackId maps them. For example, level 14 gives an offset of 2
						// and so PACK_LEVEL_12 + 2, while level 9 is clamped to an offset of 0.
						int offset = fairyLevel - 12;
						if(offset < 0)
						{
							offset = 0;
						}
						radioBtn.invokationParameter1 = ((int)eBodyCategory.PACK_LEVEL_12) + offset;
						item.gameObject.SetActive(isActive);
						
						// Same recording step as for owned packs, so an available pack named in
						// openAtStylePackId is scrolled to and selected.
						if(openAtStylePackId != string.Empty && openAtStylePackId == packData.Id)
						{
							itemPurchased = item;
							stylePackBtn = radioBtn;
							categoryToDisplay = ((int)eBodyCategory.PACK_LEVEL_12) + (fairyLevel - 12);
						}
					}
				}
			}
		}
		
		// Scroll to the purchased style pack selected
		if(itemPurchased != null)
		{
			// Scrolls at once (zero duration) to the recorded button, then runs the same path as a
			// user press so the pack's items load and the panel opens.
			categoryPicker.ScrollToItem(itemPurchased, 0f);
			CategorySelected(categoryToDisplay);
			
			// The radio state is set 0.1 seconds later through Invoke rather than right away,
			// after the selection and scroll made just above.
			if(stylePackBtn != null)
			{
				// Activate the selected Radio btn
				Invoke("SetCategoryBtnStylePackActive", 0.1f);
			}
		}
		
		// Cleared so that later rebuilds do not jump to the same pack again.
		openAtStylePackId = string.Empty;
	}
	
	private GameObject GetCategoryIconPrefab(int fairyLevel)
	{
		// Maps fairy levels 12 to 17 to their category buttons; any other level gets the level 12
		// button.
		switch(fairyLevel)
		{
			case 12:
				return pfbRBtnCategoryLevel12;
			case 13:
				return pfbRBtnCategoryLevel13;
			case 14:
				return pfbRBtnCategoryLevel14;
			case 15:
				return pfbRBtnCategoryLevel15;
			case 16:
				return pfbRBtnCategoryLevel16;
			case 17:
				return pfbRBtnCategoryLevel17;
			default:
				return pfbRBtnCategoryLevel12;
		}
	}
	
	private string GetCategoryPackId(eBodyCategory category)
	{
		// Gives the style pack id for each pack category; BuildCategoryScrollList,
		// CategorySelected and BuildItemsScrollList all use it to tie a category code to a pack.
		switch(category)
		{
		case eBodyCategory.PACK_VALENTINES:
			return ("Pack00");
		case eBodyCategory.PACK_ZENVATO:
			return ("Pack02");
		case eBodyCategory.PACK_LEVEL_12:
			return ("Pack04");
		case eBodyCategory.PACK_LEVEL_13:
			return ("Pack06");
		case eBodyCategory.PACK_LEVEL_14:
			return ("Pack08");
		case eBodyCategory.PACK_LEVEL_15:
			return ("Pack10");
		case eBodyCategory.PACK_LEVEL_16:
			return ("Pack12");
		case eBodyCategory.PACK_LEVEL_17:
			return ("Pack14");
		}
		// Every other category, including all the clothing and jewellery ones, has no pack, and
		// callers test for this empty result with string.IsNullOrEmpty or by comparing ids.
		return string.Empty;
	}
	
	private void SetCategoryBtnStylePackActive()
	{
		// Puts the pack button into state 0 and lets its group update the other radio buttons,
		// then drops the reference so the highlight is applied once. It expects stylePackBtn to be
		// set, which BuildCategoryScrollList checks before the Invoke.
		stylePackBtn.SetState(0);
		stylePackBtn.ResetRadioButtonsInGroup();
		stylePackBtn = null;
	}
	
	public void LockPanel(bool isLocked)
	{
		// Set by outside code; CategorySelected and the rotate handlers read it.
		isPanelLocked = isLocked;
	}
	
	public void OnItemSelected(int index = 0)
	{
		// Only records the index, which the next CategorySelected scroll uses.
		lastItem = index;
	}

	public void OnChangeItemEvent(eBodyCategory category, string itemMaterial, string anim, int index = -1)
	{
		// The default of -1 means no index was given and is stored as 0, so the next scroll goes
		// to the top of the list.
		lastItem = (index == -1) ? 0 : index;
		
		ItemTemplate template = ItemTemplateManager.getTemplateFromPrefab(itemMaterial);
		if(template == null)
		{
			Debug.LogError("couldn't find "+itemMaterial);
			return;
		}
		
		// Items whose template slot is Wrist are equipped in the RightWrist slot; every other
		// template keeps its own slot.
		EquipmentItem item = new EquipmentItem(template, (template.ItemSlot != Slot.Wrist) ? template.ItemSlot : Slot.RightWrist);
		
		// Change Avatar
		AvatarManager.instance.OnChangeItemEvent(item, anim, true, index);
	}

	public void OnChangeItemLockedEvent(int fairyLevelRequired)
	{
		// Passes the required fairy level straight on to AvatarManager.
		AvatarManager.instance.OnChangeItemLockedEvent(fairyLevelRequired);
	}

	public void OnStylePackPurchasedEvent(string packId)
	{
		// Setting the id before the rebuild makes BuildCategoryScrollList scroll to the bought
		// pack's button, select it and highlight it.
		this.openAtStylePackId = packId;
		BuildCategoryScrollList();
	}

	public void ShowHighlightArrow()
	{
		sprHighlightLevelUp.SetActive(true);
	}

	//
	// Private Methods
	//
	
	///////////
	// This is called from within the UI button
	private void CategorySelected(int category)
	{
		// reset if new category
		if(category != lastCategory)
		{
			// lastItem is reset even when the code below returns early, so a locked pack press or
			// a locked panel still forgets the previous item.
			lastItem = 0;
		}
		
		// Display the buy overlay when a locked category is selected
		if(category >= (int)eBodyCategory.PACK_LEVEL_12)
		{
			// Only codes at or above PACK_LEVEL_12 are checked. When the pack exists and needs a
			// higher fairy level than the player has, the buy popup is shown instead of the items.
			string packId = GetCategoryPackId((eBodyCategory)category);
			if(!string.IsNullOrEmpty(packId))
			{
				if(StylePacksManager.DoesPackExist(packId))
				{
					if(StylePacksManager.GetPackFairyLevel(packId) > PlayerManager.FairyLevel)
					{
						if(PopupBuyItem.instance != null)
						{
							PopupBuyItem.instance.Show(packId);
						}
						
						// Close the avatar menu so we can see the buy item overlay
						if(currentState == ePanelState.OPEN)
						{
							// An open panel is slid closed after 0.15 seconds; a closed or sliding
							// panel is left as it is.
							Invoke("DelayedOpenCloseMenu", 0.15f);
						}
						
						// Returns before lastCategory is updated, so the locked pack is not
						// remembered as the current category.
						return;
					}
				}
			}
		}
		
		// Input is interrupted before the lock check, so even a press that is ignored below still
		// interrupts InputManagerAvatar.
		InputManagerAvatar.instance.InterruptInput();
		
		// If item button is pressed while panel is sliding away, ignore input
		if(isPanelLocked)
			return;
		
		// Set when the panel should toggle. Pressing the current category while open closes the
		// panel. A new category while open only swaps and scrolls the list. Any press while closed
		// or sliding schedules a toggle.
		bool isNewCategorySelected = false;
		
		// If category is changed, delete all items and rebuild the scroll list
		if(category != (int)eBodyCategory.NULL)
		{
			BuildItemsScrollList((eBodyCategory)category);
			
			// In every branch the item list is rebuilt first, so the list always shows the pressed
			// category even when the panel is about to close.
			if(category == lastCategory && currentState == ePanelState.OPEN)
			{
				// Close the menu after a short delay - just selecting the same item
				isNewCategorySelected = true;
			}
			else if(category != lastCategory && currentState == ePanelState.OPEN)
			{
				// Menu is open, but category has changed - scroll the list, but don't close/open
				itemPicker.ScrollToItem(lastItem, 0.2f);
			}
			else
			{
				// Category has changed
				isNewCategorySelected = true;
				
				// When the panel is closed, lastItem is already 0 for a new category, so the list
				// scrolls to the top while the panel slides in.
				itemPicker.ScrollToItem(lastItem, 0.2f);
			}
		}
		
		// Toggle position of slider in/out
		if(isNewCategorySelected )
		{
			// Uses a 0.35 second delay for the first toggle after enable and 0.15 seconds
			// afterwards. A toggle that lands while TWEENING does nothing, because
			// DelayedOpenCloseMenu handles only CLOSED and OPEN.
			if(isFirstTimeViewed)
				Invoke("DelayedOpenCloseMenu", 0.35f);
			else
				Invoke("DelayedOpenCloseMenu", 0.15f);
			
			isFirstTimeViewed = false;
		}
		
		// A NULL category skips the rebuild and the toggle but is still stored here, and the click
		// sound still plays.
		lastCategory = category;
		
		// Play click when category is selected
		if(SoundFXManager.instance != null)
		{
			SoundFXManager.instance.PlaySound("MenuClick");
		}
	}
	
	private void DelayedOpenCloseMenu()
	{
		// Toggles the panel from its settled state; a TWEENING state matches no case, so the call
		// is dropped.
		switch(currentState)
		{
		case ePanelState.CLOSED:
			OpenPanel();
			break;
		case ePanelState.OPEN:
			ClosePanel();
			break;
		}
	}
	
	private void ClosePanel()
	{
		// Hides the background button and returns the avatar camera to its normal view before the
		// slide, so both happen at once.
		btnBgMainScreen.gameObject.SetActive(false);
		
		CameraAvatar.instance.OnNormalViewEvent();

		// Start animating the main panel holder
		LeanTween.move(parentGameObject, targetClosedMenu, 0.3f, hashEaseOutSine);
		
		// Set State
		previousState = currentState;
		// Stays TWEENING until OnTweenCompleted reads previousState (OPEN here) and sets CLOSED.
		currentState = ePanelState.TWEENING;
	}
	
	private void OpenPanel()
	{
		// Shows the background button, zooms the camera out and hides the level-up arrow before
		// the slide.
		btnBgMainScreen.gameObject.SetActive(true);
		
		CameraAvatar.instance.OnZoomedOutViewEvent();

		sprHighlightLevelUp.SetActive(false);

		// Start animating the main panel holder
		LeanTween.move(parentGameObject, targetOpenMenu, 0.3f, hashEaseOutSine);
		
		// Set State
		previousState = currentState;
		// Stays TWEENING until OnTweenCompleted sees previousState CLOSED and sets OPEN.
		currentState = ePanelState.TWEENING;
	}

	private void OnRotateLeftEvent()
	{
		// Rotates the avatar camera by +1 for left and -1 for right, and does nothing while the
		// panel is locked.
		if(!isPanelLocked)
			CameraAvatar.instance.OnRotateCameraEvent(1);
	}
	
	private void OnRotateRightEvent()
	{
		if(!isPanelLocked)
			CameraAvatar.instance.OnRotateCameraEvent(-1);
	}
	
	private void OnInterruptInputEvent()
	{
		// Shared handler for the three InterruptInputDetection events hooked up in OnEnable; all
		// of them lead to the same input interrupt.
		InputManagerAvatar.instance.InterruptInput();
	}
	
	private void OnTweenCompleted()
	{
		// Works out the settled state from the state before the tween: CLOSED becomes OPEN and
		// OPEN becomes CLOSED. Any other previous state leaves currentState at TWEENING.
		switch(previousState)
		{
		case ePanelState.CLOSED:
			currentState = ePanelState.OPEN;
			break;
		case ePanelState.OPEN:
			currentState = ePanelState.CLOSED;
			break;
		}
	}
	
	private void BuildItemsScrollList(eBodyCategory category)
	{
		// Rebuilds the item list for one category without clearing it. Each shown item takes the
		// next slot, index 0, 1, 2 and so on. An existing list entry is reused, and a new one is
		// created only when index reaches the list count. Leftover entries are removed at the end.
		dataList = null;
		
		AvatarItemData itemUI = null;
		List<AvatarItemData> stylePackItems = null;
		
		UIListItemContainer listItem = null;
		int index = 0;
		
		// The twelve plain categories read their item data from ResourcesAvatar. Every other code,
		// including the pack categories, goes to the default branch.
		switch(category)
		{
			case eBodyCategory.SKIN:
			// Loop through the resourcemanager
			dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.SKIN);
			// An empty data list shows no items; index stays 0, and the trim at the end removes
			// every existing entry.
			if(dataList.Count > 0)
			{
				for(int i=0; i<dataList.Count; i++)
				{
					// Cache item's icon
					if(texIconsSkins.Count < dataList.Count)
					{
						// Caches icons in data list order until the cache is as long as the data
						// list. After the first build, texIconsSkins[i] is reused without asking
						// ResourcesAvatar again.
						texIconsSkins.Add(ResourcesAvatar.instance.GetIconTexture(
									eBodyCategory.SKIN,
								dataList[i].IconTexture));
					}
					
					// For skin, face and eyes, the item record is found through the cached
					// texture's name, so the icon must exist and its name must match the item's
					// icon name.
					itemUI = AvatarItemsManager.GetAvatarItemByIconName(texIconsSkins[i].name);
					
					// Determine Purchase State
					eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
					// The player's saved state overrides the item's state unless it is NULL. Items
					// left HIDDEN get no list slot and do not advance index.
					if(itemState != eItemState.NULL)
					{
						itemUI.state = itemState;
					}
					
					if(itemUI.state != eItemState.HIDDEN)
					{
						// Grab an active item or create a new one
						if(index >= itemPicker.Count)
						{
							// Created entries are added at the end of the list, which is where
							// index points once all existing entries are used.
							listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
						}
						else
						{
							listItem = (UIListItemContainer)itemPicker.GetItem(index);
						}
						index++;
						// Each item button holds its logic on a child named "Manager"; Init gives
						// it the item record, the icon and the material to apply when it is
						// chosen.
						ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
						
						// Init the item's data
						item.Init(itemUI, texIconsSkins[i], dataList[i].AvatarMaterial);
					}
				}
			}
			break;

			case eBodyCategory.TOP:
			// Loop through the resourcemanager
			dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.TOP);
			if(dataList.Count > 0)
			{
				for(int i=0; i<dataList.Count; i++)
				{
					// Unlike skin, face and eyes, the other plain categories find the item record
					// from the data entry's icon name. They skip any item whose packId is not the
					// string "NULL", so pack items appear only under their pack category.
					itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
					
					// Check whether the item belongs to a Style Group and is not unlocked
					if(itemUI.packId != "NULL")
					{
						// Don't display an item if it's part of a pack
						continue;
					}
					
					// Cache item's icon
					if(texIconsTops.Count < dataList.Count)
					{
						texIconsTops.Add(ResourcesAvatar.instance.GetIconTexture(
									eBodyCategory.TOP,
								dataList[i].IconTexture));
					}
					
					// Determine Purchase State
					eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
					if(itemState != eItemState.NULL)
					{
						itemUI.state = itemState;
					}
					
					if(itemUI.state != eItemState.HIDDEN)
					{
						// Grab an active item or create a new one
						if(index >= itemPicker.Count)
						{
							listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
						}
						else
						{
							listItem = (UIListItemContainer)itemPicker.GetItem(index);
						}
						index++;
						ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
						
						// Init the item's data
						item.Init(itemUI, texIconsTops[i], dataList[i].AvatarMaterial);
					}
				}
			}
			break;
				
			case eBodyCategory.FACE:
			// Loop through the resourcemanager
			dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.FACE);
			if(dataList.Count > 0)
			{
				for(int i=0; i<dataList.Count; i++)
				{
					// Cache item's icon
					if(texIconsFaces.Count < dataList.Count)
					{
						texIconsFaces.Add(ResourcesAvatar.instance.GetIconTexture(
									eBodyCategory.FACE,
								dataList[i].IconTexture));
					}

					itemUI = AvatarItemsManager.GetAvatarItemByIconName(texIconsFaces[i].name);
					
					// Determine Purchase State
					eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
					if(itemState != eItemState.NULL)
					{
						itemUI.state = itemState;
					}
					
					if(itemUI.state != eItemState.HIDDEN)
					{
						// Grab an active item or create a new one
						if(index >= itemPicker.Count)
						{
							listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
						}
						else
						{
							listItem = (UIListItemContainer)itemPicker.GetItem(index);
						}
						index++;
						// Face items pass an empty material and their data list position i, unlike
						// the other skin-type categories, which pass a material and no index.
						ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
						
						// Init the item's data
						item.Init(itemUI, texIconsFaces[i], string.Empty, i);
					}
				}
			}
			break;

			case eBodyCategory.EYES:
			// Loop through the resourcemanager
			dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.EYES);
			if(dataList.Count > 0)
			{
				for(int i=0; i<dataList.Count; i++)
				{
					// Cache item's icon
					if(texIconsEyes.Count < dataList.Count)
					{
						texIconsEyes.Add(ResourcesAvatar.instance.GetIconTexture(
									eBodyCategory.EYES,
								dataList[i].IconTexture));
					}
					
					itemUI = AvatarItemsManager.GetAvatarItemByIconName(texIconsEyes[i].name);
					
					// Determine Purchase State
					eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
					if(itemState != eItemState.NULL)
					{
						itemUI.state = itemState;
					}
					
					if(itemUI.state != eItemState.HIDDEN)
					{
						// Grab an active item or create a new one
						if(index >= itemPicker.Count)
						{
							listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
						}
						else
						{
							listItem = (UIListItemContainer)itemPicker.GetItem(index);
						}
						index++;
						ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
						
						// Init the item's data
						item.Init(itemUI, texIconsEyes[i], dataList[i].AvatarMaterial);
					}
				}
			}
			break;
			
			case eBodyCategory.HAIR:
			// Loop through the resourcemanager
			dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.HAIR);
			if(dataList.Count > 0)
			{
				for(int i=0; i<dataList.Count; i++)
				{
					// Check whether the item belongs to a Style Group and is not unlocked
					itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
					if(itemUI.packId != "NULL")
					{
						// Don't display an item if it's part of a pack
						continue;
					}
					
					// Cache item's icon
					if(texIconsHair.Count < dataList.Count)
					{
						texIconsHair.Add(ResourcesAvatar.instance.GetIconTexture(
									eBodyCategory.HAIR,
								dataList[i].IconTexture));
					}
					
					// Determine Purchase State
					eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
					if(itemState != eItemState.NULL)
					{
						itemUI.state = itemState;
					}
					
					if(itemUI.state != eItemState.HIDDEN)
					{
						// Grab an active item or create a new one
						if(index >= itemPicker.Count)
						{
							listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
						}
						else
						{
							listItem = (UIListItemContainer)itemPicker.GetItem(index);
						}
						index++;
						ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
						
						// Init the item's data
						item.Init(itemUI, texIconsHair[i], dataList[i].AvatarMaterial);
					}
				}
			}
			break;
				
			case eBodyCategory.LEGS:
			dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.LEGS);
			if(dataList.Count > 0)
			{
				for(int i=0; i<dataList.Count; i++)
				{
					// Check whether the item belongs to a Style Group and is not unlocked
					itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
					if(itemUI.packId != "NULL")
					{
						// Don't display an item if it's part of a pack
						continue;
					}
					
					// Cache item's icon
					if(texIconsLegs.Count < dataList.Count)
					{
						texIconsLegs.Add(ResourcesAvatar.instance.GetIconTexture(
									eBodyCategory.LEGS,
								dataList[i].IconTexture));
					}
					
					// Determine Purchase State
					eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
					if(itemState != eItemState.NULL)
					{
						itemUI.state = itemState;
					}
					
					if(itemUI.state != eItemState.HIDDEN)
					{
						// Grab an active item or create a new one
						if(index >= itemPicker.Count)
						{
							listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
						}
						else
						{
							listItem = (UIListItemContainer)itemPicker.GetItem(index);
						}
						index++;
						ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
						
						// Init the item's data
						item.Init(itemUI, texIconsLegs[i], dataList[i].AvatarMaterial);
					}
				}
			}
			break;

			case eBodyCategory.SKIRT:
			dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.SKIRT);
			if(dataList.Count > 0)
			{
				for(int i=0; i<dataList.Count; i++)
				{
					// Check whether the item belongs to a Style Group and is not unlocked
					itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
					if(itemUI.packId != "NULL")
					{
						// Don't display an item if it's part of a pack
						continue;
					}
					
					// Cache item's icon
					if(texIconsSkirts.Count < dataList.Count)
					{
						texIconsSkirts.Add(ResourcesAvatar.instance.GetIconTexture(
									eBodyCategory.SKIRT,
								dataList[i].IconTexture));
					}
					
					// Determine Purchase State
					eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
					if(itemState != eItemState.NULL)
					{
						itemUI.state = itemState;
					}
					
					if(itemUI.state != eItemState.HIDDEN)
					{
						// Grab an active item or create a new one
						if(index >= itemPicker.Count)
						{
							listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
						}
						else
						{
							listItem = (UIListItemContainer)itemPicker.GetItem(index);
						}
						index++;
						ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
						
						// Init the item's data
						item.Init(itemUI, texIconsSkirts[i], dataList[i].AvatarMaterial);
					}
				}
			}
			break;

			case eBodyCategory.FEET:
			dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.FEET);
			if(dataList.Count > 0)
			{
				for(int i=0; i<dataList.Count; i++)
				{
					// Check whether the item belongs to a Style Group and is not unlocked
					itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
					if(itemUI.packId != "NULL")
					{
						// Don't display an item if it's part of a pack
						continue;
					}
					
					// Cache item's icon
					if(texIconsFeet.Count < dataList.Count)
					{
						texIconsFeet.Add(ResourcesAvatar.instance.GetIconTexture(
									eBodyCategory.FEET,
								dataList[i].IconTexture));
					}
					
					// Determine Purchase State
					eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
					if(itemState != eItemState.NULL)
					{
						itemUI.state = itemState;
					}
					
					if(itemUI.state != eItemState.HIDDEN)
					{
						// Grab an active item or create a new one
						if(index >= itemPicker.Count)
						{
							listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
						}
						else
						{
							listItem = (UIListItemContainer)itemPicker.GetItem(index);
						}
						index++;
						ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
						
						// Init the item's data
						item.Init(itemUI, texIconsFeet[i], dataList[i].AvatarMaterial);
					}
				}
			}
			break;

            case eBodyCategory.BRACELET:
            dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.BRACELET);
            if (dataList.Count > 0)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    // Check whether the item belongs to a Style Group and is not unlocked
                    itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
                    if (itemUI.packId != "NULL")
                    {
                        // Don't display an item if it's part of a pack
                        continue;
                    }

                    // Cache item's icon
                    if (texIconsBracelets.Count < dataList.Count)
                    {
                        texIconsBracelets.Add(ResourcesAvatar.instance.GetIconTexture(
                                    eBodyCategory.BRACELET,
                                dataList[i].IconTexture));
                    }

                    // Determine Purchase State
                    eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
                    if (itemState != eItemState.NULL)
                    {
                        itemUI.state = itemState;
                    }

                    if (itemUI.state != eItemState.HIDDEN)
                    {
                        // Grab an active item or create a new one
                        if (index >= itemPicker.Count)
                        {
                            listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
                        }
                        else
                        {
                            listItem = (UIListItemContainer)itemPicker.GetItem(index);
                        }
                        index++;
                        // Jewellery items pass the accessory prefab instead of a material, along
                        // with their data list position i.
                        ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();

                        // Init the item's data
						item.Init(itemUI, texIconsBracelets[i], dataList[i].AccessoryPrefab, i);
                    }
                }
            }
            break;
			
            case eBodyCategory.WATCH:
            dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.WATCH);
            if (dataList.Count > 0)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    // Check whether the item belongs to a Style Group and is not unlocked
                    itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
                    if (itemUI.packId != "NULL")
                    {
                        // Don't display an item if it's part of a pack
                        continue;
                    }

                    // Cache item's icon
                    if (texIconsWatches.Count < dataList.Count)
                    {
                        texIconsWatches.Add(ResourcesAvatar.instance.GetIconTexture(
                                    eBodyCategory.WATCH,
                                dataList[i].IconTexture));
                    }

                    // Determine Purchase State
                    eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
                    if (itemState != eItemState.NULL)
                    {
                        itemUI.state = itemState;
                    }

                    if (itemUI.state != eItemState.HIDDEN)
                    {
                        // Grab an active item or create a new one
                        if (index >= itemPicker.Count)
                        {
                            listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
                        }
                        else
                        {
                            listItem = (UIListItemContainer)itemPicker.GetItem(index);
                        }
                        index++;
                        ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();

                        // Init the item's data
                        item.Init(itemUI, texIconsWatches[i], dataList[i].AccessoryPrefab, i);
                    }
                }
            }
            break;

            case eBodyCategory.NECKLACE:
            dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.NECKLACE);
            if (dataList.Count > 0)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    // Check whether the item belongs to a Style Group and is not unlocked
                    itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
                    if (itemUI.packId != "NULL")
                    {
                        // Don't display an item if it's part of a pack
                        continue;
                    }

                    // Cache item's icon
                    if (texIconsNecklaces.Count < dataList.Count)
                    {
                        texIconsNecklaces.Add(ResourcesAvatar.instance.GetIconTexture(
                                    eBodyCategory.NECKLACE,
                                dataList[i].IconTexture));
                    }

                    // Determine Purchase State
                    eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
                    if (itemState != eItemState.NULL)
                    {
                        itemUI.state = itemState;
                    }

                    if (itemUI.state != eItemState.HIDDEN)
                    {
                        // Grab an active item or create a new one
                        if (index >= itemPicker.Count)
                        {
                            listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
                        }
                        else
                        {
                            listItem = (UIListItemContainer)itemPicker.GetItem(index);
                        }
                        index++;
                        ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();

                        // Init the item's data
						item.Init(itemUI, texIconsNecklaces[i], dataList[i].AccessoryPrefab, i);
                    }
                }
            }
            break;

            case eBodyCategory.GLASSES:
            dataList = ResourcesAvatar.instance.GetAvatarDataList(eBodyCategory.GLASSES);
            if (dataList.Count > 0)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    // Check whether the item belongs to a Style Group and is not unlocked
                    itemUI = AvatarItemsManager.GetAvatarItemByIconName(dataList[i].IconTexture);
                    if (itemUI.packId != "NULL")
                    {
                        // Don't display an item if it's part of a pack
                        continue;
                    }

                    // Cache item's icon
                    if (texIconsGlasses.Count < dataList.Count)
                    {
                        texIconsGlasses.Add(ResourcesAvatar.instance.GetIconTexture(
                                    eBodyCategory.GLASSES,
                                dataList[i].IconTexture));
                    }

                    // Determine Purchase State
                    eItemState itemState = PlayerManager.GetAvatarItemState(itemUI.id);
                    if (itemState != eItemState.NULL)
                    {
                        itemUI.state = itemState;
                    }

                    if (itemUI.state != eItemState.HIDDEN)
                    {
                        // Grab an active item or create a new one
                        if (index >= itemPicker.Count)
                        {
                            listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
                        }
                        else
                        {
                            listItem = (UIListItemContainer)itemPicker.GetItem(index);
                        }
                        index++;
                        ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();

                        // Init the item's data
						item.Init(itemUI, texIconsGlasses[i], dataList[i].AccessoryPrefab, i);
                    }
                }
            }
            break;
			
			default:
			
				// Check purchased style packs
				string packId = GetCategoryPackId(category);
				// Pack categories list their items from AvatarItemsManager by pack id. A code with
				// no pack id, or a pack that does not exist, adds nothing, so the trim below
				// empties the list.
				if(!string.IsNullOrEmpty(packId))
				{
					if(StylePacksManager.DoesPackExist(packId))
					{
						// Get the items in the selected style pack
						stylePackItems = AvatarItemsManager.GetItemsByStylePackId(packId);
						for(int i=0; i<stylePackItems.Count; i++)
						{
							// Grab an active item or create a new one
							if(index >= itemPicker.Count)
							{
								listItem = (UIListItemContainer)itemPicker.CreateItem(pfbBtnAvatarItem);
							}
							else
							{
								listItem = (UIListItemContainer)itemPicker.GetItem(index);
							}
							index++;
							
							ScrollListAvatarItem item = listItem.transform.FindChild("Manager").GetComponent<ScrollListAvatarItem>();
							
							// If Pack is the FairyLevel Type, display all items as Owned
							if((int)StylePacksManager.GetPackType(packId) == (int)ePackType.FAIRY_LEVEL)
							{
								// Items in a FAIRY_LEVEL pack are always shown as OWNED. Items in
								// other packs are OWNED only when the player's saved state says
								// so, and AVAILABLE otherwise.
								stylePackItems[i].state = eItemState.OWNED;
							}
							// Determine Purchase State
							else
							{
								eItemState itemState = PlayerManager.GetAvatarItemState(stylePackItems[i].id);
								if(itemState == eItemState.OWNED)
								{
									stylePackItems[i].state = itemState;
								}
								else
								{
									// Set the items state as AVAILABLE since it is part of a style pack
									stylePackItems[i].state = eItemState.AVAILABLE;
								}
							}
							
							// Pack items are looked up by their own category and texture name each
							// time instead of through the icon caches. Jewellery types use the
							// accessory prefab and all other types the material.
							Texture2D texItemIcon = ResourcesAvatar.instance.GetIconTexture(stylePackItems[i].type, stylePackItems[i].texture2D);
							AvatarItemResource dataItem = ResourcesAvatar.instance.GetAvatarItemResource(stylePackItems[i].type, stylePackItems[i].texture2D);
							
							// Init the item's data
                            if (stylePackItems[i].type == eBodyCategory.BRACELET || stylePackItems[i].type == eBodyCategory.WATCH || stylePackItems[i].type == eBodyCategory.GLASSES || stylePackItems[i].type == eBodyCategory.NECKLACE)
                                item.Init(stylePackItems[i], texItemIcon, dataItem.AccessoryPrefab, i);
                            else
								item.Init(stylePackItems[i], texItemIcon, dataItem.AvatarMaterial, i);
						}
					}
				}
			break;
		}
		
		// If there are unused list items, destroy them -- which only happens if we're displaying a 
		//	style pack of less item size than the standard item lists
		int numUnused = (itemPicker.Count - index);
		// Removes entries left over from a longer previous list, always from the end. For example,
		// a list of 20 entries rebuilt with 6 shown items gives numUnused 14, and the last 14
		// entries are removed.
		while(numUnused > 0)
		{
			numUnused--;
			itemPicker.RemoveItem((itemPicker.Count - 1), true);
		}
	}
}
