/// <summary>
/// The dorm items: the items of textfiles/items in the dorm categories (Beds to
/// DecorationWallpaper).
/// </summary>
public static class DormItemsManager
{
	/// <summary>
	/// The text key of the item's category, "DORM_CATEGORY_" + Category name. Errand goals on a
	/// whole category pass the Category name itself, which is not an item name and keys that category.
	/// </summary>
	public static string GetItemCategory(string itemId)
	{
		ItemTemplate item = ItemTemplateManager.getTemplateFromName(itemId);
		return "DORM_CATEGORY_" + (item != null ? item.ItemCategory.ToString() : itemId);
	}

	public static int GetNumItems()
	{
		int numItems = 0;
		for (Category category = Category.Beds; category <= Category.DecorationWallpaper; category++)
		{
			numItems += ItemTemplateManager.getFilteredItemTemplateList(category).Count;
		}
		return numItems;
	}
}
