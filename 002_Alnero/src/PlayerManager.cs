/*
 * Keeps the whole player profile as static state: identity, fairy level and experience, both
 * currencies, skills, owned avatar items and style packs, placed dorm items, messages, location
 * and clothing flags, and the per-level errand and treasure progress. The static constructor runs
 * Init, which loads the profile from encrypted prefs or a text file, merges in catalogue defaults,
 * and raises the first currency and level events. Most mutators change a field, raise
 * CurrencyUpdateEvent or ExperienceAndLevelUpdateEvent, and call SavePlayerData, which serialises
 * everything into one compact JSON string. A level-up becomes available only when the narrative
 * and treasure errands are both completed and experience has reached the target for the current
 * level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Alnero;

public class PlayerManager
{
	/// <summary>
	/// Items the player holds but has not placed. Every load clears and refills it, Reset clears
	/// it, and a failed load falls back to loadDefaults.
	/// </summary>
	private static Inventory m_inventory = new Inventory();
	
	/// <summary>
	/// Holds one entry per skill the player has raised. Skills at level 0 are dropped when saving,
	/// and GetSkillLevel reports 0 for any template without an entry, so a missing entry and a
	/// level-0 entry read the same.
	/// </summary>
	private static List<PlayerSkill> skillList = new List<PlayerSkill>(32);
	/// <summary>
	/// Holds the items currently placed in the dorm, one entry per item name with a count. Placing
	/// a wallpaper or flooring removes the entries of the same category that were already placed.
	/// </summary>
	private static List<PlacedDormItemData> placedDormItemList = new List<PlacedDormItemData>(32);
	/// <summary>
	/// Holds avatar items that were bought or supplied by AvatarItemsManager.GetItemsOwned. Lookups
	/// match by Id, and the first match wins.
	/// </summary>
	private static List<PlayerAvatarItemData> avatarItemList = new List<PlayerAvatarItemData>(32);
	/// <summary>
	/// Holds the known style packs with their states. Init drops ids that StylePacksManager no
	/// longer knows, and UpdateDataListsFromStaticData adds catalogue packs that are missing from
	/// the list.
	/// </summary>
	private static List<PlayerStylePackData> stylePackList = new List<PlayerStylePackData>(8);
	private static List<PlayerMessage> playerMessages = new List<PlayerMessage>(32);
	
	private static string name = string.Empty;
	private static int house = 0;
	private static int fairyLevel = 0;
	private static int experience = 0;
	/// <summary>
	/// Holds the XP needed for the next level. GetFairyLevel and the FairyLevel getter refresh it
	/// from settings; it is not saved, so it is only current after one of those runs.
	/// </summary>
	private static int expTarget = 0;
	/// <summary>
	/// Only ever set to 0 in this class, so the progress values passed to
	/// ExperienceAndLevelUpdateEvent equal experience and expTarget.
	/// </summary>
	private static int expLastTarget = 0;
	/// <summary>
	/// These per-category bonuses are saved and loaded as stored. CalculateSkillBonus recomputes
	/// one only when a skill in that category changes through AddSkillLevel.
	/// </summary>
	private static float skillBonusHerbs = 0.0f;
	private static float skillBonusPotions = 0.0f;
	private static float skillBonusSpells = 0.0f;
	private static float skillBonusArtifacts = 0.0f;
	private static int currencyInGame = 0;
	private static int currencyPremium = 0;
	/// <summary>
	/// Guards Init so that the load and the default merge run only once per process.
	/// </summary>
	private static bool isInitialised = false;
	
	/// <summary>
	/// Indexed by eAlfeaLocation value. The constructor argument only reserves capacity, so the
	/// list starts empty until a load or ResetLocationsUnlocked fills it with NUM_LOCATIONS
	/// entries.
	/// </summary>
	private static List<bool> locationsUnlocked = new List<bool>((int)eAlfeaLocation.NUM_LOCATIONS);
	private static List<bool> locationsVisited = new List<bool>((int)eAlfeaLocation.NUM_LOCATIONS);
	/// <summary>
	/// Indexed by Category value. Init fills it with 13 entries before loading, so a category value
	/// of 13 or more is out of range unless a text-file load supplied a longer list.
	/// </summary>
	private static List<bool> clothingCategoriesChanged = new List<bool>(16);
	private static int numClothesChanged = 0;
	
	/// <summary>
	/// These four flags track progress within the current fairy level, and UpdateFairyLevel clears
	/// them on every level change. The getters of the errand and collection flags can also latch
	/// them to true from settings.
	/// </summary>
	private static bool isNarrativeErrandCompleted = false;
	private static bool isTreasureAvailable = false;
	private static bool isTreasureCollected = false;
	private static bool isTreasureErrandCompleted = false;
	private static bool isBloomsRoomLiked = false;
	private static bool hasWingsCutscenePlayed = false;
	/// <summary>
	/// CreateRandomTreasureLocation sets this pair. Only ALFEA_CASTLE uses the node, which then
	/// holds 0 to 9; every other location gets node 0.
	/// </summary>
	private static eAlfeaLocation currentTreasureLocation = eAlfeaLocation.ALFEA_CASTLE;
	private static int currentTreasureNode = 0;
	
	/// <summary>
	/// Caches the result of MaxFairyLevel. The flag is never cleared here, so settings read on the
	/// first call stay in force for the rest of the process.
	/// </summary>
	private static bool isMaxFairyLevelValid = false;
	private static int calculatedMaxFairyLevel = 100;
	
	/// <summary>
	/// Set to true by every save, by the public load and by the reset paths. It is cleared only
	/// through the IsDataDirty setter.
	/// </summary>
	private static bool isDataDirty = false;
	private static bool isNewErrandNotification = false;
	private static bool isCompletedErrandNotification = false;
	private static bool isNewInventoryNotification = false;
	private static bool isNewStoryNotification = false;
	private static bool isNewTreasureNotification = false;
	private static bool isNewMessageNotification = false;
	
	/// <summary>
	/// These counters have setters that do not save; their values reach storage with the next save
	/// of any kind.
	/// </summary>
	private static int numFriendsAddedToFriendList = 0;
	private static int numMessagesSent = 0;
	private static int simHighScore = 0;

    /// <summary>
    /// Nothing in this class changes this value except loading and its setter; it is saved as an
    /// int in the compact form.
    /// </summary>
    private static eGameStageWelcome currentGameStage = eGameStageWelcome.INVALID;
	
	/// <summary>
	/// The arguments are: in-game currency was just added, the in-game balance, premium currency
	/// was just added, and the premium balance. Only AddInGameCurrency sets the first flag and only
	/// AddPremiumCurrency sets the third; spending, Reset, Init and the forced-level path pass
	/// false for both.
	/// </summary>
	public static event Action<bool, int, bool, int> CurrencyUpdateEvent = null;
	/// <summary>
	/// The arguments are: fairy level, experience progress, progress span, and whether a level-up
	/// can be taken now. UpdateFairyLevel always passes false as the last argument.
	/// </summary>
	public static event Action<int, int, int, bool> ExperienceAndLevelUpdateEvent = null;
    public static event Action TreasureMadeAvailableEvent = null;
	public static event Action WatchGraduationCeremony = null;
	
	/// <summary>
	/// C# runs this before the first access to any static member, after the field initialisers. The
	/// lists therefore exist when Init loads into them, and the profile is loaded before any member
	/// here returns.
	/// </summary>
	static PlayerManager()
	{
		Init();
	}
	
	//PROPERTIES
	public static string Name
	{
		get { return name; }
		// Each assignment saves the whole profile at once. Use SaveNameAndHouse to set the name
		// and house with a single save.
		set
		{
			name = value;
			SavePlayerData();
		}
	}
	
	public static int House
	{
		get { return house; }
		set
		{
			house = value;
			SavePlayerData();
		}
    }
    /// <summary>
    /// Returns house minus 2 with no clamping. For example, house 5 gives 3 and house 0 gives -2.
    /// </summary>
    public static int FairyPower
    {
        get { return house - 2; }
    }

	
	public static int Experience
	{
		get { return experience; }
	}
	
	public static int ExperienceTarget
	{
		get { return expTarget; }
	}

	public static int ExperienceLastTarget
	{
		get { return expLastTarget; }
	}
    
    public static int FairyLevel
	{
		// Reading the level is not free of side effects: it reloads expTarget from settings for
		// the current level and zeroes expLastTarget, exactly as GetFairyLevel does.
		get
		{
			expTarget = GetXPTarget(fairyLevel);
			expLastTarget = 0;
			return fairyLevel;
		}
		// Assigns the level directly: there is no clamp to MaxFairyLevel, no event and no save.
		// UpdateFairyLevel is the path that does those.
		set { fairyLevel = value;}
	}
	
	public static float SkillBonusHerbs
	{
		get { return skillBonusHerbs; }
	}
	
	public static float SkillBonusPotions
	{
		get { return skillBonusPotions; }
	}

	public static float SkillBonusSpells
	{
		get { return skillBonusSpells; }
	}

	public static float SkillBonusArtifacts
	{
		get { return skillBonusArtifacts; }
	}

	
	public static int CurrencyInGame
	{
		get { return currencyInGame; }
	}
	
	public static int CurrencyPremium
	{
		get { return currencyPremium; }
	}
	
	public static Inventory PlayerInventory
	{
		get { return m_inventory; }
	}

	public static int NumClothesChanged
	{
		get { return numClothesChanged; }
	}
	
	public static bool IsNarrativeErrandCompleted
	{
		get
		{
			// Once the flag is true, it stays true until UpdateFairyLevel or Reset clears it.
			// While it is false, the settings row for the current level is consulted: for example,
			// if NARRATIVE_ERRAND_AVAILABLE reads "No" at level 4, level 4 has no narrative
			// errand, so the flag latches to true.
			if (!isNarrativeErrandCompleted)
			{
				string isNarrativeErrandAvailable = SettingsManager.GetSettingsItem("NARRATIVE_ERRAND_AVAILABLE", fairyLevel);
				if (!string.IsNullOrEmpty(isNarrativeErrandAvailable) &&
				isNarrativeErrandAvailable == "No")
				{
					isNarrativeErrandCompleted = true;
				}
			}
			return isNarrativeErrandCompleted;
		}
		set
		{
			isNarrativeErrandCompleted = value;
			// Completing the narrative errand is what reveals the treasure. This happens only when
			// the current level's TREASURE_ERRAND_AVAILABLE reads exactly "Yes"; otherwise the
			// treasure state is left as it is.
			if (isNarrativeErrandCompleted)
			{
				string isTreasureErrandAvailable = SettingsManager.GetSettingsItem("TREASURE_ERRAND_AVAILABLE", fairyLevel);
				if (!string.IsNullOrEmpty(isTreasureErrandAvailable) &&
				isTreasureErrandAvailable == "Yes")
				{
					isTreasureAvailable = true;
					// The location is rolled before the event fires, so TreasureMadeAvailableEvent
					// listeners can read GetTreasureLocation and GetTreasureNode.
					CreateRandomTreasureLocation();

                    if (TreasureMadeAvailableEvent != null)
                    {
                        TreasureMadeAvailableEvent();
                    }
					
					if (MusicLibrary.instance != null)
					{
						MusicLibrary.instance.PlayTreasureTrack();
					}
				}
			}
			// The level-up check and the save run whether the flag was set to true or to false.
			CheckLevelUpStatus();

			SavePlayerData();
		}
	}
	
	public static bool IsTreasureAvailable
	{
		get 
        {
            // From fairy level 2 upward, a "CurrentTheme" pref equal to 0x5 (also its default when
            // missing) hides the treasure whatever isTreasureAvailable holds.
            if ( fairyLevel >= 2 && EncryptedPlayerPrefs.GetInt( "CurrentTheme", 0x5) == 0x5 ) {
                return false;
            }
            
            return isTreasureAvailable; 
        }
	}
	
	public static bool IsTreasureCollected
	{
		get
		{
			// This latches to true the same way as IsNarrativeErrandCompleted, but it is driven by
			// TREASURE_ERRAND_AVAILABLE reading "No" for the current level.
			if (!isTreasureCollected)
			{
				string isTreasureErrandAvailable = SettingsManager.GetSettingsItem("TREASURE_ERRAND_AVAILABLE", fairyLevel);
				if (!string.IsNullOrEmpty(isTreasureErrandAvailable) &&
				isTreasureErrandAvailable == "No")
				{
					isTreasureCollected = true;
				}
			}
			
			return isTreasureCollected;
		}
		set
		{
			isTreasureCollected = value;
			if (isTreasureCollected)
			{
				// Collecting the treasure clears its availability. The notification is set on the
				// field directly, so the setter's call to the top-left buttons does not happen
				// here.
				isTreasureAvailable = false;
				CheckLevelUpStatus();
				isNewTreasureNotification = true;
				
				if (SoundFXManager.instance != null)
				{
					SoundFXManager.instance.PlaySound("CollectTreasure", 1.0f);
				}
			}
			// The save runs for both true and false.
			SavePlayerData();
		}
	}

	public static bool IsTreasureErrandCompleted
	{
		get
		{
			if (!isTreasureErrandCompleted)
			{
				// This reads the same setting as IsTreasureCollected, so a level whose treasure
				// errand is "No" counts as both collected and completed.
				string isTreasureErrandAvailable = SettingsManager.GetSettingsItem("TREASURE_ERRAND_AVAILABLE", fairyLevel);
				if (!string.IsNullOrEmpty(isTreasureErrandAvailable) &&
				isTreasureErrandAvailable == "No")
				{
					isTreasureErrandCompleted = true;
				}
			}
			
			return isTreasureErrandCompleted;
		}
		set
		{
			isTreasureErrandCompleted = value;
			if (isTreasureErrandCompleted)
			{
				// The level-up check runs before the save and the video starts after it. Passing
				// FairyLevel also refreshes expTarget through that getter.
				CheckLevelUpStatus();			
			}
			SavePlayerData();
			
			if (isTreasureErrandCompleted)
			{
				Helpers.PlayVideo(true, FairyLevel);
			}
		}
	}
	
	public static bool IsBloomsRoomLiked
	{
		get { return isBloomsRoomLiked; }
		set
		{
			isBloomsRoomLiked = value;
			SavePlayerData();
		}
	}

	public static bool HasWingsCutscenePlayed
	{
		get { return hasWingsCutscenePlayed; }
		set
		{
			hasWingsCutscenePlayed = value;
			SavePlayerData();
		}
	}
	
	public static bool IsDataDirty
	{
		get { return isDataDirty; }
		set { isDataDirty = value; }
	}
	
	public static bool IsNewErrandNotification
	{
		get { return isNewErrandNotification; }
		set
		{
			isNewErrandNotification = value;
			// Setting any notification flag to true pushes it to the top-left buttons when they
			// exist. Setting it to false only clears the field, and nothing is saved.
			if (isNewErrandNotification)
			{
				if (GuiButtonsTopLeft.instance != null)
				{
					GuiButtonsTopLeft.instance.OnNewErrandEvent();
				}
			}
		}
	}
	
	public static bool IsCompletedErrandNotification
	{
		get { return isCompletedErrandNotification; }
		set
		{
			isCompletedErrandNotification = value;
			if (isCompletedErrandNotification)
			{
				if (GuiButtonsTopLeft.instance != null)
				{
					GuiButtonsTopLeft.instance.OnCompletedErrandEvent();
				}
			}
		}
	}	
	
	public static bool IsNewInventoryNotification
	{
		get { return isNewInventoryNotification; }
		set
		{
			isNewInventoryNotification = value;
			if (isNewInventoryNotification)
			{
				// This setter, and the story, treasure and message setters below, all raise
				// OnNewErrandEvent on the top-left buttons.
				if (GuiButtonsTopLeft.instance != null)
				{
					GuiButtonsTopLeft.instance.OnNewErrandEvent();
				}
			}
		}
	}
	
	public static bool IsNewStoryNotification
	{
		get { return isNewStoryNotification; }
		set
		{
			isNewStoryNotification = value;
			if (isNewStoryNotification)
			{
				if (GuiButtonsTopLeft.instance != null)
				{
					GuiButtonsTopLeft.instance.OnNewErrandEvent();
				}
			}
		}
	}	

	public static bool IsNewTreasureNotification
	{
		get { return isNewTreasureNotification; }
		set
		{
			isNewTreasureNotification = value;
			if (isNewTreasureNotification)
			{
				if (GuiButtonsTopLeft.instance != null)
				{
					GuiButtonsTopLeft.instance.OnNewErrandEvent();
				}
			}
		}
	}

	public static bool IsNewMessageNotification
	{
		get { return isNewMessageNotification; }
		set
		{
			isNewMessageNotification = value;
			if (isNewMessageNotification)
			{
				if (GuiButtonsTopLeft.instance != null)
				{
					GuiButtonsTopLeft.instance.OnNewErrandEvent();
				}
			}
		}
	}

	public static int NumFriendsAddedToFriendList
	{
		get { return numFriendsAddedToFriendList; }
		set { numFriendsAddedToFriendList = value; }
	}
	
	public static int NumMessagesSent
	{
		get { return numMessagesSent; }
		set { numMessagesSent = value; }
	}
		
	public static int SimHighScore
	{
		get { return simHighScore; }
		set
		{
			// Of the three counters, only the high score saves when it is set.
			simHighScore = value;
			SavePlayerData();
		}
	}

    public static eGameStageWelcome CurrentGameStage
    {
        get { return currentGameStage; }
        set { currentGameStage = value; }
    }
	
	
	
	public static List<PlayerMessage> GetPlayerMessages()
	{
		// Returns the live list, not a copy; changing it changes the inbox directly, and nothing
		// is saved until the next save.
		return playerMessages;
	}
	
	public static void AddPlayerMessage(string msgUid, string msgName, eMessageType msgType, int msgStickerCategory, int msgSticker, string msgText, bool isTextID = true)
	{
		// A new message is inserted at the front, so the list stays newest-first; past 20 the
		// oldest go.
		isNewMessageNotification = true;
		// The flag is set on the field rather than through IsNewMessageNotification, and both GUI
		// hooks are invoked right here instead.
		if (PopupMyClub.instance)
			PopupMyClub.instance.OnNewMessageEvent();
		if (GuiButtonsTopLeft.instance)
			GuiButtonsTopLeft.instance.OnNewMessageEvent();
		
		Utils.DebugLog("inserted new message from " + msgName);
		// Nothing in this method saves, so the new message is stored only when a later call saves
		// the profile.
		playerMessages.Insert(0, new PlayerMessage(msgUid, msgName, msgType, msgStickerCategory, msgSticker, msgText, isTextID));

		if (playerMessages.Count > 20)
		{
			try
			{
				// For example, at 21 messages this removes one entry at index 20, which is the
				// oldest one.
				playerMessages.RemoveRange(20, playerMessages.Count - 20);
			}
			catch
			{
			}
		}
	}
	
	/// <summary>
	/// Works out the level cap once per process. The cap is the value paired with the current
	/// version in VERSION_MAX_FAIRYLEVELS. When the stored previous version is older, a player who
	/// sits exactly at the old cap is moved onto the new errands and their experience is zeroed.
	/// </summary>
	public static int MaxFairyLevel()
	{
		if (!isMaxFairyLevelValid)
		{
			// The previous version comes from PlayerPrefs, where the line below stores the current
			// version. The next run therefore treats this run's version as the previous one, and
			// the upgrade branch fires only once per version change.
			float previousVersion = PlayerPrefs.GetFloat( "CurrentVersion", 1.2f );
			string gameVersion = SettingsManager.GetSettingsItem("CURRENT_VERSION");
			float currentVersion = (float)1.3;
			if (!string.IsNullOrEmpty(gameVersion))
				currentVersion = float.Parse(gameVersion, System.Globalization.CultureInfo.InvariantCulture);
			else
				Debug.LogError("No CURRENT_VERSION found in settings!");
			
			PlayerPrefs.SetFloat( "CurrentVersion", currentVersion );
			
			string maxFairyLevels = SettingsManager.GetSettingsItem("VERSION_MAX_FAIRYLEVELS");
			// This fallback cap evaluates to 14. It stands whenever no line of the setting matches
			// the current version.
			calculatedMaxFairyLevel = 15 - 1;
			// The cache is marked valid before parsing starts. If a malformed line makes
			// float.Parse or int.Parse throw, later calls still return the fallback cap.
			isMaxFairyLevelValid = true;
			if(!string.IsNullOrEmpty(maxFairyLevels))
			{
				// Each line has the form "version=level"; for example, "1.3=14\n1.4=17". Lines
				// that do not split into exactly two parts are skipped.
				string[] versionStatements = maxFairyLevels.Split(new char[1] {'\n'});			
				foreach (string statement in versionStatements)
				{
					string[] versionPair = statement.Split(new char[1] {'='});
					if (versionPair.Length == 2)
					{
						float version = float.Parse(versionPair[0], System.Globalization.CultureInfo.InvariantCulture);
						// This local shadows the static fairyLevel field inside the loop;
						// GetFairyLevel below still reads the field.
						int fairyLevel = int.Parse(versionPair[1]);
						if (version == currentVersion)
						{
							Utils.DebugLog("Found game version: " + currentVersion + " - using max fairy level: " + fairyLevel);
							calculatedMaxFairyLevel = fairyLevel;
						}
						
						// Example: the previous version is 1.3 and the current one is 1.4, with
						// the lines above. The 1.4 line sets the cap to 17, and the 1.3 line fires
						// this branch because 1.3 < 1.4. A player at level 14 is then upgraded.
						if (version == previousVersion && previousVersion < currentVersion)
						{
							Utils.DebugLog("Found old game version: " + previousVersion + " - was using max fairy level: " + fairyLevel);
							if (GetFairyLevel() == fairyLevel)
							{
								Utils.DebugLog("Upgrading to version: " + currentVersion);
								// Set the experience to 0 and level up to errands.
								
								experience = 0;
								
								// Only levels 11, 14 and 17 force new errands, and only 11 and 14
								// also set ForceFaragondaVisit. At any other level, the upgrade
								// just zeroes experience.
								switch (fairyLevel)
								{
									case 11:
										ErrandManager.ForceLevel11ErrandsAvailable();
										PlayerPrefs.SetInt("ForceFaragondaVisit", 1);
									break;
									
									case 14:
										ErrandManager.ForceLevel14ErrandsAvailable();
										PlayerPrefs.SetInt("ForceFaragondaVisit", 1);
									break;
									
									case 17:
										ErrandManager.ForceLevel17ErrandsAvailable();
									break;
								}
								
								SavePlayerData();
							}
						}
					}
				}
			}
			else
			{
				Debug.LogError("No VERSION_MAX_FAIRYLEVELS found in settings!");
			}
		}
		
		return calculatedMaxFairyLevel;
	}
	
	public static void OnWatchGraduationCeremony(int treasureIndex )
	{
		// The replay prefs are written only when something is subscribed, so without listeners the
		// call does nothing at all.
		if ( WatchGraduationCeremony != null ) 
        {
			PlayerPrefs.SetInt( "ReplayLevelUp", 1 );
			PlayerPrefs.SetString( "ReplayLevelUpReturnScene", Application.loadedLevelName ); 
			PlayerPrefs.SetInt( "ReplayLevelUpFairyLevel", treasureIndex);
            WatchGraduationCeremony();
        }
	}
	
	public static void SaveNameAndHouse(string playerName, int playerHouse)
	{
		// Writes both fields directly so that the profile is saved once instead of twice.
		name = playerName;
		house = playerHouse;
		SavePlayerData();
	}
	
	public static void ResetNotifications()
	{
		// Clears the flags without telling the GUI and without saving.
		isNewErrandNotification = false;
		isCompletedErrandNotification = false;
		isNewInventoryNotification = false;
		isNewStoryNotification = false;
		isNewTreasureNotification = false;
		isNewMessageNotification = false;
	}
	
	public static bool IsNotificationActive()
	{
		// The completed-errand and message flags are not part of this test; message notifications
		// have IsNotificationMessageActive instead.
		return isNewErrandNotification || isNewInventoryNotification || isNewStoryNotification || isNewTreasureNotification;
	}
	
	public static bool IsNotificationMessageActive()
	{
		return isNewMessageNotification;
	}
	
	public static eAlfeaLocation GetTreasureLocation()
	{
		return currentTreasureLocation;
	}
	
	public static int GetTreasureNode()
	{
		return currentTreasureNode;
	}
	
	/// <summary>
	/// Picks a random treasure spot, and the range of spots grows with the number of room unlock
	/// thresholds the player has passed. Ten castle nodes are always possible, and each passed
	/// threshold adds two rooms.
	/// </summary>
	private static void CreateRandomTreasureLocation()
	{
		// Pull the fairy levels from the settings
		string hl = SettingsManager.GetSettingsItem("UNLOCK_HERB_ROOMS");
		string pl = SettingsManager.GetSettingsItem("UNLOCK_POTIONS_ROOMS");
		string sl = SettingsManager.GetSettingsItem("UNLOCK_SPELLS_ROOMS");
		string al = SettingsManager.GetSettingsItem("UNLOCK_ARTIFACTS_ROOMS");
		// An empty setting falls back to the defaults 1, 2, 3 and 4.
		int nHerbLevel = int.Parse(hl != string.Empty ? hl : "1");
		int nPotionLevel = int.Parse(pl != string.Empty ? pl : "2");
		int nSpellLevel = int.Parse(sl != string.Empty ? sl : "3");
		int nArtefactLevel = int.Parse(al != string.Empty ? al : "4");
		int nMaxTreasureValue = 10;
		
		// Each threshold overwrites the maximum, so if the levels are ascending the highest passed
		// threshold decides it. With the defaults at level 3, the herb, potion and spell
		// thresholds pass, giving 16.
		if (fairyLevel >= nHerbLevel) nMaxTreasureValue = 12;
		if (fairyLevel >= nPotionLevel) nMaxTreasureValue = 14;
		if (fairyLevel >= nSpellLevel) nMaxTreasureValue = 16;
		if (fairyLevel >= nArtefactLevel) nMaxTreasureValue = 18;
		
		// The integer overload of Random.Range excludes the maximum. With 16, the index runs from
		// 0 to 15, so the castle gets 10 of the 16 outcomes and MAGIC_ARCHIVE is the highest room
		// reachable.
		int treasureIndex = UnityEngine.Random.Range(0, nMaxTreasureValue);

		// The node is reset first because only the castle cases assign it.
		currentTreasureNode = 0;
		switch (treasureIndex)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
			currentTreasureLocation = eAlfeaLocation.ALFEA_CASTLE;
			currentTreasureNode = treasureIndex;
			break;
		case 10:
			currentTreasureLocation = eAlfeaLocation.GREENHOUSE;
			break;
		case 11:
			currentTreasureLocation = eAlfeaLocation.HERBOLOGY;
			break;
		case 12:
			currentTreasureLocation = eAlfeaLocation.POTIONS_LAB;
			break;
		case 13:
			currentTreasureLocation = eAlfeaLocation.PALLADIUM_LAB;
			break;
		case 14:
			currentTreasureLocation = eAlfeaLocation.ELEMENTAL_SPELLS;
			break;
		case 15:
			currentTreasureLocation = eAlfeaLocation.MAGIC_ARCHIVE;
			break;
		case 16:
			currentTreasureLocation = eAlfeaLocation.TECNA_LAB;
			break;
		case 17:
			currentTreasureLocation = eAlfeaLocation.HISTORY_OF_MAGIC;
			break;
		}
	}
	
	public static bool IsLevelUpAvailable()
	{
		// This is the same test that CheckLevelUpStatus uses. Reading the two errand properties
		// can latch them from settings. expTarget is whatever GetFairyLevel or the FairyLevel
		// getter last stored.
		if (fairyLevel < MaxFairyLevel() &&
		IsNarrativeErrandCompleted &&
		IsTreasureErrandCompleted &&
		experience >= expTarget)
		{
			return true;
		}
		
		return false;
	}
	
	public static void SetClothingCategoryChanged(Category category, bool saveData = true)
	{
		// This local shadows the static isDataDirty field, which stays untouched. Here it only
		// decides whether to save, so only the first change of a category triggers a save.
		bool isDataDirty = false;
		if (!clothingCategoriesChanged[(int)category])
		{
			isDataDirty = true;
			clothingCategoriesChanged[(int)category] = true;
		}
		if (saveData && isDataDirty)
		{
			SavePlayerData();
		}
	}
	
	public static bool HasClothingCategoryChanged(Category category)
	{
		// Category.NA always counts as changed, without indexing the list.
		if (category == Category.NA)
			return true;
		else
			return clothingCategoriesChanged[(int)category];
	}
	
	public static void UnlockLocation(eAlfeaLocation location)
	{
		// Saves on every call, even when the location was already unlocked. The index must be
		// below the list's length, which is NUM_LOCATIONS after a reset or load.
		locationsUnlocked[Convert.ToInt32(location)] = true;
		SavePlayerData();
	}
	
	public static bool IsLocationUnlocked(eAlfeaLocation location)
	{
		return locationsUnlocked[Convert.ToInt32(location)];
	}	
	
	public static void SetLocationVisited(eAlfeaLocation location, bool saveData = true)
	{
		bool isDataDirty = false;
		// An empty list, as after Reset, is first filled with false for every location. That by
		// itself makes this call save.
		if (locationsVisited.Count == 0)
		{
			isDataDirty = true;
			for (int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++)
			{
				locationsVisited.Add(false);
			}
		}
		if ((int)location >= locationsVisited.Count)
		{
			Utils.DebugLog("Info: attempting to set a location outwith bounds of location list as visited - expanding the list.");
			// For example, location 20 with a list of 18 entries adds 3 entries, so index 20
			// becomes valid.
			int numExtra = (int)location - locationsVisited.Count + 1;
			for (int i = 0; i < numExtra; i++)
				locationsVisited.Add(false);
		}
		
		if (!locationsVisited[(int)location])
		{
			isDataDirty = true;
			locationsVisited[(int)location] = true;
		}
		
		if (saveData && isDataDirty)
		{
			SavePlayerData();
		}
	}
	
	public static bool IsLocationVisited(eAlfeaLocation location)
	{
		// An empty list means nothing has been visited; any location at or beyond NUM_LOCATIONS
		// also reads as not visited.
		if (locationsVisited.Count == 0)
		{
			return false;
		}
		
		if ((int)location < (int)eAlfeaLocation.NUM_LOCATIONS)
		{
			return locationsVisited[(int)location];
		}
		else
		{
			Utils.DebugLog("Warning: attempting to check on a location outwith bounds of location list.");
			return false;
		}
	}
	
	public static int GetXPTarget( int _fairyLevel )
    {
        // The target is looked up per level. An empty setting gives 1000, and a non-numeric value
        // makes int.Parse throw.
        string target = SettingsManager.GetSettingsItem("LEVELUP_XP_TARGET", _fairyLevel);

        int t = 1000;
        if (target != string.Empty)
        {
            t = int.Parse(target);
        }

		return t;
	}
	
	public static int GetFairyLevel()
	{
		// Besides returning the level, this refreshes the cached XP target. The level events call
		// it so that the span they report matches the current level.
		expTarget = GetXPTarget( fairyLevel );
		expLastTarget = 0;
		return fairyLevel;
	}
	
	public static int GetSkillLevel(SkillTemplate template)
	{
		// Returns the level of the first entry whose template matches, or 0 when the skill was
		// never raised.
		foreach(PlayerSkill skill in PlayerManager.skillList)
		{
			if (skill.Template == template)
			{
				return skill.Level;
			}
		}
		return 0;
	}
	
	public static string GetSkillNameKey(string skillId)
	{
        SkillTemplate skillTemplate = SkillTemplateManager.GetTemplateByName(skillId);
        // Falls back to the raw id when no template has that name, so callers always get a
        // non-null key when the id is non-null.
        return skillTemplate != null ? skillTemplate.NameKey : skillId;
	}
	
	public static float GetSkillBonus(eInventoryItemType type)
	{
		// Types without a skill category, and categories other than the four handled, give a bonus
		// of 0.
		float bonus = 0.0f;
		switch(type)
		{
		case eInventoryItemType.HERB:
			bonus = skillBonusHerbs;
			break;
		case eInventoryItemType.POTION:
			bonus = skillBonusPotions;
			break;
		case eInventoryItemType.SPELL:
			bonus = skillBonusSpells;
			break;
		case eInventoryItemType.ARTIFACT:
			bonus = skillBonusArtifacts;
			break;
		}
		return bonus;
	}

    public static float GetSkillBonus(Category type)
    {
        float bonus = 0.0f;

        switch (type)
        {
            case Category.Herb:
                bonus = skillBonusHerbs;
                break;
            case Category.Potion:
                bonus = skillBonusPotions;
                break;
            case Category.Spell:
                bonus = skillBonusSpells;
                break;
            case Category.Artifact:
                bonus = skillBonusArtifacts;
                break;
        }
        return bonus;
    }
    
    public static eItemState GetAvatarItemState( string itemId )
    {
        // check for an existing avatar item state
        foreach( PlayerAvatarItemData item in PlayerManager.avatarItemList )
        {
            if( itemId == item.Id )
            {
                return item.State;
            }
        }
        
        return eItemState.NULL;
    }
    
    public static List<PlayerStylePackData> GetStylePacksAvailable()
    {
        List<PlayerStylePackData> styleData = new List<PlayerStylePackData>();
        foreach( PlayerStylePackData item in PlayerManager.stylePackList )
        {
            // Packs in NULL state count as available alongside AVAILABLE ones; OWNED and any other
            // state are left out.
            if( item.State == eItemState.AVAILABLE ||
            item.State == eItemState.NULL )
            {
                styleData.Add( item );
            }
        }
        
        return styleData;
    }
    
    public static List<PlayerStylePackData> GetStylePacksOwned()
    {
        List<PlayerStylePackData> styleData = new List<PlayerStylePackData>();
        foreach( PlayerStylePackData item in PlayerManager.stylePackList )
        {
            if( item.State == eItemState.OWNED )
            {
                styleData.Add( item );
            }
        }
        
        return styleData;
    }
    
    public static eItemState GetStylePackState( string packId )
    {
        // check for an existing style pack state
        foreach( PlayerStylePackData item in PlayerManager.stylePackList )
        {
            if( packId == item.Id )
            {
                return item.State;
            }
        }
        
        return eItemState.NULL;
    }
	
	public static object GetBadgeJSON()
	{
		// This is the summary shown for the player's badge: house, level, the avatar items owned,
		// the dorm items placed, and the total of all skill levels.
		return WebData.QuickDict("badge", PlayerManager.House, "fairyLevel", PlayerManager.GetFairyLevel(), "numAvatarItems", avatarItemList.Count, "numDormItems", placedDormItemList.Count, "totalSkillValue", PlayerManager.GetSkillsValueCombined());
	}
	
	public static int GetSkillsValueCombined()
	{
		// For example, skills at levels 3, 2 and 5 give 10. Only raised skills have entries, so
		// unraised ones add nothing.
		int value = 0;
		foreach(PlayerManager.PlayerSkill skill in PlayerManager.skillList)
		{
			value += skill.Level;
		}
		return value;
	}
	
	public static void AvatarItemPurchased(
		string itemId,
		eBodyCategory category,
		eCurrencyType currencyUsed,
		int cost,
		bool saveData = true)
	{
		// check for an existing avatar item state
		foreach( PlayerAvatarItemData item in PlayerManager.avatarItemList )
		{
			if( itemId == item.Id )
			{
				return;
			}
		}
		
		// add the avatar item data
		avatarItemList.Add( new PlayerAvatarItemData( itemId, category, eItemState.OWNED ) );
		
		switch( currencyUsed )
		{
		case eCurrencyType.PREMIUM:
			{
				// The Use methods save on their own, using their default saveData of true, so the
				// save below is a second save.
				UsePremiumCurrency( cost );
			}
			break;
		case eCurrencyType.IN_GAME:
		default:
			UseInGameCurrency( cost );
			break;
		}
		
		if ( saveData )
			PlayerManager.SavePlayerData();
	}
	
	public static void StylePackPurchased(
		string packId,
		eCurrencyType currencyUsed,
		int cost,
		bool saveData = true)
	{
		bool isNew = true;
		
		// check for an existing style pack state
		foreach( PlayerStylePackData pack in PlayerManager.stylePackList )
		{
			if( packId == pack.Id )
			{
				if(pack.State == eItemState.OWNED)
				{
					return;
				}
			}
		}
		
		// Payment comes before ownership is recorded, so a short balance logs the failure and
		// leaves the pack untouched.
		switch( currencyUsed )
		{
		case eCurrencyType.PREMIUM:
			{
				if( !UsePremiumCurrency( cost ) )
				{
					Utils.DebugLog( "Attempting to buy a style pack with insufficient funds." );
					return;
				}
			}
			break;
		case eCurrencyType.IN_GAME:
		default:
			if( !UseInGameCurrency( cost ) )
			{
				Utils.DebugLog( "Attempting to buy a style pack with insufficient funds." );
				return;
			}
			break;

		}
		
		// An existing entry is promoted to OWNED in place; a new entry is appended only when the
		// id was not on the list.
		foreach( PlayerStylePackData pack in PlayerManager.stylePackList )
		{
			if( packId == pack.Id )
			{
				pack.State = eItemState.OWNED;
				isNew = false;
				break;
			}
		}
		
		// add the style pack data
		if( isNew )
		{
			stylePackList.Add( new PlayerStylePackData( packId, eItemState.OWNED ) );
		}
		
		if ( saveData )
			PlayerManager.SavePlayerData();
	}
	
	public static void ResetItemsPlaced()
	{
		List<PlacedDormItemData> placedDormItemsToKeep = new List<PlacedDormItemData>();
		// Walks backwards because DormItemRemoved can remove entries from placedDormItemList
		// during the loop. The earlier indices still to be visited are unaffected by those
		// removals.
		for(int idx = placedDormItemList.Count - 1; idx >= 0; idx--)
		{
			PlacedDormItemData placedDormItem = placedDormItemList[idx];
			if ((placedDormItem.Template.ItemCategory == Category.DecorationWallpaper) ||
				(placedDormItem.Template.ItemCategory == Category.DecorationFlooring))
			{
				placedDormItemsToKeep.Add(placedDormItem);
			}
			else
			{
				DormItemRemoved(placedDormItem.Template.PrefabName, placedDormItem.QuantityPlaced);
			}
		}
		
		// The kept wallpaper and flooring become the whole list in reverse of their original
		// order. This method does not save.
		placedDormItemList.Clear();
		placedDormItemList = placedDormItemsToKeep;
	}
	
	internal static PlacedDormItemData GetPlacedInfoForTemplate(ItemTemplate searchItem)
	{
		// Matches on template Name and returns the first placed entry, or null when the item is
		// not placed.
		string prefabName = searchItem.Name;
		for (int idx = 0; idx < placedDormItemList.Count; idx++)
		{
			PlacedDormItemData placedDormItem = placedDormItemList[idx];
			if (prefabName == placedDormItem.Template.Name)
			{
				return placedDormItem;
			}
		}
		
		return null;
	}
	
	public static void DormItemRemoved(
		string itemName,
		int quantity,
		bool saveData = true)
	{
		PlacedDormItemData placedDormItem = null;
		
		for( int i = 0; i < placedDormItemList.Count; i++ )
		{
			PlacedDormItemData tempItem = placedDormItemList[i];
			if( itemName == tempItem.Template.Name )
			{
				placedDormItem = tempItem;
				// Asking for more than is placed removes only what is there. For example, with 3
				// placed and a request for 5, quantity becomes 3 and the entry drops to 0.
				if (placedDormItem.QuantityPlaced < quantity)
					quantity = placedDormItem.QuantityPlaced;
				break;
			}
		}
		
		if( placedDormItem != null )
		{
			// The item goes back into the inventory only when the inventory has no entry for the
			// template. It is added with the count placed before this removal.
			if( PlayerInventory.findItemByTemplate( placedDormItem.Template ) == null )
			{
				PlayerInventory.addItem( placedDormItem.Template.Name, placedDormItem.QuantityPlaced );
			}
			
			placedDormItem.QuantityPlaced -= quantity;
			// An entry at zero or less leaves the placed list entirely.
			if( placedDormItem.QuantityPlaced <= 0 )
			{
				placedDormItemList.Remove( placedDormItem );
			}
		}
	}
	
	public static void DormItemPlaced(string itemName, Category category, bool saveData = true)
	{
		bool foundItem = false;
		for( int i = 0; i < placedDormItemList.Count; i++ )
		{
			PlacedDormItemData tempItem = placedDormItemList[i];
			if( itemName == tempItem.Template.Name )
			{
				// Placing an item that is already placed raises its count by one instead of adding
				// a second entry.
				tempItem.QuantityPlaced++;
				foundItem = true;
			}
			else if( (tempItem.Template.ItemCategory == Category.DecorationWallpaper && category == Category.DecorationWallpaper) ||
			         (tempItem.Template.ItemCategory == Category.DecorationFlooring && category == Category.DecorationFlooring))
			{
				// remove this item
				DormItemRemoved( tempItem.Template.Name, tempItem.QuantityPlaced, true );
			}
		}
		
		if( !foundItem )
		{
			// The new entry starts with a quantity of 1.
			placedDormItemList.Add( new PlacedDormItemData( itemName, category ) );
		}
		
		if ( saveData )
			PlayerManager.SavePlayerData();
	}
	
	public static void DormItemPurchased(
		string itemName,
		eCurrencyType currencyUsed,
		int cost )
	{
		// The item is added before payment is made, and this method has no save call of its own.
		// The save happens inside UseInGameCurrency or UsePremiumCurrency when the charge goes
		// through.
		PlayerManager.PlayerInventory.addItem( itemName, 1 );
		
		switch( currencyUsed )
		{
		case eCurrencyType.PREMIUM:
			{
				UsePremiumCurrency( cost );
			}
			break;
		case eCurrencyType.IN_GAME:
		default:
			UseInGameCurrency( cost );
			break;
		}
	}

	public static string GetLevelUpCeremonyType(int Level)
	 {
        string type = SettingsManager.GetSettingsItem("LEVELUP_CEREMONY_TYPE", Level);
        
        // A level with no ceremony setting gets "Standard".
        if (!string.IsNullOrEmpty(type)) return type;
        return "Standard";
    }
	
	public static void UpdateFairyLevel( int value, bool saveData = true )
	{
		// Stop cheating!
		if(PlayerPrefs.HasKey("CheatModeActive"))
		    PlayerPrefs.SetInt("CheatModeActive", 0);
		
		PlayerManager.fairyLevel += value;
		// Only the upper bound is clamped: level 13 plus 2 with a cap of 14 gives 14. A negative
		// value can lower the level without any floor.
		if( fairyLevel > MaxFairyLevel() )
		{
			fairyLevel = MaxFairyLevel();
		}
		
		// A new level starts with both errands pending and no treasure.
		isNarrativeErrandCompleted = false;
		isTreasureAvailable = false;
		isTreasureCollected = false;
		isTreasureErrandCompleted = false;
		
		if(ExperienceAndLevelUpdateEvent != null)
		{
			// C# evaluates arguments left to right, so GetFairyLevel refreshes expTarget before
			// the third argument reads it. The level-up flag is false because the flags were just
			// cleared.
			ExperienceAndLevelUpdateEvent(GetFairyLevel(), experience - expLastTarget, expTarget - expLastTarget, false);
		}
		ResetClothingCategoriesChanged();
		
		// Reaching level 1 grants this story key. The story notification is raised only when
		// AddStoryKey reports that the key was added.
		if (fairyLevel == 1)
		{
			// Ideally, the StoryManager should listen for fairy level up events and trigger stories.
			// For now, doing it here.
			string simStoryKey = "MST_LEVELUP_0_0";
			if (StoryManager.AddStoryKey(simStoryKey))
			{
				isNewStoryNotification = true;
			}
		}
		
		if ( saveData )
			PlayerManager.SavePlayerData();
	}

	public static void UpdateExperience( int value, bool saveData = true )
	{
		// Experience is not capped or spent here; reaching expTarget only makes the level-up
		// available through the event.
		PlayerManager.experience += value;
		CheckLevelUpStatus();
		
		if ( saveData )
			PlayerManager.SavePlayerData();
	}

	public static void UpdateNumClothesChanged( bool saveData = true )
	{
		PlayerManager.numClothesChanged++;
		
		if ( saveData )
			PlayerManager.SavePlayerData();
	}
	
	public static int GetNumItems(eErrandGoalCategory category, string itemId)
	{
		switch (category)
		{
			// An avatar item counts as 1 when it is on the avatar list or at least one is in the
			// inventory.
			case eErrandGoalCategory.AVATAR_ITEM:
			{
				foreach( PlayerAvatarItemData item in PlayerManager.avatarItemList )
				{
					if( itemId == item.Id )
					{
						return 1;
					}
				}	
				// Bought in the new clothes panel, the item is in the bag instead.
				if( PlayerManager.PlayerInventory.getQuantityByName( itemId ) > 0 )
				{
					return 1;
				}
			}
			break;
			case eErrandGoalCategory.DORM_ITEM:
			{
				foreach( PlacedDormItemData item in PlayerManager.placedDormItemList )
				{
					if( itemId == item.Template.Name )
					{
						return item.QuantityPlaced;
					}
				}
				
			}
			break;
			case eErrandGoalCategory.DORM_CATEGORY:
			{
				int quantityInCategory = 0;
				// For wallpaper and flooring, the result is the ItemID of the last placed entry of
				// that category, not a count. Other categories return the total quantity placed.
				if(itemId == Category.DecorationFlooring.ToString() ||
				itemId == Category.DecorationWallpaper.ToString())
				{
					foreach( PlacedDormItemData item in PlayerManager.placedDormItemList )
					{
						if( itemId == item.Template.ItemCategory.ToString() )
						{
							quantityInCategory = item.Template.ItemID;
						}
					}
				}
				else
				{
					
					foreach( PlacedDormItemData item in PlayerManager.placedDormItemList )
					{
						if( itemId == item.Template.ItemCategory.ToString() )
						{
							quantityInCategory += item.QuantityPlaced;
						}
					}
				}
				
				return quantityInCategory;
			}
			case eErrandGoalCategory.INVENTORY_ITEM:
			{
				// Inventory goals use the bag quantity by name; unknown categories give 0.
				return PlayerManager.PlayerInventory.getQuantityByName( itemId );
			}
		}
		
		return 0;
	}
	
	public static string GetItemName(eErrandGoalCategory category, string itemId)
	{
		switch (category)
		{
			case eErrandGoalCategory.AVATAR_ITEM:
			{
				// Avatar items map to "AVATAR_CATEGORY_" plus their category name, and both dorm
				// goal kinds use the dorm item category.
				return "AVATAR_CATEGORY_" + AvatarItemsManager.GetItemCategory( itemId ).ToString();
			}
			case eErrandGoalCategory.DORM_ITEM:
			{
				return DormItemsManager.GetItemCategory( itemId );
			}
			case eErrandGoalCategory.DORM_CATEGORY:
			{
				return DormItemsManager.GetItemCategory( itemId );
			}
			case eErrandGoalCategory.INVENTORY_ITEM:
			{
				return InventoryManager.GetItemName( itemId );
			}
		}
			
		return string.Empty;
	}
	
	public static bool UseInventoryItem(string itemName, int numItems, bool saveData = true)
	{
		// Saves only when removeItem succeeds; a failed removal changes nothing and returns false.
		if (PlayerManager.PlayerInventory.removeItem(itemName, numItems))
		{
			if (saveData)
			{
				PlayerManager.SavePlayerData();
			}
			return true;
		}
		
		return false;
	}

	public static void AddInGameCurrency( int amount, bool saveData = true )
	{
		// Amounts of zero or less are ignored entirely: no event fires and nothing is saved.
		if( amount > 0 )
		{
			currencyInGame += amount;
			if( CurrencyUpdateEvent != null )
			{
				CurrencyUpdateEvent( true, currencyInGame, false, currencyPremium );
			}
			
			if ( saveData )
				PlayerManager.SavePlayerData();
		}
	}
	
	public static bool UseInGameCurrency( int amount, bool saveData = true )
	{
		// The balance must cover the amount. For example, a balance of 50 and a cost of 60 returns
		// false with no event and no save.
		if( currencyInGame >= amount)
		{
			currencyInGame -= amount;
			if( CurrencyUpdateEvent != null )
			{
				CurrencyUpdateEvent( false, currencyInGame, false, currencyPremium );
			}
			
			if ( saveData )
				PlayerManager.SavePlayerData();
			return true;
		}
		return false;
	}
	
	public static void AddPremiumCurrency( int amount, bool saveData = true )
	{
		if( amount > 0 )
		{
			currencyPremium += amount;
			if( CurrencyUpdateEvent != null )
			{
				CurrencyUpdateEvent( false, currencyInGame, true, currencyPremium );
			}
			
			if ( saveData )
				PlayerManager.SavePlayerData();
		}
	}
	
	public static bool UsePremiumCurrency( int amount, bool saveData = true )
	{
		if( currencyPremium >= amount)
		{
			currencyPremium -= amount;	
			if( CurrencyUpdateEvent != null )
			{
				CurrencyUpdateEvent( false, currencyInGame, false, currencyPremium );
			}
			
			if ( saveData )
				PlayerManager.SavePlayerData();
			return true;
		}
		return false;
	}
	
	public static void AddInventoryItemQuantity( string itemId, int quantity, bool saveData = true )
	{
		m_inventory.addItem( itemId, quantity );
		
		if ( saveData )
			PlayerManager.SavePlayerData();
	}

	public static void AddSkillLevel( SkillTemplate skillTemplate, int overrideSkillLevel = -1, bool saveData = true )
	{
		// The field initialiser makes the list non-null. Reset and LoadJSON clear the list rather
		// than replace it.
		if (PlayerManager.skillList == null)
		{
			PlayerManager.skillList = new List<PlayerSkill>(32);
		}
		
		PlayerSkill newSkill = null;
		bool newSkillNeedsAdding = true;
		
		// see if the skill exists
		foreach (PlayerSkill skill in PlayerManager.skillList)
		{
			// The loop does not break, so if a template appeared twice, the last entry would be
			// the one raised.
			if (skillTemplate == skill.Template)
			{
				newSkill = skill;
				newSkillNeedsAdding = false;
			}
		}
		
		if (newSkillNeedsAdding)
		{
			newSkill = new PlayerSkill(skillTemplate, 0);
		}
		
		// Passing -1 means "raise by one"; any other value sets the level outright.
		if (overrideSkillLevel != -1)
		{
			newSkill.Level = overrideSkillLevel;
		}
		else
		{
			newSkill.Level++;
		}
		
		int skillLevel = skillTemplate.MaxLevel;
		
		// The new level is clamped to the template's MaxLevel. For example, an override of 10 with
		// a max of 5 gives 5, and raising a skill already at its max leaves it there.
		if (newSkill.Level > skillLevel)
		{
			newSkill.Level = skillLevel;
		}
		
		if (newSkillNeedsAdding)
		{
			skillList.Add(newSkill);
		}
		
		// update the skill bonus
		CalculateSkillBonus(skillTemplate.SkillCategory);
		
		if ( saveData )
			PlayerManager.SavePlayerData();
	}
	
	public static void Reset()
	{
		// Wipes the profile back to a new player and saves it straight away. Treasure location and
		// node, current game stage and the cached level cap are kept as they are.
		m_inventory.clear();
		
		skillList.Clear();
		placedDormItemList.Clear();
		avatarItemList.Clear();
		stylePackList.Clear();
		
		playerMessages.Clear();
		
		name = string.Empty;
		house = 0;
		fairyLevel = 0;
		experience = 0;
		skillBonusHerbs = 0.0f;
		skillBonusPotions = 0.0f;
		skillBonusSpells = 0.0f;
		skillBonusArtifacts = 0.0f;
		currencyInGame = 0;
		currencyPremium = 0;
		isNarrativeErrandCompleted = false;
		isTreasureAvailable = false;
		isTreasureCollected = false;
		isTreasureErrandCompleted = false;
		isBloomsRoomLiked = false;
		hasWingsCutscenePlayed = false;
		
		numFriendsAddedToFriendList = 0;
		numMessagesSent = 0;
		simHighScore = 0;
		
		isDataDirty = true;
		
		ResetNotifications();
		// New players start with only the four base locations unlocked.
		ResetLocationsUnlocked();
		ResetClothingCategoriesChanged();
		numClothesChanged = 0;
		locationsVisited.Clear();
		// Re-adds the catalogue's default avatar items and style packs after the lists were
		// cleared.
		UpdateDataListsFromStaticData();
		StoryManager.LoadStoryKeys(null);
		
		// The profile is saved before the currency and level events fire, so listeners see state
		// that is already stored.
		SavePlayerData();
		
		if(CurrencyUpdateEvent != null)
		{
			CurrencyUpdateEvent(false, currencyInGame, false, currencyPremium);
		}
		
		CheckLevelUpStatus();
	}
	
	public static void ForcePlayerToLevel10(int targetLevel = 10)
	{
		// Jumps the profile straight to a target level, with every location unlocked, every skill
		// at the target level, 1000 of each currency, and errands and story moved forward. The
		// sub-calls pass saveData false so that only the single save near the end writes the
		// profile.
		fairyLevel = targetLevel;
		experience = Convert.ToInt32( SettingsManager.GetSettingsItem("LEVELUP_XP_TARGET", targetLevel) ) / 4;
		isNarrativeErrandCompleted = false;
		isTreasureAvailable = false;
		isTreasureCollected = false;
		isTreasureErrandCompleted = false;
		isBloomsRoomLiked = true;
		
		numFriendsAddedToFriendList = 15 - 14;
		numMessagesSent = 15 - 14;
		
		isDataDirty = true;
		
		PlayerManager.ResetNotifications();
		PlayerManager.UnlockAllLocations();
		PlayerManager.experience = 0;
		
		// add all the skills
		List<SkillTemplate> skillTemplates = SkillTemplateManager.GetTemplatesByCategory(Category.NA);
		for( int i = 0; i < skillTemplates.Count; i++ ) 
		{
			SkillTemplate tempTemplate = skillTemplates[i];
			// Each skill is set to targetLevel through the override, and AddSkillLevel caps it at
			// the skill's MaxLevel.
			PlayerManager.AddSkillLevel( tempTemplate, targetLevel, false );
		}
		
		// give some money
		AddInGameCurrency( 1000, false );
		AddPremiumCurrency( 1000, false );
		
		// force errands to be unlocked
		ErrandManager.ForcePlayerToLevel10Errands( targetLevel );
		StoryManager.ForcePlayerToLevel10( 10 );
		SavePlayerData();
		
		if(CurrencyUpdateEvent != null)
		{
			CurrencyUpdateEvent(false, currencyInGame, false, currencyPremium);
		}
		
		CheckLevelUpStatus();
	}
	
	private static void UnlockAllLocations()
	{
		// Rebuilds the list with NUM_LOCATIONS true entries. The caller is responsible for saving.
		locationsUnlocked.Clear();
		for (int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++)
		{
			locationsUnlocked.Add(true);
		}
	}
	
	private static void ResetLocationsUnlocked()
	{
		locationsUnlocked.Clear();
		for (int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++)
		{
			locationsUnlocked.Add(false);
		}
		// After NUM_LOCATIONS false entries, only these four locations are unlocked.
		locationsUnlocked[(int)eAlfeaLocation.WELCOME] = true;
		locationsUnlocked[(int)eAlfeaLocation.FARAGONDAS_OFFICE] = true;
		locationsUnlocked[(int)eAlfeaLocation.DORMITORY] = true;
		locationsUnlocked[(int)eAlfeaLocation.BOUTIQUE] = true;
	}
	
	private static void ResetClothingCategoriesChanged()
	{
		clothingCategoriesChanged.Clear();
		// The list is rebuilt with 13 false entries, one per category index from 0 to 12.
		// UpdateFairyLevel also calls this, so every level starts with no categories marked
		// changed.
		for (int i = 0; i < 13; i++)
		{
			clothingCategoriesChanged.Add(false);
		}
	}
	
	public static void ResetClothingCategoryChanged(Category category, bool saveData = true)
	{
		// The index must be within the list, which has 13 entries unless a text-file load supplied
		// more.
		clothingCategoriesChanged[(int)category] = false;
		if (saveData)
			SavePlayerData();
	}

	private static void Init()
	{
		if( !PlayerManager.isInitialised )
		{
			PlayerManager.isInitialised = true;
			// Filled before loading so that the list has its 13 entries even when no save is
			// found.
			ResetClothingCategoriesChanged();
			
			// load player data
			if( !PlayerManager.LoadPlayerData( "playermanager" ) )
			{
				StoryManager.LoadStoryKeys(null);
			}
			
			// Remove any Style Pack Data we might have that doesn't really belong!
			if(stylePackList.Count > 0)
			{
				List<PlayerStylePackData> outStyleDataToRemove = new List<PlayerStylePackData>();
				foreach(PlayerStylePackData styleData in stylePackList)
				{
					if(!StylePacksManager.DoesPackExist(styleData.Id))
					{
						outStyleDataToRemove.Add(styleData);
					}
				}
				if(outStyleDataToRemove.Count > 0)
				{
					foreach(PlayerStylePackData styleData in outStyleDataToRemove)
					{
						stylePackList.Remove(styleData);
					}
					
					stylePackList.TrimExcess();
				}
			}
			// Merging runs after the load so that saved states win: only ids that are missing get
			// catalogue entries.
			UpdateDataListsFromStaticData();
			if( CurrencyUpdateEvent != null )
			{
				CurrencyUpdateEvent( false, currencyInGame, false, currencyPremium );
			}
			CheckLevelUpStatus();
			
			// The list is empty only if no profile was found, or if the compact save had no "pd"
			// block, because LoadJSON clears it before reading.
			if( locationsUnlocked.Count == 0 )
			{
				ResetLocationsUnlocked();
			}
		}
	}
	
	private static void UpdateDataListsFromStaticData()
	{
		// update avatar item list with the base game items
		List<AvatarItemData> outDefaultItems = AvatarItemsManager.GetItemsOwned();
		// Adds each default item or pack whose id is not on the player's list yet. Existing
		// entries keep their saved state, so nothing the player owns is downgraded.
		foreach(AvatarItemData vItem in outDefaultItems)
		{
			bool isNew = true;
			foreach(PlayerAvatarItemData item in avatarItemList)
			{
				if(item.Id == vItem.id)
				{
					isNew = false;
				}
			}
			if(isNew)
			{
				avatarItemList.Add(new PlayerAvatarItemData(vItem.id, vItem.type, vItem.state));
			}
		}
		
        // update style packs with base game items
        List<StylePackData> packs = StylePacksManager.GetStylePacks();
        foreach( StylePackData vItem in packs )
        {
            bool isNew = true;
            foreach( PlayerStylePackData item in stylePackList )
            {
                if( item.Id == vItem.id )
                {
                    isNew = false;
                }
            }
            
            if( isNew )
            {
                stylePackList.Add( new PlayerStylePackData( vItem.id, vItem.state ) );
            }
        }
	}
	
	private static void CalculateSkillBonus(Category category)
	{
		// The bonus is the sum of level times Bonus_upgrade over all skill templates in the
		// category. For example, herb skills at levels 2 and 1 with a Bonus_upgrade of 0.05 each
		// give 0.15. Categories outside the four leave every field unchanged.
		List<SkillTemplate> skillTemplates = SkillTemplateManager.GetTemplatesByCategory(category);
		float bonus = 0.0f;
		for( int i = 0; i < skillTemplates.Count; i++ ) {
			SkillTemplate tempTemplate = skillTemplates[i];
			int skillLevel = GetSkillLevel(tempTemplate);
			bonus += (skillLevel * tempTemplate.Bonus_upgrade);
		}
		switch(category)
		{
			case Category.Herb:
				skillBonusHerbs = bonus;
				break;
			case Category.Potion:
				skillBonusPotions = bonus;
				break;
			case Category.Spell:
				skillBonusSpells = bonus;
				break;
			case Category.Artifact:
				skillBonusArtifacts = bonus;
				break;
		}
	}
	
	/// <summary>
	/// This is the same test as IsLevelUpAvailable, but its result goes to the level event and is
	/// not returned. With no subscriber, the only lasting effect is any latching done by the two
	/// errand getters.
	/// </summary>
	private static void CheckLevelUpStatus()
	{
		bool isLevelUpAvailable = false;
		if (fairyLevel < MaxFairyLevel() &&
			IsNarrativeErrandCompleted &&
			IsTreasureErrandCompleted &&
			experience >= expTarget)
		{
			isLevelUpAvailable = true;
		}
		if(ExperienceAndLevelUpdateEvent != null)
		{
			ExperienceAndLevelUpdateEvent(GetFairyLevel(), experience - expLastTarget, expTarget - expLastTarget, isLevelUpAvailable);
		}
	}
	
	//SAVING AND LOADING
    
    // Calls from outside to load
	public static bool LoadPlayerData()
	{
		// Marks the data as dirty and reloads from the same store that Init uses.
		isDataDirty = true;
		return LoadPlayerData( "playermanager" );
	}
	
    // Calls from outside to save
	public static bool SavePlayerData()
	{
		// Every save marks the data dirty, so external code can tell that the profile changed
		// since it last cleared the flag.
		isDataDirty = true;
		return SavePlayerData( "playermanager" );
	}
	
	// Internal: Load PLAYER DATA - uses local PlayerPrefs
	private static bool LoadPlayerData(string FileName)
	{
		Utils.DebugLog("Loading player data locally: " + FileName);
		
		if(LoadJSON(FileName))
		{
			Utils.DebugLog("Loaded!");
			// MaxFairyLevel runs right after a load so that any version upgrade sees the level
			// that was just loaded.
			MaxFairyLevel();
			return true;
		}
		else
		{
			Utils.DebugLog("Player data not found!");
			// When nothing is found, the player starts with the default inventory.
			m_inventory.loadDefaults();
			return false;
		}
	}
	
	// Internal:  Save PLAYER DATA - uses local PlayerPrefs
	private static bool SavePlayerData(string FileName)
	{
		// Always returns true; SaveJSON reports no failure.
		SaveJSON(FileName);
		return true;
	}
	
	// JSON LOAD - loads all data from a JSON file.
	private static bool LoadJSON(string filename)
	{
		// Reads the profile from the compact encrypted entry if one exists, or else from a text
		// file that uses long key names. It returns false only when neither exists. Both paths
		// first clear the lists that they refill.
		bool fDebug = true;
		
		// The style pack list is not cleared: loaded packs update matching ids in place and add
		// the rest.
		PlayerManager.m_inventory.clear();
		PlayerManager.skillList.Clear();
		PlayerManager.placedDormItemList.Clear();
		PlayerManager.locationsVisited.Clear();
		PlayerManager.locationsUnlocked.Clear();
		PlayerManager.avatarItemList.Clear();
		PlayerManager.playerMessages.Clear();
		
		// The compact form is stored under the file name plus "16". SaveJSON writes only this
		// form, so once a profile has been saved, later loads take this branch.
		if(EncryptedPlayerPrefs.HasKey(filename + "16"))
		{
			string json16 = EncryptedPlayerPrefs.GetString(filename + "16");
			JSON jsonObj = new JSON();
			jsonObj.serialized = json16;
			if(jsonObj.ContainsJSON("inv"))
				PlayerManager.m_inventory.loadItems(jsonObj.ToArray<JSON>("inv"));
			
			// Placed dorm items are keyed by numeric template id in the compact form; see the
			// PlacedDormItemData JSON constructor.
			if(jsonObj.ContainsJSON("pdil"))
			{
				JSON[] _pdilJSON = jsonObj.ToArray<JSON>("pdil");
				for (int i=0; i<_pdilJSON.Length; ++i)
				{
					PlayerManager.placedDormItemList.Add(new PlayerManager.PlacedDormItemData(_pdilJSON[i]));
				}
			}
			
			if(jsonObj.ContainsJSON("ml"))
			{
				JSON[] _msgJSON = jsonObj.ToArray<JSON>("ml");
				if(_msgJSON != null)
				{
					for (int i=0; i<_msgJSON.Length; ++i)
					{
						PlayerManager.playerMessages.Add(new PlayerManager.PlayerMessage(_msgJSON[i]));
					}
				}
			}
			
			// Without a "pd" block, the scalar fields, the location flags and the clothing flags
			// keep the values they had before; the location lists stay empty because they were
			// cleared above.
			if(jsonObj.ContainsJSON("pd"))
			{
				JSON dataJSON = jsonObj.ToJSON("pd");
				PlayerManager.name = dataJSON.ToString("na");
				if (fDebug) Utils.DebugLog("name: "+name);
				PlayerManager.house = dataJSON.ToInt("ho");
				if (fDebug) Utils.DebugLog("house: "+house);
				PlayerManager.fairyLevel = dataJSON.ToInt("fl");
				if (fDebug) Utils.DebugLog("fairyLevel: "+fairyLevel);
				PlayerManager.experience = dataJSON.ToInt("xp");
				if (fDebug) Utils.DebugLog("experience: "+experience);
				PlayerManager.skillBonusHerbs = dataJSON.ToFloat("sbh");
				if (fDebug) Utils.DebugLog("skillBonusHerbs: "+skillBonusHerbs);
				PlayerManager.skillBonusPotions = dataJSON.ToFloat("sbp");
				if (fDebug) Utils.DebugLog("skillBonusPotions: "+skillBonusPotions);
				PlayerManager.skillBonusSpells = dataJSON.ToFloat("sbs");
				if (fDebug) Utils.DebugLog("skillBonusSpells: "+skillBonusSpells);
				PlayerManager.skillBonusArtifacts = dataJSON.ToFloat("sba");
				if (fDebug) Utils.DebugLog("skillBonusArtifacts: "+skillBonusArtifacts);
				PlayerManager.currencyPremium = dataJSON.ToInt("cp");
				if (fDebug) Utils.DebugLog("currencyPremium: "+currencyPremium);
				PlayerManager.currencyInGame = dataJSON.ToInt("cg");
				if (fDebug) Utils.DebugLog("currencyGame: "+currencyInGame);
				PlayerManager.numClothesChanged = dataJSON.ToInt("ncc");
				if (fDebug) Utils.DebugLog("numClothesChanged: "+numClothesChanged);
				// The compact form stores booleans as 1 or 0.
				PlayerManager.isNarrativeErrandCompleted = (dataJSON.ToInt("inec") == 1);
				if (fDebug) Utils.DebugLog("isNarrativeErrandCompleted: "+(isNarrativeErrandCompleted ? "TRUE" : "FALSE"));
				PlayerManager.isTreasureAvailable = (dataJSON.ToInt("ita") == 1);
				if (fDebug) Utils.DebugLog("isTreasureAvailable: "+(isTreasureAvailable ? "TRUE" : "FALSE"));
				PlayerManager.isTreasureCollected = (dataJSON.ToInt("itc") == 1);
				if (fDebug) Utils.DebugLog("isTreasureCollected: "+(isTreasureCollected ? "TRUE" : "FALSE"));
				
				// If reading one of these optional fields throws, it falls back to its default, so
				// a save that lacks them still loads.
				try
				{
					PlayerManager.isTreasureErrandCompleted = (dataJSON.ToInt("itec") == 1);
					if (fDebug) Utils.DebugLog("isTreasureErrandCompleted: "+(isTreasureErrandCompleted ? "TRUE" : "FALSE"));
				}
				catch
				{
					PlayerManager.isTreasureErrandCompleted = false;
				}
				
				try
				{
					PlayerManager.currentTreasureLocation = (eAlfeaLocation)dataJSON.ToInt("ctl");
					if (fDebug) Utils.DebugLog("currentTreasureLocation: "+currentTreasureLocation);
				}
				catch
				{
					Utils.DebugLog("Warning: Treasure location not recognised!");
					PlayerManager.currentTreasureLocation = eAlfeaLocation.ALFEA_CASTLE;
				}
				
				try
				{
					PlayerManager.currentTreasureNode = dataJSON.ToInt("ctn");
					if (fDebug) Utils.DebugLog("currentTreasureNode: "+currentTreasureNode);
				}
				catch
				{
					PlayerManager.currentTreasureNode = 0;
				}
				
				try
				{
					PlayerManager.isBloomsRoomLiked = (dataJSON.ToInt("ibrl") == 1);
					if (fDebug) Utils.DebugLog("isBloomsRoomLiked: "+(isBloomsRoomLiked ? "TRUE" : "FALSE"));
				}
				catch
				{
					PlayerManager.isBloomsRoomLiked = false;
				}

				// This flag is checked for presence with ContainsJSON rather than with try and
				// catch; when it is absent, it is false.
				if(dataJSON.ContainsJSON("hwcsp"))
				{
					PlayerManager.hasWingsCutscenePlayed = (dataJSON.ToInt("hwcsp") == 1);
					if (fDebug) Utils.DebugLog("hasWingsCutscenePlayed: "+(hasWingsCutscenePlayed ? "TRUE" : "FALSE"));
				}
				else
				{
					PlayerManager.hasWingsCutscenePlayed = false;
				}
				
				try
				{
					PlayerManager.numFriendsAddedToFriendList = dataJSON.ToInt("nfatfl");
					if (fDebug) Utils.DebugLog("numFriendsAddedToFriendList: "+numFriendsAddedToFriendList);
				}
				catch
				{
					PlayerManager.numFriendsAddedToFriendList = 0;
				}
				
				try
				{
					PlayerManager.numMessagesSent = dataJSON.ToInt("nms");
					if (fDebug) Utils.DebugLog("numMessagesSent: "+numMessagesSent);
				}
				catch
				{
					PlayerManager.numMessagesSent = 0;
				}
				
				try
				{
					PlayerManager.simHighScore = dataJSON.ToInt("shs");
					if (fDebug) Utils.DebugLog("simHighScore: "+simHighScore);
				}
				catch
				{
					PlayerManager.simHighScore = 0;
				}

				try
				{
					PlayerManager.currentGameStage = (eGameStageWelcome)dataJSON.ToInt("cgs");
					if (fDebug) Utils.DebugLog("currentGameStage: "+currentGameStage);
				}
				catch
				{
					Utils.DebugLog("Warning: Game stage not recognised!");
					PlayerManager.currentGameStage = eGameStageWelcome.INVALID;
				}
				

				// Bit i holds location i. For example, "plv" = 9 (binary 1001) marks locations 0
				// and 3 as visited. Both location lists get exactly NUM_LOCATIONS entries.
				int _packedLocationVisited = dataJSON.ToInt("plv");
				locationsVisited.Clear();
				for(int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++)
				{
					bool visited = ((_packedLocationVisited & (1 << (i & 31))) != 0);
					locationsVisited.Add(visited);
				}
				
				int unlockedLocations = dataJSON.ToInt( "lu" );
				locationsUnlocked.Clear();
				for( int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++ )
				{
					locationsUnlocked.Add( ( ( unlockedLocations & ( 1 << ( i & 31 ) ) ) != 0 ) );
				}

				int clothingCatsChanged = dataJSON.ToInt("ccc");
				clothingCategoriesChanged.Clear();
				// The clothing flags are unpacked the same way into exactly 13 entries.
				for(int i = 0; i < 13; i++)
				{
					bool changed = ((clothingCatsChanged & (1 << (i & 31))) != 0);
					clothingCategoriesChanged.Add(changed);
				}
					
				
				// Load all story keys from the database then load the keys we have into the story manager
				string[] saveDataStoryKeys = dataJSON.ToArray<string>("sk");
				StoryManager.LoadStoryKeysFromIDs(saveDataStoryKeys);
			}
			
			// Avatar items use the long "id", "type" and "state" keys even in the compact form,
			// read through the explicit PlayerAvatarItemData cast.
			if(jsonObj.ContainsJSON("pail"))
				PlayerManager.avatarItemList.AddRange(Array.ConvertAll(jsonObj.ToArray<JSON>("pail"), j => (PlayerAvatarItemData)j));
			
			if(jsonObj.ContainsJSON("psl"))
			{
				JSON[] _pslJSON = jsonObj.ToArray<JSON>("psl");
				for (int i=0; i<_pslJSON.Length; ++i)
				{
					// Compact skills are keyed by numeric template id and "lvl"; skills that were
					// not saved come back as level 0.
					PlayerManager.skillList.Add(new PlayerManager.PlayerSkill(_pslJSON[i]));
				}
			}
			
			if(jsonObj.ContainsJSON("ppl"))
			{
				JSON[] _pplJSON = jsonObj.ToArray<JSON>("ppl");
				if(_pplJSON != null)
				{
					for (int i=0; i<_pplJSON.Length; ++i)
					{
						bool isNewItem = true;
						PlayerManager.PlayerStylePackData newItem = new PlayerManager.PlayerStylePackData(_pplJSON[i]);
						if(PlayerManager.stylePackList.Count > 0)
						{
							foreach( PlayerStylePackData item in PlayerManager.stylePackList )
							{
								if( newItem.Id == item.Id )
								{
									item.State = newItem.State;
									isNewItem = false;
								}
							}
						}
						
						if(isNewItem)
						{
							PlayerManager.stylePackList.Add( newItem );
						}
					}
				}
			}
			return true;
		}
		else
		{
			// This file form also rebuilds the inventory. Placed dorm items are added back to the
			// bag, and items on the dorm and avatar lists that are not placed or equipped are
			// given once each.
			string filePath = Helpers.GetFileFolderPath() + filename + ".txt";
			if(File.Exists(filePath))
			{
				StreamReader streamReader = new StreamReader(filePath);
				string json = streamReader.ReadToEnd();
				streamReader.Close();
				JSON jsonObj = new JSON();
				jsonObj.serialized = json;
				
				if(jsonObj.ContainsJSON("placedDormItemList"))
				{
					JSON[] _pdlJSON = jsonObj.ToArray<JSON>("placedDormItemList");
					for (int i=0; i<_pdlJSON.Length; ++i)
					{
						PlacedDormItemData newItem = (PlacedDormItemData)_pdlJSON[i];
						PlayerManager.placedDormItemList.Add( newItem );
						
						// Only items whose template has an initial availability other than NULL
						// are added to the bag. Wallpaper and flooring count as one each, whatever
						// quantity was placed.
						if( newItem.Template != null &&
						newItem.Template.InitialAvailablilty != eItemState.NULL )
						{
							int qtyToAdd = newItem.QuantityPlaced;
							if(newItem.Template.ItemCategory == Category.DecorationFlooring ||
							newItem.Template.ItemCategory == Category.DecorationWallpaper)
							{
								qtyToAdd = 1;
							}
							m_inventory.addItem( newItem.Template.Name, qtyToAdd );
						}
					}
				}
				else
				{
					PlayerManager.placedDormItemList.Clear();
				}
				
				JSON[] _pilJSON = jsonObj.ToArray<JSON>("playerInventoryItemList");
				for( int i = 0; i < _pilJSON.Length; i++ ) 
				{
					m_inventory.loadItem( _pilJSON[i], true );
				}
				
				// Skills in this form are matched by template name and use the "level" key.
				JSON[] _psJSON = jsonObj.ToArray<JSON>("playerSkillList");
				for (int i = 0; i < _psJSON.Length; i++ ) 
				{
					PlayerManager.skillList.Add( (PlayerSkill)_psJSON[i] );
				}
				
				JSON[] _pdJSON = jsonObj.ToArray<JSON>("playerDormItemList");
				for (int i = 0; i < _pdJSON.Length; ++i)
				{
					string itemName = _pdJSON[i].ToString("id");
					bool alreadyExists = false;
					// A dorm item already on the placed list is not added to the bag again.
					for (int j = 0; j < placedDormItemList.Count; j++)
					{
						if (PlayerManager.placedDormItemList[j].Template.Name == itemName) 
						{
							alreadyExists = true;
							break;
						}
					}
					if (!alreadyExists)
					{
						PlayerManager.m_inventory.addItem(itemName, 1);
					}
				}
				
				FairyData outFairyData = AvatarManager.LoadFairyData("MyFairyAvatar");
				
				JSON[] _paJSON = jsonObj.ToArray<JSON>("playerAvatarItemList");
				for (int i = 0; i < _paJSON.Length; i++)
				{
					string itemId = _paJSON[i].ToString("id");
					// Any item id containing "Left" is switched to the matching "Right" id before
					// it is looked up.
					if( itemId.Contains("Left") )
					{
						itemId = itemId.Replace( "Left", "Right" );
					}
					bool exists = false;
					// Items already equipped on the saved "MyFairyAvatar" are not put into the
					// bag.
					for(int idx = 0; idx < outFairyData.EquipmentItems.Count; idx++)
					{
						if(outFairyData.EquipmentItems[idx].Template.Name == itemId)
						{
							exists = true;
							break;
						}
					}

					if (!exists)
					{
						// give the player 1 of the new item
						PlayerManager.m_inventory.addItem( itemId, 1 );
					}
				}
				
				if(jsonObj.ContainsJSON("playerPackList"))
				{
					JSON[] _ppJSON = jsonObj.ToArray<JSON>("playerPackList");
					if(_ppJSON != null)
					{
						for (int i = 0; i < _ppJSON.Length; i++)
						{
							bool isNewItem = true;
							PlayerManager.PlayerStylePackData newItem = (PlayerStylePackData)_ppJSON[i];
							if(PlayerManager.stylePackList.Count > 0)
							{
								foreach( PlayerStylePackData item in PlayerManager.stylePackList )
								{
									if( newItem.Id == item.Id )
									{
										item.State = newItem.State;
										isNewItem = false;
									}
								}
							}
							
							if(isNewItem)
							{
								PlayerManager.stylePackList.Add( newItem );
							}
						}
					}
				}
				
				if(jsonObj.ContainsJSON("playerMessageList"))
				{
					JSON[] _pmJSON = jsonObj.ToArray<JSON>("playerMessageList");
					if(_pmJSON != null)
					{
						for (int i = 0; i < _pmJSON.Length; i++)
						{
							PlayerManager.playerMessages.Add( (PlayerMessage)_pmJSON[i] );
						}
					}
				}
				
				// This form uses long key names and real booleans, and it stores the enum fields
				// by name.
				JSON dataJSON = jsonObj.ToJSON("playerData");
				PlayerManager.name = dataJSON.ToString("name");
				if (fDebug) Utils.DebugLog("name: "+name);
				PlayerManager.house = dataJSON.ToInt("house");
				if (fDebug) Utils.DebugLog("house: "+house);
				PlayerManager.fairyLevel = dataJSON.ToInt("fairyLevel");
				if (fDebug) Utils.DebugLog("fairyLevel: "+fairyLevel);
				PlayerManager.experience = dataJSON.ToInt("experience");
				if (fDebug) Utils.DebugLog("experience: "+experience);
				PlayerManager.skillBonusHerbs = dataJSON.ToFloat("skillBonusHerbs");
				if (fDebug) Utils.DebugLog("skillBonusHerbs: "+skillBonusHerbs);
				PlayerManager.skillBonusPotions = dataJSON.ToFloat("skillBonusPotions");
				if (fDebug) Utils.DebugLog("skillBonusPotions: "+skillBonusPotions);
				PlayerManager.skillBonusSpells = dataJSON.ToFloat("skillBonusSpells");
				if (fDebug) Utils.DebugLog("skillBonusSpells: "+skillBonusSpells);
				PlayerManager.skillBonusArtifacts = dataJSON.ToFloat("skillBonusArtifacts");
				if (fDebug) Utils.DebugLog("skillBonusArtifacts: "+skillBonusArtifacts);
				PlayerManager.currencyPremium = dataJSON.ToInt("currencyPremium");
				if (fDebug) Utils.DebugLog("currencyPremium: "+currencyPremium);
				PlayerManager.currencyInGame = dataJSON.ToInt("currencyGame");
				if (fDebug) Utils.DebugLog("currencyGame: "+currencyInGame);
				
				PlayerManager.numClothesChanged = dataJSON.ToInt("numClothesChanged");
				if (fDebug) Utils.DebugLog("numClothesChanged: "+numClothesChanged);
				
				PlayerManager.isNarrativeErrandCompleted = dataJSON.ToBoolean("isNarrativeErrandCompleted");
				if (fDebug) Utils.DebugLog("isNarrativeErrandCompleted: "+(isNarrativeErrandCompleted ? "TRUE" : "FALSE"));
				PlayerManager.isTreasureAvailable = dataJSON.ToBoolean("isTreasureAvailable");
				if (fDebug) Utils.DebugLog("isTreasureAvailable: "+(isTreasureAvailable ? "TRUE" : "FALSE"));
				PlayerManager.isTreasureCollected = dataJSON.ToBoolean("isTreasureCollected");
				if (fDebug) Utils.DebugLog("isTreasureCollected: "+(isTreasureCollected ? "TRUE" : "FALSE"));
				
				try
				{
					PlayerManager.isTreasureErrandCompleted = dataJSON.ToBoolean("isTreasureErrandCompleted");
					if (fDebug) Utils.DebugLog("isTreasureErrandCompleted: " + (isTreasureErrandCompleted ? "TRUE" : "FALSE"));
				}
				catch
				{
					PlayerManager.isTreasureErrandCompleted = false;
				}
				
				try
				{
					// Enum.Parse throws on an unknown name, so an unrecognised location falls back
					// to ALFEA_CASTLE.
					PlayerManager.currentTreasureLocation = (eAlfeaLocation)System.Enum.Parse(typeof(eAlfeaLocation), dataJSON.ToString("currentTreasureLocation"));
					if (fDebug) Utils.DebugLog("currentTreasureLocation: "+currentTreasureLocation);
				}
				catch
				{
					Utils.DebugLog("Warning: Treasure location not recognised!");
					PlayerManager.currentTreasureLocation = eAlfeaLocation.ALFEA_CASTLE;
				}
				
				try
				{
					PlayerManager.currentTreasureNode = dataJSON.ToInt("currentTreasureNode");
					if (fDebug) Utils.DebugLog("currentTreasureNode: "+currentTreasureNode);
				}
				catch
				{
					PlayerManager.currentTreasureNode = 0;
				}
				
				try
				{
					PlayerManager.isBloomsRoomLiked = dataJSON.ToBoolean("isBloomsRoomLiked");
					if (fDebug) Utils.DebugLog("isBloomsRoomLiked: " + (isBloomsRoomLiked ? "TRUE" : "FALSE"));
				}
				catch
				{
					PlayerManager.isBloomsRoomLiked = false;
				}

				if(dataJSON.ContainsJSON("hasWingsCutscenePlayed"))
				{
					PlayerManager.hasWingsCutscenePlayed = dataJSON.ToBoolean("hasWingsCutscenePlayed");
					if (fDebug) Utils.DebugLog("hasWingsCutscenePlayed: " + (hasWingsCutscenePlayed ? "TRUE" : "FALSE"));
				}
				else
				{
					PlayerManager.hasWingsCutscenePlayed = false;
				}
				
				try
				{
					PlayerManager.numFriendsAddedToFriendList = dataJSON.ToInt("numFriendsAddedToFriendList");
					if (fDebug) Utils.DebugLog("numFriendsAddedToFriendList: "+numFriendsAddedToFriendList);
				}
				catch
				{
					PlayerManager.numFriendsAddedToFriendList = 0;
				}
				
				try
				{
					PlayerManager.numMessagesSent = dataJSON.ToInt("numMessagesSent");
					if (fDebug) Utils.DebugLog("numMessagesSent: "+numMessagesSent);
				}
				catch
				{
					PlayerManager.numMessagesSent = 0;
				}
				
				try
				{
					PlayerManager.simHighScore = dataJSON.ToInt("simHighScore");
					if (fDebug) Utils.DebugLog("simHighScore: "+simHighScore);
				}
				catch
				{
					PlayerManager.simHighScore = 0;
				}
					
				try
				{
					PlayerManager.currentGameStage = (eGameStageWelcome)System.Enum.Parse(typeof(eGameStageWelcome), dataJSON.ToString("currentGameStage"));
					if (fDebug) Utils.DebugLog("currentGameStage: " + PlayerManager.currentGameStage);
				}
				catch
				{
					Utils.DebugLog("Warning: Game stage not recognised!");
					PlayerManager.currentGameStage = eGameStageWelcome.INVALID;
				}
				
				bool[] _locationsVisitedArray = dataJSON.ToArray<bool>("playerLocationsVisited");
				
				locationsVisited.Clear();
				// An empty array gives NUM_LOCATIONS false entries. Longer arrays are cut to
				// NUM_LOCATIONS, but shorter ones are not padded, unlike the unlocked list below.
				if(_locationsVisitedArray.Length == 0)
				{
					for (int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++)
					{
						locationsVisited.Add(false);
					}
				}
				else
				{
					int length = _locationsVisitedArray.Length;
					if (length > (int)eAlfeaLocation.NUM_LOCATIONS)
					{
						length = (int)eAlfeaLocation.NUM_LOCATIONS;
					}
					for(int i = 0; i < length; i++)
					{
						locationsVisited.Add(_locationsVisitedArray[i]);
					}					
				}
				
				bool[] _locationsUnlocked = dataJSON.ToArray<bool>("locationsUnlocked");
				locationsUnlocked.Clear();
				if (_locationsUnlocked.Length == 0)
				{
					// Add a flase for each location to the list 
					for (int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++) 
					{
						locationsUnlocked.Add(false);
					}
				}
				else
				{
					// Check the amount of locations in our game, if we have more than the saved data
					// Add the old data and then fill in the blanks
					int length = _locationsUnlocked.Length;
					if (length > (int)eAlfeaLocation.NUM_LOCATIONS)
					{
						length = (int)eAlfeaLocation.NUM_LOCATIONS;
					}
					for (int i = 0; i < length; i++)
					{
						locationsUnlocked.Add(_locationsUnlocked[i]);
					}
					// If the game has more location than the saved data we need to 
					// add the missing data
					for(int i = locationsUnlocked.Count; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++)
					{
						locationsUnlocked.Add(false);
					}
				}

				bool[] _clothingChanged = dataJSON.ToArray<bool>("clothingCategoriesChanged");
				clothingCategoriesChanged.Clear();
				
				if(_clothingChanged.Length == 0)
				{
					for (int i = 0; i < 13; i++)
					{
						clothingCategoriesChanged.Add(false);
					}
				}
				else
				{
					// The clothing flags are copied up to a limit of 17 entries; an empty array
					// gives the usual 13 false entries.
					int length = _clothingChanged.Length;
					if (length > 17)
					{
						length = 17;
					}
					for(int i = 0; i < length; i++)
					{
						clothingCategoriesChanged.Add(_clothingChanged[i]);
					}					
				}
				
				string[] saveDataStoryKeys = dataJSON.ToArray<string>("storyKeys");
				// Story keys in this form are strings and go to LoadStoryKeys rather than
				// LoadStoryKeysFromIDs.
				StoryManager.LoadStoryKeys(saveDataStoryKeys);
				
				return true;
			}
		}

		return false;
	}
	
	// JSON SAVE - Saves all data to a JSON file.
	private static void SaveJSON(string Filename)
	{
		Utils.DebugLog("Saving player data: " + Filename);
		
		string json16 = GetJSON16();
		EncryptedPlayerPrefs.SetString(Filename + "16", json16);
	}
	
	internal static string GetJSON16()
	{
		// Builds the compact save string: short keys, booleans as 1 or 0, enums as ints, and the
		// location and clothing flags packed into bit masks. LoadJSON's first branch reads these
		// same keys back.
		JSON jsonObj = new JSON();
		jsonObj["inv"] = PlayerManager.m_inventory.getJSON();
		
		List<JSON> placedDormItemList = new List<JSON>();
		foreach(PlacedDormItemData vPlacedInfo in PlayerManager.placedDormItemList)
		{
			JSON j = vPlacedInfo.toJSON();
			placedDormItemList.Add(j);
		}
		jsonObj["pdil"] = placedDormItemList;
		
		List<JSON> messageList = new List<JSON>();
		foreach(PlayerMessage vPlayerMessage in PlayerManager.playerMessages)
		{
			JSON j = vPlayerMessage.toJSON();
			messageList.Add(j);
		}
		jsonObj["ml"] = messageList;
		
		JSON dataJSON = new JSON();
		dataJSON["na"] = PlayerManager.name;
		dataJSON["ho"] = PlayerManager.house;
		dataJSON["fl"] = PlayerManager.fairyLevel;
		dataJSON["xp"] = PlayerManager.experience;
		dataJSON["sbh"] = PlayerManager.skillBonusHerbs;
		dataJSON["sbp"] = PlayerManager.skillBonusPotions;
		dataJSON["sbs"] = PlayerManager.skillBonusSpells;
		dataJSON["sba"] = PlayerManager.skillBonusArtifacts;
		dataJSON["cp"] = PlayerManager.currencyPremium;
		dataJSON["cg"] = PlayerManager.currencyInGame;

		dataJSON["ncc"] = PlayerManager.numClothesChanged;
		
		dataJSON["inec"] = (PlayerManager.isNarrativeErrandCompleted ? 1 : 0);
		dataJSON["ita"] = (PlayerManager.isTreasureAvailable ? 1 : 0);
		dataJSON["itc"] = (PlayerManager.isTreasureCollected ? 1 : 0);
		dataJSON["itec"] = (PlayerManager.isTreasureErrandCompleted ? 1 : 0);
		dataJSON["ctl"] = (int)PlayerManager.currentTreasureLocation;
		dataJSON["ctn"] = PlayerManager.currentTreasureNode;
		dataJSON["ibrl"] = (PlayerManager.isBloomsRoomLiked ? 1 : 0);
		dataJSON["hwcsp"] = (PlayerManager.hasWingsCutscenePlayed ? 1 : 0);
		dataJSON["nfatfl"] = PlayerManager.numFriendsAddedToFriendList;
		dataJSON["nms"] = PlayerManager.numMessagesSent;
		dataJSON["shs"] = PlayerManager.simHighScore;
		dataJSON["cgs"] = (int)PlayerManager.currentGameStage;

		// An empty flag list is padded with false entries before packing, which changes the live
		// list as well as the output.
		if(PlayerManager.locationsVisited.Count == 0)
		{
			for (int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++)
			{
				PlayerManager.locationsVisited.Add(false);
			}
		}
		// The shift count is masked to 0 through 31, so only 32 flags fit. For example, visited
		// flags at indices 0 and 3 pack to 9.
		int _packedLocationVisited = 0;
		for(int i = 0; i < PlayerManager.locationsVisited.Count; i++)
		{
			if(PlayerManager.locationsVisited[i])
			{
				_packedLocationVisited |= (1 << (i & 31));
			}
		}

		dataJSON["plv"] = _packedLocationVisited;
		
		if (PlayerManager.locationsUnlocked.Count == 0)
		{
			for (int i = 0; i < (int)eAlfeaLocation.NUM_LOCATIONS; i++)
			{
				PlayerManager.locationsUnlocked.Add(false);
			}
		}
		int unlockedLocations = 0;
		for (int i = 0; i < PlayerManager.locationsUnlocked.Count; i++)
		{
			if (PlayerManager.locationsUnlocked[i])
			{
				unlockedLocations |= ( 1 << ( i & 31 ) );
			}
		}
		dataJSON["lu"] = unlockedLocations;
		
		if(PlayerManager.clothingCategoriesChanged.Count == 0)
		{
			for (int i = 0; i < 13; i++)
			{
				PlayerManager.clothingCategoriesChanged.Add(false);
			}
		}
		int _packedClothingArray = 0;
		for(int i = 0; i < PlayerManager.clothingCategoriesChanged.Count; i++)
		{
			if(PlayerManager.clothingCategoriesChanged[i])
			{
				_packedClothingArray |= (1 << (i & 31));
			}
		}
		dataJSON["ccc"] = _packedClothingArray;

		List<StoryKey> playerStoryKeys = StoryManager.GetStoryKeys();
		List<int> playerStoryKeyIds = new List<int>();
		for (int i = 0; i < playerStoryKeys.Count; i++)
		{
			playerStoryKeyIds.Add(playerStoryKeys[i].ID);
		}
		// Only numeric story key IDs are stored; the compact loader passes them to
		// LoadStoryKeysFromIDs.
		dataJSON["sk"] = playerStoryKeyIds;
		jsonObj["pd"] = dataJSON;
		
		
		List<JSON> skillList = new List<JSON>();
		foreach(PlayerSkill vSkill in PlayerManager.skillList)
		{
			JSON j = vSkill.toJSON();
			// PlayerSkill.toJSON returns null for level 0, so unraised skills are left out of the
			// save.
			if (j != null)
			{
				skillList.Add(j);
			}
		}
		jsonObj["psl"] = skillList;
		
		// The avatar items bought in the old boutique (SlidingMenuAvatar); inventory items are in "inv".
		jsonObj["pail"] = PlayerManager.avatarItemList.ConvertAll<JSON>(vItem => vItem);
		
		List<JSON> packList = new List<JSON>();
		foreach(PlayerManager.PlayerStylePackData vPack in PlayerManager.stylePackList)
		{
			JSON j = vPack.toJSON();
			packList.Add(j);
		}
		// The "id" value of each pack is the number parsed from its "PackNN" id; see
		// PlayerStylePackData.toJSON.
		jsonObj["ppl"] = packList;
		
        return jsonObj.serialized;
	}
	
	
	
	
	//EMBEDDED CLASSES
	public sealed class PlayerSkill
	{
		/// <summary>
		/// Pairs a skill template with the player's level in it. Saved data can rebuild it in two
		/// ways: by numeric template id, or by template name.
		/// </summary>
		private SkillTemplate m_template;
		private int m_level;
		public PlayerSkill(SkillTemplate template, int level)
		{
			m_template = template;
			m_level = level;
		}
		public PlayerSkill(JSON json)
		{
			// Compact form: "id" is the numeric SkillTemplateID and "lvl" is the level.
			m_template = SkillTemplateManager.getTemplate(json.ToInt("id"));
			m_level = json.ToInt("lvl");
		}
		
		public SkillTemplate Template
		{
			set{ m_template = value; }
			get{ return m_template; }
		}
		
		public int Level {
			set{ m_level = value; }
			get{ return m_level; }
		}
		
		public JSON toJSON()
		{
			// Level 0 gives null, which GetJSON16 skips.
			if (m_level != 0)
			{
				JSON j = new JSON();
				j["id"] = m_template.SkillTemplateID;
				j["lvl"] = m_level;
				return j;
			}
			return null;
		}
		
		public static explicit operator PlayerSkill (JSON Value)
		{
            // Text-file form: "id" is the template name and the level is under "level".
            SkillTemplate templateFromName = SkillTemplateManager.GetTemplateByName( Value.ToString( "id" ) );
			PlayerManager.PlayerSkill item = new PlayerSkill (templateFromName, Value.ToInt("level"));
			return item;
		}
	}
	
	/// <summary>
	/// Holds an item id with an ownership state. It converts to and from JSON with "id" and "state"
	/// keys, and the state is stored as an int.
	/// </summary>
	public sealed class PlayerDormItemData
	{
		private string id = string.Empty;
		private eItemState state = eItemState.NULL;
		
		public PlayerDormItemData()
		{
			id = string.Empty;
			state = eItemState.NULL;
		}
		
		public PlayerDormItemData( string _id, eItemState _state )
		{
			id = _id;
			state = _state;
		}
		
		//PROPERTIES
		public string Id
		{
			get { return id; }
			set { id = value; }
		}
		
		public eItemState State
		{
			get { return state; }
			set { state = value; }
		}
		
		//METHODS
		public void WriteToConsole()
		{
			Utils.DebugLog("-- Player Dorm Item --");
			Utils.DebugLog("id: " + id);
			Utils.DebugLog("state: " + state);
		}
		
		public static implicit operator JSON( PlayerDormItemData Value )
		{
			JSON jsonObj = new JSON();
			jsonObj["id"] = Value.id;
			jsonObj["state"] = (int) Value.state;
			return jsonObj;
		}
		
		public static explicit operator PlayerDormItemData( JSON Value )
		{
			PlayerManager.PlayerDormItemData tempObj = new PlayerManager.PlayerDormItemData();
			bool fDebug = false;

			tempObj.id = Value.ToString("id");
			if (fDebug) Utils.DebugLog("dorm item id: "+tempObj.id);
			// A missing state reads as NULL and logs a warning.
			if (Value["state"] != null)
			{
				tempObj.State = (eItemState)Value.ToInt("state");
				if (fDebug) Utils.DebugLog("item state: "+tempObj.State);
			}
			else
			{
				Utils.DebugLog("Warning: Item state not recognised!");
				tempObj.State = eItemState.NULL;
			}
			
			return tempObj;
		}
	}
	
	/// <summary>
	/// Holds a dorm item template with the count placed. The compact form uses the numeric ItemID
	/// and "no"; the text-file form uses the template name and "quantityPlaced".
	/// </summary>
	public sealed class PlacedDormItemData
	{
		private ItemTemplate m_template;
		private int quantityPlaced;
		
		public PlacedDormItemData()
		{
			m_template = null;
			quantityPlaced = 0;
		}
		
		public PlacedDormItemData( string itemName, Category _category )
		{
			// The category argument is not stored; the template comes from the item name, and the
			// count starts at 1.
			m_template = ItemTemplateManager.getTemplateFromName(itemName);
			quantityPlaced = 1;
		}
		
		public PlacedDormItemData(JSON json)
		{
			// Compact form: "id" is the numeric ItemID, matching toJSON below.
			m_template = ItemTemplateManager.getTemplate(json.ToInt("id"));
			quantityPlaced = json.ToInt("no");
		}
		
		public ItemTemplate Template
		{
			set{ m_template = value; }
			get{ return m_template; }
		}
		
		public int QuantityPlaced {
			set{ quantityPlaced = value; }
			get{ return quantityPlaced; }
		}

		public JSON toJSON()
		{
				JSON j = new JSON();
				j["id"] = m_template.ItemID;
				j["no"] = quantityPlaced;
				return j;
		}

        public static explicit operator PlacedDormItemData (JSON Value)
        {
			PlayerManager.PlacedDormItemData tempObj = new PlayerManager.PlacedDormItemData();
			bool fDebug = false;

			// Text-file form: "id" is the template name.
			tempObj.Template = ItemTemplateManager.getTemplateFromName(Value.ToString("id"));
			if (fDebug) Utils.DebugLog("dorm item id: "+tempObj.Template.Name);

			tempObj.quantityPlaced = Value.ToInt("quantityPlaced");
			if (fDebug) Utils.DebugLog("Quantity Placed: "+tempObj.quantityPlaced);

			return tempObj;
        }
    }
	
	
	
	
	
	
	/// <summary>
	/// Holds an avatar item's id, body category and ownership state. The same "id", "type" and
	/// "state" keys serve both saving and loading.
	/// </summary>
	public sealed class PlayerAvatarItemData
	{
		private string id = string.Empty;
		private eBodyCategory type = eBodyCategory.NULL;
		private eItemState state = eItemState.NULL;
		
		public PlayerAvatarItemData()
		{
			id = string.Empty;
			type = eBodyCategory.NULL;
			state = eItemState.NULL;
		}
		
		public PlayerAvatarItemData( string _id, eBodyCategory _type, eItemState _state )
		{
			id = _id;
			type = _type;
			state = _state;
		}
		
		//PROPERTIES
		public string Id
		{
			get { return id; }
			set { id = value; }
		}
		
		public eBodyCategory Type
		{
			get { return type; }
			set { type = value; }
		}
		
		public eItemState State
		{
			get { return state; }
			set { state = value; }
		}
		
		//METHODS
		public void WriteToConsole()
		{
			Utils.DebugLog("-- Player Inventory Item --");
			Utils.DebugLog("id: " + id);
			Utils.DebugLog("type: " + type);
			Utils.DebugLog("state: " + state);
		}
		
		public static implicit operator JSON( PlayerAvatarItemData Value )
		{
			JSON jsonObj = new JSON();
			jsonObj["id"] = Value.id;
			jsonObj["type"] = (int)Value.type;
			jsonObj["state"] = (int)Value.state;
			return jsonObj;
		}
		
		public static explicit operator PlayerAvatarItemData( JSON Value )
		{
			PlayerManager.PlayerAvatarItemData tempObj = new PlayerManager.PlayerAvatarItemData();
			bool fDebug = false;
			
			tempObj.Id = Value.ToString("id");
			if (fDebug) Utils.DebugLog("item id: "+tempObj.Id);
			// A missing type or state reads as NULL and logs a warning.
			if (Value["type"] != null)
			{
				tempObj.Type = (eBodyCategory)Value.ToInt("type");
				if (fDebug) Utils.DebugLog("item type: "+tempObj.Type);
			}
			else
			{
				Utils.DebugLog("Warning: Item type not recognised!");
				tempObj.Type = eBodyCategory.NULL;
			}
			if (Value["state"] != null)
			{
				tempObj.State = (eItemState)Value.ToInt("state");
				if (fDebug) Utils.DebugLog("item state: "+tempObj.State);
			}
			else
			{
				Utils.DebugLog("Warning: Item state not recognised!");
				tempObj.State = eItemState.NULL;
			}
			
			return tempObj;
		}
	}
	
	
	
	
	
	/// <summary>
	/// Holds a style pack id of the form "Pack" plus a number, together with its state.
	/// </summary>
	public sealed class PlayerStylePackData
	{
		private string id = string.Empty;
		private eItemState state = eItemState.NULL;
		
		public PlayerStylePackData()
		{
			id = string.Empty;
			state = eItemState.NULL;
		}
		
		public PlayerStylePackData( string _id, eItemState _state )
		{
			id = _id;
			state = _state;
		}
        
        public PlayerStylePackData(JSON json)
        {
			// Builds the id from the number with at least two digits: 7 gives "Pack07" and 12
			// gives "Pack12". A missing "st" means AVAILABLE.
			id = "Pack" + json.ToInt("id").ToString().PadLeft(2, '0');
			state = eItemState.AVAILABLE;
			if(json.ContainsJSON("st"))
			{
				State = (eItemState)json.ToInt("st");
			}
        }

		//PROPERTIES
		public string Id
		{
			get { return id; }
			set { id = value; }
		}
		
		public eItemState State
		{
			get { return state; }
			set { state = value; }
		}
		
		
		public JSON toJSON()
		{
				JSON j = new JSON();
				// This reverses the constructor above: "Pack12" gives 12. AVAILABLE is omitted to
				// keep the save small, because loading treats a missing "st" as AVAILABLE.
				j["id"] = int.Parse(id.Substring(4));
				if (state != eItemState.AVAILABLE)
				{
					j["st"] = (int)state;
				}
				return j;
		}

		//METHODS
		public void WriteToConsole()
		{
			Utils.DebugLog("-- Player Style Pack --");
			Utils.DebugLog("id: " + id);
			Utils.DebugLog("state: " + state);
		}
		
		/// <summary>
		/// This long form keeps the full id string and always writes the state, used by the
		/// text-file loader.
		/// </summary>
		public static implicit operator JSON( PlayerStylePackData Value )
		{
			JSON jsonObj = new JSON();
			jsonObj["id"] = Value.id;
			jsonObj["state"] = (int) Value.state;
			return jsonObj;
		}
		
		public static explicit operator PlayerStylePackData( JSON Value )
		{
			PlayerManager.PlayerStylePackData tempObj = new PlayerManager.PlayerStylePackData();
			bool fDebug = false;

			tempObj.Id = Value.ToString("id");
			if (fDebug) Utils.DebugLog("item id: "+tempObj.Id);
			// Unlike the compact constructor, which defaults to AVAILABLE, a missing state here
			// reads as NULL.
			if (Value["state"] != null)
			{
				tempObj.State = (eItemState)Value.ToInt("state");
				if (fDebug) Utils.DebugLog("item state: "+tempObj.State);
			}
			else
			{
				Utils.DebugLog("Warning: Item state not recognised!");
				tempObj.State = eItemState.NULL;
			}
			
			return tempObj;
		}
	}
	
	/// <summary>
	/// Holds one inbox entry: sender uid and name, message type, optional sticker, text, and
	/// whether the text is a text ID or literal.
	/// </summary>
	public sealed class PlayerMessage
	{
		private int stickerCategory = 0;
		private int sticker = 0;
		private eMessageType type = eMessageType.NULL;
		private string uid = string.Empty;
		private string name = string.Empty;
		private string message = string.Empty;
		private bool isTextID = true;
		
		public PlayerMessage()
		{
			uid = string.Empty;
			name = string.Empty;
			stickerCategory = 0;
			sticker = 0;
			message = string.Empty;
			type = eMessageType.NULL;
			isTextID = true;
		}
		
		public PlayerMessage( string msgUid, string msgName, eMessageType msgType, int msgStickerCategory, int msgSticker, string msgText, bool msgIsTextID)
		{
			uid = msgUid;
			name = msgName;
			stickerCategory = msgStickerCategory;
			sticker = msgSticker;
			message = msgText;
			type = msgType;
			isTextID = msgIsTextID;
		}
		
		public PlayerMessage( JSON Value )
		{
			bool fDebug = false;
			
			// Compact form: keys "uid", "na", "SC", "ST", "msg", "ty" and "iti", matching toJSON.
			Uid = Value.ToString("uid");
			if (fDebug) Utils.DebugLog("item uid: "+Uid);
			Name = Value.ToString("na");
			if (fDebug) Utils.DebugLog("item name: "+Name);
			StickerCategory = Value.ToInt("SC");
			if (fDebug) Utils.DebugLog("sticker Category: "+StickerCategory);
			Sticker = Value.ToInt("ST");
			if (fDebug) Utils.DebugLog("sticker: "+Sticker);
			Message = Value.ToString("msg");
			if (fDebug) Utils.DebugLog("item message: "+Message);
			if (Value["ty"] != null)
			{
				Type = (eMessageType)Value.ToInt("ty");
				if (fDebug) Utils.DebugLog("item type: "+Type);
			}
			else
			{
				Utils.DebugLog("Warning: Item type not recognised!");
				Type = eMessageType.NULL;
			}
			// A missing "iti" means the text is treated as a text ID.
			if (Value.ContainsJSON("iti"))
			{
				IsTextID = Value.ToBoolean("iti");
				if (fDebug) Utils.DebugLog("isTextID: "+(IsTextID ? "TRUE" : "FALSE"));
			}
			else
			{
				IsTextID = true;
			}
		}
		
		//PROPERTIES
		public string Uid
		{
			get { return uid; }
			set { uid = value; }
		}
		
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		
		public int StickerCategory
		{
			get { return stickerCategory; }
			set { stickerCategory = value; }
		}
		
		public int Sticker
		{
			get { return sticker; }
			set { sticker = value; }
		}
		
		public string Message
		{
			get { return message; }
			set { message = value; }
		}
		
		public eMessageType Type
		{
			get { return type; }
			set { type = value; }
		}
		
		public bool IsTextID
		{
			get { return isTextID; }
			set { isTextID = value; }
		}
		
		public JSON toJSON()
		{
			JSON jsonObj = new JSON();
			jsonObj["uid"] = Uid;
			jsonObj["na"] = Name;
			// Sticker values of 0 are left out of the output to keep it small.
			if(StickerCategory != 0)
			{
				jsonObj["SC"] = StickerCategory;
			}
			if(Sticker != 0)
			{
				jsonObj["ST"] = Sticker;
			}
			jsonObj["msg"] = Message;
			jsonObj["ty"] = (int)Type;
			jsonObj["iti"] = isTextID;
			return jsonObj;
		}
		
		//METHODS
		public void WriteToConsole()
		{
			Utils.DebugLog("-- Player Mesage --");
			Utils.DebugLog("uid: " + uid);
			Utils.DebugLog("name: " + name);
			Utils.DebugLog("stickerCategory: " + stickerCategory);
			Utils.DebugLog("sticker: " + sticker);
			Utils.DebugLog("message: " + message);
			Utils.DebugLog("type: " + type);
		}
		
		/// <summary>
		/// The long form uses full key names; the text-file loader reads these through the explicit
		/// cast below.
		/// </summary>
		public static implicit operator JSON( PlayerMessage Value )
		{
			JSON jsonObj = new JSON();
			jsonObj["uid"] = Value.Uid;
			jsonObj["name"] = Value.Name;
			if(Value.StickerCategory != 0)
			{
				jsonObj["stickerCategory"] = Value.StickerCategory;
			}
			if(Value.Sticker != 0)
			{
				jsonObj["sticker"] = Value.Sticker;
			}
			jsonObj["message"] = Value.Message;
			jsonObj["type"] = (int)Value.Type;
			jsonObj["isTextID"] = Value.isTextID;
			return jsonObj;
		}
		
		public static explicit operator PlayerMessage( JSON Value )
		{
			PlayerManager.PlayerMessage tempObj = new PlayerManager.PlayerMessage();
			bool fDebug = false;
			
			tempObj.Uid = Value.ToString("uid");
			if (fDebug) Utils.DebugLog("item uid: "+tempObj.Uid);
			tempObj.Name = Value.ToString("name");
			if (fDebug) Utils.DebugLog("item name: "+tempObj.Name);
			tempObj.StickerCategory = Value.ToInt("stickerCategory");
			if (fDebug) Utils.DebugLog("sticker Category: "+tempObj.StickerCategory);
			tempObj.Sticker = Value.ToInt("sticker");
			if (fDebug) Utils.DebugLog("sticker: "+tempObj.Sticker);
			tempObj.Message = Value.ToString("message");
			if (fDebug) Utils.DebugLog("item message: "+tempObj.Message);
			if (Value["type"] != null)
			{
				tempObj.Type = (eMessageType)Value.ToInt("type");
				if (fDebug) Utils.DebugLog("item type: "+tempObj.Type);
			}
			else
			{
				Utils.DebugLog("Warning: Item type not recognised!");
				tempObj.Type = eMessageType.NULL;
			}
			// As in the compact form, a missing flag defaults to true.
			if (Value.ContainsJSON("isTextID"))
			{
				tempObj.IsTextID = Value.ToBoolean("isTextID");
				if (fDebug) Utils.DebugLog("isTextID: "+(tempObj.IsTextID ? "TRUE" : "FALSE"));
			}
			else
			{
				tempObj.IsTextID = true;
			}
			
			return tempObj;
		}
	}
}
