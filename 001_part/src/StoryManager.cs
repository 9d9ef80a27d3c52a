/*
 * Keeps a static table of story entries read from the "textfiles/storykeys" resource, plus an
 * ordered list of the entries the player currently has. The static constructor loads the table
 * before any member is used. The Load and Force methods rebuild the current list from names or
 * numeric IDs. Next/Previous then walk that list by position.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;


public class StoryKey
{
	/// <summary>
	/// Expects "id,lookupKey". Any fields after the second are ignored. A line with no comma
	/// throws, and a non-numeric id makes int.Parse throw.
	/// </summary>
	public StoryKey( string definition )
	{
		string[] data = definition.Split(',');
		m_ID = int.Parse(data[0]);
		m_storyLookupKey = data[1];
	}
	
	// vars
	private int m_ID;
	private string m_storyLookupKey;
	private string m_text;
	
	// properties
	public int ID
	{
		get { return m_ID; }
		set { m_ID = value; }	
	}
	
	public string StoryLookupKey
	{
		get { return m_storyLookupKey; }
		set { m_storyLookupKey = value; }	
	}
	
	/// <summary>
	/// Built on each read by appending "_TITLE" to the lookup key, for example
	/// "MST_MEETBLOOM_TITLE".
	/// </summary>
	public string Title
	{
		get { return TextManager.GetText(m_storyLookupKey+"_TITLE"); }	
	}	
	
	public string Text
	{
		get { return TextManager.GetText(m_storyLookupKey+"_TEXT"); }	
	}	
}


public class StoryManager
{
	static bool m_bLanguageLoaded = false;
	static List<StoryKey> currentStoryKeys = new List<StoryKey>(32);
	static List<StoryKey> storyKeys = new List<StoryKey>();
	static bool isInitialised = false;


	static StoryManager()
	{
        Init();
    }
	
	public static void LoadStoryKeys( string[] keys)
	{
		// The list is rebuilt, so earlier entries are dropped. A null or empty input falls back to
		// the intro entry alone.
		currentStoryKeys.Clear ();
		
		if(keys == null || keys.Length == 0){
			AddStoryKey("MST_FARINTRO");
		}else{
			foreach(string key in keys)
			{
				AddStoryKey(key);
			}
		}
	}
	
	public static void LoadStoryKeysFromIDs( string[] keys)
	{
		currentStoryKeys.Clear ();
		
		if(keys == null || keys.Length == 0){
			AddStoryKey("MST_FARINTRO");
		}else{
			foreach(string key in keys)
			{
				// A non-numeric entry throws. IDs with no loaded entry are skipped with a warning.
				int numKey = int.Parse(key);
				StoryKey sk = getStoryKey(numKey);
				if(sk != null){
					currentStoryKeys.Add(sk);	
				}
			}
		}
	}
	
	public static void ForcePlayerToLevel10( int targetLevet = 10 )
	{
		currentStoryKeys.Clear ();
		// Below 10 the list stays empty. At 10 it holds 23 entries, and at 11 or above it holds
		// 25.
		if(targetLevet >= 10){
			AddStoryKey("MST_FARINTRO");
			AddStoryKey("MST_MEETBLOOM");
			AddStoryKey("MST_MEETSTELLA");
			AddStoryKey("MST_PLAYER_DORM");
			AddStoryKey("MST_LEVELUP_0");
			AddStoryKey("MST_NARR01_START");
			AddStoryKey("MST_NARR01_END");
			AddStoryKey("MST_NARR02_START");
			AddStoryKey("MST_NARR02_END");
			AddStoryKey("MST_NARR03_START");
			AddStoryKey("MST_NARR03_END");
			AddStoryKey("MST_NARR04_START");
			AddStoryKey("MST_NARR04_END");
			AddStoryKey("MST_NARR05_START");
			AddStoryKey("MST_NARR05_END");
			AddStoryKey("MST_NARR06_START");
			AddStoryKey("MST_NARR06_END");
			AddStoryKey("MST_NARR07_START");
			AddStoryKey("MST_NARR07_END");
			AddStoryKey("MST_NARR08_START");
			AddStoryKey("MST_NARR08_END");
			AddStoryKey("MST_NARR09_START");
			AddStoryKey("MST_NARR09_END");
		}
		if(targetLevet >= 11){
			AddStoryKey("MST_NARR10_START");
			AddStoryKey("MST_NARR10_END");
		}
	}

	public static bool AddStoryKey(string keyStr)
	{
		StoryKey key = getStoryKeyFromName(keyStr);
		// Duplicates are found by reference, since StoryKey does not override Equals. An unknown
		// name yields null, and that null is added once like any other entry.
		if(currentStoryKeys.IndexOf(key) != -1){
			return false;	
		}
		currentStoryKeys.Add(key);	
		return true;			
	}
	
	public static StoryKey getStoryKeyFromName(string key)
	{
		for(int i=0; i< storyKeys.Count; i++){
			// This is a substring test, not equality. The first loaded entry whose lookup key
			// appears inside the requested name wins, so file order decides which one matches.
			if( key.Contains( storyKeys[i].StoryLookupKey ) ){
				return storyKeys[i];}
		}
		
		Debug.LogWarning("couldn't find key "+key);
		return null;
	}
	public static StoryKey getStoryKey(int key)
	{
		for(int i=0; i< storyKeys.Count; i++){
			if( storyKeys[i].ID == key ){
				return storyKeys[i];}
		}
		
		Debug.LogWarning("couldn't find key "+key);
		return null;
	}
	
	
	public static List<StoryKey> GetStoryKeys()
	{
		// Returns the live list, so anything a caller does to it changes the current story state.
		return currentStoryKeys;	
	}
	
	public static Texture2D GetStoryTexture( string texture)
	{
		string folder = "Stories/Textures";
		string resourcePath = folder+"/"+texture;
		Texture2D returnTexture = Resources.Load(resourcePath, typeof(Texture2D)) as Texture2D;
		
		if( null != returnTexture )
			return returnTexture;
		
		Debug.Log("StoryManager.GetStoryTexture : texture not found: " + texture);
		return null;
	}
	public static StoryKey GetNextStoryKey(StoryKey key)
	{
		int curIndex = currentStoryKeys.IndexOf(key);
		// Returns null when the key is absent or is the last entry.
		if(curIndex >= 0 && curIndex < currentStoryKeys.Count-1){
			return currentStoryKeys[curIndex+1];
		}else{
			return null;
		}
	}
	public static StoryKey GetPreviousStoryKey(StoryKey key)
	{
		int curIndex = currentStoryKeys.IndexOf(key);
		if(curIndex > 0){
			return currentStoryKeys[curIndex-1];
		}else{
			return null;
		}
	}
	
	public static void ReloadTest()
	{
		// Clearing the flag forces a full re-read. Entries already in the current list remain the
		// old instances, so a name added again matches a new object and is not seen as a
		// duplicate.
		m_bLanguageLoaded = false;
		LoadLanguage();
	}
	
	private static void Init()
	{
		if( !isInitialised )
		{
			isInitialised = true;
			currentStoryKeys.Clear();
			LoadLanguage();
		}
	}
	
    private static bool LoadLanguage()
	{
		if ( m_bLanguageLoaded )
			return true;
		
		storyKeys.Clear();
		
		TextAsset asset = Resources.Load<TextAsset>("textfiles/storykeys");
		StringReader reader = new StringReader(asset.text);

		while(true)
		{
		    var line = reader.ReadLine();
		    // Reading stops at the first blank line, so any lines after it are never loaded.
		    if (line == null || line == string.Empty)
		        break;

			StoryKey key = new StoryKey(line);
			storyKeys.Add(key);
		}
		reader.Close();
		m_bLanguageLoaded = true;
		
		return true;
	}
}
