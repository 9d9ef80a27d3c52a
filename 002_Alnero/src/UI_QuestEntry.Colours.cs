using UnityEngine;

public partial class UI_QuestEntry
{
	/// <summary>
	/// Background sprites of the errand's location, and its crafting category colour for the
	/// title, subtitle and reward title (black for locations without a category).
	/// </summary>
	private void GetInfoForLocation(eAlfeaLocation location, ref string backgroundImage, ref string rewardBackgroundImage, ref Color rewardColor, ref Color textColor)
	{
		backgroundImage = GetBackgroundImageForLocation(location);
		rewardBackgroundImage = GetRewardBackgroundImageForLocation(location);
		UI_CraftableItem.GetColourForCategory(UI_CraftingList.GetCategoryForLocation(location), out textColor);
		rewardColor = textColor;
	}
}
