using System;
using System.Collections.Generic;

/// <summary>
/// The avatar items of the AvatarItems sheet (Resources "AvatarItems/AvatarItems", or the data
/// folder's AvatarItems.txt, see SheetReader), 8 cells a row: id, type (eBodyCategory name), state
/// (eItemState name), packId, texture2D, costInGame, costPremium, fairyLevelRequired.
/// </summary>
public static class AvatarItemsManager
{
	static List<AvatarItemData> itemList = null;

	/// <summary>
	/// The items whose sheet state is OWNED: the ones every player starts with.
	/// </summary>
	public static List<AvatarItemData> GetItemsOwned()
	{
		Load();
		return itemList.FindAll(item => item.state == eItemState.OWNED);
	}

	public static List<AvatarItemData> GetItemsByStylePackId(string packId)
	{
		Load();
		return itemList.FindAll(item => item.packId == packId);
	}

	/// <summary>
	/// NULL for an unknown id.
	/// </summary>
	public static eBodyCategory GetItemCategory(string itemId)
	{
		Load();
		AvatarItemData found = itemList.Find(item => item.id == itemId);
		return (found != null) ? found.type : eBodyCategory.NULL;
	}

	/// <summary>
	/// The item whose icon texture has this name, or null.
	/// </summary>
	public static AvatarItemData GetAvatarItemByIconName(string iconName)
	{
		Load();
		return itemList.Find(item => item.texture2D == iconName);
	}

	public static int GetNumItems()
	{
		Load();
		return itemList.Count;
	}

	static void Load()
	{
		if (itemList != null)
			return;

		itemList = new List<AvatarItemData>();
		foreach (string[] row in SheetReader.ReadRows("AvatarItems", "AvatarItems/AvatarItems", 8))
		{
			AvatarItemData item = new AvatarItemData();
			item.id = row[0];
			try
			{
				item.type = (eBodyCategory)Enum.Parse(typeof(eBodyCategory), row[1]);
			}
			catch
			{
				Utils.DebugLog("Warning: Avatar item type not recognised!");
			}
			try
			{
				item.state = (eItemState)Enum.Parse(typeof(eItemState), row[2]);
			}
			catch
			{
				Utils.DebugLog("Warning: Avatar item state not recognised!");
			}
			item.packId = row[3];
			item.texture2D = row[4];
			item.costInGame = int.Parse(row[5]);
			item.costPremium = int.Parse(row[6]);
			item.fairyLevelRequired = int.Parse(row[7]);
			itemList.Add(item);
		}
	}
}
