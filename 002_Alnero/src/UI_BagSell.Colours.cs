using UnityEngine;

public partial class UI_BagSell
{
	/// <summary>
	/// Background, divider line and arrow button sprites and the text colour for the item's
	/// category, named by the category colour as in UI_CraftableItem.
	/// </summary>
	private void GetSetUpInfoForType(Category cat, out string imgBackground, out string imgLine, out string imgArrow, out Color lblColour)
	{
		string colour = UI_CraftableItem.GetColourForCategory(cat, out lblColour);
		imgBackground = "dec_" + colour + "BagBG";
		imgLine = "dec_" + colour + "Line";
		imgArrow = "btn_" + colour + "Arrow";
	}
}
