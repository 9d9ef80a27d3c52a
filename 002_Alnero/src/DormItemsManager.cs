using System.Collections.Generic;

/// <summary>
/// The dorm items of the DormItems sheet (Resources "DormItems/DormItems", or the data folder's
/// DormItems.txt, see SheetReader), 2 cells a row: id (the item's name in textfiles/items) and its
/// Category name.
/// </summary>
public static class DormItemsManager
{
	static Dictionary<string, string> itemCategories = null;

	/// <summary>
	/// The text key of the item's category, "DORM_CATEGORY_" + Category name. Errand goals on a
	/// whole category pass the Category name itself, which is not an item id and keys that category.
	/// </summary>
	public static string GetItemCategory(string itemId)
	{
		Load();
		string category;
		if (!itemCategories.TryGetValue(itemId, out category))
			category = itemId;
		return "DORM_CATEGORY_" + category;
	}

	public static int GetNumItems()
	{
		Load();
		return itemCategories.Count;
	}

	static void Load()
	{
		if (itemCategories != null)
			return;

		itemCategories = new Dictionary<string, string>();
		foreach (string[] row in SheetReader.ReadRows("DormItems", "DormItems/DormItems", 2))
		{
			itemCategories[row[0]] = row[1];
		}
	}
}
