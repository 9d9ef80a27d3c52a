using UnityEngine;

public partial class UI_CraftInfoPanel
{
	/// <summary>
	/// The crafting category of a room, paired as in UI_CraftingList.SetUpForLocation: each
	/// category has a craft room and a learning room. Other locations give Misc.
	/// </summary>
	internal static Category GetCategoryForLocation(eAlfeaLocation location)
	{
		switch (location)
		{
			case eAlfeaLocation.GREENHOUSE:
			case eAlfeaLocation.HERBOLOGY:
				return Category.Herb;
			case eAlfeaLocation.POTIONS_LAB:
			case eAlfeaLocation.PALLADIUM_LAB:
				return Category.Potion;
			case eAlfeaLocation.ELEMENTAL_SPELLS:
			case eAlfeaLocation.MAGIC_ARCHIVE:
				return Category.Spell;
			case eAlfeaLocation.TECNA_LAB:
			case eAlfeaLocation.HISTORY_OF_MAGIC:
				return Category.Artifact;
		}
		return Category.Misc;
	}

	/// <summary>
	/// Panel sprites and text colour in the room's category colour, named like the quest entry's
	/// "dec_(colour)BG" and "dec_(colour)Reward". descColor is left as given.
	/// </summary>
	private void GetColoursForLocation(eAlfeaLocation location, ref string backgroundSprite, ref string imageSprite, ref string unselectedSprite, ref Color descColor, ref Color textColor)
	{
		string colour = UI_BagItem.GetColourForCategory(GetCategoryForLocation(location), ref textColor);
		backgroundSprite = "dec_" + colour + "BG";
		imageSprite = "dec_" + colour + "Reward";
		unselectedSprite = "dec_" + colour + "Line";
	}
}
