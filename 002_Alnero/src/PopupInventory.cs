/*
 * Lists the player's inventory in a scroll list, filtered by a category picked with radio buttons,
 * and shows a fallback description when nothing matches. Awake finds the child widgets by name and
 * sets the static instance. Show must run before any category is picked, because it loads the
 * inventory that the list is built from. Show and ItemTypeSelected both lead into BuildScrollList,
 * which clears and refills the list each time. Hide only empties the list.
 */
#define DEBUG_LEVEL_LOG       // <-- This needs to be first line
#undef DEBUG_LEVEL_WARNING    // <-- This needs to be second line
#undef DEBUG_LEVEL_ERROR      // <-- This needs to be third line

using UnityEngine;
using System.Collections.Generic;


public class PopupInventory : MonoBehaviour
{
	//-------------------------------------------------------
	// Vars
	//-------------------------------------------------------
	public GameObject pfbInventoryItem;
	
	private GameObject				guiElements = null;
	private EMS_UIScrollList        scrollList = null;
	private EMS_UIRadioBtn			radioBtnAll = null;
	private SpriteText				txtDescription = null;
	
	private Inventory				m_playerInventory;
	
	/// <summary>
	/// Set in Awake; whichever instance wakes last is the one callers reach.
	/// </summary>
	public static PopupInventory	instance = null;

	//-------------------------------------------------------
	// Events
	//-------------------------------------------------------
	public void Show()
	{
		// Fetched again on every Show so the list reflects the current inventory; BuildScrollList
		// reads this field and needs Show to have run first.
		m_playerInventory = PlayerManager.PlayerInventory;
		// Resets the All button and its group so the selected button matches the unfiltered NA
		// list built below.
		radioBtnAll.SetState(0);
		radioBtnAll.ResetRadioButtonsInGroup();
		txtDescription.Text = string.Empty;
		BuildScrollList(Category.NA);
	}
	
	public void Hide()
	{
		scrollList.ClearList(true);
	}

	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	void Awake()
	{
		instance = this;
		guiElements = gameObject;
		if (null != guiElements)
		{
			// Widgets are found by child name, so these names have to match the objects in the
			// scene.
			scrollList = guiElements.transform.FindChild("scrollListItems").GetComponent<EMS_UIScrollList>();
			scrollList.ClearList(true);
		
			Transform radioBtnParent = guiElements.transform.FindChild("RadioButtons");
			radioBtnAll = radioBtnParent.FindChild("rBtnAll").GetComponent<EMS_UIRadioBtn>();

			txtDescription = guiElements.transform.FindChild("txtDescription").GetComponent<SpriteText>();
			txtDescription.Text = string.Empty;
		}
	}
	
	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	void BuildScrollList(Category type)
	{
		// Clearing first keeps rows from an earlier category from staying under the new ones.
		scrollList.ClearList(true);
		
		UIListItemContainer newItem = null;
		bool isEmptyList = true;

		Category[] types = null;

		// Skirts and trousers are listed together, whichever of the two is asked for; "All" (NA)
		// lists the four kinds the bag holds.
		if (Category.Skirt == type || Category.Trousers == type)
		{
			types = new Category[] {Category.Skirt, Category.Trousers};
		}
		else if (Category.NA == type)
		{
			types = new Category[] {Category.Herb, Category.Potion, Category.Spell, Category.Artifact};
		}
		else
		{
			types = new Category[] {type};
		}

		List<Item> filteredItemList = m_playerInventory.getFilteredInventoryList(types);
		foreach (Item item in filteredItemList)
		{
			// Items with zero quantity get no row; if every matching item is at zero, the list
			// counts as empty.
			if (item.Quantity > 0)
			{
				newItem = (UIListItemContainer)scrollList.CreateItem( pfbInventoryItem );
				ScrollListInventoryItem itemScript = newItem.transform.FindChild("Manager").GetComponent<ScrollListInventoryItem>(); 
				
				Texture2D icon = item.Template.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_INVENTORY_POPUP, Category.NA);
				
				itemScript.Init(icon, TextManager.GetText(item.Template.NameLocalisationKey), item.Quantity.ToString());
				isEmptyList = false;
			}
		}
		
		// The fallback text appears only when no row was created; otherwise the description keeps
		// the empty text set by Show or ItemTypeSelected.
		if (isEmptyList)
		{
			txtDescription.Text = TextManager.GetText("POPUP_INVENTORY_DESC");
		}
	}

	void OnItemSelectedEvent()
	{
		Utils.DebugLog( "Item Tap ..." );
	}
	
	/// <summary>
	/// Tapping outside only clears the rows.
	/// </summary>
	void OnTapOutsidePanelEvent()
	{
		Hide();
	}

	//-------------------------------------------------------
	// Events
	//-------------------------------------------------------
	void ItemTypeSelected(int type)
	{
		txtDescription.Text = string.Empty;
		
		// Radio indices 0 to 3 map to Herb, Potion, Spell and Artifact; any other index, such as 4
		// or -1, rebuilds the full NA list.
		switch (type)
		{
			case 0:	BuildScrollList(Category.Herb); break;
			case 1:	BuildScrollList(Category.Potion); break;
			case 2:	BuildScrollList(Category.Spell); break;
			case 3:	BuildScrollList(Category.Artifact); break;
			
			default:	BuildScrollList(Category.NA); break;
		}
	}
	
}
