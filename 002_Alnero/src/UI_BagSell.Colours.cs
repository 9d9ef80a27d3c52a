using UnityEngine;

public partial class UI_BagSell
{
	/// <summary>
	/// Background, divider line and arrow button sprites and the text colour for the item's
	/// category, named by the category colour as in UI_BagItem.
	/// </summary>
	private void GetSetUpInfoForType(Category cat, out string imgBackground, out string imgLine, out string imgArrow, out Color lblColour)
	{
		lblColour = Color.black;
		string colour = UI_BagItem.GetColourForCategory(cat, ref lblColour);
		imgBackground = "dec_" + colour + "BagBG";
		imgLine = "dec_" + colour + "Line";
		imgArrow = "btn_" + colour + "Arrow";
	}
}
