/*
 * Groups static helpers used across the game. One set resolves the save folder, detects open
 * popups by searching for named scene objects, and checks or plays chapter videos looked up in
 * settings with a chain of resolution fallbacks. Another keeps "liked" friend dorms in PlayerPrefs
 * as two parallel arrays of uid and timestamp. The rest prices craft skills, formats durations,
 * maps the loaded scene to an eAlfeaLocation, fetches localized text for each location, and pushes
 * or pops UI cameras at the front of UIManager's camera list.
 */
using System;
using UnityEngine;


public class Helpers
{
    /// <summary>
    /// Get the platform dependent save path for files
    /// </summary>
    public static string GetFileFolderPath()
    {        
        string o = String.Empty;

        // The editor, Windows players and Android use Unity's persistent data path; every other
        // platform falls back to the user's Documents folder. Both branches end the result with
        // "/", so callers can append a file name directly.
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.Android)
        {
            o = Application.persistentDataPath + "/";
        }
        else
        {
            string MyDocumentsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // Appends a "Documents" segment when the special-folder path does not already end with
            // it, so both shapes resolve to the same folder.
            if (!MyDocumentsPath.EndsWith("Documents"))
            {
                MyDocumentsPath = System.IO.Path.Combine(MyDocumentsPath, "Documents");
            }

            o = MyDocumentsPath + "/";
        }

        return o;
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so this is true only while one of the listed
    /// popup cameras or containers is active in the scene. A new popup has to be added here by its
    /// exact object name to block callers.
    /// </summary>
    static public bool ArePopupsActive()
    {
        if (GameObject.Find("CameraDiary"))
            return true;

        if (GameObject.Find("CameraShop"))
            return true;

        if( GameObject.Find("CameraOptions") )
            return true;

        if( GameObject.Find("PopupCraftInfo") )
            return true;

        if(GameObject.Find("PopupRoomIntro"))
            return true;

        if(GameObject.Find("CameraMyClub"))
            return true;

        if(GameObject.Find("pfbPopupAlfeaIntro"))
            return true;

        if(GameObject.Find("pfbPopupBoutiqueRoomIntro"))
            return true;

        if(GameObject.Find("CameraSpecialOffer"))
            return true;

        if(GameObject.Find("CameraDailyBonus"))
            return true;

        if(GameObject.Find("ContainerBuyItem"))
            return true;

        if(GameObject.Find("ContainerAvatarPack"))
            return true;

        if(GameObject.Find("ContainerDormPack"))
            return true;
        
        if(GameObject.Find("CameraSimulator"))
            return true;

        return false;
    }

    static public bool DoesVideoExist(bool isOutro, int Index )
    {
        // Clamps the chapter index to 0..20. For example, -3 reads entry 0 and 25 reads entry 20,
        // so an out-of-range chapter checks the nearest end instead of failing.
        if( Index < 0 ) { Index = 0; }
        if( Index > ( 21 - 1 ) ) { Index = ( 21 - 1 ); }

        string strURL = SettingsManager.GetSettingsItem((isOutro ? "CHAPTER_OUTRO" : "CHAPTER_INTRO"), Index, null);

        // Only checks that settings hold a usable entry; a null, empty or "INVALID" value means no
        // video. It does not check that the video can actually play.
        if (strURL == null || strURL == string.Empty)
            return false;

        if (strURL == "INVALID")
            return false;

        return true;
    }

    static public bool PlayVideo( bool isOutro, int Index )
    {
        Debug.LogWarning("Playing Video " + Index);

        // Uses the same 0..20 clamp as DoesVideoExist, but the analytics label below is built
        // after clamping, so chapter 25 logs as "Intro_20" or "Outro_20".
        if( Index < 0 ) { Index = 0; }
        if( Index > ( 21 - 1 ) ) { Index = ( 21 - 1 ); }

        GoogleAnalytics.LogEvent( "UI", "Video", ( isOutro ? "Outro_" : "Intro_" ) + Index.ToString(), 0 );

        string strURL = SettingsManager.GetSettingsItem((isOutro ? "CHAPTER_OUTRO" : "CHAPTER_INTRO"), Index, null);

        if (strURL == null || strURL == string.Empty) 
        {
            Utils.DebugLog("Null video URL!");

            return false;
        }

        if (strURL == "INVALID") 
        {
            Utils.DebugLog("Invalid video URL!");

            return false;
        }

        // Auto-close is set again before each attempt, so every try closes the player when the
        // video finishes.
        IYoutubeBinding.SetAutoCloseOnComplete( true );

        // Tries resolutions in the order medium, small, hd720 and returns true at the first one
        // the binding reports as playing. False means the settings entry was unusable or all three
        // attempts failed.
        bool bPlaying = IYoutubeBinding.PlayVideo( strURL, "medium" );

        if( bPlaying )
            return true;

        Utils.DebugLog("Video failed - trying small res instead...");

        IYoutubeBinding.SetAutoCloseOnComplete( true );

        bPlaying = IYoutubeBinding.PlayVideo( strURL, "small" );

        if( bPlaying )
            return true;

        Utils.DebugLog("Video failed - trying hd res instead...");

        IYoutubeBinding.SetAutoCloseOnComplete( true );

        bPlaying = IYoutubeBinding.PlayVideo( strURL, "hd720" );

        if( bPlaying )
            return true;

        Utils.DebugLog("Video failed on all resolutions!");

        return false;
    }

