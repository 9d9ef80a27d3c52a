/*
 * Stores a fairy's equipped items and adds new ones by prefab name, item name or template id. Each
 * lookup goes through ItemTemplateManager, and an unknown name or id adds nothing and returns
 * null. The name-based overloads also refuse a second Legs item or a second item on the same
 * wrist.
 */
using UnityEngine;
using System.Collections.Generic;

public class FairyData
{
	private List<EquipmentItem> m_equipmentItems = new List<EquipmentItem>();

	public List<EquipmentItem> EquipmentItems 
	{
		set {m_equipmentItems = value;}
		get {return m_equipmentItems;}
	}
	
	
	/// <summary>
	/// Copies each item with EquipmentItem.Copy, so the lists are separate while templates are
	/// shared.
	/// </summary>
	public FairyData Copy()
	{
		FairyData ret = new FairyData();
		for (int i =0; i < m_equipmentItems.Count; i++){
			ret.EquipmentItems.Add(m_equipmentItems[i].Copy());
		}
		return ret;
	}
	
	public EquipmentItem addItem(string itemName)
	{
		ItemTemplate newTemplate = ItemTemplateManager.getTemplateFromPrefab(itemName);
		if (newTemplate != null)
		{
			// Only Legs is limited to one item here; other slots accept duplicates.
			if (newTemplate.ItemSlot == Slot.Legs)
			{
				for (int i = 0 ; i < m_equipmentItems.Count; i++)
				{		//Already have pants
					if (m_equipmentItems[i].CurrentSlot == newTemplate.ItemSlot)
					{
						return null;
					}
				}
			}
			EquipmentItem item = new EquipmentItem(newTemplate, newTemplate.ItemSlot);
			m_equipmentItems.Add(item);
			return item;
		}
		return null;
	}
	
	public EquipmentItem addItem(string itemName, Slot newSlot)
	{
		// A wrist that already has an item refuses another, and the name is not looked up at all.
		if ((newSlot == Slot.LeftWrist ||newSlot == Slot.RightWrist) )
		{		//Already have a bracelet/watch in that wrist
			for (int i = 0 ; i < m_equipmentItems.Count; i++)
			{
				if (m_equipmentItems[i].CurrentSlot == newSlot)
				{
					return null;
				}
			}
		}
		// For the left wrist the last character is replaced with "R", so "abcL" is looked up as
		// "abcR". Names of one character or empty stay unchanged.
		if (newSlot == Slot.LeftWrist && itemName.Length > 1)
		{ // This seems to be a mapping for database naming of items 
			itemName = itemName.Substring(0,itemName.Length-1)+"R";
		}
		ItemTemplate newTemplate = ItemTemplateManager.getTemplateFromName(itemName);
		if (newTemplate != null)
		{
				EquipmentItem item = new EquipmentItem(newTemplate, newSlot);
				m_equipmentItems.Add(item);
				return item;
		}
		return null;
	}



	 
	/// <summary>
	/// Appends without any slot check.
	/// </summary>
	public void addItem(EquipmentItem newItem)
	{
		m_equipmentItems.Add(newItem);
	}
	
	public EquipmentItem addItem(int itemID, Slot newSlot)
	{
		ItemTemplate newTemplate = ItemTemplateManager.getTemplate(itemID);
		if (newTemplate != null)
		{
			EquipmentItem item = new EquipmentItem(newTemplate, newSlot);
			m_equipmentItems.Add(item);
			return item;
		}
		return null;
	}
}
