/*
 * Holds every item row from the "textfiles/items" resource in one static list, loading it lazily
 * the first time any lookup runs. Each lookup checks m_loaded, calls setup if needed, and then
 * scans the whole list in file order. Single-result lookups return the first match. List-returning
 * lookups build a new list on each call, but it holds the same shared ItemTemplate objects.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class ItemTemplateManager
{
    static List<ItemTemplate> m_itemTemplates = new List<ItemTemplate>();

    static bool m_loaded = false;

    /// <summary>
    /// Reading stops at the first empty line, so rows after a blank line are never loaded. m_loaded
    /// is set only after the loop finishes.
    /// </summary>
    static void setup()
    {
        TextAsset file = Resources.Load<TextAsset>("textfiles/items");
        StringReader reader = new StringReader(file.text);
        while (true)
        {
            string line = reader.ReadLine();
            if (line == null || line == string.Empty)
            {
                break;
            }
            else
            {
                m_itemTemplates.Add(new ItemTemplate(line));
            }
        }
		    	
        reader.Close();

        m_loaded = true;
    }

    /// <summary>
    /// Linear search. If two rows share an ID, the earlier row wins; an unknown ID returns null.
    /// </summary>
    public static ItemTemplate getTemplate(int itemID)
    {
        if (!m_loaded) setup();
        for (int i = 0; i < m_itemTemplates.Count; i++)
        {
            if (m_itemTemplates[i].ItemID == itemID)
            {                
                return m_itemTemplates[i];
            }
        }
        return null;
    }

    internal static ItemTemplate getTemplateFromName(string name)
    {
        if (!m_loaded) setup();
        for (int i = 0; i < m_itemTemplates.Count; i++)
        {
            if (m_itemTemplates[i].Name == name)
            {
                return m_itemTemplates[i];
            }
        }
        return null;
    }

	/// <summary>
	/// The result is a fresh list, so sorting or trimming it leaves the cache alone.
	/// </summary>
	internal static List<ItemTemplate> getFilteredItemTemplateList(Category type)
	{
        List<ItemTemplate> filteredItemTemplates = new List<ItemTemplate>();
        if (!m_loaded) setup();
        
        for (int i = 0; i < m_itemTemplates.Count; i++)
        {
			if (m_itemTemplates[i].ItemCategory == type)
            {
				filteredItemTemplates.Add(m_itemTemplates[i]);
            }
        }

        return filteredItemTemplates;
	}

    internal static List<ItemTemplate> getOutlinedObjects()
    {
        List<ItemTemplate> outlinedItemTemplates = new List<ItemTemplate>();
        if (!m_loaded) setup();

        for (int i = 0; i < m_itemTemplates.Count; i++)
        {
            // Keeps categories whose numeric value is from 20 up to 39 and whose HideOutline is
            // false. For example, category 25 with HideOutline false is kept, while category 40 is
            // left out.
            if ((int)m_itemTemplates[i].ItemCategory >= 20 && (int)m_itemTemplates[i].ItemCategory < 40 && !m_itemTemplates[i].HideOutline)
            {
                outlinedItemTemplates.Add(m_itemTemplates[i]);
            }
        }

        return outlinedItemTemplates;
    }

	internal static List<ItemTemplate> getFilteredShopItemTemplateList(Category[] type, bool includeAvailable)
	{
        List<ItemTemplate> filteredItemTemplates = new List<ItemTemplate>();
        if (!m_loaded) setup();
        
        for (int i = 0; i < m_itemTemplates.Count; i++)
        {
			// && binds tighter than ||, so PURCHASEABLE items always pass, but AVAILABLE items
			// pass only when includeAvailable is true.
			if (m_itemTemplates[i].InitialAvailablilty == eItemState.AVAILABLE && includeAvailable || m_itemTemplates[i].InitialAvailablilty == eItemState.PURCHASEABLE)
            {
				bool added = false;
				// An item passes if its category appears anywhere in type; an empty array
				// therefore gives an empty result.
				for (int j = 0; j < type.Length; j++)
				{
					if (m_itemTemplates[i].ItemCategory == type[j])
					{
						added = true;
						break;
					}
				}

				if (added == true)
				{
					filteredItemTemplates.Add(m_itemTemplates[i]);
				}
            }
        }
		// Sort by ShopOrder
		filteredItemTemplates.Sort(SortByLvl);
        return filteredItemTemplates;
	}

	/// <summary>
	/// Orders by ShopOrder ascending, then by ItemID ascending. For example, ShopOrder 1 comes
	/// before 2, and with equal ShopOrder 3, ID 5 comes before ID 7. The ID tie-break gives a fixed
	/// order even though List.Sort is not stable.
	/// </summary>
	private static int SortByLvl(ItemTemplate temp1, ItemTemplate temp2)
	{
		if (temp1.ShopOrder > temp2.ShopOrder) return 1;
		if (temp1.ShopOrder < temp2.ShopOrder) return -1;
		if (temp1.ItemID > temp2.ItemID) return 1;
		if (temp1.ItemID < temp2.ItemID) return -1;
		return 0; // equal
	}

    internal static ItemTemplate getTemplateFromPrefab(string prefabName)
    {
        // Loading happens even for an empty name, which then returns null without logging
        // anything.
        if (!m_loaded) setup();

        if (prefabName == null || prefabName == string.Empty)
        {
            return null;
        }
        
        for (int i = 0; i < m_itemTemplates.Count; i++)
        {
            if (m_itemTemplates[i].PrefabName == prefabName)
            {                
                return m_itemTemplates[i];
            }
        }
        // Only a non-empty name that matches no row reaches this error log.
        Debug.LogError("can't find template " + prefabName);
        return null;
    }

    /// <summary>
    /// Despite the method name, it selects items whose initial state is PURCHASEABLE.
    /// </summary>
    internal static List<ItemTemplate> getDefaults()
    {
        if (!m_loaded) setup();
        List<ItemTemplate> defaultItems = new List<ItemTemplate>();
        for (int i = 0; i < m_itemTemplates.Count; i++)
        {
            if (m_itemTemplates[i].InitialAvailablilty == eItemState.PURCHASEABLE)
            {
                defaultItems.Add(m_itemTemplates[i]);
            }
        }
        return defaultItems;
    }
}