    /// <summary>
    /// Records that the friend dorm with this uid was liked at timeStamp, stored in PlayerPrefs as
    /// a uid array and a timestamp array kept index-aligned.
    /// </summary>
    static public void MarkFriendsDormAsLiked(int timeStamp, string uid)
    {
        // Only mark the friends dorm if it doesn't exist within the list or has timedout
        if (IsFriendsDormLiked(timeStamp, uid))
            return;

        int[] timeStamps = PlayerPrefsX.GetIntArray("DormsLikedTimeStamps");
        string[] uids = PlayerPrefsX.GetStringArray("DormsLiked", ',');

        // The stored arrays are only reused when they are non-empty and equal in length. Otherwise
        // both keys are overwritten with this single entry, which discards any earlier list.
        if (uids.Length > 0 && timeStamps.Length == uids.Length)
        {
            bool foundExisting = false;
            // Every index whose uid matches gets the new stamp, so duplicate uids all stay in
            // step.
            for (int i = 0; i < uids.Length; ++i)
            {
                if (uids[i] == uid)
                {
                    // Update existing timestamp
                    timeStamps[i] = timeStamp;
                    foundExisting = true;
                }
            }

            if (foundExisting)
            {
                // If the liked dorm was found already existed, update it's time stamp.
                PlayerPrefsX.SetIntArray("DormsLikedTimeStamps", timeStamps);
                PlayerPrefsX.SetStringArray("DormsLiked", ',', uids);
            }
            else
            {
                // If the liked dorm didn't exist, add it to our lists, incrementing the size by one for both.
                int[] newTimeStamps = new int[timeStamps.Length + 1];
                string[] newUids = new string[uids.Length + 1];
                for (int i = 0; i < uids.Length; ++i)
                {
                    newUids[i] = uids[i];
                    newTimeStamps[i] = timeStamps[i];
                }

                newUids[newUids.Length - 1] = uid;
                newTimeStamps[newTimeStamps.Length - 1] = timeStamp;

                PlayerPrefsX.SetIntArray("DormsLikedTimeStamps", newTimeStamps);
                PlayerPrefsX.SetStringArray("DormsLiked", ',', newUids);
            }
        }
        else
        {
            // Default new arrays to just this one entry
            int[] newTimeStamps = new int[] { timeStamp };
            string[] newUids = new string[] { uid };
            PlayerPrefsX.SetIntArray("DormsLikedTimeStamps", newTimeStamps);
            PlayerPrefsX.SetStringArray("DormsLiked", ',', newUids);
        }
    }

    static public int GetNumDormsLiked()
    {
        int numLiked = 0;
        // Compares stored stamps with the current time from TimeManager, truncated to int seconds;
        // the arrays must be non-empty and the same length, or the result is 0.
        int t = (int)TimeManager.GetTime();

        int[] timeStamps = PlayerPrefsX.GetIntArray("DormsLikedTimeStamps");
        string[] uids = PlayerPrefsX.GetStringArray("DormsLiked", ',');

        if (uids.Length > 0 && timeStamps.Length == uids.Length)
        {
            for (int i = 0; i < uids.Length; ++i)
            {
                if (t - timeStamps[i] < 60)
                {
                    ++numLiked;
                    break;
                }
            }
        }
        return numLiked;
    }

