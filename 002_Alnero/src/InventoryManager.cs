using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Allows you to access the data of your inventory items.
/// </summary>
public class InventoryManager
{
	/// <summary>
	/// Shared by all callers and filled once; every lookup walks it in file order, so with
	/// duplicate ids the first row wins.
	/// </summary>
	private static List<InventoryDataItem> itemList = new List<InventoryDataItem>(64);

	private static bool isInventoryLoaded = false;

	/// <summary>
	/// Returns the item with the associated id.
	/// </summary>
	/// <returns>
	/// An instance of InventoryDataItem that can be used
	/// to access the item data.
	/// </returns>
	/// <param name='itemId'>
	/// The Item ID.
	/// </param>
	public static InventoryDataItem GetInventoryItem(string itemId)
	{
		// Loading is lazy, so the first lookup from any method pays for reading and parsing the
		// whole table.
		if (false == isInventoryLoaded)
			LoadInventory();

		foreach (InventoryDataItem item in itemList)
		{ 
			if (itemId == item.id)
				return item;
		}

		// Null when no row has this id; callers must check before using the result.
		return null;
	}

	/// <summary>
	/// Returns the items with the associated type.
	/// </summary>
	/// <returns>
	/// A list of InventoryDataItem instances that can be used
	/// to access the item data.
	/// </returns>
	/// <param name='type'>
	/// The item type.
	/// </param>
	public static List<InventoryDataItem> GetInventoryItemsByType(eInventoryItemType type)
	{
		if (false == isInventoryLoaded)
			LoadInventory();

		List<InventoryDataItem> outList = new List<InventoryDataItem>();
		foreach (InventoryDataItem item in itemList)
		{ 
			if (type == item.type)
				outList.Add(item);
		}
		
		return outList;
	}
	
	/// <summary>
	/// Returns the item name of the specified item id.
	/// </summary>
	/// <returns>
	/// The item name as a string.
	/// </returns>
	/// <param name='itemId'>
	/// The ID of an Item in the Item Table.
	/// </param>
	public static string GetItemName(string itemId)
	{
		if (false == isInventoryLoaded)
			LoadInventory();
	
		foreach (InventoryDataItem item in itemList)
		{ 
			if (itemId == item.id)
				return item.name;
		}
	
		// Empty string, not null, when the id is unknown.
		return string.Empty;
	}
	
	/// <summary>
	/// Returns the type of an Inventory Item from the specified item id.
	/// </summary>
	public static eInventoryItemType GetItemType(string itemId)
	{
		if (false == isInventoryLoaded)
			LoadInventory();
		
		foreach (InventoryDataItem item in itemList)
		{ 
			if (itemId == item.id)
				return item.type;
		}
		
		// NULL is returned both for an unknown id and for a row whose type text failed to parse.
		return eInventoryItemType.NULL;		
	}
	
	/// <summary>
	/// This method is used to Load the Inventory Data on iOS    
	/// to prevent the iOS Linker from stripping it out    
	/// </summary>
	public static void Touch()
	{
		if (false == isInventoryLoaded)
			LoadInventory();
	}

	/// <summary>
	/// Reads the inventory item table and fills the item list.
	/// </summary>
	private static bool LoadInventory()
	{
		// If our Inventory has already been loaded then exit out.
		if (isInventoryLoaded == true)
			return true;
		
		// Set the Inventory Worksheet has been loaded flag to true.
		isInventoryLoaded = true;
		
		System.IO.StringReader reader = null;
		// Local definition files can replace the bundled ones.
		// This looks for a file in a specified location
		if(PlayerPrefs.HasKey("UseLocalSpreadsheets"))
		{
			string pathName = Helpers.GetFileFolderPath();
			
			
			string fileName = pathName + "InventoryItems.txt";
			string fileText = null;
			try
			{
				StreamReader streamReader = new StreamReader(fileName);
				fileText = streamReader.ReadToEnd();
				streamReader.Close();
			}
			catch
			{
				// Removing the key makes the next load use the bundled table; this load also
				// falls back to it.
				PlayerPrefs.DeleteKey("UseLocalSpreadsheets");
			}
			if (null != fileText)
				reader = new System.IO.StringReader(fileText);
		}
		if (null == reader)
		{
			string resourcePath = "Inventory/InventoryItems";
				
			TextAsset levelText = (TextAsset)Resources.Load(resourcePath, typeof(TextAsset));
			
			if (null == levelText)
			{
				Utils.DebugLog(resourcePath + " file not found.");
				return false;			
			}
			reader = new System.IO.StringReader(levelText.text);
		}
		
		// Clear old data.
		if (null == itemList)
			itemList = new List<InventoryDataItem>(64);
		
		itemList.Clear();
		
		// Set our default values.
		string newData = string.Empty;
		string line = string.Empty;
		// Each data row is expected to carry exactly this many cells, matching cases 0 to 24 of
		// UpdateItemData.
		int numStats = 25;
		int columnCount = 0;
		int itemCount = 0;
		int dataTemp = 0;

		// Skip the header rows.
		while (true)
		{			
			line = reader.ReadLine();

			int rowIndex = line.IndexOf("<Row");
			if (rowIndex != -1)
			{
				dataTemp++;
			}

			// The first five row openings are header rows; reading stops on the sixth, so the
			// first data row's opening line is already consumed.
			if (dataTemp == 6)
				break;
		}

		// Now begin reading the lines.
		while (true)
		{			
			bool foundData = false;
			columnCount = 0;
			line = reader.ReadLine();
		
			// Read the Id Name.
			int dataIndex = line.IndexOf("><");
			if (dataIndex != -1)
			{
				int startIndex = line.IndexOf(">", dataIndex + 2);
				if (startIndex != -1)
				{
					int endIndex = line.IndexOf("<", startIndex);
					if (endIndex != -1)
					{
						newData = line.Substring(startIndex + 1, endIndex - startIndex - 1);
						// A new item is only added when the first cell holds a value, so rows with
						// an empty id cell are skipped and itemCount stays in step with the list.
						itemList.Add(new InventoryDataItem());
						UpdateItemData(itemCount, columnCount, newData);
						foundData = true;
					}
				}
		
				// Counted even when the cell holds no value, so the next cell is read as column 1.
				columnCount++;
			}
			
			if (true == foundData)
			{
				// Read the remaining data.
				while (columnCount < numStats)
				{
					// Assumes one cell per line and no skipped cells; a cell missing from the file
					// shifts every later value into the wrong field.
					line = reader.ReadLine();
					dataIndex = line.IndexOf("><");
					if (dataIndex != -1)
					{
						int startIndex = line.IndexOf(">", dataIndex + 2);
						if (startIndex != -1)
						{
							int endIndex = line.IndexOf("<", startIndex);
							if (endIndex != -1)
							{
								newData = line.Substring(startIndex + 1, endIndex - startIndex - 1);
								
								UpdateItemData(itemCount, columnCount, newData);
							}
						}
					}
		
					columnCount++;
				}
				
				itemCount++;
			}

			// Skip to the next row opening; a line containing "Table>" ends the table and the
			// load, and running out of lines first throws.
			while (true)
			{
				line = reader.ReadLine();

				int result = line.IndexOf("<Row");
				if (result != -1)
					break;

				result = line.IndexOf("Table>");
				if (result != -1)
				{
					reader.Close();
					return true;
				}
			}
		}
	}
	
