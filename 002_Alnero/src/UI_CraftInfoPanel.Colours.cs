using UnityEngine;

public partial class UI_CraftInfoPanel
{
	/// <summary>
	/// Panel sprites and text colour in the room's category colour, named like the quest entry's
	/// "dec_(colour)BG" and "dec_(colour)Reward". descColor is left as given.
	/// </summary>
	private void GetColoursForLocation(eAlfeaLocation location, ref string backgroundSprite, ref string imageSprite, ref string unselectedSprite, ref Color descColor, ref Color textColor)
	{
		string colour = UI_CraftableItem.GetColourForCategory(UI_CraftingList.GetCategoryForLocation(location), out textColor);
		backgroundSprite = "dec_" + colour + "BG";
		imageSprite = "dec_" + colour + "Reward";
		unselectedSprite = "dec_" + colour + "Line";
	}
}