    /// <summary>
    /// A dorm counts as liked when its uid is stored and the caller's timeStamp is less than 60
    /// seconds after the stored stamp. For example, stored 1000 gives true for 1059 and false for
    /// 1060. The caller supplies the time, so no clock is read here.
    /// </summary>
    static public bool IsFriendsDormLiked(int timeStamp, string uid)
    {
        bool isLiked = false;

        int[] timeStamps = PlayerPrefsX.GetIntArray("DormsLikedTimeStamps");
        string[] uids = PlayerPrefsX.GetStringArray("DormsLiked", ',');
        
        if (uids.Length > 0 && timeStamps.Length == uids.Length)
        {
            for (int i = 0; i < uids.Length; ++i)
            {
                // Check if this dorm exists and the timestamp is less than 60 seconds from the last
                if (uids[i] == uid && (timeStamp - timeStamps[i]) < 60)
                {
                    isLiked = true;
                    break;
                }
            }
        }
        return isLiked;
    }

    /// <summary>
    /// Durations under 60 are priced linearly at a quarter, truncated, so 30 gives 7. From 60 on,
    /// the price is Duration to the power 0.6667, truncated: 60 gives about 15.33, so 15, and 3600
    /// gives about 235. This keeps the two ranges close at the boundary, where 59 gives 14.
    /// </summary>
    static public int GetCraftSkillPrice( float Duration )
    {
        int Price = 0;
        if( Duration < 60.0 )
        {
            Price = (int) ( Duration / 4f );
        }
        else
        {
            Price = (int) Mathf.Pow( Duration, 0.6667f );
        }

        return Price;
    }

    static public string GetTimeDuration(float fDuration, bool bRoundToNearest = true )
    {
        string Return = null;

        // Splits the seconds into whole hours, the minutes left within the hour and the seconds
        // left within the minute; for example, 3725 gives Hrs=1, Min=2, Sec=5.
        int Sec = (int) ( fDuration % 60 );
        int Min = (int) ( ( fDuration / 60 ) % 60 );
        int Hrs = (int) ( fDuration / 3600 );

        // The rounded form shows only the largest non-zero unit and rounds up when the next unit
        // is over 30. For example, 5460 (1h31m) gives "2h", 5400 gives "1h" because exactly 30
        // does not round, and 95 gives "2m".
        if( bRoundToNearest )
        {
            if( Hrs > 0 )
            {
                if( Min > 30 )
                    Hrs++;

                Return = string.Format("{0}h", Hrs);
            }
            else if( Min > 0 )
            {
                if( Sec > 30 )
                    Min++;

                Return = string.Format("{0}m", Min);
            }
            else
            {
                Return = string.Format("{0}s", Sec);
            }
        }
        else
        {
            // The unrounded form shows two units, for example 3725 gives "1h 2m" and 95 gives "1m
            // 35s"; below a minute both forms give only seconds.
            if (Hrs > 0)
            {
                Return = string.Format("{0}h {1}m", Hrs, Min);
            }
            else if (Min > 0)
            {
                Return = string.Format("{0}m {1}s", Min, Sec);
            }
            else
            {
                Return = string.Format("{0}s", Sec);
            }
        }

        return Return;
    }

    static public eAlfeaLocation GetCurrentAlfeaLocation()
    {
        // Maps the loaded scene's name to a location; the level-up and both ceremony scenes all
        // map to LEVEL_UP, and any unlisted scene gives eAlfeaLocation.NULL.
        string sCurrentLevel = Application.loadedLevelName;

        switch( sCurrentLevel )
        {
            case "Room_Bloom": return eAlfeaLocation.BLOOMS_DORMITORY;
            case "Room_Dorm": return eAlfeaLocation.DORMITORY;
            case "Room_Faragonda": return eAlfeaLocation.FARAGONDAS_OFFICE;
            case "Room_Greenhouse": return eAlfeaLocation.GREENHOUSE;
            case "Room_HistoryOfMagic": return eAlfeaLocation.HISTORY_OF_MAGIC;
            case "Room_MagicArchive": return eAlfeaLocation.MAGIC_ARCHIVE;
            case "Room_Herbology": return eAlfeaLocation.HERBOLOGY;
            case "Room_TecnaLab": return eAlfeaLocation.TECNA_LAB;
            case "Room_ElementalSpells": return eAlfeaLocation.ELEMENTAL_SPELLS;
            case "Room_PotionsLab": return eAlfeaLocation.POTIONS_LAB;
            case "Room_PalladiumLab": return eAlfeaLocation.PALLADIUM_LAB;
            case "MainMenu": return eAlfeaLocation.ALFEA_CASTLE;
            case "AvatarCreator": return eAlfeaLocation.BOUTIQUE;
            case "Room_FriendsDorm": return eAlfeaLocation.FRIENDS_DORMITORY;
            case "Room_LevelUp": return eAlfeaLocation.LEVEL_UP;
            case "Room_BelievixCeremony": return eAlfeaLocation.LEVEL_UP;
            case "Room_BloomixCeremony": return eAlfeaLocation.LEVEL_UP;
        }

        return eAlfeaLocation.NULL;
    }

