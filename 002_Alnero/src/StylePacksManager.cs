/*
 * Keeps one process-wide cache of style pack records. It is filled lazily from spreadsheet text
 * the first time any public static method runs: a downloaded Packs.txt when the
 * UseLocalSpreadsheets key is set, otherwise the bundled Packs/Packs text asset. Each lookup scans
 * the cached list by id and returns a field of the first match, or a fixed default when nothing
 * matches. UpdatePacksWithServerData overwrites names, descriptions, in-game prices and some
 * categories of cosmetic packs from server JSON. Because the load runs only once, those server
 * changes stay in the cache for the rest of the process.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

[Serializable]
public class StylePackData
{
    public string id;
    public string category;
    public string name;
    public string description;
    public string texture2D;
    public int costPremium;
    public int costInGame;
    public eItemState state;
    public ePackType type;
    public int fairyLevel;

    /// <summary>
    /// These defaults match the lookup fallbacks: empty strings, zero costs, NULL enums, and a
    /// fairy level of -1, the same value GetPackFairyLevel returns for an unknown id.
    /// </summary>
    public StylePackData()
    {
        id = string.Empty;
        category = string.Empty;
        name = string.Empty;
        description = string.Empty;
        texture2D = string.Empty;
        costPremium = 0;
        costInGame = 0;
        state = eItemState.NULL;
        type = ePackType.NULL;
        fairyLevel = -1;
    }

    /// <summary>
    /// Copies field by field, so editing the returned record leaves the cached one untouched. Every
    /// field is a string, int or enum, so nothing mutable is shared.
    /// </summary>
    public StylePackData Copy()
    {
        StylePackData copiedData = new StylePackData();
        copiedData.id = this.id;
        copiedData.category = this.category;
        copiedData.name = this.name;
        copiedData.description = this.description;
        copiedData.texture2D = this.texture2D;
        copiedData.costPremium = this.costPremium;
        copiedData.costInGame = this.costInGame;
        copiedData.state = this.state;
        copiedData.type = this.type;
        copiedData.fairyLevel = this.fairyLevel;
        return copiedData;
    }

    public void WriteToConsole()
    {
        Utils.DebugLog("id: "+id);
        Utils.DebugLog("category: "+category);
        Utils.DebugLog("name: "+name);
        Utils.DebugLog("description: "+description);
        Utils.DebugLog("texture2D: "+texture2D);
        Utils.DebugLog("costPremium: "+costPremium);
        Utils.DebugLog("costInGame: "+costInGame);
        Utils.DebugLog("state"+state);
        Utils.DebugLog("type"+type);
        Utils.DebugLog("fairyLevel"+fairyLevel);
    }
}

public class StylePacksManager
{
    /// <summary>
    /// UpdatePackData addresses entries by index. LoadPacksList keeps that index equal to the
    /// number of rows whose first cell parsed.
    /// </summary>
    private static List<StylePackData> packList = new List<StylePackData>(64);
    /// <summary>
    /// Set at the start of LoadPacksList, so later calls never reload, even when that load returned
    /// false.
    /// </summary>
    private static bool isPackListLoaded = false;

    /// <summary>
    /// Loads first so that a later load cannot replace the overwritten fields. Entries that are not
    /// JSON objects are skipped. For each remaining entry, only the first COSMETIC pack whose id
    /// equals its code is changed. Name and description are set only here, because the spreadsheet
    /// loader has no column for them.
    /// </summary>
    public static void UpdatePacksWithServerData(List<object> stylePacks)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        for (int i = 0; i < stylePacks.Count; ++i)
        {
            JSON serverPack = stylePacks[i] as JSON;
            if (serverPack == null)
                continue;

            foreach (StylePackData data in packList)
            {
                if (data.type != ePackType.COSMETIC)
                    continue;

                if (serverPack.ToString("code") == data.id)
                {
                    data.name = serverPack.ToString("head");
                    data.description = serverPack.ToString("text");
                    data.costInGame = serverPack.ToInt("price");

                    // A differing category is logged, then replaced only when the server sends
                    // avatar or dorm. For example, local avatar with server hat stays avatar.
                    if (data.category != serverPack.ToString("category"))
                    {
                        Utils.DebugLog("Style pack category doesn't match local data.");

                        if (serverPack.ToString("category") == "avatar" || serverPack.ToString("category") == "dorm")
                            data.category = serverPack.ToString("category");
                    }
                    
                    break;
                }
            }
        }
    }

    public static bool DoesPackExist(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        bool packExists = false;
        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                packExists = true;
            }
        }

        return packExists;
    }

    /// <summary>
    /// Returns the cached record itself, so the caller's changes are seen by every later lookup;
    /// Copy gives a detached record. Returns null for an unknown id.
    /// </summary>
    public static StylePackData GetStylePack(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// The returned list is new, so adding or removing items leaves the cache unchanged, but its
    /// elements are the cached records themselves.
    /// </summary>
    public static List<StylePackData> GetStylePacks()
    {
        if (!isPackListLoaded)
            LoadPacksList();

        List<StylePackData> packDatas = new List<StylePackData>();
        foreach (StylePackData data in packList)
        {
            packDatas.Add(data);
        }

        return packDatas;
    }

    /// <summary>
    /// This and the getters below return the field of the first record with a matching id. For an
    /// unknown id they return empty string, NULL, -1 or 0.
    /// </summary>
    public static string GetPackCategory(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.category;
            }
        }

        return string.Empty;
    }

    public static ePackType GetPackType(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.type;
            }
        }

        return ePackType.NULL;
    }

    public static int GetPackFairyLevel(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.fairyLevel;    
            }
        }

        return -1;
    }
    
    public static string GetPackName(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.name;
            }
        }

        return string.Empty;
    }

    public static string GetPackDescription(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.description;
            }
        }

        return string.Empty;
    }

    public static eItemState GetPackDefaultStatus(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.state;
            }
        }

        return eItemState.NULL;
    }

    /// <summary>
    /// Reads the same state field as GetPackDefaultStatus, so both return the value parsed from the
    /// sheet.
    /// </summary>
    public static eItemState GetPackPlayerStatus(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.state;
            }
        }

        return eItemState.NULL;
    }

    /// <summary>
    /// Loads Packs/Textures plus the texture name through Resources. A missing asset is logged and
    /// the scan continues, so a later record with the same id can still supply a texture; otherwise
    /// the result is null.
    /// </summary>
    public static Texture2D GetPackIcon(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                string textureFilePath = "Packs/Textures/"+data.texture2D;
                Texture2D loadedTexture = (Texture2D)Resources.Load(textureFilePath, typeof(Texture2D));
                if (null != loadedTexture)
                {
                    return loadedTexture;
                }
                Utils.DebugLog("Pack icon, "+data.texture2D+", not found in resources.");
            }
        }

        return null;
    }

    public static Texture2D GetPackArt(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                string iconName = data.texture2D;
                // Cuts the name at the first Icon. For example, FlowerIcon loads
                // Packs/Textures/Flower.
                iconName = iconName.Substring(0, iconName.IndexOf("Icon"));
                string textureFilePath = "Packs/Textures/" + iconName;
                Texture2D loadedTexture = (Texture2D)Resources.Load(textureFilePath, typeof(Texture2D));
                if (null != loadedTexture)
                {
                    return loadedTexture;
                }
                Utils.DebugLog("Pack dorm items icon, " + iconName + ", not found in resources.");
            }
        }

        return null;
    }

    public static int GetPackPremiumCost(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.costPremium;
            }
        }

        return 0;
    }

    public static int GetPackInGameCost(string packId)
    {
        if (!isPackListLoaded)
            LoadPacksList();

        foreach (StylePackData data in packList)
        {
            if (packId == data.id)
            {
                return data.costInGame;
            }
        }
        
        return 0;
    }

	/// <summary>
	/// Returns true once the list is loaded, or was already loaded. Returns false only when the
	/// bundled asset is missing.
	/// </summary>
	private static bool LoadPacksList()
	{
        if (isPackListLoaded)
            return true;
		
		isPackListLoaded = true;
		
	    // Try local file first...
        StringReader strReader = null;
        // The key selects a downloaded Packs.txt in Helpers.GetFileFolderPath(); a read failure
        // deletes the key and this load falls back to the bundled asset.
        if (PlayerPrefs.HasKey("UseLocalSpreadsheets"))
        {
            string fileFolderPath = Helpers.GetFileFolderPath();
            string pathName = fileFolderPath + "Packs.txt";
            string fileText = null;
            try
            {
                StreamReader fileReader = new StreamReader(pathName);
                fileText = fileReader.ReadToEnd();
                fileReader.Close();
            }
            catch 
            {
                // Unable to read from local file.
                // No internet connection, local files not in sync and an update is required.
                PlayerPrefs.DeleteKey("UseLocalSpreadsheets");
                // Clearing the flag lets the recursive call run. With the key now deleted it takes
                // the bundled-asset branch, so the recursion is one level deep.
                isPackListLoaded = false;
                return LoadPacksList();
            }

            strReader = new StringReader(fileText);
        }
		//	Initially use existing file...
        else
        {
            string filename = "Packs/Packs";
            TextAsset spreadsheetTextFile = (TextAsset)Resources.Load(filename, typeof(TextAsset));
            if (null == spreadsheetTextFile)
            {
                Utils.DebugLog(filename + " file not found.");
                return false;
            }
            strReader = new StringReader(spreadsheetTextFile.text);
        }

        if (null == packList)
        {
            packList = new List<StylePackData>(64);
        }
        packList.Clear();
		
		//	Spreadsheet format...
		//	1) Skip header guff...
		string strData = string.Empty;
		string strOut = string.Empty;
		// There are eight columns, one per case in UpdatePackData: id, category, texture, premium
		// cost, in-game cost, state, type and fairy level.
		int colCount = 8;
		int rowIndex = 0;
		int dataIndex = 0;
		int rowCount = 0;
		int colStart;
		int dataStart;
		int dataFinish;
        bool rowIsActive = false;

		// Reads until the sixth line containing <Row. The first five rows are skipped, and the
		// line after the sixth row tag is read as that row's first cell.
		while(true) {
			strOut = strReader.ReadLine();
			int index = strOut.IndexOf( "<Row" );
			if ( index != -1 ) {
				rowCount++;
			}
			if ( rowCount == 6 ) {
				break;
			}
		}

		//	Spreadsheet format:  Column headers are in the last row header...
		while (true)
		{
			rowIsActive = false;
			dataIndex = 0;

			strOut = strReader.ReadLine();
			// Each cell must sit on one line. For <Cell><Data>pack_01</Data></Cell>, colStart is
			// 5; the search from 7 skips the < and finds the Data tag's > at 11; dataFinish is 19;
			// the substring is pack_01.
			colStart = strOut.IndexOf( "><" );
			if ( colStart != -1 ) {
				dataStart = strOut.IndexOf( ">", colStart +2 );
				if ( dataStart != -1 ) {
					dataFinish = strOut.IndexOf( "<", dataStart );
					if ( dataFinish != -1 ) {
						strData = strOut.Substring(dataStart+1,dataFinish-dataStart-1);
						// A record is added only when the first cell yields text, so rowIndex
						// stays the index of the record just added. A row whose first cell has no
						// parsable text is skipped entirely.
						packList.Add(new StylePackData());
						UpdatePackData(rowIndex,dataIndex,strData);
                        rowIsActive = true;
					}
				}
				dataIndex++;
			}
			if ( rowIsActive ) {
				// Reads exactly colCount-1 more lines. A line without a parsable cell still
				// advances dataIndex, so that column keeps its constructor default.
				while( dataIndex < colCount ) {
					strOut = strReader.ReadLine();
				    colStart = strOut.IndexOf( "><" );
					if ( colStart != -1 ) {
						dataStart = strOut.IndexOf( ">", colStart +2 );
						if ( dataStart != -1 ) {
							dataFinish = strOut.IndexOf( "<", dataStart );
							if ( dataFinish != -1 ) {
								strData = strOut.Substring(dataStart+1,dataFinish-dataStart-1);
								UpdatePackData(rowIndex,dataIndex,strData);
							}
						}
					}
					dataIndex++;
				}
				rowIndex++;
			}
			//	End of table?
            while (true)
            {
                strOut = strReader.ReadLine();
			    int index = strOut.IndexOf( "<Row" );
			    if (index != -1) {
				    break;
			    }
                index = strOut.IndexOf("Table>");
				if (index != -1) {
					strReader.Close();
					return true;
				}
            }
		}
	}
	// - add data to pack list...
	private static void UpdatePackData(int packIndex, int dataindex, string data)
	{
		// int.Parse throws on non-numeric cost or fairy level text, and that exception leaves
		// LoadPacksList. Unknown state or type names are caught and stored as NULL.
		switch(dataindex)
		{
		case 0:
			packList[packIndex].id = data;
		break;
		case 1:
			packList[packIndex].category = data;
		break;
		case 2:
			packList[packIndex].texture2D = data;
		break;
		case 3:
			packList[packIndex].costPremium = int.Parse(data);
		break;
		case 4:
			packList[packIndex].costInGame = int.Parse(data);
		break;
		case 5:
			try
			{
				packList[packIndex].state = (eItemState)Enum.Parse(typeof(eItemState),data);
			}
			catch 
			{
				Utils.DebugLog("Warning: Pack state not recognised!");
				packList[packIndex].state = eItemState.NULL;
			}
		break;
		case 6:
			try
			{
                packList[packIndex].type = (ePackType)Enum.Parse(typeof(ePackType), data);
            }
			catch 
			{
				Utils.DebugLog("Warning: Pack type not recognised!");
                packList[packIndex].type = ePackType.NULL;
            }
		break;
        case 7:
            packList[packIndex].fairyLevel = int.Parse(data);
		break;
		}
	}
}
