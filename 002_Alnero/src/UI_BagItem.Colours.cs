using UnityEngine;

public partial class UI_BagItem
{
	/// <summary>
	/// The bag background sprite and the name colour for the item's category, as the crafting list
	/// and its entries give them.
	/// </summary>
	private void GetSetUpInfoForType(Category cat, ref string colString, ref Color textCol)
	{
		colString = UI_CraftingList.GetStandardBackgroundForCategory(cat);
		UI_CraftableItem.GetColourForCategory(cat, out textCol);
	}
}