    static public string GetAlfeaLocationName(eAlfeaLocation Location)
    {
        // A location without a case, such as LEVEL_UP or NULL, returns the literal "NULL". When
        // the player has a name, the "(Player)" placeholder in the localized text is replaced with
        // it.
        string Return = "NULL";

        switch( Location )
        {
            case eAlfeaLocation.WELCOME: Return = TextManager.GetText( "LOCATION_WELCOME" ); break;
            case eAlfeaLocation.FARAGONDAS_OFFICE: Return = TextManager.GetText( "LOCATION_FARAGONDA" ); break;
            case eAlfeaLocation.DORMITORY: Return = TextManager.GetText( "LOCATION_PLAYER_DORM" ); break;
            case eAlfeaLocation.GREENHOUSE: Return = TextManager.GetText( "LOCATION_GREENHOUSE" ); break;
            case eAlfeaLocation.BLOOMS_DORMITORY: Return = TextManager.GetText( "LOCATION_BLOOMS_DORM" ); break;
            case eAlfeaLocation.BOUTIQUE: Return = TextManager.GetText( "LOCATION_BOUTIQUE" ); break;
            case eAlfeaLocation.MAGIC_ARCHIVE: Return = TextManager.GetText( "LOCATION_MAGIC_ARCHIVE" ); break;
            case eAlfeaLocation.HISTORY_OF_MAGIC: Return = TextManager.GetText( "LOCATION_HISTORY_OF_MAGIC" ); break;
            case eAlfeaLocation.HERBOLOGY: Return = TextManager.GetText( "LOCATION_HERBOLOGY" ); break;
            case eAlfeaLocation.TECNA_LAB: Return = TextManager.GetText( "LOCATION_TECNA_LAB" ); break;
            case eAlfeaLocation.ELEMENTAL_SPELLS: Return = TextManager.GetText( "LOCATION_ELEMENTAL_SPELLS" ); break;
            case eAlfeaLocation.POTIONS_LAB: Return = TextManager.GetText( "LOCATION_POTIONS_LAB" ); break;
            case eAlfeaLocation.PALLADIUM_LAB: Return = TextManager.GetText( "LOCATION_PALLADIUM_LAB" ); break;
			case eAlfeaLocation.FRIENDS_DORMITORY: Return = TextManager.GetText( "LOCATION_FRIENDS_DORM" ); break;
            case eAlfeaLocation.ALFEA_CASTLE: Return = TextManager.GetText("LOCATION_ALFEA"); break;
        }

        if (PlayerManager.Name != null)
        {
            Return = Return.Replace( "(Player)", PlayerManager.Name );
        }

        return Return;
    }

