using UnityEngine;

public class levelinfo
{
	// singleton class
	private static levelinfo m_Instance = null;

	// these members are used in each game (can be set from each game, and used by shared scripts e.g. IAP, or for building URL's)
	public eGameSKU GameSKU;
	public eGamePlatform GamePlatform = eGamePlatform.IOS; // iOS used as default in case not overridden
	public eGameIAPSystem GameIAPSystem = eGameIAPSystem.APPLE; // used in in-app purchases (iOS)
	public eGameVendor GameVendor = eGameVendor.GOOGLE; // e.g. Google, Apple, Amazon, etc

	// These members are different for each game, and each game can override these from within its own source code
	public int MaxLevels = 10;
	/// <summary>
	/// One entry per level: 1 means completed, -1 not completed.
	/// </summary>
	public int[] LevelInfo_Complete;

	// create a singleton instance on first access
	public static levelinfo instance
	{
		get 
		{
			if (null == m_Instance) 
			{
				m_Instance = new levelinfo();
				// ..and initialize it straight away..
				m_Instance.Init();
			}
			return m_Instance;
		}	
	}

	public void Init ()
	{
		Load ();
	}

	// this method is used to prevent the iOS Linker from stripping this class out.
	public void Touch()
	{		
	}


	// Resets all the PlayerPrefs values associated with this library, then saves this back.
	public void ResetLevelInfo()
	{
		// Only this count and the completion array are reset; other saved values stay.
		PlayerPrefs.SetInt ("GameInfo_NumLevelPacksPurchased", 0);		
		for (int i = 0; i < MaxLevels; i++)
		{
			LevelInfo_Complete[i] = -1;
		}
		Save ();	
	}

	// used by each game to mark a level in a level pack as complete (don't overwrite if it's already complete e.g. when playing free levels)
	public void MarkLevelCompleted(int Index)
	{
		// Index must be below MaxLevels. The change is only kept in memory until Save is called.
		if (LevelInfo_Complete[Index] != 1)
			LevelInfo_Complete[Index] = 1;
	}

	// used by each game to work out if a level in a level pack has been completed
	public bool IsLevelCompleted(int Index)
	{
		if (LevelInfo_Complete[Index] == 1)
			return true;
		return false;
	}

	public void ResetNumLevelPacksPurchased()
	{
		PlayerPrefs.SetInt ("GameInfo_NumLevelPacksPurchased", 0);
	}


	/// <summary>
	/// Zero when the key was never written.
	/// </summary>
	public int GetNumLevelPacksPurchased()
	{
	    if (PlayerPrefs.HasKey("GameInfo_NumLevelPacksPurchased") == false)
	        return 0;
	    
	    int num_level_packs = PlayerPrefs.GetInt("GameInfo_NumLevelPacksPurchased");
	
	return num_level_packs;
	}

	// Can be called by each game if you want to force the levelinfo data to be saved
	public void Save()
	{
		PlayerPrefsX.SetIntArray("LevelInfo_Complete",LevelInfo_Complete);
	}
	
	public void Load(bool bSaveOnCompletion = true)
	{
	    if (PlayerPrefs.HasKey("GameInfo_NumLevelPacksPurchased") == false)
     		PlayerPrefs.SetInt ("GameInfo_NumLevelPacksPurchased", 0);

			// Returns the stored array, or one of MaxLevels entries of -1 when nothing is stored.
			LevelInfo_Complete = PlayerPrefsX.GetIntArray("LevelInfo_Complete",-1,MaxLevels);

			// A stored array of a different length, for example after MaxLevels changed, is
			// replaced with all levels not completed, so earlier progress is lost.
			if (LevelInfo_Complete.Length != MaxLevels)
			{
				int[] Level= new int[MaxLevels];
				for (int i = 0; i < MaxLevels; i++)
				{
					Level[i] = -1;				
				}
				PlayerPrefsX.SetIntArray("LevelInfo_Complete",Level);			
				LevelInfo_Complete = PlayerPrefsX.GetIntArray("LevelInfo_Complete",0,MaxLevels);
			}


		if (bSaveOnCompletion)
			Save();
	}

}
