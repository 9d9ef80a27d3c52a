/*
 * Drives a sliding customisation panel that, depending on its ShopType, lists either shop
 * templates to buy or owned inventory items for appearance, clothing or dorm furniture categories.
 * Clicks are routed to avatar previews, equipping, purchases or room placement. Start lays out
 * anchors and the open and closed positions, builds the category tabs and the shop list, then
 * closes the panel. SetOpenState and UpdateOpenState hand the slide animation to MenuTabStatics,
 * using positions computed once in SetUpObjects. Previews are tracked in m_testingItem and
 * m_lastWornItem so ReplaceTryItem can restore the avatar, and m_needsRefresh defers a list
 * rebuild to the next Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_CustomisePanel : MonoBehaviour, IHudManagedPanel, IMenuTabPage
{
	/// <summary>
	/// Static, so the loaded popup prefab is shared by every instance of this panel; the three
	/// prefab fields below are per instance and are also loaded on first use.
	/// </summary>
	private static UnityEngine.Object pfbCraftBuyPopup;
	private UnityEngine.Object pfbCategoryBtn;
	private UnityEngine.Object pfbCustomiseObject;
	private UnityEngine.Object pfbBuyCustomiseObject;
	/// <summary>
	/// The ShopType picks the category set and the open-button sprite in SetUpForCustomiseCategory;
	/// None (-1) is only used to mark that no panel type is open in CurrentOpenCustomisation.
	/// </summary>
	public enum ShopType {None=-1, Appearance, Clothes, Dorm}
	/// <summary>
	/// Left mirrors the panel: its anchors are flipped, it slides off the other side and entries
	/// are positioned mirrored. Center behaves like Right here, because only Left is ever tested.
	/// </summary>
	public enum StartPosition {Right, Left, Center}
	
	/// <summary>
	/// Tabs created by SetUpForCustomiseCategory; each call appends to this list.
	/// </summary>
	private List<UI_CategoryButton> m_categoryButton = new List<UI_CategoryButton>();
	
	private List<Category> m_availableCategories = new List<Category>();
	
	public UI_Hud m_hudLink;
	public UIScrollView m_categoriesScroll;
	public UIPanel m_pnlCraftItems;
	public UIScrollView m_scrollCraftItems;
	public UI_CustomisePanel.StartPosition m_startLocation;
	public UIWidget m_controlsWidget;
	public UIWidget m_controlLeftRight;
	private List<UI_CustomisationItem>m_craftItems = new List<UI_CustomisationItem>();
	private List<UI_BuyCustomisation>m_buyItems = new List<UI_BuyCustomisation>();
	/// <summary>
	/// Category whose items are listed; in bag mode NA is sent as a null filter array rather than
	/// as a category.
	/// </summary>
	private Category m_currentCategory = Category.NA;
	
	/// <summary>
	/// Decides whether the panel drives the room editor (Dorm) or the avatar preview, and which
	/// categories it offers.
	/// </summary>
	public ShopType m_customiseCategory = ShopType.Clothes;
	/// <summary>
	/// Static and shared by all panel instances: holds the type of whichever panel last entered
	/// Opening or Open. It is reset to None only by a panel of that same type when it closes, and
	/// it picks the camera angle.
	/// </summary>
	private static ShopType CurrentOpenCustomisation = ShopType.None;
	
	// Scale open/close
	public UIWidget m_pageWidget = null;
	
	private UI_Menu.MenuState m_currentOpenState = UI_Menu.MenuState.Closed;
	/// <summary>
	/// Passed by ref to MenuTabStatics, which advances it while the page slides.
	/// </summary>
	private float m_openTransition = 0;
	
	public UIButton m_btnToggleShop;
	public UIButton m_btnClose;
	public UIButton m_btnOpen;
	public UIWidget m_imgSelectedImage;
	public UISprite m_imgBack;
	
	
	public Camera m_customiseCam = null;
	
	//RoomEdtit variables
	private bool m_inShopMode = true;
	
	/// <summary>
	/// Local positions of the page widget when fully open and fully closed; see SetUpObjects for
	/// how the closed one is derived.
	/// </summary>
	private Vector3 m_openPos;
	private Vector3 m_closePos;
	private bool m_needsRefresh = false;
	
	
	//Room Editor Stuff
	private LevelObject m_lastSelectedObject = null;
	/// <summary>
	/// m_framesVisableSinceStart counts open frames until the one-time scroll reset in
	/// UpdateOpenState has run.
	/// </summary>
	private bool m_firstUpdateComplete = false;
	private int m_framesVisableSinceStart = 0;
	
	/// <summary>
	/// Owned or always-available item the avatar wore in a slot before an unowned item was
	/// previewed there; ReplaceTryItem puts it back.
	/// </summary>
	private EquipmentItem m_lastWornItem = null;
	/// <summary>
	/// Unowned item currently on the avatar as a preview only.
	/// </summary>
	private EquipmentItem m_testingItem = null;
	/// <summary>
	/// Wrist item waiting for a left or right choice; while it is non-null, Update shows
	/// m_controlLeftRight on non-Dorm panels.
	/// </summary>
	private ItemTemplate m_pendingDecisionItem = null;
	private UI_BuyPopup m_buyPopup = null;
	
	/// <summary>
	/// Page widget heights applied by BuildShopItems and BuildBagItems respectively.
	/// </summary>
	private int BuyHeight = 390;
	private int BagHeight = 468;
	
	/// <summary>
	/// SetUpObjects is called from Start, SetOpenState and UpdateOpenState, so this flag makes only
	/// the first of those calls do the layout.
	/// </summary>
	private bool m_objectsSet = false;
	
	void Start()
	{
		// Must come first: SetOpenState needs the open and closed positions, and for Left the
		// category panel's anchors are flipped before tab positions are read from its clip region.
		SetUpObjects();
		 
		SetUpForCustomiseCategory(m_customiseCategory);
		
		// Relies on m_currentCategory having been set to the first tab's category by the previous
		// call.
		BuildShopItems();
		
		// Closing at start also shows the open button; ReplaceTryItem has nothing to restore yet.
		SetOpenState(UI_Menu.MenuState.Closed);
		
		m_controlsWidget.gameObject.SetActive(false);
		m_controlLeftRight.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only the first call while no popup exists creates it, subscribes this panel's callbacks,
	/// slides the panel closed and registers the popup with the HUD. A later call just refills the
	/// existing popup.
	/// </summary>
	internal void OpenBuyPopup(ItemTemplate itemToBuy)
	{
		if(m_buyPopup == null)
		{
			if(pfbCraftBuyPopup == null)
			{
				pfbCraftBuyPopup = Resources.Load("UI/pfbPurchasePopup");	
			}
			
			m_buyPopup = ((GameObject)GameObject.Instantiate(pfbCraftBuyPopup)).GetComponent<UI_BuyPopup>();
			m_buyPopup.CancelCallback += PurchaseCancelled;
			m_buyPopup.ConfirmCallback += FinalPurchaseConfirmed;
			// The popup is parented beside this panel, not under it, so it stays visible while the
			// page slides away.
			m_buyPopup.transform.parent = this.gameObject.transform.parent;
			m_buyPopup.transform.localScale = new Vector3(1,1,1);
			
			// m_buyPopup is already set here, so the Closed branch of SetOpenState skips
			// ReplaceTryItem and the preview stays on the avatar while the player decides.
			SetOpenState(UI_Menu.MenuState.Closed);
			
			m_hudLink.OpenPanel(m_buyPopup);
		}
		
		if(itemToBuy != null)
		{
			m_buyPopup.SetUpObject(itemToBuy.IconTemplate.GetTexture(IconTemplate.GetTypeForCategory(itemToBuy.ItemCategory), itemToBuy.ItemCategory), itemToBuy);
		}
	}
	
	///<summary>
	///Sets up the categories based upon the type, also passes in button to use.
	///</summary>
	private void SetUpForCustomiseCategory(ShopType customiseCategory)
	{
		// ShopType.None matches no case, so it leaves no categories and keeps this default sprite.
		string btnToUse = "btn_clothes";
		
		//We reset the available categories first of all
		m_availableCategories.Clear();
		
		switch(customiseCategory)
		{
		case ShopType.Appearance:
			m_availableCategories.Add(Category.Hair);
			m_availableCategories.Add(Category.Eyes);
			m_availableCategories.Add(Category.Skin);
			
			btnToUse = "btn_makeup";
			break;
		case ShopType.Clothes:
			m_availableCategories.Add(Category.Top);
			m_availableCategories.Add(Category.Skirt);
			m_availableCategories.Add(Category.Feet);
			m_availableCategories.Add(Category.Accessory);
			
			btnToUse = "btn_clothes";
			break;
		case ShopType.Dorm:
			m_availableCategories.Add(Category.Beds);
			m_availableCategories.Add(Category.Chairs);
			m_availableCategories.Add(Category.Desks);
			m_availableCategories.Add(Category.Wardrobes);
			m_availableCategories.Add(Category.Rugs);
			m_availableCategories.Add(Category.Shelves);
			m_availableCategories.Add(Category.Entertainment);
			m_availableCategories.Add(Category.Misc);
			m_availableCategories.Add(Category.DecorationFlooring);
			m_availableCategories.Add(Category.DecorationWallpaper);
			btnToUse = "btn_dormMenu";
			break;
		}
		
		m_btnOpen.normalSprite = btnToUse;
		m_btnOpen.hoverSprite = btnToUse;
		m_btnOpen.pressedSprite = btnToUse;
		m_btnOpen.disabledSprite = btnToUse;
		
		if(pfbCategoryBtn == null)
		{
			pfbCategoryBtn = Resources.Load("UI/Customisation/pfbCategoryBtn");
		}
		
		int heightClipIfNoScroll = 6;
		
		// Tabs sit from the left edge of the clip region (centre x minus half width) for Right, or
		// the right edge for Left, with the resting offset negated. Example: clip x 0 and width
		// 200 give xPos -100 and 92 for Right, and +100 and -92 for Left.
		float restingPosition = 92;
		float xPos = m_categoriesScroll.panel.baseClipRegion.x-m_categoriesScroll.panel.baseClipRegion.z/2;
		if(m_startLocation == StartPosition.Left)
		{
			restingPosition = -restingPosition;
			xPos = m_categoriesScroll.panel.baseClipRegion.x+m_categoriesScroll.panel.baseClipRegion.z/2;
		}
		Utils.DebugLog("m_categoriesScroll.panel.baseClipRegion:"+m_categoriesScroll.panel.baseClipRegion.ToString());
		for(int i = 0; i < m_availableCategories.Count; i++)
		{
			Category currentCate = m_availableCategories[i];
			UI_CategoryButton thisCate = ((GameObject)GameObject.Instantiate(pfbCategoryBtn)).GetComponent<UI_CategoryButton>();
			m_categoryButton.Add(thisCate);
			thisCate.transform.parent = m_categoriesScroll.transform;
			
			thisCate.SetUpForCategory(currentCate, this, heightClipIfNoScroll);
			thisCate.name = "Category"+currentCate.ToString();
			thisCate.MoveToPosition(i, restingPosition, xPos, m_categoriesScroll.panel.baseClipRegion.y);
			// The first category starts selected, and the highlight image sits 6 units below its
			// tab, the same offset TabPressed uses.
			if(i == 0)
			{
				m_currentCategory = currentCate;
				thisCate.SelectTab();
				m_imgSelectedImage.transform.localPosition  = thisCate.transform.localPosition+new Vector3(0,-6,0);
			}
		}
		
		m_categoriesScroll.ResetPosition();
	}
	
	/// <summary>
	/// Mirrors a widget's horizontal anchoring: relative values of 0 and 1 swap (other fractions
	/// are kept), absolute offsets are negated and the left and right anchors trade places.
	/// Example: left at (0, +10) and right at (1, -20) become left (0, +20) and right (1, -10).
	/// </summary>
	private void ReverseHorizontalAnchors(UIWidget widget)
	{
		UIRect.AnchorPoint leftAnchor = widget.leftAnchor;
		UIRect.AnchorPoint rightAnchor = widget.rightAnchor;
		
		Utils.DebugLog("leftAnchor: absolute:"+leftAnchor.absolute+" relative:"+leftAnchor.relative);
		Utils.DebugLog("rightAnchor: absolute:"+rightAnchor.absolute+" relative:"+rightAnchor.relative);
		
		if(leftAnchor.relative == 1)
		{
			leftAnchor.relative = 0;
		}
		else if(leftAnchor.relative == 0)
		{
			leftAnchor.relative = 1;
		}
		
		if(rightAnchor.relative == 1)
		{
			rightAnchor.relative = 0;
		}
		else if(rightAnchor.relative == 0)
		{
			rightAnchor.relative = 1;
		}
		
		leftAnchor.absolute = -leftAnchor.absolute;
		rightAnchor.absolute = -rightAnchor.absolute;
		
		widget.leftAnchor = rightAnchor;
		widget.rightAnchor = leftAnchor;
		widget.UpdateAnchors();
		
	}
	
	/// <summary>
	/// Same mirroring for a UIPanel, which exposes the same anchor points through UIRect.
	/// </summary>
	private void ReverseHorizontalAnchors(UIPanel widget)
	{
		UIRect.AnchorPoint leftAnchor = widget.leftAnchor;
		UIRect.AnchorPoint rightAnchor = widget.rightAnchor;
		
		Utils.DebugLog("leftAnchor: absolute:"+leftAnchor.absolute+" relative:"+leftAnchor.relative);
		Utils.DebugLog("rightAnchor: absolute:"+rightAnchor.absolute+" relative:"+rightAnchor.relative);
		
		if(leftAnchor.relative == 1)
		{
			leftAnchor.relative = 0;
		}
		else if(leftAnchor.relative == 0)
		{
			leftAnchor.relative = 1;
		}
		
		if(rightAnchor.relative == 1)
		{
			rightAnchor.relative = 0;
		}
		else if(rightAnchor.relative == 0)
		{
			rightAnchor.relative = 1;
		}
		
		leftAnchor.absolute = -leftAnchor.absolute;
		rightAnchor.absolute = -rightAnchor.absolute;
		
		widget.leftAnchor = rightAnchor;
		widget.rightAnchor = leftAnchor;
		widget.UpdateAnchors();
		
	}
	
	/// <summary>
	/// For Left it flips every anchored piece, including the scrollbar widgets and both scroll
	/// panels, and pivots the scroll content to the right. In every case it then records the slide
	/// positions and detaches the page's anchors.
	/// </summary>
	private void SetUpObjects()
	{
		
		if(m_objectsSet == false)
		{
		
		float openWidth = m_pageWidget.width;
		if(m_startLocation == StartPosition.Left)
		{
			openWidth = -m_pageWidget.width;
			
			ReverseHorizontalAnchors(m_pageWidget);
			
			ReverseHorizontalAnchors(m_btnToggleShop.GetComponent<UISprite>());
			ReverseHorizontalAnchors(m_btnClose.GetComponent<UISprite>());
			ReverseHorizontalAnchors(m_btnOpen.GetComponent<UISprite>());
			ReverseHorizontalAnchors(m_imgBack);
			
			
			UIWidget backgroundWidget = m_scrollCraftItems.horizontalScrollBar.backgroundWidget;
			UIWidget foregroundWidget = m_scrollCraftItems.horizontalScrollBar.foregroundWidget;
			
			ReverseHorizontalAnchors(backgroundWidget);
			ReverseHorizontalAnchors(foregroundWidget);
			
			ReverseHorizontalAnchors(m_scrollCraftItems.panel);
			
			m_scrollCraftItems.contentPivot = UIWidget.Pivot.Right;
			
			float baseWidth = m_categoriesScroll.panel.baseClipRegion.z;
			
			ReverseHorizontalAnchors(m_categoriesScroll.panel);
			m_categoriesScroll.contentPivot = UIWidget.Pivot.TopRight;
			
			
			
			m_scrollCraftItems.ResetPosition();
		}
		
		// Recorded after any mirroring, so the open position is the final anchored place. Example:
		// width 400 gives a closed position 400 units right of the open one for Right, or 400 left
		// for Left.
		m_openPos = m_pageWidget.gameObject.transform.localPosition;
		m_closePos = m_openPos + new Vector3(openWidth, 0, 0);
		
		m_pageWidget.leftAnchor.target = null;//null target so widget doesn't update anchors as it moves
		m_pageWidget.rightAnchor.target = null;
		m_objectsSet = true;
		}
	}
	
	/// <summary>
	/// Each frame it advances the slide. On Dorm panels it shows and tracks move controls over the
	/// highlighted object; on other panels it shows the wrist-choice controls. Finally it runs any
	/// deferred list rebuild.
	/// </summary>
	void Update()
	{
		UpdateOpenState();
		
		if(m_customiseCategory == ShopType.Dorm)
		{
			LevelObject curObject = LevelManager.instance.GetHighLightedObject();
			
			bool shouldBeOn = (curObject!=null);
			if(m_controlsWidget.gameObject.activeSelf != shouldBeOn)
			{
				m_controlsWidget.gameObject.SetActive(shouldBeOn);
			}
		
			if(m_lastSelectedObject != curObject)
			{
				// Only a change from nothing highlighted to an object closes an open list and
				// registers the panel with the HUD; switching objects or deselecting just updates
				// the tracking.
				if(m_lastSelectedObject == null)
				{//newly selected
					if(m_currentOpenState != UI_Menu.MenuState.Closed && m_currentOpenState != UI_Menu.MenuState.Closing)
					{
						SetOpenState(UI_Menu.MenuState.Closing);
					}
					
					m_hudLink.OpenPanel(this);
				}
				m_lastSelectedObject = curObject;
			}
		
		
			if(shouldBeOn)
			{
				if(m_customiseCam != null)
				{
					Vector3 renderPos = curObject.GetRenderPosition();
				
					Vector3 screenResult = m_customiseCam.WorldToScreenPoint(renderPos);
				
					UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
					
					// Grabbing vertical screen res and aspect ratio
					float scale = root.activeHeight / (float)Screen.height;
					// Converts the camera's screen point into UI-root units. Example: activeHeight
					// 768 on a 2048x1536 screen gives scale 0.5 and a 1024x768 space; a point at
					// (1536, 384) normalises to (0.75, 0.25), shifts to (256, -192) from centre,
					// and the controls land at (256, -32) after the 160 lift.
					float screenWidth = Mathf.Ceil(Screen.width * scale);
					float screenHeight = Mathf.Ceil(Screen.height * scale);
					
					//normalised positions
					float normalX = screenResult.x/Screen.width;
					float normalY = screenResult.y/Screen.height;
					
					UIRoot nguiRoot = UI_Hud.GetRoot();
					
					//the shift from the middle
					float xPos = (normalX-.5f) * screenWidth;
					float yPos = (normalY-.5f) * screenHeight;
					
					m_controlsWidget.transform.localPosition = new Vector3(xPos, yPos+160, 0);
				
				}
				
			}
		
		
		}
		else
		{
			if(m_controlLeftRight.gameObject.activeSelf != (m_pendingDecisionItem!=null))
			{
				m_controlLeftRight.gameObject.SetActive(m_pendingDecisionItem!=null);
			}
		}
		
		if(m_needsRefresh)
		{
			// Cleared before rebuilding and rebuilds whichever list is showing, so several
			// requests in one frame produce one rebuild.
			m_needsRefresh = false;
			if(m_inShopMode)
			{
				BuildShopItems();
			}
			else
			{
				BuildBagItems();
			}
			
		}
	}
	
	#region BuildMenu
	/// <summary>
	/// Swaps the page to the owned-items list. Skirt and Trousers share one filter, and NA passes a
	/// null filter. Existing entries are reused by matching Item references, and unmatched ones are
	/// destroyed afterwards.
	/// </summary>
	private void BuildBagItems()
	{
		DestroyShopItems();
		m_pageWidget.height = BagHeight;
		Category[] customFilters = null; 
		if(m_currentCategory == Category.Skirt || m_currentCategory == Category.Trousers)
		{
			customFilters = new Category[2]{Category.Skirt, Category.Trousers};
		}
		else if(m_currentCategory != Category.NA)
		{
			customFilters = new Category[1]{m_currentCategory};
		}
		
		List<Item> allPotentialPlayerItems = PlayerManager.PlayerInventory.getFilteredInventoryList(customFilters);
		List<UI_CustomisationItem> availableForRemove = new List<UI_CustomisationItem>(m_craftItems);
		m_craftItems.Clear();
		
		
		int newPlacedCount = 0;
		for(int i = 0; i < allPotentialPlayerItems.Count; i++)
		{
			Item currentItem = allPotentialPlayerItems[i];
			
			PlayerManager.PlacedDormItemData itemData = PlayerManager.GetPlacedInfoForTemplate(currentItem.Template);
			
			// An item is listed if none are placed, fewer are placed than owned, or its template
			// is always available. Example: 2 owned and 2 placed hides it unless the template is
			// AVAILABLE.
			if(itemData  == null || itemData.QuantityPlaced < currentItem.Quantity || currentItem.Template.InitialAvailablilty == eItemState.AVAILABLE)
			{
				UI_CustomisationItem playerItem = GetEntryForStringID(currentItem, availableForRemove, true);
				// The index counts listed items only, so skipped inventory entries leave no gaps
				// in the grid.
				playerItem.PositionForIndex(newPlacedCount, m_startLocation == StartPosition.Left);
				m_craftItems.Add(playerItem);
				newPlacedCount++;
			}
		}
		
		int newHeight = 1+Mathf.FloorToInt(newPlacedCount/2f);
		
		//This removes the leftover items
		for(int j = 0; j < availableForRemove.Count; j++)
		{
			UI_CustomisationItem itemToKill = availableForRemove[j];
			itemToKill.Destroy();		
		}
		availableForRemove.Clear();
		
		m_scrollCraftItems.ResetPosition();
	}
	
	private void DestroyShopItems()
	{
		for(int j = 0; j < m_buyItems.Count; j++)
		{
			UI_BuyCustomisation itemToKill = m_buyItems[j];
			itemToKill.Destroy();		
		}
		m_buyItems.Clear();
	}
	
	private void DestroyBagItems()
	{
		for(int j = 0; j < m_craftItems.Count; j++)
		{
			UI_CustomisationItem itemToKill = m_craftItems[j];
			itemToKill.Destroy();		
		}
		m_craftItems.Clear();
	}
	
	/// <summary>
	/// Shop counterpart of BuildBagItems. Every template returned for the filter is listed, and
	/// unlike the bag, NA is sent as a one-element array rather than null.
	/// </summary>
	private void BuildShopItems()
	{	
		DestroyBagItems();
		
		m_pageWidget.height = BuyHeight;
		Category[] customFilters = null; 
		if(m_currentCategory == Category.Skirt || m_currentCategory == Category.Trousers)
		{
			customFilters = new Category[2]{Category.Skirt, Category.Trousers};
		}
		else
		{
			customFilters = new Category[1]{m_currentCategory};
		}
		List<ItemTemplate> allPotentialShopItems = ItemTemplateManager.getFilteredShopItemTemplateList(customFilters, true);
		
		List<UI_BuyCustomisation> availableForRemove = new List<UI_BuyCustomisation>(m_buyItems);
		m_buyItems.Clear();
		
		int newPlacedCount = 0;
		for(int i = 0; i < allPotentialShopItems.Count; i++)
		{
			ItemTemplate currentItem = allPotentialShopItems[i];
			
			
				UI_BuyCustomisation playerItem = GetEntryForStringID(currentItem, availableForRemove, true);
				playerItem.PositionForIndex(newPlacedCount, m_startLocation == StartPosition.Left);
				playerItem.name = "shopItem"+currentItem.Name;
				m_buyItems.Add(playerItem);
				newPlacedCount++;
			
		}
		
		int newHeight = 1+Mathf.FloorToInt(newPlacedCount/2f);
		
		//This removes the leftover items
		for(int j = 0; j < availableForRemove.Count; j++)
		{
			UI_BuyCustomisation itemToKill = availableForRemove[j];
			itemToKill.Destroy();		
		}
		availableForRemove.Clear();
		
		m_scrollCraftItems.ResetPosition();
	}
	
//Bag Items
	private  UI_CustomisationItem GetEntryForStringID(Item playerItem, List<UI_CustomisationItem> refList, bool removeOnDiscovery)
	{
		// Looks up an existing entry by reference equality on BaseItem, refreshing its data.
		// Removing the match from refList leaves only unmatched entries there for the caller to
		// destroy; the loop returns straight after the removal, so the shifted indices are never
		// read.
		for(int i = 0; i < refList.Count; i++)
		{
			UI_CustomisationItem thisItem = refList[i];
			if(thisItem.BaseItem == playerItem)
			{
				thisItem.SetData(this, playerItem);
				if(removeOnDiscovery)
				{
					refList.Remove(thisItem);
				}
				return thisItem;
			}
		}
		
		return CreateEntryForStringID(playerItem);
	}
	
	 private  UI_CustomisationItem CreateEntryForStringID(Item playerItem )
	{
		if(pfbCustomiseObject == null)
		{
			pfbCustomiseObject = Resources.Load("UI/Customisation/pfbCustomiseObject");
		}
		
		UI_CustomisationItem newEntry = ((GameObject)GameObject.Instantiate(pfbCustomiseObject)).GetComponent<UI_CustomisationItem>();
		// Parented under the item panel with a reset local transform so PositionForIndex places it
		// relative to that panel.
		newEntry.gameObject.transform.parent = m_pnlCraftItems.transform;
		newEntry.gameObject.transform.localPosition = new Vector3(0,0,0);
		newEntry.gameObject.transform.localEulerAngles = new Vector3(0,0,0);
		newEntry.gameObject.transform.localScale = new Vector3(1,1,1);
		newEntry.SetData(this, playerItem);
		
		return newEntry;
	}
	
	//Shop Items
	 private  UI_BuyCustomisation GetEntryForStringID(ItemTemplate playerItem, List<UI_BuyCustomisation> refList, bool removeOnDiscovery)
	{
		// Shop counterpart: matches entries on their ItemTemplate instead of an inventory Item.
		for(int i = 0; i < refList.Count; i++)
		{
			UI_BuyCustomisation thisItem = refList[i];
			if(thisItem.BaseItem == playerItem)
			{
				thisItem.SetData(this, playerItem);
				if(removeOnDiscovery)
				{
					refList.Remove(thisItem);
				}
				return thisItem;
			}
		}
		
		return CreateEntryForStringID(playerItem);
	}
	
	private  UI_BuyCustomisation CreateEntryForStringID(ItemTemplate playerItem)
	{
		if(pfbBuyCustomiseObject == null)
		{
			pfbBuyCustomiseObject = Resources.Load("UI/Customisation/pfbBuyCustomiseObject");
		}
		
		UI_BuyCustomisation newEntry = ((GameObject)GameObject.Instantiate(pfbBuyCustomiseObject)).GetComponent<UI_BuyCustomisation>();
		newEntry.gameObject.transform.parent = m_pnlCraftItems.transform;
		newEntry.gameObject.transform.localPosition = new Vector3(0,0,0);
		newEntry.gameObject.transform.localEulerAngles = new Vector3(0,0,0);
		newEntry.gameObject.transform.localScale = new Vector3(1,1,1);
		newEntry.SetData(this, playerItem);
		
		
		return newEntry;
	}
	
	#endregion
	
	/// <summary>
	/// Starts the slide and registers with the HUD when a HUD link is set.
	/// </summary>
	public void OpenBoutique()
	{
		SetOpenState(UI_Menu.MenuState.Opening);
		
		if(m_hudLink != null)
		{
			m_hudLink.OpenPanel(this);
		}
	}
	
	public void CloseBoutique()
	{
		SetOpenState(UI_Menu.MenuState.Closing);
	}

	public void ToggleDisplay()
	{	
		// The sprite advertises the mode you would switch to: "btn_bagToggle" in shop mode and
		// "btn_shopToggle" in bag mode. All four button states get it, and MarkAsChanged redraws
		// the sprite.
		UISprite sprite = m_btnToggleShop.gameObject.GetComponent<UISprite>();
		String spriteToSet = "btn_bagToggle";
		
		m_inShopMode = !m_inShopMode;
		if(m_inShopMode)
		{
			BuildShopItems();
		}
		else
		{
			spriteToSet = "btn_shopToggle";
			BuildBagItems();
		}
		
		sprite.spriteName = spriteToSet;
		m_btnToggleShop.disabledSprite = spriteToSet;
		m_btnToggleShop.normalSprite = spriteToSet;
		m_btnToggleShop.pressedSprite = spriteToSet;
		m_btnToggleShop.hoverSprite = spriteToSet;
		sprite.MarkAsChanged();
	}

	internal void TabPressed( Category newCategory, GameObject btnObject)
	{
		// Pressing the current tab does nothing. Otherwise the preview is reverted before the list
		// changes, so an unowned preview does not carry into another category.
		if(m_currentCategory != newCategory)
		{
			ReplaceTryItem();
			m_currentCategory = newCategory;
			m_imgSelectedImage.transform.localPosition  = btnObject.transform.localPosition+new Vector3(0,-6,0);
			if(m_inShopMode)
			{
				BuildShopItems();
			}
			else
			{
				BuildBagItems();
			}
		}
	}
	
	//This is used at the point of buying
	internal void BuyItem(ItemTemplate itemToBuy)
	{
		// Clears any pending wrist choice, since the buy popup replaces that decision.
		OpenBuyPopup(itemToBuy);
		m_pendingDecisionItem = null;	
	}
	

	internal void PurchaseCancelled(GameObject popupRoot)
	{
		// The panel stays closed after OpenBuyPopup slid it away; only the preview is reverted
		// here.
		if(m_buyPopup != null)
		{
			m_hudLink.PanelClosed(m_buyPopup);
			m_buyPopup.Destroy();
			m_buyPopup = null;
		}
		ReplaceTryItem();
	}
	
	internal void FinalPurchaseConfirmed(GameObject popupRoot)
	{
		
		// The template comes from the popup's RefObject set in SetUpObject. Purchase happens only
		// if the cost is positive and affordable; otherwise the popup simply closes.
		ItemTemplate itemTemp = (ItemTemplate)popupRoot.GetComponent<UI_BuyPopup>().RefObject;
		
		if(itemTemp != null)
		{
			int cost = itemTemp.Cost;
			if(cost > 0 &&  cost <= PlayerManager.CurrencyInGame)
			{
				// Preview tracking is cleared first so the ReplaceTryItem at the end does not undo
				// the newly bought item.
				m_lastWornItem = null;
				m_testingItem = null;
				PlayerManager.UseInGameCurrency(cost);
				Item playerItem = PlayerManager.PlayerInventory.addItem(itemTemp.Name, 1);
				m_needsRefresh = true;
				
				// Dorm purchases are placed in the room straight away, wrist items wait for a left
				// or right choice, and anything else is equipped.
				if(m_customiseCategory == ShopType.Dorm)
				{
					RoomEditor.instance.CreateLevelItem(itemTemp);
					m_needsRefresh = true;
				}
				else if(itemTemp.ItemSlot == Slot.Wrist)
				{
					Utils.DebugLog("setting m_pendingDecisionItem");
					m_pendingDecisionItem = itemTemp;
				}
				else
				{
					WearOwnedItem(playerItem, itemTemp.ItemSlot);
				}
			}
		}
		
		if(m_buyPopup != null)
		{
			m_hudLink.PanelClosed(m_buyPopup);
			m_buyPopup.Destroy();
			m_buyPopup = null;
		}
		
		ReplaceTryItem();
	}


	/// <summary>
	/// Dorm panels place the item when an unplaced owned copy exists or the template is always
	/// available, and otherwise open the buy popup. Other panels ask for a wrist side first, equip
	/// owned or always-available items, and preview the rest.
	/// </summary>
	internal void WearItem(ItemTemplate itemToTry, Slot equipSlot = Slot.NA)
	{
		m_pendingDecisionItem = null;
		if(m_customiseCategory == ShopType.Dorm)
		{
			if(RoomEditor.instance != null)
			{
				Item playerItem = PlayerManager.PlayerInventory.findItemByTemplate(itemToTry);
				int availableAmount = 0;
				
				PlayerManager.PlacedDormItemData placedData = null;
				
				if(playerItem != null)
				{
					placedData = PlayerManager.GetPlacedInfoForTemplate(playerItem.Template);
					availableAmount = playerItem.Quantity;
				}
				
				if(placedData != null)//LETS check to see how many are down, if none left then it has to be bought
				{
					// Example: 3 owned with 2 placed leaves 1, so the item is placed rather than
					// bought.
					availableAmount = playerItem.Quantity-placedData.QuantityPlaced;
				}
				
				if((playerItem != null && availableAmount > 0) || itemToTry.InitialAvailablilty == eItemState.AVAILABLE)
				{
					RoomEditor.instance.CreateLevelItem(itemToTry);
					SetOpenState(UI_Menu.MenuState.Closing);
					m_needsRefresh = true;
				}
				else
				{
					BuyItem(itemToTry);
				}
			}
		}
		else
		{
			if(itemToTry.ItemSlot == Slot.Wrist && equipSlot == Slot.NA)
			{
				Utils.DebugLog("setting m_pendingDecisionItem");
				m_pendingDecisionItem = itemToTry;
				return;
			}

			Item playerItem = PlayerManager.PlayerInventory.findItemByTemplate(itemToTry);

			if(playerItem == null)
			{//no item, but the initial availability is full so we need to create an item on the fly
				//this way we can set up item for preview and for once items
				if(itemToTry.InitialAvailablilty == eItemState.AVAILABLE)
				{
					// This temporary Item is not added to the inventory here; it only lets
					// WearOwnedItem equip it.
					playerItem = new Item(itemToTry, 1);
				}
			}
			
			if(playerItem != null)
			{

				// Only wrist items use the chosen left or right slot; every other item keeps its
				// template slot and ignores equipSlot.
				Slot correctSlot = itemToTry.ItemSlot;
				if(correctSlot == Slot.Wrist)
				{
					correctSlot = equipSlot;
				}
				WearOwnedItem(playerItem, correctSlot);
			}
			else
			{
				Slot correctSlot = itemToTry.ItemSlot;
				if(correctSlot == Slot.Wrist)
				{
					correctSlot = equipSlot;
				}
				
				if(m_testingItem != null && correctSlot != m_testingItem.Template.ItemSlot)
				{
					ReplaceTryItem();
				}
				
				EquipmentItem newItem = new EquipmentItem(itemToTry, correctSlot);
				EquipmentItem previewWornItem = AvatarManager.instance.currentFairyAvatar.GetItemForSlot(newItem.CurrentSlot);
				// Only an item the player owns or that is always available is remembered for
				// ReplaceTryItem to put back.
				if(previewWornItem != null)
				{
					if(PlayerManager.PlayerInventory.findItemByTemplate(previewWornItem.Template) != null || previewWornItem.Template.InitialAvailablilty == eItemState.AVAILABLE)
					{//check for colony owned item etc.
						m_lastWornItem = previewWornItem;
					}
				}
				
				m_testingItem = newItem;
				AvatarManager.instance.OnChangeItemEvent(newItem, string.Empty, false);
			}
		}
	}
	
	
	private void WearOwnedItem(Item playerItem, Slot itemSlot)
	{
		// A preview in another slot is restored first, then preview tracking is cleared so this
		// equip becomes the new baseline.
		if(m_testingItem != null && itemSlot != m_testingItem.Template.ItemSlot)
		{
			ReplaceTryItem();
		}
		
		m_lastWornItem = null;
		m_testingItem = null;

		//to stop you having the bracelet in both slots you could only have 1 quantity
		if(playerItem.Quantity < 2 && playerItem.Template.ItemSlot == Slot.Wrist)
		{
			EquipmentItem itemToRemove = null;
			// Only LeftWrist and RightWrist look at the opposite wrist; a single-quantity bracelet
			// worn there is taken off before it is put on this side.
			if(itemSlot == Slot.LeftWrist)
			{
				itemToRemove = AvatarManager.instance.currentFairyAvatar.GetItemForSlot(Slot.RightWrist);
			}
			else if(itemSlot == Slot.RightWrist)
			{
				itemToRemove = AvatarManager.instance.currentFairyAvatar.GetItemForSlot(Slot.LeftWrist);
			}
			
			if(itemToRemove != null && itemToRemove.Template == playerItem.Template)
			{
				AvatarManager.instance.OnChangeItemEvent(itemToRemove, string.Empty, true);
			}
		}
		
		EquipmentItem newItem = new EquipmentItem(playerItem.Template, itemSlot);
		// Marks the item's clothing category as changed before the avatar is updated.
		PlayerManager.SetClothingCategoryChanged(newItem.Template.ItemCategory, true);
		AvatarManager.instance.OnChangeItemEvent(newItem, string.Empty, true);
	}

	public void ChoiceLeft()
	{
		// Choosing left equips the right wrist slot, and ChoiceRight equips the left one.
		if(m_pendingDecisionItem != null)
		{
			WearItem(m_pendingDecisionItem, Slot.RightWrist);
		}
	}
	
	public void ChoiceRight()
	{
		if(m_pendingDecisionItem != null)
		{
			WearItem(m_pendingDecisionItem, Slot.LeftWrist);
		}
	}

	public void TurnCurrentItem()
	{
		LevelObject curSelectedObject = LevelManager.instance.GetHighLightedObject();
		if(curSelectedObject != null)
		{
			int curRot = curSelectedObject.GetRotation();
			// Rotates in 90-degree steps and wraps 360 to 0. Wall-only objects turn 90 and 180
			// into 270, so they alternate between 0 and 270. The turn is undone if the object then
			// hits something impenetrable or loses contact with the floor.
			int newRot = curRot+90;
			
			if(newRot >= 360)
			{
				newRot = 0;	
			}
			
			if(curSelectedObject.IsAttachToWallOnly())
			{
				if(newRot == 90 || newRot == 180)
				{
					newRot = 270;
				}
			}
			
			curSelectedObject.SetRotation(newRot);	
			
			if(curSelectedObject.IsCurrentlyCollidingWithImpenetrable() || !curSelectedObject.IsCurrentlyCollidingWithFloor())
			{//switch it back
				curSelectedObject.SetRotation(curRot);	
			}
			
		}
	}

	public void BoxCurrentItem()
	{		
		//find item and trash it	
		LevelObject curSelectedObject = LevelManager.instance.GetHighLightedObject();
		if(curSelectedObject != null)
		{
			// Resets the gizmo before deleting the object it may be attached to, then saves the
			// level.
			gizmomoverotate.instance.Reset();
			
			LevelManager.instance.DeleteObject(curSelectedObject);
			RoomEditor.instance.TryToSaveLevel();
		}
		// Set even when nothing is highlighted, so the list is rebuilt either way.
		m_needsRefresh = true;
	}
	
	
	private void ReplaceTryItem()
	{
		// The remembered worn item wins over the preview; otherwise the preview is re-sent with
		// the final flag set. Either way both fields are cleared, and with both null nothing
		// happens.
		if(m_lastWornItem != null)
		{
			AvatarManager.instance.OnChangeItemEvent(m_lastWornItem, string.Empty, true);
			m_lastWornItem = null;
			m_testingItem = null;
		}
		else if(m_testingItem != null)
		{
			AvatarManager.instance.OnChangeItemEvent(m_testingItem, string.Empty, true);
			m_lastWornItem = null;
			m_testingItem = null;
		}
	}

	#region IHudPanel implementation
	public UI_Menu.MenuState CurrentOpenState
	{
		get { return m_currentOpenState; }
	}

	public void SetOpenState (UI_Menu.MenuState newState)
	{	
		// Ensures the slide positions exist, since OpenBuyPopup or a HUD call can reach here
		// before Start.
		SetUpObjects();
		MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition, false, true, m_openPos, m_closePos);
		
		// Clearing old view
		if(m_currentOpenState == UI_Menu.MenuState.Open || m_currentOpenState == UI_Menu.MenuState.Opening)
		{
			CurrentOpenCustomisation = m_customiseCategory;
		}
		else if(CurrentOpenCustomisation == m_customiseCategory)
		{
			CurrentOpenCustomisation = ShopType.None;
		}
		
		// This is a hack to get the camera to the right place while it's closing.
		if(m_customiseCam != null && m_customiseCategory != ShopType.Dorm)
		{
			// The angle follows whichever panel type is open, not this panel's type; None or Dorm
			// uses the last pose.
			if(CurrentOpenCustomisation == ShopType.Clothes)
			{
				m_customiseCam.transform.localEulerAngles = new Vector3(7,177,0);	
			}
			else if(CurrentOpenCustomisation == ShopType.Appearance)
			{
				m_customiseCam.transform.localEulerAngles = new Vector3(7,124,2);	
			}
			else
			{
				m_customiseCam.transform.localEulerAngles = new Vector3(9f,151.7f,0f);
			}
		}
		
		if(m_currentOpenState != UI_Menu.MenuState.Closed)
		{
			m_btnOpen.gameObject.SetActive(false);
			
			if(m_customiseCam != null && m_customiseCategory != ShopType.Dorm)
			{
				
			}
			else
			{
				// On Dorm panels, or when there is no camera, opening resets the move gizmo;
				// closing leaves it alone.
				if(m_currentOpenState != UI_Menu.MenuState.Closing)
				{
					gizmomoverotate.instance.Reset();
				}
			}
		}
		else
		{
			// While the buy popup is up, the preview is kept so the player still sees the item
			// being bought.
			if(m_buyPopup == null)
			{
				ReplaceTryItem();	
			}
			//Opening Button
			m_btnOpen.gameObject.SetActive(true);
		}
		
	}
	#endregion
	
	
	void OnDestroy()
	{
	}
	
	
	
	public void UpdateOpenState()
	{
		SetUpObjects();
		// Called every frame from Update; MenuTabStatics moves the page toward the open or closed
		// position.
		MenuTabStatics.UpdateOpenStatePosition(this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition, false, true, m_openPos, m_closePos, 0.4f);
		
		if(m_currentOpenState == UI_Menu.MenuState.Opening || m_currentOpenState == UI_Menu.MenuState.Open)
		{//The scrollview doesn't work on first open if it isn't activated for a few frames
			//so need to make sure it has been visable for a few frames before pushing it to the right position
			if(!m_firstUpdateComplete)
			{
				m_framesVisableSinceStart++;
				// The one-time reset runs on the sixth counted open frame. The drag amount is
				// pushed to almost 1 for Left and almost 0 otherwise, so the list starts at the
				// edge nearest the panel's side.
				if(m_framesVisableSinceStart > 5)
				{
					m_firstUpdateComplete = true;
					m_scrollCraftItems.ResetPosition();
					m_scrollCraftItems.UpdateScrollbars();
					if(m_startLocation == StartPosition.Left)
					{
						m_scrollCraftItems.SetDragAmount(0.99999f, 0, true);
					}
					else
					{
						m_scrollCraftItems.SetDragAmount(0.00001f, 0, true);
					}
					
					m_categoriesScroll.ResetPosition();
				}
			}
		}
	}
	
	public GameObject PageObject
	{
		get
		{
			return this.gameObject;
		}
	}
	
	
	public void ClosedByHud()
	{
		// The gizmo is reset only if the panel was already closed or closing; the state is then
		// set straight to Closed without animating.
		if(m_currentOpenState == UI_Menu.MenuState.Closed || m_currentOpenState == UI_Menu.MenuState.Closing)
		{
			gizmomoverotate.instance.Reset();
		}
		SetOpenState(UI_Menu.MenuState.Closed);
	}
}