    static public string GetAlfeaLocationDescription(eAlfeaLocation Location)
    {
        // Covers the same rooms as GetAlfeaLocationName apart from ALFEA_CASTLE, and does no
        // "(Player)" substitution; any other location returns "NULL".
        string Return = "NULL";

        switch( Location )
        {
            case eAlfeaLocation.WELCOME: Return = TextManager.GetText( "LOCATIONDESC_WELCOME" ); break;
            case eAlfeaLocation.FARAGONDAS_OFFICE: Return = TextManager.GetText( "LOCATIONDESC_FARAGONDA" ); break;
            case eAlfeaLocation.DORMITORY: Return = TextManager.GetText( "LOCATIONDESC_PLAYER_DORM" ); break;
            case eAlfeaLocation.GREENHOUSE: Return = TextManager.GetText( "LOCATIONDESC_GREENHOUSE" ); break;
            case eAlfeaLocation.BLOOMS_DORMITORY: Return = TextManager.GetText( "LOCATIONDESC_BLOOMS_DORM" ); break;
            case eAlfeaLocation.BOUTIQUE: Return = TextManager.GetText( "LOCATIONDESC_BOUTIQUE" ); break;
            case eAlfeaLocation.MAGIC_ARCHIVE: Return = TextManager.GetText( "LOCATIONDESC_MAGIC_ARCHIVE" ); break;
            case eAlfeaLocation.HISTORY_OF_MAGIC: Return = TextManager.GetText( "LOCATIONDESC_HISTORY_OF_MAGIC" ); break;
            case eAlfeaLocation.HERBOLOGY: Return = TextManager.GetText( "LOCATIONDESC_HERBOLOGY" ); break;
            case eAlfeaLocation.TECNA_LAB: Return = TextManager.GetText( "LOCATIONDESC_TECNA_LAB" ); break;
            case eAlfeaLocation.ELEMENTAL_SPELLS: Return = TextManager.GetText( "LOCATIONDESC_ELEMENTAL_SPELLS" ); break;
            case eAlfeaLocation.POTIONS_LAB: Return = TextManager.GetText( "LOCATIONDESC_POTIONS_LAB" ); break;
            case eAlfeaLocation.PALLADIUM_LAB: Return = TextManager.GetText( "LOCATIONDESC_PALLADIUM_LAB" ); break;
            case eAlfeaLocation.FRIENDS_DORMITORY: Return = TextManager.GetText( "LOCATIONDESC_FRIENDS_DORM" ); break;
        }

        return Return;
    }

    static public string GetAlfeaLocationBonusTitle(eAlfeaLocation Location)
    {
        // Covers only the eight rooms for which IsCraftSkillRoom returns true, and substitutes the
        // player's name the same way the location name does.
        string Return = "NULL";

        switch (Location)
        {
            case eAlfeaLocation.GREENHOUSE: Return = TextManager.GetText("LOCATIONBONUSTITLE_GREENHOUSE"); break;
            case eAlfeaLocation.MAGIC_ARCHIVE: Return = TextManager.GetText("LOCATIONBONUSTITLE_MAGIC_ARCHIVE"); break;
            case eAlfeaLocation.HISTORY_OF_MAGIC: Return = TextManager.GetText("LOCATIONBONUSTITLE_HISTORY_OF_MAGIC"); break;
            case eAlfeaLocation.HERBOLOGY: Return = TextManager.GetText("LOCATIONBONUSTITLE_HERBOLOGY"); break;
            case eAlfeaLocation.TECNA_LAB: Return = TextManager.GetText("LOCATIONBONUSTITLE_TECNA_LAB"); break;
            case eAlfeaLocation.ELEMENTAL_SPELLS: Return = TextManager.GetText("LOCATIONBONUSTITLE_ELEMENTAL_SPELLS"); break;
            case eAlfeaLocation.POTIONS_LAB: Return = TextManager.GetText("LOCATIONBONUSTITLE_POTIONS_LAB"); break;
            case eAlfeaLocation.PALLADIUM_LAB: Return = TextManager.GetText("LOCATIONBONUSTITLE_PALLADIUM_LAB"); break;
        }

        if (PlayerManager.Name != null)
        {
            Return = Return.Replace("(Player)", PlayerManager.Name);
        }

        return Return;
    }

    static public string GetAlfeaLocationBonusDescription(eAlfeaLocation Location)
    {
        // Covers the same eight craft-skill rooms but does no name substitution; other locations
        // return "NULL".
        string Return = "NULL";

        switch (Location)
        {
            case eAlfeaLocation.GREENHOUSE: Return = TextManager.GetText("LOCATIONBONUSDESC_GREENHOUSE"); break;
            case eAlfeaLocation.MAGIC_ARCHIVE: Return = TextManager.GetText("LOCATIONBONUSDESC_MAGIC_ARCHIVE"); break;
            case eAlfeaLocation.HISTORY_OF_MAGIC: Return = TextManager.GetText("LOCATIONBONUSDESC_HISTORY_OF_MAGIC"); break;
            case eAlfeaLocation.HERBOLOGY: Return = TextManager.GetText("LOCATIONBONUSDESC_HERBOLOGY"); break;
            case eAlfeaLocation.TECNA_LAB: Return = TextManager.GetText("LOCATIONBONUSDESC_TECNA_LAB"); break;
            case eAlfeaLocation.ELEMENTAL_SPELLS: Return = TextManager.GetText("LOCATIONBONUSDESC_ELEMENTAL_SPELLS"); break;
            case eAlfeaLocation.POTIONS_LAB: Return = TextManager.GetText("LOCATIONBONUSDESC_POTIONS_LAB"); break;
            case eAlfeaLocation.PALLADIUM_LAB: Return = TextManager.GetText("LOCATIONBONUSDESC_PALLADIUM_LAB"); break;
        }

        return Return;
    }