	/// <summary>
	/// Takes the data that has been read in and assigns it to the appropriate variable inside the InventoryDataItem.
	/// </summary>
	/// <param name='itemIndex'>
	/// Contains the index of the item being updated.
	/// </param>
	/// <param name='dataindex'>
	/// Contains the index of the current data element.
	/// </param>
	/// <param name='data'>
	/// Contains the data associated with the data element.
	/// </param>
	private static void UpdateItemData(int itemIndex, int dataindex, string data)
	{
		switch(dataindex)
		{
		case 0:
			itemList[itemIndex].id = data;
			break;
			
		case 1:
			try
			{
				// The text must match an eInventoryItemType name exactly, case included.
				itemList[itemIndex].type = (eInventoryItemType)System.Enum.Parse(typeof(eInventoryItemType), data);
			}
			catch
			{
				Utils.DebugLog("Warning: Item type not recognised!");
				itemList[itemIndex].type = eInventoryItemType.NULL;
			}
			break;
			
		case 2:
			itemList[itemIndex].name = data;
			break;
			
		case 3:
			itemList[itemIndex].description = data;
			break;
			
		case 4:
			itemList[itemIndex].texture2D = data;
			break;
			
		case 5:
			// Numeric columns use int.Parse, so an empty or non-numeric cell throws and stops the
			// load part-way.
			itemList[itemIndex].fairyLevelRequired = int.Parse(data);
			break;
			
		case 6:
			itemList[itemIndex].costPremium = int.Parse(data);
			break;
			
		case 7:
			itemList[itemIndex].costInGame = int.Parse(data);
			break;
			
		case 8:
			itemList[itemIndex].craftDuration = int.Parse(data);
			break;
			
		case 9:
			itemList[itemIndex].maxNumHeld = int.Parse(data);
			break;
			
		case 10:
			itemList[itemIndex].skillId01Required = data;
			break;
		
		case 11:
			itemList[itemIndex].skillId01LevelRequired = int.Parse(data);
			break;
			
		case 12:
			itemList[itemIndex].skillId02Required = data;
			break;
		
		case 13:
			itemList[itemIndex].skillId02LevelRequired = int.Parse(data);
			break;
			
		case 14:
			itemList[itemIndex].skillId03Required = data;
			break;
		
		case 15:
			itemList[itemIndex].skillId03LevelRequired = int.Parse(data);
			break;
			
		case 16:
			itemList[itemIndex].itemId01Required = data;
			break;
		
		case 17:
			itemList[itemIndex].itemId01QtyRequired = int.Parse(data);
			break;
		
		case 18:
			itemList[itemIndex].itemId02Required = data;
			break;
		
		case 19:
			itemList[itemIndex].itemId02QtyRequired = int.Parse(data);
			break;
		
		case 20:
			itemList[itemIndex].itemId03Required = data;
			break;
		
		case 21:
			itemList[itemIndex].itemId03QtyRequired = int.Parse(data);
			break;
	
		case 22:
			itemList[itemIndex].rewardInGameCurrency = int.Parse(data);
			break;
		
		case 23:
			itemList[itemIndex].rewardPremiumCurrency = int.Parse(data);
			break;
		
		case 24:
			itemList[itemIndex].rewardExperience = int.Parse(data);
			break;
		}
	}
}
