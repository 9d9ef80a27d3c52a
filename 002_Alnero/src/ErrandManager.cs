/*
 * Keeps the player's progress on every errand in one static list of Errand records, keeps it in
 * step with the static definitions from ErrandDataManager, checks goals against PlayerManager
 * counters, and stores the list as JSON in EncryptedPlayerPrefs. The static constructor runs Init,
 * which loads the saved list, adds any errand the static data offers that has no record yet, and
 * then re-checks each record. Errands move from PENDING to AVAILABLE once the fairy level is
 * reached, then to READY_TO_COLLECT once CheckErrandState finds every goal met, and to COMPLETED
 * in OnErrandCompletedEvent, which pays rewards and unlocks follow-up errands. When an errand
 * becomes available, the player's current counts are recorded, so item and social goals measure
 * only progress made after that point. Nearly every change ends with SavePlayerData, which
 * rewrites the whole list, and ErrandUpdatedEvent reports errands whose state moved.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;

public class ErrandManager
{
	/// <summary>
	/// Saved progress records matched by Id. The upsert loops in AddErrand keep one record per id,
	/// and the JSON parsers replace the whole contents. The capacity of 32 is only a starting size.
	/// </summary>
	private static List<Errand> errandList = new List<Errand>(32);

	/// <summary>
	/// Reset clears this flag, so the next Init call reloads and re-syncs instead of returning at
	/// once.
	/// </summary>
	private static bool isInitialised = false; // Can only be initialised once per instance, initialised in screen making first call to ErrandManager.Init().

	/// <summary>
	/// Raised by CheckErrandState when an errand becomes ready, lowered when one drops back or is
	/// completed. It is not part of the saved JSON, so it starts at zero on each run.
	/// </summary>
	private static int numReadyToCollectErrands = 0;

	public static event Action<string> ErrandCompletedEvent;
	
	/// <summary>
	/// Raised through SendErrandUpdated with the errand id when an errand becomes available or
	/// ready, falls back, or is completed.
	/// </summary>
	public static event Action<string> ErrandUpdatedEvent;

	/// <summary>
	/// Set to true by every load, save and Reset. This class never sets it back to false, so only
	/// the public setter can clear it.
	/// </summary>
	private static bool isDataDirty = false;

	public static bool IsDataDirty
	{
		get { return isDataDirty; }
		set { isDataDirty = value; }
	}

	// Constructors  ------------------------------------------------------------------
	public ErrandManager()
	{
	}

	/// <summary>
	/// Runs Init before any static member is first used, so the saved data is loaded on demand.
	/// Later explicit Init calls return early because of isInitialised.
	/// </summary>
	static ErrandManager()
	{
		Init();
	}

	// PUBLIC METHODS ----------------------------------------------------------------

	public static void Init()
	{
		// The flag is set before loading, so a call that re-enters during loading finds it true
		// and does nothing.
		if (!isInitialised)
		{
			isInitialised = true;

			if (errandList == null)
			{
				errandList = new List<Errand>(32);
			}

			// On success, the saved records replace errandList. If nothing is saved, the list
			// keeps what it already had, which is empty on a first run.
			LoadPlayerData("errandmanager");

			ErrandDataManager.GetErrandData(string.Empty);

			// sync with static data if required
			UpdateErrandListFromStaticData();

			// Re-evaluates saved AVAILABLE and READY_TO_COLLECT records against the player's
			// current counts, which can change their state and queue toasts.
			foreach (Errand errand in errandList)
			{
				CheckErrandState(errand.Id);
			}			
		}
	}

	/// <summary>
	/// Wipes the static data manager and all progress and hides both errand icons. It then re-seeds
	/// from static data and saves. isInitialised stays false, so a later Init loads what was just
	/// saved.
	/// </summary>
	public static void Reset()
	{
		ErrandDataManager.Reset();

		errandList.Clear();
			
		isInitialised = false;

		isDataDirty = true;
		PlayerManager.IsNewErrandNotification = false;
		PlayerManager.IsCompletedErrandNotification = false;

		GuiButtonsTopLeft.instance.HideIconCompletedErrand();
		GuiButtonsTopLeft.instance.HideIconNewErrand();

		// Each errand the static data lists is added through AddErrand. Those added as AVAILABLE
		// get starting counts, a new-quest toast and a notification.
		UpdateErrandListFromStaticData();

		SavePlayerData();
	}
	
	/// <summary>
	/// Rebuilds the list from scratch. Errands whose required level is below targetLevet become
	/// COMPLETED. Errands at exactly targetLevet whose static state is AVAILABLE become
	/// READY_TO_COLLECT. All others are left out. With the default of 10, a level-9 errand is
	/// completed, an available level-10 errand is ready, and a level-12 errand has no record. No
	/// rewards are paid and no unlocks run.
	/// </summary>
	public static void ForcePlayerToLevel10Errands(int targetLevet = 10)
	{
		errandList.Clear();
		isDataDirty = true;		
		PlayerManager.IsNewErrandNotification = false;
		PlayerManager.IsCompletedErrandNotification = false;
		
		List<ErrandData> errands = ErrandDataManager.ErrandList;
		foreach (ErrandData ed in errands)
		{				
			if (ed.fairyLevelRequired < targetLevet)
			{
				AddErrand(ed.id, Errand.eState.COMPLETED);
			}
			else if (ed.fairyLevelRequired == targetLevet && ed.state == Errand.eState.AVAILABLE)
			{
				AddErrand(ed.id, Errand.eState.READY_TO_COLLECT);
			}
		}
		SavePlayerData();
	}
	
	/// <summary>
	/// Re-adds the four listed level-11 errands as AVAILABLE. An existing record is overwritten,
	/// and its starting counts are reset to the player's current counts.
	/// </summary>
	public static void ForceLevel11ErrandsAvailable()
	{		
		List<ErrandData> errands = ErrandDataManager.ErrandList;
		foreach (ErrandData ed in errands)
		{				
			if (ed.fairyLevelRequired == 11)
			{
				// re-activate the level 11 errands
				if(ed.id == ErrandDataManager.eErrandIds.ERND_0193.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0194.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0195.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0196.ToString())
				{
					AddErrand(ed.id, Errand.eState.AVAILABLE);
				}
			}
		}
		SavePlayerData();
	}
	
	/// <summary>
	/// Same as the level-11 method, for the four listed level-14 errands.
	/// </summary>
	public static void ForceLevel14ErrandsAvailable()
	{		
		List<ErrandData> errands = ErrandDataManager.ErrandList;
		foreach (ErrandData ed in errands)
		{				
			if (ed.fairyLevelRequired == 14)
			{
				// re-activate the level 14 errands
				if(ed.id == ErrandDataManager.eErrandIds.ERND_0253.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0254.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0255.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0256.ToString())
				{
					AddErrand(ed.id, Errand.eState.AVAILABLE);
				}
			}
		}
		SavePlayerData();
	}
	
	/// <summary>
	/// Same as the level-11 method, for the four listed level-17 errands.
	/// </summary>
	public static void ForceLevel17ErrandsAvailable()
	{		
		List<ErrandData> errands = ErrandDataManager.ErrandList;
		foreach (ErrandData ed in errands)
		{				
			if (ed.fairyLevelRequired == 17)
			{
				// re-activate the level 17 errands
				if(ed.id == ErrandDataManager.eErrandIds.ERND_0313.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0314.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0315.ToString() ||
				   ed.id == ErrandDataManager.eErrandIds.ERND_0316.ToString())
				{
					AddErrand(ed.id, Errand.eState.AVAILABLE);
				}
			}
		}
		SavePlayerData();
	}

	/// <summary>
	/// Inserts the given record, or copies its state onto a record with the same Id. When the state
	/// is AVAILABLE, it records current counts for item goals and for the social counter named by
	/// goal 1 on the errand passed in. It also queues a new-quest toast, sets the new-errand flag,
	/// adds a START story key and raises ErrandUpdatedEvent.
	/// </summary>
	public static void AddErrand(Errand errand)
	{
		if (errandList == null)
		{
			errandList = new List<Errand>(32);
		}

		bool addItem = true;

		if (errandList.Count > 0)
		{
			// There is no break, so every record with this Id gets the new state.
			foreach (Errand ed in errandList)
			{
				if (ed.Id == errand.Id)
				{
					ed.State = errand.State;
					addItem = false;
				}
			}
		}

		if (addItem)
		{
			errandList.Add(errand);
		}

		// ParseCondition subtracts these starting counts, so items owned beforehand don't count.
		// Example: with 3 matching items owned and a goal amount of 2, the goal is met at 5.
		if (errand.State == Errand.eState.AVAILABLE)
		{
			ErrandData errandData = ErrandDataManager.GetErrandData(errand.Id);

			switch (errandData.goal01Category)
			{
			case eErrandGoalCategory.DORM_ITEM:
			case eErrandGoalCategory.AVATAR_ITEM:
			case eErrandGoalCategory.DORM_CATEGORY:
				errand.NumItemsAtStartGoal01 = PlayerManager.GetNumItems(errandData.goal01Category, errandData.goal01Id);
				break;
			case eErrandGoalCategory.SOCIAL_TASK:
				// A goal01Id that is not an eErrandSocialId name is logged and treated as NULL, so
				// no social starting count is taken.
				eErrandSocialId _social = eErrandSocialId.NULL;
				try
				{
					_social = (eErrandSocialId)Enum.Parse(typeof(eErrandSocialId), errandData.goal01Id);
				}
				catch
				{
					Utils.DebugLog("Warning: Item category / type not recognised!");
					_social = eErrandSocialId.NULL;
				}
				if (_social == eErrandSocialId.LIKE_FRIEND_DORM)
				{
					errand.NumFriendsAtStart = Helpers.GetNumDormsLiked();
				}
				if (_social == eErrandSocialId.INVITE_FRIEND)
				{				
					errand.NumFriendsAddedAtStart = PlayerManager.NumFriendsAddedToFriendList;
				}
				if (_social == eErrandSocialId.SEND_MESSAGE)
				{				
					errand.NumMessagesSentAtStart = PlayerManager.NumMessagesSent;
				}
				break;
			}
			
			switch (errandData.goal02Category)
			{
			case eErrandGoalCategory.DORM_ITEM:
			case eErrandGoalCategory.AVATAR_ITEM:
			case eErrandGoalCategory.DORM_CATEGORY:
				errand.NumItemsAtStartGoal02 = PlayerManager.GetNumItems(errandData.goal02Category, errandData.goal02Id);
				break;
			}

			switch (errandData.goal03Category)
			{
			case eErrandGoalCategory.DORM_ITEM:
			case eErrandGoalCategory.AVATAR_ITEM:
			case eErrandGoalCategory.DORM_CATEGORY:
				errand.NumItemsAtStartGoal03 = PlayerManager.GetNumItems(errandData.goal03Category, errandData.goal03Id);
				break;
			}

			// Only errands with a title get a toast. A roomId that is not an eAlfeaLocation name
			// gives a NULL location.
			if (errandData.title != string.Empty)
			{
				string toastMessage = TextManager.GetText("TOAST_NEW_QUEST") + " " + TextManager.GetText(errandData.title);
				
				eAlfeaLocation location;
				try
				{
					location = (eAlfeaLocation)Enum.Parse(typeof(eAlfeaLocation), errandData.roomId);
				}
				catch
				{
					Utils.DebugLog("Warning: Errand location Id not recognised!");
					location = eAlfeaLocation.NULL;
				}
				
				ToastManager.AddToast(errandData.messenger, location, toastMessage, eScreenLocation.BOTTOM, new Vector2(0,0), eToastAction.OPEN_DIARY, eToastFXType.NEWQUEST, string.Empty);
			}

			PlayerManager.IsNewErrandNotification = true;

			Utils.DebugLog("Adding new errand (1)" + errand.Id);
			
			// Only story clip ids containing "START" are recorded when an errand opens. The story
			// notification is set only when AddStoryKey returns true.
			if (!string.IsNullOrEmpty(errandData.storyClipId) && errandData.storyClipId.Contains("START"))
			{				
				if (StoryManager.AddStoryKey(errandData.storyClipId))
				{
					PlayerManager.IsNewStoryNotification = true;
				}
			}
			
			SendErrandUpdated(errand.Id);
		}
		
		SavePlayerData();
	}

	// Errand add method
	public static void AddErrand(string errandId, Errand.eState errandState)
	{
		// Inserts or updates a record by id, creating a new Errand when none matches. Static sync,
		// unlocks and the Force methods all use this overload.
		bool addItem = true;
		Errand errand = null;

		if (errandList.Count > 0)
		{
			foreach (Errand ed in errandList)
			{
				if (ed.Id == errandId)
				{
					ed.State = errandState;
					errand = ed;
					addItem = false;
				}
			}
		}

		if (addItem)
		{
			errand = new Errand(errandId, errandState);	
			errandList.Add(errand);		
		}
		
		// The starting counts go on the record held in errandList: either the matching record or
		// the one just created.
		if (errandState == Errand.eState.AVAILABLE)
		{
			ErrandData errandData = ErrandDataManager.GetErrandData(errandId);

			switch (errandData.goal01Category)
			{
			case eErrandGoalCategory.DORM_ITEM:
			case eErrandGoalCategory.AVATAR_ITEM:
			case eErrandGoalCategory.DORM_CATEGORY:
				errand.numItemsAtStartGoal01 = PlayerManager.GetNumItems(errandData.goal01Category, errandData.goal01Id);
				break;
			case eErrandGoalCategory.SOCIAL_TASK:
				eErrandSocialId _social = eErrandSocialId.NULL;
				try
				{
					_social = (eErrandSocialId)Enum.Parse(typeof(eErrandSocialId), errandData.goal01Id);
				}
				catch
				{
					Utils.DebugLog("Warning: Item category / type not recognised!");
					_social = eErrandSocialId.NULL;
				}
				if (_social == eErrandSocialId.LIKE_FRIEND_DORM)
				{
					errand.NumFriendsAtStart = Helpers.GetNumDormsLiked();
				}
				if (_social == eErrandSocialId.INVITE_FRIEND)
				{				
					errand.NumFriendsAddedAtStart = PlayerManager.NumFriendsAddedToFriendList;
				}
				if (_social == eErrandSocialId.SEND_MESSAGE)
				{				
					errand.NumMessagesSentAtStart = PlayerManager.NumMessagesSent;
				}
				break;
			}
			
			switch (errandData.goal02Category)
			{
			case eErrandGoalCategory.DORM_ITEM:
			case eErrandGoalCategory.AVATAR_ITEM:
			case eErrandGoalCategory.DORM_CATEGORY:
				errand.numItemsAtStartGoal02 = PlayerManager.GetNumItems(errandData.goal02Category, errandData.goal02Id);
				break;
			}
			
			switch (errandData.goal03Category)
			{
			case eErrandGoalCategory.DORM_ITEM:
			case eErrandGoalCategory.AVATAR_ITEM:
			case eErrandGoalCategory.DORM_CATEGORY:
				errand.numItemsAtStartGoal03 = PlayerManager.GetNumItems(errandData.goal03Category, errandData.goal03Id);
				break;
			}

			if (errandData.title != string.Empty)
			{
				string toastMessage = TextManager.GetText("TOAST_NEW_QUEST") + " " + TextManager.GetText(errandData.title);
				
				eAlfeaLocation location;
				try
				{
					location = (eAlfeaLocation)Enum.Parse(typeof(eAlfeaLocation), errandData.roomId);
				}
				catch
				{
					Utils.DebugLog("Warning: Errand location Id not recognised!");
					location = eAlfeaLocation.NULL;
				}
				
				ToastManager.AddToast(errandData.messenger, location, toastMessage, eScreenLocation.BOTTOM, new Vector2(0,0), eToastAction.OPEN_DIARY, eToastFXType.NEWQUEST, string.Empty);
			}
		}


		// Unlike the other overload, READY_TO_COLLECT also adds the START story key, sets the
		// notification and raises the event. PENDING and COMPLETED errands are only saved.
		if (errandState == Errand.eState.AVAILABLE || errandState == Errand.eState.READY_TO_COLLECT)
		{
			ErrandData data = ErrandDataManager.GetErrandData(errandId);
			if (!string.IsNullOrEmpty(data.storyClipId) && data.storyClipId.Contains("START"))
			{				
				if (StoryManager.AddStoryKey(data.storyClipId))
				{
					PlayerManager.IsNewStoryNotification = true;
				}
			}
			
			PlayerManager.IsNewErrandNotification = true;
			
			Utils.DebugLog("Adding new errand (2): " + errandId);
			
			SendErrandUpdated(errandId);
		}

		SavePlayerData();
	}
		
	private static void SendErrandUpdated(string errandtID)
	{
		// The null check skips raising the event when nothing is subscribed.
		if (ErrandUpdatedEvent != null)
		{
			ErrandUpdatedEvent(errandtID);
		}
	}

	public static bool IsErrandReadyToCollect(string errandId)
	{
		// An empty id returns false without scanning. The result is true if any record with this
		// id is READY_TO_COLLECT.
		if (string.Empty == errandId)
		{
			return false;
		}

		foreach (Errand errand in errandList)
		{
			if (errandId == errand.Id)
			{
				if (Errand.eState.READY_TO_COLLECT == errand.State)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static bool IsErrandCompleted(string errandId)
	{
		// Same scan as IsErrandReadyToCollect, testing for COMPLETED.
		if (string.Empty == errandId)
		{
			return false;
		}

		foreach (Errand errand in errandList)
		{
			if (errandId == errand.Id)
			{
				if (Errand.eState.COMPLETED == errand.State)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public static ErrandData GetErrandData(string errandId)
	{
		return ErrandDataManager.GetErrandData(errandId);
	}
	
	/// <summary>
	/// Returns the record held in errandList, not a copy, so changes the caller makes are written
	/// out on the next save. Returns null for an unknown id.
	/// </summary>
	public static Errand GetSavedErrandData(string errandId)
	{
		foreach (Errand errand in errandList)
		{
			if (errand.Id == errandId)
			{
				return errand;
			}
		}
		
		return null;		
	}
	
	// Provides a list of known errands with current state applied to final data
	public static List<ErrandData> GetCurrentErrandDataList()
	{
		// Adds any missing static errands first. Then, for each record that is neither NULL nor
		// COMPLETED, it promotes PENDING errands the player now has the level for. It returns
		// their static data with state set to the player's state. PENDING errands are left out of
		// the result.
		UpdateErrandListFromStaticData();

		ErrandData outputErrand = null;
		List<ErrandData> errands = new List<ErrandData>(16);

		// Check to see if we unlocked any more errands
		bool haveErrandsChanged = false;

		foreach (Errand errand in errandList)
		{
			if (Errand.eState.NULL != errand.State && Errand.eState.COMPLETED != errand.State)
			{
				outputErrand = ErrandDataManager.GetErrandData(errand.Id);

				// Example: an errand needing level 5 is promoted at FairyLevel 5 and stays PENDING
				// at 4. Promotion does the same starting-count, toast and story work as AddErrand.
				if (errand.State == Errand.eState.PENDING && PlayerManager.FairyLevel >= outputErrand.fairyLevelRequired)
				{					
					haveErrandsChanged = true;
					errand.State = Errand.eState.AVAILABLE;

					switch (outputErrand.goal01Category)
					{
					case eErrandGoalCategory.DORM_ITEM:
					case eErrandGoalCategory.AVATAR_ITEM:
					case eErrandGoalCategory.DORM_CATEGORY:
						errand.numItemsAtStartGoal01 = PlayerManager.GetNumItems(outputErrand.goal01Category, outputErrand.goal01Id);
						break;
					case eErrandGoalCategory.SOCIAL_TASK:
						eErrandSocialId _social = eErrandSocialId.NULL;
						try
						{
							_social = (eErrandSocialId)Enum.Parse(typeof(eErrandSocialId), outputErrand.goal01Id);
						}
						catch
						{
							Utils.DebugLog("Warning: Item category / type not recognised!");
							_social = eErrandSocialId.NULL;
						}
						if (_social == eErrandSocialId.LIKE_FRIEND_DORM)
						{
							errand.NumFriendsAtStart = Helpers.GetNumDormsLiked();
						}
						if (_social == eErrandSocialId.INVITE_FRIEND)
						{				
							errand.NumFriendsAddedAtStart = PlayerManager.NumFriendsAddedToFriendList;
						}
						if (_social == eErrandSocialId.SEND_MESSAGE)
						{				
							errand.NumMessagesSentAtStart = PlayerManager.NumMessagesSent;
						}
						break;
					}
					
					switch (outputErrand.goal02Category)
					{
					case eErrandGoalCategory.DORM_ITEM:
					case eErrandGoalCategory.AVATAR_ITEM:
					case eErrandGoalCategory.DORM_CATEGORY:
						errand.numItemsAtStartGoal02 = PlayerManager.GetNumItems(outputErrand.goal02Category, outputErrand.goal02Id);
						break;
					}
					
					switch (outputErrand.goal03Category)
					{
					case eErrandGoalCategory.DORM_ITEM:
					case eErrandGoalCategory.AVATAR_ITEM:
					case eErrandGoalCategory.DORM_CATEGORY:
						errand.numItemsAtStartGoal03 = PlayerManager.GetNumItems(outputErrand.goal03Category, outputErrand.goal03Id);
						break;
					}

					if (outputErrand.title != string.Empty)
					{
						string toastMessage = TextManager.GetText("TOAST_NEW_QUEST") + " " + TextManager.GetText(outputErrand.title);
						
						eAlfeaLocation location;
						try
						{
							location = (eAlfeaLocation)Enum.Parse(typeof(eAlfeaLocation), outputErrand.roomId);
						}
						catch
						{
							Utils.DebugLog("Warning: ErrandManager: Errand location Id not recognised!");
							location = eAlfeaLocation.NULL;
						}
						
						ToastManager.AddToast(outputErrand.messenger, location, toastMessage, eScreenLocation.BOTTOM, new Vector2(0,0), eToastAction.OPEN_DIARY, eToastFXType.NEWQUEST, string.Empty);
					}

					PlayerManager.IsNewErrandNotification = true;
					// The diary refreshes its notifications only when an instance exists.
					if (null != PopupDiary.instance)
					{
						PopupDiary.instance.CheckForNotifications();
					}
					
					if (!string.IsNullOrEmpty(outputErrand.storyClipId) && outputErrand.storyClipId.Contains("START"))
					{						
						if (StoryManager.AddStoryKey(outputErrand.storyClipId))
						{
							PlayerManager.IsNewStoryNotification = true;
						}
					}
				}

				// A record promoted above is now AVAILABLE, so it is included in this same result.
				if (errand.State != Errand.eState.PENDING)
				{
					outputErrand.state = errand.State;
					errands.Add(outputErrand);	
				}
			}
		}

		// Saves only when a promotion happened. Records added by the sync at the start were
		// already saved by AddErrand.
		if (haveErrandsChanged)
		{
			SavePlayerData();
		}
		return errands;
	}

	// see if errand is completed
	public static Errand.eState GetErrandState(string errandId)
	{
		// CheckErrandState runs first, so the returned state reflects current player counts. This
		// can change the stored state and queue toasts as a side effect.
		if (string.Empty == errandId)
		{
			return Errand.eState.NULL;
		}

		CheckErrandState(errandId);

		foreach (Errand errand in errandList)
		{
			if (errandId == errand.Id)
			{
				return errand.State;
			}
		}

		return Errand.eState.NULL;
	}

	// errand has been completed
	public static void OnErrandCompletedEvent(string errandId)
	{
		if (string.Empty == errandId)
		{
			return;
		}

		// Callers must pass an id present in errandList, because the record found here is used
		// without a null check.
		Errand eProgress = null;
		ErrandData eData = null;

		foreach (Errand errand in errandList)
		{
			if (errandId == errand.Id)
			{
				eProgress = errand;
				break;
			}
		}

		eProgress.State = Errand.eState.COMPLETED;
		eData = GetErrandData(errandId);
		
		// Social errands are tricky: Double dip or drop off mid toast
		if( eData.category == eErrandCategory.SOCIAL)
		{
			foreach (Errand errand in errandList)
			{
				ErrandData data = GetErrandData(errand.Id);
				if(data.goal01Id == eData.goal01Id)
				{
					errand.State = Errand.eState.COMPLETED;
				}
			}
		}

		//mark the story as read that has the same storyclip id as the just completed errand
		if( !string.IsNullOrEmpty(eData.storyClipId))
		{
			if (eData.storyClipId.Contains("START"))
			{
				if (PlayerManager.IsTreasureErrandCompleted)
				{
					int startIndex = eData.storyClipId.IndexOf("START");
					string endStoryId = eData.storyClipId.Substring(0, startIndex);
					endStoryId += "END_0";
					if(StoryManager.AddStoryKey(endStoryId))
					{
						PlayerManager.IsNewStoryNotification = true;
					}
				}
			}
			else if(StoryManager.AddStoryKey(eData.storyClipId))
			{
				PlayerManager.IsNewStoryNotification = true;
			}
		}

		// Check type of errand
		if (eData.goal01Category == eErrandGoalCategory.FASHION_TASK)
		{
			eErrandFashionId goal;
			try
			{
				goal = (eErrandFashionId)Enum.Parse(typeof(eErrandFashionId), eData.goal01Id);
			}
			catch
			{
				Utils.DebugLog("Warning: Item category / type not recognised!");
				goal = eErrandFashionId.NULL;
			}

			if (goal != eErrandFashionId.NULL)
			{
				switch (goal)
				{
				case eErrandFashionId.CHANGE_TOP:
					PlayerManager.ResetClothingCategoryChanged(Category.Top, true);
					break;
				case eErrandFashionId.CHANGE_LEGS:
					PlayerManager.ResetClothingCategoryChanged(Category.Trousers, true);
					break;
				case eErrandFashionId.CHANGE_SKIRT:
					PlayerManager.ResetClothingCategoryChanged(Category.Skirt, true);
					break;
				case eErrandFashionId.CHANGE_FEET:
					PlayerManager.ResetClothingCategoryChanged(Category.Feet, true);
					break;
				case eErrandFashionId.CHANGE_EYES:
					PlayerManager.ResetClothingCategoryChanged(Category.Eyes, true);
					break;
				case eErrandFashionId.CHANGE_HAIR:
					PlayerManager.ResetClothingCategoryChanged(Category.Hair, true);
					Utils.DebugLog("ResetClothingCategoryChanged: HAIR");
					break;
				case eErrandFashionId.CHANGE_BRACELET:
					PlayerManager.ResetClothingCategoryChanged(Category.Accessory, true);
					break;
				case eErrandFashionId.CHANGE_WATCH:
					PlayerManager.ResetClothingCategoryChanged(Category.Accessory, true);
					break;
				case eErrandFashionId.CHANGE_NECKLACE:
					PlayerManager.ResetClothingCategoryChanged(Category.Accessory, true);
					break;
				case eErrandFashionId.CHANGE_GLASSES:
					PlayerManager.ResetClothingCategoryChanged(Category.Accessory, true);
					break;
				}
			}
		}
		else if (eData.goal01Category == eErrandGoalCategory.TREASURE_TASK)
		{
			PlayerManager.IsTreasureErrandCompleted = true;
		}
		else
		{
			// Inventory goals are checked against absolute counts in ParseCondition, so the
			// required amounts are used up on completion. Item, avatar and dorm goals are not
			// consumed.
			if (eData.goal01Category == eErrandGoalCategory.INVENTORY_ITEM)
			{
				PlayerManager.UseInventoryItem(eData.goal01Id, eData.goal01Amount, false);
			}
			
			if (eData.goal02Category == eErrandGoalCategory.INVENTORY_ITEM)
			{
				PlayerManager.UseInventoryItem(eData.goal02Id, eData.goal02Amount, false);
			}
			
			if (eData.goal03Category == eErrandGoalCategory.INVENTORY_ITEM)
			{
				PlayerManager.UseInventoryItem(eData.goal03Id, eData.goal03Amount, false);
			}
		}

		// Rewards come from this errand's static data only.
		PlayerManager.AddInGameCurrency(eData.rewardInGameCurrency, false);
		PlayerManager.AddPremiumCurrency(eData.rewardPremiumCurrency, false);
		PlayerManager.UpdateExperience(eData.rewardExperience, true);	// this should not exceed fairy level requirements		
		
		// A negative fairy level from GetErrandFairyLevel means the unlocked id was not found,
		// which is only logged. If the player's level is too low, the errand is added as PENDING,
		// to be promoted later by GetCurrentErrandDataList. Otherwise it is AVAILABLE, or
		// READY_TO_COLLECT when PlayerPrefs holds "CheatModeActive" above 0. Example: the unlock
		// needs level 6, the player is level 5, so it is PENDING.
		if (!string.IsNullOrEmpty(eData.unlock01ErrandId))
		{
			int unlock01FairyLevelRequired = ErrandDataManager.GetErrandFairyLevel(eData.unlock01ErrandId);

			// Note that data is cheated when bespoke levels are used!	
			if (unlock01FairyLevelRequired >= 0)
			{
				if (PlayerManager.FairyLevel < unlock01FairyLevelRequired)
				{
					AddErrand(eData.unlock01ErrandId, Errand.eState.PENDING);
				}
				else
				{					
					if (PlayerPrefs.HasKey("CheatModeActive") && PlayerPrefs.GetInt("CheatModeActive") > 0)
					{					
						AddErrand(eData.unlock01ErrandId, Errand.eState.READY_TO_COLLECT);
					}
					else
					{					
						AddErrand(eData.unlock01ErrandId, Errand.eState.AVAILABLE);
					}
				}
			}
			else
			{
				Utils.DebugLog("ErrandManager: Unlocked errand 01 fairy-level not found in ErrandDataManager");
			}
		}

		// Same rules as the first unlock, for the second unlock id.
		if (!string.IsNullOrEmpty(eData.unlock02ErrandId))
		{
			int unlock02FairyLevelRequired = ErrandDataManager.GetErrandFairyLevel(eData.unlock02ErrandId);

			// Note that data is cheated when bespoke levels are used!	
			if (unlock02FairyLevelRequired >= 0)
			{
				if (PlayerManager.FairyLevel < unlock02FairyLevelRequired)
				{
					AddErrand(eData.unlock02ErrandId, Errand.eState.PENDING);
				}
				else
				{			
					if (PlayerPrefs.HasKey("CheatModeActive") && PlayerPrefs.GetInt("CheatModeActive") > 0)
					{					
						AddErrand(eData.unlock02ErrandId, Errand.eState.READY_TO_COLLECT);
					}
					else
					{			
						AddErrand(eData.unlock02ErrandId, Errand.eState.AVAILABLE);
					}
				}
			}
			else
			{
				Utils.DebugLog("ErrandManager: Unlocked errand 02 fairy-level not found in ErrandDataManager");
			}
		}

		// Saves after the unlocks, each of which also saved, and then reports the completed errand
		// to listeners.
		SavePlayerData();

		SendErrandUpdated(errandId);

		// Decrements and compares in one expression. A count of 1 becomes 0 and clears the
		// completed notification. A count of 3 becomes 2 and leaves it set.
		if ((numReadyToCollectErrands = numReadyToCollectErrands - 1) <= 0)
		{
			PlayerManager.IsCompletedErrandNotification = false;
		}
	}

	public static void UpdateErrandsStatus()
	{
		// Re-evaluates every record against the player's current counts through CheckErrandState.
		foreach (Errand errandData in errandList)
		{
			CheckErrandState(errandData.Id);
		}
	}

	public static void WriteCurrentTasksToConsole()
	{
		// A null list prints nothing. An empty list logs a warning.
		if (null != errandList)
		{
			if (errandList.Count > 0)
			{
				foreach (Errand errand in errandList)
				{
					errand.WriteToConsole();
				}
			}
			else
			{
				Utils.DebugLog("Warning: ErrandManager holds no item data!");
			}
		}
	}
	
	// Private methods -------------------------------------------------------------------	
	// Attempt to update existing file with static data 
	private static void UpdateErrandListFromStaticData()
	{
		// Adds each errand from GetErrandsAvailable that has no record, using its static state.
		// Existing records keep their saved state. Each addition goes through AddErrand, which
		// saves.
		List<ErrandData> errands = ErrandDataManager.GetErrandsAvailable();
		foreach (ErrandData ed in errands)
		{
			bool addItem = true;
			
			foreach (Errand errand in errandList)
			{				
				if (errand.Id == ed.id)
				{
					addItem = false;
				}
			}
			
			if (addItem)
			{
				Utils.DebugLog("UpdateErrandListFromStaticData: Adding Id: " + ed.id + " :State: " + ed.state.ToString());
				AddErrand(ed.id, ed.state);
			}			
		}
	}

	/// <summary>
	/// Looks only at the first record with this id. A READY_TO_COLLECT errand is re-verified and
	/// falls back to AVAILABLE if any goal fails. An AVAILABLE errand becomes ready once every
	/// defined goal holds. Goals whose category is NULL are not counted. Other states are left as
	/// they are, and the event is raised only on a change.
	/// </summary>
	private static void CheckErrandState(string errandId)
	{
		if (string.Empty == errandId)
		{
			return;
		}
		
		ErrandData ptData = null;

		int numGoalsInErrand = 0;
		int numGoalsAcheieved = 0;

		bool haveErrandsChanged = false;

		foreach (Errand errand in errandList)
		{
			if (errandId == errand.Id)
			{
				if (Errand.eState.READY_TO_COLLECT == errand.State)
				{
					// With "CheatModeActive" above 0, ready errands are not re-verified, so
					// errands set ready directly stay ready.
					if(PlayerPrefs.HasKey("CheatModeActive") && PlayerPrefs.GetInt("CheatModeActive") > 0)
					{						
						return;
					}
					
					ptData = ErrandDataManager.GetErrandData(errandId);
					if (null == ptData)
					{
						Debug.LogWarning("Warning: Errand - Ready to collect - Errand not found! " + errandId);
						return;
					}
					
					numGoalsInErrand = 0;
					numGoalsAcheieved = 0;
					
					// Example: goal 1 is an item goal, goal 2 is NULL and goal 3 is a skill goal,
					// so numGoalsInErrand is 2. Both must hold for the errand to count as met.
					if (eErrandGoalCategory.NULL != ptData.goal01Category)
					{
						numGoalsInErrand = numGoalsInErrand + 1;
						if (ParseCondition(0, ptData, errand))
						{
							numGoalsAcheieved = numGoalsAcheieved + 1;
						}
					}
					
					if (eErrandGoalCategory.NULL != ptData.goal02Category)
					{
						numGoalsInErrand = numGoalsInErrand + 1;
						if (ParseCondition(1, ptData, errand))
						{
							numGoalsAcheieved = numGoalsAcheieved + 1;
						}
					}
					
					if (eErrandGoalCategory.NULL != ptData.goal03Category)
					{
						numGoalsInErrand = numGoalsInErrand + 1;
						if (ParseCondition(2, ptData, errand))
						{
							numGoalsAcheieved = numGoalsAcheieved + 1;
						}
					}
					
					// A goal that held before no longer holds, so the errand goes back to
					// AVAILABLE and the ready count drops by one.
					if (numGoalsInErrand != numGoalsAcheieved)
					{
						errand.State = Errand.eState.AVAILABLE;
						numReadyToCollectErrands = numReadyToCollectErrands - 1;
						haveErrandsChanged = true;
					}
				}
				else if (Errand.eState.AVAILABLE == errand.State)
				{
					ptData = ErrandDataManager.GetErrandData(errandId);
					if (null == ptData)
					{
						Debug.LogWarning("Warning: Errand - Available - Errand not found! " + errandId);
						return;
					}
					
					numGoalsInErrand = 0;
					numGoalsAcheieved = 0;

					if (eErrandGoalCategory.NULL != ptData.goal01Category)
					{
						numGoalsInErrand = numGoalsInErrand + 1;
						if (ParseCondition(0, ptData, errand))
						{
							numGoalsAcheieved = numGoalsAcheieved + 1;
						}
					}

					if (eErrandGoalCategory.NULL != ptData.goal02Category)
					{
						numGoalsInErrand = numGoalsInErrand + 1;
						if (ParseCondition(1, ptData, errand))
						{
							numGoalsAcheieved = numGoalsAcheieved + 1;
						}
					}

					if (eErrandGoalCategory.NULL != ptData.goal03Category)
					{
						numGoalsInErrand = numGoalsInErrand + 1;
						if (ParseCondition(2, ptData, errand))
						{
							numGoalsAcheieved = numGoalsAcheieved + 1;
						}
					}
					
					// An errand with no defined goals gives 0 == 0 and becomes ready on its first
					// check.
					if (numGoalsInErrand == numGoalsAcheieved)
					{
						haveErrandsChanged = true;
						errand.State = Errand.eState.READY_TO_COLLECT;
						numReadyToCollectErrands = numReadyToCollectErrands + 1;
						PlayerManager.IsCompletedErrandNotification = true;
						if (null != PopupDiary.instance)
						{
							PopupDiary.instance.CheckForNotifications();
						}

						if (ptData.textToastMessage != string.Empty)
						{
							string toastMessage = TextManager.GetText(ptData.textToastMessage);

							eAlfeaLocation location;
							try
							{
								location = (eAlfeaLocation)Enum.Parse(typeof(eAlfeaLocation), ptData.roomId);
							}
							catch
							{
								Utils.DebugLog("Warning: Errand location Id not recognised!");
								location = eAlfeaLocation.NULL;
							}

							// Ready toasts pass the errand id as the last argument. New-quest
							// toasts pass string.Empty.
							ToastManager.AddToast(ptData.messenger, location, toastMessage, eScreenLocation.BOTTOM, new Vector2(0,0), eToastAction.OPEN_DIARY, eToastFXType.QUESTREADY, errandId);
						}
					}
				}
				break;
			}
		}

		if (haveErrandsChanged)
		{
			SendErrandUpdated(errandId);
		}
	}

	// Check player against errand goals 
	private static bool ParseCondition(int conditionIndex, ErrandData errandData, Errand errand)
	{	
		// Picks the fields of goal slot 0, 1 or 2 by index; any other index falls to the default
		// and reads slot 0. It then tests the goal by category. NULL and unhandled categories
		// return false.
		eErrandGoalCategory goalCategory = eErrandGoalCategory.NULL;
		string goalID = string.Empty;
		int goalAmount = 0;
		int startAmount = 0;
		
		// Social starting counts are read once here. The LIKE_FRIEND_DORM and SEND_MESSAGE
		// branches may lower the stored values.
		int friendsLikedAtStart = errand.NumFriendsAtStart;
		int friendsAddedAtStart = errand.NumFriendsAddedAtStart;
		int messagesSentAtStart = errand.NumMessagesSentAtStart;

		// Different goals, so 3 different inits
		switch(conditionIndex)
		{
			case 0:
			default:
				goalCategory = errandData.goal01Category;
				goalID = errandData.goal01Id;
				goalAmount = errandData.goal01Amount;
				startAmount = errand.NumItemsAtStartGoal01;
				break;
			case 1:
				goalCategory = errandData.goal02Category;
				goalID = errandData.goal02Id;
				goalAmount = errandData.goal02Amount;
				startAmount = errand.NumItemsAtStartGoal02;
				break;
			case 2:
				goalCategory = errandData.goal03Category;
				goalID = errandData.goal03Id;
				goalAmount = errandData.goal03Amount;
				startAmount = errand.NumItemsAtStartGoal03;
				break;
		}
		
		switch (goalCategory)
		{
		case eErrandGoalCategory.DORM_ITEM:
		case eErrandGoalCategory.AVATAR_ITEM:
		case eErrandGoalCategory.DORM_CATEGORY:
			// Item goals measure growth since the starting count: goalCurrent - startAmount must
			// reach goalAmount.
			int goalCurrent = PlayerManager.GetNumItems(goalCategory, goalID);
			if(goalCategory == eErrandGoalCategory.DORM_CATEGORY)
			{
				// Flooring and wallpaper goals are met by any difference from the starting count,
				// up or down, whatever goalAmount is.
				if(goalID == Category.DecorationFlooring.ToString() || goalID == Category.DecorationWallpaper.ToString())
				{
					// the condition and reward for these lots at 1
					if(goalCurrent != startAmount)
					{
						return true;
					}
					return false;
				}
			}
			
			// Check to see if in storage
			if (goalCurrent < startAmount)
			{
				// The count fell below the starting count, so the starting count is lowered to
				// match and saved, and progress is measured from there. Example: start 4, goal 2,
				// now 3 gives a start of 3 and false; later a count of 5 gives 5 - 3 = 2, which is
				// true.
				switch (conditionIndex)
				{
				case 0:
				default:
					errand.NumItemsAtStartGoal01 = goalCurrent;
					break;
				case 1:
					errand.NumItemsAtStartGoal02 = goalCurrent;
					break;
				case 2:
					errand.NumItemsAtStartGoal03 = goalCurrent;
					break;
				}

				SavePlayerData();
				return false;
			}
			else if (goalCurrent - startAmount >= goalAmount)
			{
				return true;
			}
			break;
		case eErrandGoalCategory.INVENTORY_ITEM:
			// Inventory goals compare the absolute count, with no starting count.
			int numItems = PlayerManager.GetNumItems(goalCategory, goalID);
			if (numItems >= goalAmount)
			{
				return true;
			}
			break;
		case eErrandGoalCategory.SKILL_LEVEL:
			// The skill template is looked up by goalID, and the goal is met when its level
			// reaches goalAmount.
			int skillLevel = PlayerManager.GetSkillLevel(SkillTemplateManager.GetTemplateByName(goalID));
			if (skillLevel >= goalAmount)
			{
				return true;
			}
			break;
		case eErrandGoalCategory.FASHION_TASK:
			eErrandFashionId goal;
			try
			{
				goal = (eErrandFashionId)Enum.Parse(typeof(eErrandFashionId), goalID);
			}
			catch
			{
				Utils.DebugLog("Warning: Item category / type not recognised!");
				goal = eErrandFashionId.NULL;
			}

			// CHANGE_CLOTHES compares the absolute NumClothesChanged with goalAmount. The other
			// kinds test a per-category changed flag. The four accessory kinds share one flag, so
			// any accessory change meets all of them.
			if (goal != eErrandFashionId.NULL)
			{
				switch (goal)
				{
				case eErrandFashionId.CHANGE_CLOTHES:
					if (PlayerManager.NumClothesChanged >= goalAmount)
					{
						return true;
					}
					break;
				case eErrandFashionId.VISIT_BLOOMS_DORM:
					if (PlayerManager.IsLocationVisited(eAlfeaLocation.BLOOMS_DORMITORY))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_TOP:
					if (PlayerManager.HasClothingCategoryChanged(Category.Top))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_LEGS:
					if (PlayerManager.HasClothingCategoryChanged(Category.Trousers))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_SKIRT:
					if (PlayerManager.HasClothingCategoryChanged(Category.Skirt))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_FEET:
					if (PlayerManager.HasClothingCategoryChanged(Category.Feet))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_EYES:
					if (PlayerManager.HasClothingCategoryChanged(Category.Eyes))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_HAIR:
					if (PlayerManager.HasClothingCategoryChanged(Category.Hair))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_BRACELET:
					if (PlayerManager.HasClothingCategoryChanged(Category.Accessory))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_WATCH:
					if (PlayerManager.HasClothingCategoryChanged(Category.Accessory))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_NECKLACE:
					if (PlayerManager.HasClothingCategoryChanged(Category.Accessory))
					{
						return true;
					}
					break;
				case eErrandFashionId.CHANGE_GLASSES:
					if (PlayerManager.HasClothingCategoryChanged(Category.Accessory))
					{
						return true;
					}
					break;
				}
			}
			break;
		case eErrandGoalCategory.SOCIAL_TASK:
			eErrandSocialId social;
			try
			{
				social = (eErrandSocialId)Enum.Parse(typeof(eErrandSocialId), goalID);
			}
			catch
			{
				Utils.DebugLog("Warning: Item category / type not recognised!");
				social = eErrandSocialId.NULL;
			}

			// A social goal needs the counter to be strictly above its starting count. For dorm
			// likes and messages, a counter that has fallen lowers the starting count. Example: 3
			// likes at start and 2 now gives a start of 2; a third like then meets the goal.
			if (social != eErrandSocialId.NULL)
			{
				switch (social)
				{
				case eErrandSocialId.INVITE_FRIEND:
					if (PlayerManager.NumFriendsAddedToFriendList > friendsAddedAtStart)
					{
						return true;
					}
					break;
				case eErrandSocialId.LIKE_FRIEND_DORM:
					int friendsLikedNow = Helpers.GetNumDormsLiked();
					
					if (friendsLikedNow > friendsLikedAtStart)
					{
						return true;
					}
					else if (friendsLikedNow < friendsLikedAtStart)
					{
						// fall back on friend removed from friends list
						errand.NumFriendsAtStart = friendsLikedNow;
					}
					break;
				case eErrandSocialId.SEND_MESSAGE:
					if (PlayerManager.NumMessagesSent > messagesSentAtStart)
					{
						return true;
					}
					else if (PlayerManager.NumMessagesSent < messagesSentAtStart)
					{
						errand.NumMessagesSentAtStart = PlayerManager.NumMessagesSent;
					}
					break;
				}
			}
			break;
		
		case eErrandGoalCategory.TREASURE_TASK:
			// Treasure goals depend only on the global IsTreasureCollected flag.
			return (PlayerManager.IsTreasureCollected ? true : false);		
		}

		return false;
	}

	// New save and load according to new project files
	public static bool LoadPlayerData()
	{
		// Loads from the fixed name "errandmanager" and marks the data dirty whether or not
		// loading succeeds.
		isDataDirty = true;		
		return (LoadPlayerData("errandmanager"));
	}
	
	public static bool SavePlayerData()
	{
		// Serialises the whole list on every call and marks the data dirty.
		isDataDirty = true;		
		return (SavePlayerData("errandmanager"));
	}

	private static bool LoadPlayerData(string FileName)
	{
		Utils.DebugLog("Loading errand data locally: " + FileName);

		// Returns false only when neither the prefs key nor the legacy file exists.
		if (LoadJSON(FileName))
		{
			return true;
		}
		else
		{
			Utils.DebugLog("Errand data not found!");
			return false;
		}
	}

	private static bool SavePlayerData(string FileName)
	{
		Utils.DebugLog("Saving errand data: " + FileName);
		string output = GetJSON();
		// Writes to EncryptedPlayerPrefs under the file name with "16" appended. No file is
		// written, and the method always returns true.
		EncryptedPlayerPrefs.SetString(FileName + "16", output);
		return true;
	}

	private static bool LoadJSON(string Filename)
	{
		//Check Encrypted Player Prefs first
		if (EncryptedPlayerPrefs.HasKey(Filename + "16"))
		{
			string inputData = EncryptedPlayerPrefs.GetString(Filename + "16");
			ParseJSON16(inputData);
		}
		else
		{
			//If not checking legacy file
			string dataFolder = Helpers.GetFileFolderPath();
			// The folder path and name are joined directly, so the folder path must end with a
			// separator.
			string fullFilePath = dataFolder + Filename + ".txt";
			
			if (File.Exists(fullFilePath))
			{
				StreamReader file = new StreamReader(fullFilePath);
				string fileContents = file.ReadToEnd();
				
				ParseJSON(fileContents);
				file.Close();
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	// PARSE SAVE DATA
	private static void ParseJSON16(string Contents)
	{
		JSON json = new JSON();
		json.serialized = Contents;
		
		// The list is cleared first, so loaded records replace the current ones rather than being
		// merged with them.
		errandList.Clear();

		JSON[] jsonErrands = json.ToArray<JSON>("pel");
		for (int i = 0; i < jsonErrands.Length; i++)
		{
			errandList.Add(new Errand(jsonErrands[i]));
		}
	}

	public static string GetJSON()
	{
		// The reverse of ParseJSON16: each record's toJSON output goes into an array stored under
		// "pel", and the serialised text is returned.
		JSON json = new JSON();
		
		List<JSON> JSONErrands = new List<JSON>();
		foreach (Errand errand in errandList)
		{
			JSON outErrand = errand.toJSON();
			JSONErrands.Add(outErrand);
		}
		json["pel"] = JSONErrands;
		
		return json.serialized;
	}

	// Parse legacy data	
	private static void ParseJSON(string InputText)
	{
		// Reads the older layout, an array under "playererrandList", and converts each entry with
		// an explicit cast to Errand instead of the JSON constructor.
		JSON json = new JSON();
		json.serialized = InputText;
		
		errandList.Clear();
		
		JSON[] jsonErrands = json.ToArray<JSON>("playererrandList");
		for (int i = 0; i < jsonErrands.Length; i++)
		{
			errandList.Add((Errand)jsonErrands[i]);
		}
	}
}