    static public bool IsCraftSkillRoom(eAlfeaLocation Location)
    {
        // The eight rooms listed here match those with bonus titles, bonus descriptions and
        // instructions, so adding a craft room means updating all five switches.
        switch (Location)
        {
            case eAlfeaLocation.GREENHOUSE: return true;
            case eAlfeaLocation.MAGIC_ARCHIVE: return true;
            case eAlfeaLocation.HISTORY_OF_MAGIC: return true;
            case eAlfeaLocation.HERBOLOGY: return true;
            case eAlfeaLocation.TECNA_LAB: return true;
            case eAlfeaLocation.ELEMENTAL_SPELLS: return true;
            case eAlfeaLocation.POTIONS_LAB: return true;
            case eAlfeaLocation.PALLADIUM_LAB: return true;
            default: return false;
        }
    }

    static public string GetAlfeaLocationInstructions(eAlfeaLocation Location)
    {
        // Instruction text exists only for the eight craft-skill rooms; any other location returns
        // "NULL".
        string Return = "NULL";

        switch (Location)
        {
            case eAlfeaLocation.GREENHOUSE: Return = TextManager.GetText( "INSTRUCTIONS_GREENHOUSE" ); break;
            case eAlfeaLocation.MAGIC_ARCHIVE: Return = TextManager.GetText( "INSTRUCTIONS_MAGIC_ARCHIVE" ); break;
            case eAlfeaLocation.HISTORY_OF_MAGIC: Return = TextManager.GetText( "INSTRUCTIONS_HISTORY_OF_MAGIC" ); break;
            case eAlfeaLocation.HERBOLOGY: Return = TextManager.GetText( "INSTRUCTIONS_HERBOLOGY" ); break;
            case eAlfeaLocation.TECNA_LAB: Return = TextManager.GetText( "INSTRUCTIONS_TECNA_LAB" ); break;
            case eAlfeaLocation.ELEMENTAL_SPELLS: Return = TextManager.GetText( "INSTRUCTIONS_ELEMENTAL_SPELLS" ); break;
            case eAlfeaLocation.POTIONS_LAB: Return = TextManager.GetText( "INSTRUCTIONS_POTIONS_LAB" ); break;
            case eAlfeaLocation.PALLADIUM_LAB: Return = TextManager.GetText("INSTRUCTIONS_PALLADIUM_LAB"); break;
        }

        return Return;
    }

     static public void AddToUIManager(bool bActive, GameObject addCamera, string addLayer)
    {
        // Does nothing unless UIManager exists and already has at least one UI camera.
        if (UIManager.Exists() && UIManager.instance.uiCameras.Length > 0)
        {
            if (bActive)
            {
                // Builds settings for addCamera that react only to the named layer, with the mask
                // set to that layer's single bit.
                EZCameraSettings toAdd = new EZCameraSettings();
                toAdd.camera = (Camera)addCamera.GetComponent(typeof(Camera));
                toAdd.mask = 1 << LayerMask.NameToLayer(addLayer);

                int newSize = UIManager.instance.uiCameras.Length + 1;
                EZCameraSettings[] newArray = new EZCameraSettings[newSize];
                // Shifts the existing cameras up one slot and puts the new one at index 0, so it
                // is the first entry in the list.
                for (var i = 0; i < newSize - 1; i++)
                {
                    newArray[i + 1] = UIManager.instance.uiCameras[i];
                }

                newArray[0] = toAdd;

                UIManager.instance.uiCameras = newArray;
                UIManager.instance.SetupPointers();
            }
            else
            {
                // Removing always drops the entry at index 0, whatever camera and layer are
                // passed, so add and remove calls must pair like a stack. For example, 3 cameras
                // become the former entries 1 and 2.
                int newSize = UIManager.instance.uiCameras.Length - 1;
                EZCameraSettings[] newArray = new EZCameraSettings[newSize];
                for (var i = 0; i < newSize; i++)
                {
                    newArray[i] = UIManager.instance.uiCameras[i + 1];
                }

                // SetupPointers is called after each replacement so UIManager picks up the new
                // array.
                UIManager.instance.uiCameras = newArray;
                UIManager.instance.SetupPointers();
            }
        }
    }

}
