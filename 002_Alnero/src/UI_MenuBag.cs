/*
 * Shows the player's artifacts, spells, potions and herbs as scrollable entries and offers a sell
 * panel for one of them. BuildBagItems rebuilds the list from the inventory: it reuses entries
 * already bound to the same Item instance, creates missing ones from a prefab loaded from
 * Resources, and destroys entries whose item is gone. Opening and closing are delegated to
 * MenuTabStatics, which updates this page's state, widget and transition fields through ref
 * parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MenuBag : MonoBehaviour, IMenuTabPage 
{
	public UISprite m_imgBackground;
	/// <summary>
	/// Entries currently shown, in display order, rebuilt by BuildBagItems.
	/// </summary>
	List<UI_BagItem> m_bagItems = new List<UI_BagItem> ();

	UIWidget m_pageWidget;
	UI_Menu.MenuState m_currentOpenState;
	float m_openTransition;

	public UIPanel m_pnlBagView;
	public UIScrollView m_scrollBagView;
	public UIPanel m_sellPanel;
	public UI_BagSell m_sellItem;
	public UIWidget m_spacer;

	void Start()
	{
		// The widget is fetched here, before the first build. The open and close helpers receive
		// it by ref.
		m_pageWidget = this.gameObject.GetComponent<UIWidget>();
		BuildBagItems();
	}

	void Update()
	{
		UpdateOpenState();
	}

	/// <summary>
	/// Finds the entry already bound to this exact Item instance (set up again, as its quantity may
	/// have changed), optionally removing it from the reuse list so it is not destroyed. If none
	/// matches, a new entry is created.
	/// </summary>
	UI_BagItem GetEntryForStringID(Item playerItem,  List<UI_BagItem> refList, bool removeOnDiscovery)
	{
		UI_BagItem temp;
		for (int i = 0; i < refList.Count; i++)
		{
			temp = refList[i];
			if (temp.BaseItem == playerItem)
			{
				if (removeOnDiscovery)
					refList.Remove(temp);
				
				temp.SetData(playerItem);
				return temp;
			}
		}
		return CreateEntryForStringID(playerItem);
	}

	internal void BuildBagItems()
	{
		List<Item> bagItems = PlayerManager.PlayerInventory.m_items;

		// Old entries are copied aside, and each reused one is removed from the copy. Whatever
		// remains after the loop belongs to items no longer in the bag and is destroyed.
		List<UI_BagItem> currentEntries = new List<UI_BagItem>(m_bagItems);
		m_bagItems.Clear();
		int entryCount = 0;
		for (int i = 0;  i < bagItems.Count; i++)
		{
			Item playerItem = bagItems[i];
			ItemTemplate template = playerItem.Template;

			Category category = template.ItemCategory;
			// Only these four categories are listed. entryCount counts only them, so the listed
			// entries get consecutive indexes with no gaps.
			if (category == Category.Artifact || category == Category.Spell || category == Category.Potion || category == Category.Herb )
			{

				UI_BagItem newBagItem = GetEntryForStringID(playerItem, currentEntries, true);
				newBagItem.PositionForIndex(entryCount);
				m_bagItems.Add(newBagItem);
				entryCount++;
			}	
		}


		// Places the spacer below the entries. With 5 entries, extraRows = 1 + floor(2.5) = 3 and
		// y = -3*154 + 77 = -385; with no entries it sits at -77.
		int extraRows = 1+Mathf.FloorToInt(entryCount/2.0f);
		m_spacer.gameObject.transform.localPosition = new Vector3(0, (-extraRows*154)+77);
		
		for (int i = 0;  i < currentEntries.Count; i++)
		{
			UI_BagItem currentBagEntry = currentEntries[i];
			currentBagEntry.Destroy();
		}

		currentEntries.Clear();
		// Resets the scroll view after its content has changed.
		m_scrollBagView.ResetPosition();
	}
	

	/// <summary>
	/// Prefab loaded once on first use and shared by every bag page.
	/// </summary>
	static Object pfbQuestEntryTemplate = null;
	UI_BagItem CreateEntryForStringID(Item playerItem)
	{
		if (pfbQuestEntryTemplate == null)
		{
			pfbQuestEntryTemplate = Resources.Load("UI/pfbBagItem");
		}
		UI_BagItem newEntry = ((GameObject) Instantiate(pfbQuestEntryTemplate)).GetComponent<UI_BagItem>();
		// Parented under the bag panel with local position, rotation and scale reset before the
		// caller positions it by index.
		newEntry.gameObject.transform.parent = m_pnlBagView.transform;
		newEntry.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		newEntry.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
		newEntry.gameObject.transform.localScale = new Vector3(1,1,1);
		newEntry.BagRoot = this;
		newEntry.SetData(playerItem);
		return newEntry;	
	}


	/// <summary>
	/// Hides the page background and shows the sell widget at the pressed entry's world position.
	/// CloseSellItem undoes each of these steps.
	/// </summary>
	internal void RequestSellItem(UI_BagItem bagItem, Item playerItem)
	{
		m_imgBackground.gameObject.SetActive(false);
		m_sellPanel.gameObject.SetActive(true);
		m_sellItem.transform.position = bagItem.transform.position;
		m_sellItem.SetData(playerItem);
		m_sellItem.gameObject.SetActive(true);
	}
	public void CloseSellItem()
	{
		m_imgBackground.gameObject.SetActive(true);
		m_sellPanel.gameObject.SetActive(false);
		m_sellItem.gameObject.SetActive(false);
	}


	#region IMenuTabPage Members
	
	public UI_Menu.MenuState CurrentOpenState {
		get{ return m_currentOpenState;}
	}
	
	public void SetOpenState(UI_Menu.MenuState newState)
	{
		MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
	}
	
	public void UpdateOpenState()
	{
		MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
	}
	public GameObject PageObject {
		get{ return this.gameObject;}
	}
	#endregion

}
