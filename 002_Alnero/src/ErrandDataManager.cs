using UnityEngine;
using System.IO;				// file loading
using System.Collections.Generic;

/// <summary>
/// Static cache of all errand definitions, loaded lazily on first access. Every getter calls
/// LoadErrandsList first, so callers never need to load it explicitly.
/// </summary>
public class ErrandDataManager 
{    
	// The errand ids the level 11, 14 and 17 errand resets name (ErrandManager).
	public enum eErrandIds
	{
		ERND_0193, ERND_0194, ERND_0195, ERND_0196,
		ERND_0253, ERND_0254, ERND_0255, ERND_0256,
		ERND_0313, ERND_0314, ERND_0315, ERND_0316
	}
	
	#region ATTRIBUTES
	private static List<ErrandData> errandList = new List<ErrandData>(64); 
	private static bool isErrandListLoaded = false;

	#endregion ATTRIBUTES

	#region PROPERTIES
	public static List<ErrandData> ErrandList
	{
        get{return errandList;}
    }

	
	#endregion PROPERTIES
	
	#region METHODS

	public static ErrandData GetErrandData(string errandId)
	{
		if (!isErrandListLoaded)
			LoadErrandsList();
		if (!string.IsNullOrEmpty(errandId))
		{
			// find errand in list
			foreach (ErrandData obj in errandList)
			{
				if (errandId == obj.id)
				{
					return obj;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns errands in state AVAILABLE whose level requirement is met, plus any errand with a
	/// level requirement above 0 that the player now meets, regardless of its state. A level-gated
	/// errand that is still HIDDEN is therefore included.
	/// </summary>
	public static List<ErrandData> GetErrandsAvailable()
	{
		if (!isErrandListLoaded)
			LoadErrandsList();
		List<ErrandData> list = new List<ErrandData>();
		foreach (ErrandData errand in errandList)
		{
			if (Errand.eState.AVAILABLE == errand.state && PlayerManager.GetFairyLevel() >= errand.fairyLevelRequired)
			{
				list.Add(errand);
			}
			else if (errand.fairyLevelRequired > 0 && PlayerManager.GetFairyLevel() >= errand.fairyLevelRequired)
			{
				list.Add(errand);
			}
		}
		return list;
	}

	public static List<ErrandData> GetErrandsByCategory(eErrandCategory category)
	{
		if (!isErrandListLoaded)
			LoadErrandsList();
		List<ErrandData> list = new List<ErrandData>();
		foreach (ErrandData errand in errandList)
		{
			if (category == errand.category)
			{
				list.Add(errand);
			}
		}
		return list;
	}

	public static eErrandCategory GetErrandCategory(string errandId)
	{
		if (!isErrandListLoaded)
			LoadErrandsList();
		foreach (ErrandData errand in errandList)
		{
			if (errandId == errand.id)
			{
				return errand.category;
			}
		}
		return eErrandCategory.NULL;
	}

	/// <summary>
	/// A return of -1 means the id was not found. Since 0 means no requirement, callers must check
	/// for -1 before comparing levels.
	/// </summary>
	public static int GetErrandFairyLevel(string errandId)
	{
		if (!isErrandListLoaded)
			LoadErrandsList();
		foreach (ErrandData errand in errandList)
		{
			if (errandId == errand.id)
			{
				// we found our errand
				return errand.fairyLevelRequired;
			}
		}
		return -1;
	}

	public static string GetErrandStoryClipId(string errandId)
	{
		if (!isErrandListLoaded)
			LoadErrandsList();
		foreach (ErrandData errand in errandList)
		{
			if (errandId == errand.id)
			{
				// we found our errand
				return errand.storyClipId;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Loads the texture from Resources on every call with no caching. It returns null both for an
	/// unknown id and for a missing texture, but only the missing texture is logged.
	/// </summary>
	public static Texture2D GetTexture(string errandId)
	{
		if (!isErrandListLoaded)
			LoadErrandsList();
		foreach (ErrandData errand in errandList)
		{
			if (errandId == errand.id)
			{
				// we found our errand
				string PATH_FOLDER_TEXTURES = "Errands/Textures";
				string texturePath = PATH_FOLDER_TEXTURES + "/" + errand.texBackground;
				Texture2D texture = (Texture2D)Resources.Load(texturePath, typeof(Texture2D));
				if(texture == null)
					Debug.LogError("Failed to load texture: " + texturePath);
				return texture;
			}
		}
		return null;
	}

	public static void WriteContentsToConsole()
	{
		if (null != errandList)
		{
			if (errandList.Count > 0)
			{
				foreach (ErrandData obj in errandList)
				{
					obj.WriteToConsole();
				}
			}
			else
			{
				Utils.DebugLog("Warning: ErrandDataManager holds no errand data!");
			}
		}
	}
	
	/// <summary>
	/// Forces a full reload, for example after local spreadsheet files change. Existing ErrandData
	/// references held elsewhere become detached from the list.
	/// </summary>
	public static void Reset()
	{	
		isErrandListLoaded = false;
		LoadErrandsList();
	}
		
	#endregion METHODS



	#region  Errands.txt RELATED METHODS
	/// <summary>
	/// Parses an XML spreadsheet export line by line by string search, not with an XML parser. It
	/// relies on each cell being on its own line and each errand row having exactly 29 cells in
	/// column order.
	/// </summary>
	static private bool LoadErrandsList()
	{
		if (isErrandListLoaded)
			return true;

		// The flag is set before parsing starts, so a missing file or a failed parse is not
		// retried until Reset is called.
		isErrandListLoaded = true;
		StringReader sr = null;

		// A local file overrides the bundled resource only while this key exists. A failed read
		// deletes the key, so later loads go straight to the bundled data.
		if (PlayerPrefs.HasKey("UseLocalSpreadsheets"))
		{
			string fileFolderPath = Helpers.GetFileFolderPath();
			string path = fileFolderPath + "Errands.txt";
			string strFileContents = null;
			try {
				StreamReader reader = new StreamReader(path);
				strFileContents = reader.ReadToEnd();
				reader.Close();
			} catch {
				// delete the key so that next time we are not looking for these files and end up downloading
				PlayerPrefs.DeleteKey("UseLocalSpreadsheets");
			}
			if (null != strFileContents)
				sr = new StringReader(strFileContents);
		}

		if (null == sr)
		{
			string PATH_ERRANDS_TEXT = "Errands/Errands";
			// load text file into memory
			TextAsset DataFile = (TextAsset)Resources.Load(PATH_ERRANDS_TEXT, typeof(TextAsset));
			if(null == DataFile){
				Utils.DebugLog(PATH_ERRANDS_TEXT + " file not found.");
				return false;
			}
			
			// reference the txt file as a string stream
			sr = new StringReader(DataFile.text);
		}

		// clear the rules data first
		if (null == errandList) { errandList = new List<ErrandData>(64); }
		// The list is cleared in place, so anyone holding the ErrandList reference sees the new
		// contents.
		errandList.Clear();

		string line = string.Empty; // content of line data
		string data = string.Empty;
		
		int index;
		int rowCount = 0;
		// skip the header rows, the first errand is on the sixth row
		while (true)
		{
			// read the next line
			line = sr.ReadLine();
			// ReadLine returns null at end of stream, so a file with fewer than six "<Row" lines
			// throws here.
			index = line.IndexOf("<Row");
			if (index != -1)
				rowCount++;
			if (rowCount == 6)
				break;
		}

		// This must match the number of cases in UpdateErrandData, 0 through 28. Adding a column
		// means raising this count and adding a case.
		int numLines = 29;		// number of lines to read per errand
		int itemIndex = 0;		// item in master array
		// i is the cell position within the row and selects the field. Cells whose line has no
		// data still advance i, so empty cells keep the later columns aligned.
		int i = 0;				// line in subsection

		// read until we see the ending table tag
		while ((index = line.IndexOf("<Row")) > -1)
		{
			i = 0;	// set line index

			// read new line
			line = sr.ReadLine();

			// read start the open tag bracket
			int firstIndex = line.IndexOf(">");					// find first closing bracket
			if (firstIndex > -1)
			{
				// find second closing bracket
				int bracketIndex = line.IndexOf("><");
				if (bracketIndex > -1)
				{
					// get index of our data, immediately follows the second bracket
					int startIndex = line.IndexOf(">", bracketIndex + 2);
					if (startIndex > -1)
					{
						// get end tag index
						int endIndex = line.IndexOf("<", startIndex);
						if (endIndex > -1)
						{
							// return the data
							data = line.Substring(startIndex + 1, endIndex - startIndex - 1);
							
							// add a new errand
							errandList.Add(new ErrandData());
							
							// update our errand item
							UpdateErrandData(itemIndex, i, data);

							// move the index to read the next line
							i++;
							
							// read the remaining lines
							while (i < numLines)
							{
								// read new line
								line = sr.ReadLine();
								
								// read start the open tag bracket
								firstIndex = line.IndexOf(">");
								if (firstIndex > -1)
								{
									// find second closing bracket
									bracketIndex = line.IndexOf("><");
									if (bracketIndex > -1)
									{
										// get index of our data, immediately follows the second bracket
										startIndex = line.IndexOf(">", bracketIndex + 2);
										if (startIndex > -1)
										{
											// get end tag index
											endIndex = line.IndexOf("<", startIndex);
											if (endIndex > -1)
											{
												// return the data
												data = line.Substring(startIndex + 1, endIndex - startIndex - 1);
												
												// update our errand item
												UpdateErrandData(itemIndex, i, data);
											}
										}
									}
								}
								// else, the line could have no data and just be an opening and closing tag, we skip those lines
								
								// move the index to read the next line
								i++;
							}
							

							// move the index to read the next errand
							itemIndex++;
						}
					}
				}
			}
			// else, the line could have no data and just be an opening and closing tag, we skip those lines
			
			// read until we see the opening row or closing table tags
			while (true)
			{
				// read the next line
				line = sr.ReadLine();
				
				// attempt to read the opening row or closing table tags
				index = line.IndexOf("<Row");
				// Reaching the end of stream without finding "<Row" or "Table>" makes line null
				// and throws on the next IndexOf.
				if (index > -1)
				{
					// we found the opening row tag, break out of loop
					break;
				}
				
				// check to see if we see the closing table tag
				index = line.IndexOf("Table>");
				if (index > -1)
				{
					// found the closing table tag, stop reading
					sr.Close ();
					
					// we successfully read the enitre text
					return true;
				}
			}
		}

		// close the file
		sr.Close();

		// success
		return true;
	}

	/// <summary>
	/// Maps a cell position to its field. Enum columns fall back to NULL on a bad value, but
	/// numeric columns use int.Parse, so an empty or non-numeric number cell throws and aborts the
	/// whole load.
	/// </summary>
	static private void UpdateErrandData(int itemIndex, int dataindex, string data)
	{
		switch (dataindex)
		{
		case 0:
			errandList[itemIndex].id = data;
			break;
			
		case 1:
			// parse the enum out of the data
			try
			{
				errandList[itemIndex].category = (eErrandCategory)System.Enum.Parse(typeof(eErrandCategory), data);
			}
			catch
			{
				Utils.DebugLog("Warning: Errand category not recognised!");
				errandList[itemIndex].category = eErrandCategory.NULL;
			}
			break;

		case 2:
			// parse the enum out of the data
			try
			{
				errandList[itemIndex].state = (Errand.eState)System.Enum.Parse(typeof(Errand.eState), data);
			}
			catch
			{
				Utils.DebugLog("Warning: Errand state not recognised!");
				errandList[itemIndex].state = Errand.eState.NULL;
			}
			break;

		case 3:
			errandList[itemIndex].roomId = data;
			break;

		case 4:
			try
			{
				errandList[itemIndex].messenger = (eAlfeaCharacter)System.Enum.Parse(typeof(eAlfeaCharacter), data);
			}
			catch
			{
				Utils.DebugLog("Warning: Errand NPC messenger not recognised!");
				errandList[itemIndex].messenger = eAlfeaCharacter.NULL;
			}
			break;

		case 5:
			errandList[itemIndex].title = data;
			break;

		case 6:
			// Column 6 is the background texture, which sits before the text columns in the sheet
			// even though the field order in ErrandData differs.
			errandList[itemIndex].texBackground = data;
			break;

		case 7:
			errandList[itemIndex].textOpening = data;
			break;
		
		case 8:
			errandList[itemIndex].textMiddle = data;
			break;

		case 9:
			errandList[itemIndex].textClosing = data;
			break;
		
		case 10:
			errandList[itemIndex].textToastMessage = data;
			break;
			
		case 11:
			// parse the enum out of the data
			try
			{
				errandList[itemIndex].goal01Category = (eErrandGoalCategory)System.Enum.Parse(typeof(eErrandGoalCategory), data);
			}
			catch
			{
				Utils.DebugLog("Warning: Errand goal condition 01 category not recognised!");
				errandList[itemIndex].goal01Category = eErrandGoalCategory.NULL;
			}
			break;
			
		case 12:
			errandList[itemIndex].goal01Id = data;
			break;

		case 13:
			errandList[itemIndex].goal01Amount = int.Parse(data);
			break;

		case 14:
			// parse the enum out of the data
			try
			{
				errandList[itemIndex].goal02Category = (eErrandGoalCategory)System.Enum.Parse(typeof(eErrandGoalCategory), data);
			}
			catch
			{
				Utils.DebugLog("Warning: Errand goal condition 02 category not recognised!");
				errandList[itemIndex].goal02Category = eErrandGoalCategory.NULL;
			}
			break;

		case 15:
			errandList[itemIndex].goal02Id = data;
			break;

		case 16:
			errandList[itemIndex].goal02Amount = int.Parse(data);
			break;

		case 17:
			// parse the enum out of the data
			try
			{
				errandList[itemIndex].goal03Category = (eErrandGoalCategory)System.Enum.Parse(typeof(eErrandGoalCategory), data);
			}
			catch
			{
				Utils.DebugLog("Warning: Errand goal condition 03 category not recognised!");
				errandList[itemIndex].goal03Category = eErrandGoalCategory.NULL;
			}
			break;

		case 18:
			errandList[itemIndex].goal03Id = data;
			break;

		case 19:
			errandList[itemIndex].goal03Amount = int.Parse(data);
			break;

		case 20:
			errandList[itemIndex].rewardInGameCurrency = int.Parse(data);
			break;
		
		case 21:
			errandList[itemIndex].rewardPremiumCurrency = int.Parse(data);
			break;

		case 22:
			errandList[itemIndex].rewardExperience = int.Parse(data);
			break;

		case 23:
			errandList[itemIndex].unlock01ErrandId = data;
			break;

		case 24:
			errandList[itemIndex].unlock02ErrandId = data;
			break;

		case 25:
			errandList[itemIndex].visible01ErrandId = data;
			break;

		case 26:
			errandList[itemIndex].visible02ErrandId = data;
			break;

		case 27:
			errandList[itemIndex].fairyLevelRequired = int.Parse(data);
			break;

		case 28:
			errandList[itemIndex].storyClipId = data;
			break;

		}
	}
	#endregion  Errands.txt RELATED METHODS

}
