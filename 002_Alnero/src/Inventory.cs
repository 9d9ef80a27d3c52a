/*
 * Keeps the player's held items as a list of Item entries, each tying an ItemTemplate to a
 * quantity. Items are found by template name, prefab name or template, and are added, removed or
 * counted through those lookups. The inventory is saved as a list of JSON objects and loaded back,
 * either one object at a time with duplicate filtering or as an array without it. The templates
 * themselves come from ItemTemplateManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Inventory {
		
	/// <summary>
	/// Public and changed in place by every method below, so the same list is visible to all
	/// callers.
	/// </summary>
	public List<Item> m_items = new List<Item>();
		
	#region Accessors
	//-----------------------------------------------------------------------
	public int NumberItems {
		get { return m_items.Count; }
	}
	
	#endregion
	
	#region Methods
	//-----------------------------------------------------------------------
	
	public void clear(){
		m_items.Clear();
	}
	
	internal void loadItem(JSON jSON, bool oldMethod)
	{
		Item i = new Item(jSON, true);
		// Only positive quantities are kept, and a template already held is not added again, so
		// the first entry wins. Unknown templates and availability NULL are dropped.
		if (i.Quantity > 0)
		{
			Item itemFound = findItemByTemplate(i.Template);
			if (itemFound == null && i.Template != null && i.Template.InitialAvailablilty != eItemState.NULL)
				m_items.Add(i);
		}
	}
	
	/// <summary>
	/// A null filter returns the live list itself rather than a copy. Otherwise a new list is
	/// built: shop templates for the categories come first as new entries with quantity -1, then
	/// held items whose category is in the filter.
	/// </summary>
	internal List<Item> getFilteredInventoryList(Category[] categories) {
        if ( categories == null )
            return m_items;
			
        List<Item> returnItems = new List<Item>();
		
		List<ItemTemplate> shoptemplates = ItemTemplateManager.getFilteredShopItemTemplateList( categories, false);		
		for (int i = 0; i < shoptemplates.Count; i++){
			returnItems.Add( new Item( shoptemplates[i], -1));
		}
		
        for (int i = 0; i < m_items.Count; i++ ){
            bool add = false;
            for (int j = 0; j < categories.Length; j++){
                // The inner loop keeps going after a match; add only records whether any category
                // matched.
                if ( m_items[i].Template.ItemCategory == categories[j]){
                    add = true;
                }
            }
            if ( add == true)
                returnItems.Add( m_items[i]);
        }
        return returnItems;
    }
    
	
	/// <summary>
	/// Returns the first item whose template name matches, or null. Any failure while comparing is
	/// rethrown as a new exception carrying the searched name and the position in the list.
	/// </summary>
	internal Item findItemByName(string name){
		for (int i = 0; i < m_items.Count; i++){
			try{
				if ( m_items[i].Template.Name == name){
					return m_items[i];
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.Message + " " + name + " " + i + "/" + m_items.Count + " " + m_items[i-1].Template.Name);
			}
		}
		return null;
	}
	
	internal Item findItemByPrefabName(string prefabName){
		for (int i = 0; i < m_items.Count; i++){
			if ((m_items[i].Template).PrefabName == prefabName)
			{
				return m_items[i];
			}
		}
		return null;
	}
	
	internal Item findItemByTemplate(ItemTemplate template)
	{
		if (template == null)
			return null;
		
		for (int i = 0; i < m_items.Count; i++){
			// Compares templates with ==, returning the first match or null; a null template
			// always gives null.
			if (m_items[i].Template == template){
				return m_items[i];
			}
		}
		return null;
	}
	
	internal int getQuantityByName(string name){
		Item i = findItemByName(name);
		if (i != null)
			return i.Quantity;
		return 0;
	}
	
	internal int getQuantity(ItemTemplate template){
		Item i = findItemByTemplate(template);
		if (i != null)
			return i.Quantity;
		return 0;
	}
	
	/// <summary>
	/// Removes only when enough is held: with 5 held, removing 3 leaves 2 and removing 5 drops the
	/// entry. Removing 6 returns false and changes nothing, as does an unknown name.
	/// </summary>
	internal bool removeItem(string name, int numItems){
		Item i = findItemByName(name);
		if (i != null){
			if (i.Quantity > numItems){
				i.Quantity -= numItems;
				return true;
			}
			else if (i.Quantity == numItems){
				m_items.Remove(i);
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the new or updated item. It returns null when the name has no template or the
	/// template's availability is NULL; in that case nothing is added.
	/// </summary>
	internal Item addItem(string name, int quantity){
		Item i = findItemByName(name);
		// A new entry needs a known template whose availability isn't NULL, otherwise null is
		// returned. An existing entry just gains the quantity.
		if (i == null){
			// get template & clone it
			ItemTemplate newItem = ItemTemplateManager.getTemplateFromName(name);
			if ( newItem != null){
				if ( newItem.InitialAvailablilty != eItemState.NULL)
				{
					i = new Item(newItem, quantity);
					m_items.Add(i);
				}
			}
			else{
				Debug.LogError(name + " template didn't exist");
			}
			
		}
		else{
			i.Quantity += quantity;
		}
		
		return i;
	}
	
	internal List<JSON> getJSON(){
		List<JSON> items = new List<JSON>();
		for (int i = 0; i < m_items.Count; i++){
				// Entries with zero or negative quantity are left out of the saved data.
				if (m_items[i].Quantity > 0) {
						items.Add(m_items[i].toJSON());
				}
		}
		return items;
	}
	
	/// <summary>
	/// Reads the format with a numeric id and "no". Unlike loadItem, it does not skip templates
	/// already held, so duplicate records become separate entries.
	/// </summary>
	internal void loadItems(JSON[] invJSON) {
		for (int i = 0; i < invJSON.Length; i++){
            Item i1 = new Item( invJSON[i], false );
            if ( i1.Quantity > 0 ){
				m_items.Add( new Item( invJSON[i], false));
			}
			
		}
	}
	
	internal void loadDefaults(){
		m_items.Clear();
		List<ItemTemplate> defaultTemplates = ItemTemplateManager.getDefaults();
		for (int i = 0; i < defaultTemplates.Count; i++){
		}
	}
	
	/// <summary>
	/// Matches by prefab name instead of item name. Unlike addItem, a new entry is added whatever
	/// the template's initial availability.
	/// </summary>
	internal void addItemFromPrefab (string prefabName, int quantity) {
		Item i = findItemByPrefabName( prefabName);
		if ( i == null ){
			
			
			//find the template	with the prefab name
			ItemTemplate newItem = ItemTemplateManager.getTemplateFromPrefab(prefabName);
			if ( newItem != null){
				i = new Item(newItem, quantity);
				m_items.Add(i);
			}
			else
			{
				Debug.LogError(prefabName + " template didn't exist");
			}
		}
		else{
			i.Quantity += quantity;
		}
	}
	
	
	#endregion
}
