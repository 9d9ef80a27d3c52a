using UnityEngine;

public partial class UI_BagItem
{
	/// <summary>
	/// Colour name and text colour of a crafting category, as UI_CraftableItem and UI_CraftingList
	/// use them: herbs green, spells yellow, potions blue, artifacts pink; any other category is
	/// cyan with black text.
	/// </summary>
	internal static string GetColourForCategory(Category cat, ref Color textCol)
	{
		switch (cat)
		{
			case Category.Herb:
				textCol = new Color(49.0f/255.0f, 131.0f/255.0f, 23.0f/255.0f);
				return "green";
			case Category.Spell:
				textCol = new Color(155.0f/255.0f, 52.0f/255.0f, 16.0f/255.0f);
				return "yellow";
			case Category.Potion:
				textCol = new Color(0.0f/255.0f, 97.0f/255.0f, 152.0f/255.0f);
				return "blue";
			case Category.Artifact:
				textCol = new Color(147.0f/255.0f, 13.0f/255.0f, 74.0f/255.0f);
				return "pink";
		}
		textCol = Color.black;
		return "cyan";
	}

	/// <summary>
	/// The bag background sprite (as UI_CraftingList.GetStandardBackgroundForCategory) and the name
	/// colour for the item's category.
	/// </summary>
	private void GetSetUpInfoForType(Category cat, ref string colString, ref Color textCol)
	{
		colString = "dec_" + GetColourForCategory(cat, ref textCol) + "BagBG";
	}
}
