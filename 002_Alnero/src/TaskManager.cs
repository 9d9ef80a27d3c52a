/*
 * Keeps a static list of timed tasks that persists between sessions, each keyed by a numeric
 * string id. The static constructor runs Init, which loads the list from encrypted player prefs
 * using the compact "tmd"/"til" keys, or else from a legacy text file using long key names, then
 * raises the id counter past every loaded id. AddTask appends tasks with a deadline. Update, when
 * called each tick, moves tasks whose deadline has passed from IN_PROGRESS to READY_TO_COLLECT,
 * raises TaskCompletedEvent, shows a toast and saves. Lookups scan the list by id and return a
 * default value when nothing matches.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TaskManager
{
	/// <summary>
	/// Shared by every method and kept in insertion order; the capacity of 32 is only a starting
	/// size.
	/// </summary>
	static private List<Task> taskList                  = new List<Task>(32);
	static private bool       isInitialised             = false;
	/// <summary>
	/// Holds the last id handed out; AddTask increments it before use, so the first id after a
	/// reset is 1.
	/// </summary>
	static private int        taskId                    = 0;

	/// <summary>
	/// Raised from Update with the id of each task that has just become ready to collect.
	/// </summary>
	static public event System.Action<string> TaskCompletedEvent;
	
	/// <summary>
	/// Runs before the first static member is accessed, so saved tasks are loaded before any caller
	/// can add or query.
	/// </summary>
	static TaskManager()
	{
		Init();
	}
	
	/// <summary>
	/// Gives a caller-built task the next id, but unlike the other overload it sets no timestamp
	/// and does not save, so the task is persisted only by a later save.
	/// </summary>
	static public int AddTask( Task task )
	{
		if (taskList == null)
		{
			//Handle the case where TaskManager.Init() hasn't been called yet
			taskList = new List<Task>(32);
		}
		
		taskId++;
						
		task.TaskId = taskId.ToString();
		taskList.Add( task );

		return taskId;
	}

	static public int AddTask( eTaskType type, string itemId, float duration, eAlfeaLocation location, bool saveData=true )
	{
		if (taskList == null)
		{
			//Handle the case where TaskManager.Init() hasn't been called yet
			taskList = new List<Task>(32);
		}

		taskId++;

		// The deadline is absolute: if GetTime returns 1000 and the duration is 60, the timestamp
		// is 1060, and Update changes the task's state once the time exceeds that.
		double timeStamp = TimeManager.GetTime() + duration;
		taskList.Add ( new Task( taskId.ToString(), type, itemId, timeStamp, location ) );

		// Passing false lets a caller add several tasks and then save once.
		if ( saveData )
			SaveTaskData();

		return taskId;
	}

	/// <summary>
	/// Changes every task with this id without saving, so the new deadline is persisted only by a
	/// later save.
	/// </summary>
	static public void SetTaskTimestamp( string taskId, double Value )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId )
			{
				task.TimeStamp = Value;
			}
		}
	}

	static public double GetTaskTimestamp( string taskId )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId  )
			{
				return task.TimeStamp;
			}
		}

		// 0.0 also serves as the not-found value.
		return 0.0;
	}

	static public double GetTaskTimeRemaining( string taskId )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId && task.State == Task.eState.IN_PROGRESS )
			{
				// This can be negative when the deadline has passed but Update has not yet marked
				// the task ready; ready or missing tasks give 0.
				return ( task.TimeStamp - TimeManager.GetTime() );
			}
		}

		return 0.0;
	}

	static public bool IsTaskInProgress( string taskId )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId && task.State == Task.eState.IN_PROGRESS  )
			{
				return true;
			}
		}

		return false;
	}

	static public bool IsTaskReadyToHarvest( string taskId )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId && task.State == Task.eState.READY_TO_COLLECT )
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Crafted items take their name from the inventory, while skills return the template's NameKey
	/// unchanged, unlike AddToastPopup, which passes that key through TextManager. Other types keep
	/// scanning and end with an empty string.
	/// </summary>
	static public string GetTaskItemName( string taskId )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId )
			{
				switch( task.Type )
				{
					case eTaskType.CRAFT_ITEM:
					{
						return InventoryManager.GetItemName( task.ItemId );
					}

					case eTaskType.STUDY_SKILL:
					{
						return SkillTemplateManager.GetTemplateByName( task.ItemId ).NameKey;
					}	
				}
			}
		}
		
		return string.Empty;
	}

	static public string GetTaskItemId( string taskId )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId )
			{
				return task.ItemId;
			}
		}

		return string.Empty;
	}

	static public eTaskType GetTaskItemType( string taskId )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId )
			{
				return task.Type ;
			}
		}

		return eTaskType.NULL;
	}
	
	static public string GetTaskItemLocationName( string taskId )
	{
		string locationName = "NULL";
		
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId )
			{
				// The scan continues after a match, so the last task with this id wins; "NULL"
				// comes back when nothing matches.
				locationName = Helpers.GetAlfeaLocationName( task.Location );
			}
		}

		return locationName;
	}

	static public List<string> GetTaskIdsByLocation( eAlfeaLocation location )
	{
        // A new list is built on each call, so callers can change it freely; it is empty when no
        // task is at that location.
        List<string> resultList = new List<string>();

        foreach (Task task in taskList)
        {
            if (location == task.Location)
                resultList.Add(task.TaskId);
        }

        return resultList;
    }

	static public void KillTask( string taskId, bool saveData=true )
	{
		foreach( Task task in taskList )
		{
			if( taskId == task.TaskId )
			{
				// Returning straight after Remove is required, because continuing the foreach over
				// the changed list would throw.
				taskList.Remove( task );
				
				if ( saveData )
					SaveTaskData();
				
				return;
			}
		}
	}

    static public void Update()
    {
		double timeNow = TimeManager.GetTime();

        foreach( Task task in taskList )
        {
          
			// The comparison is strict, so a task exactly at its deadline waits one more call.
			// Each completed task triggers its own save, so several tasks finishing in one call
			// produce several saves.
			if( task.State == Task.eState.IN_PROGRESS && timeNow > task.TimeStamp )
			{	
				task.State = Task.eState.READY_TO_COLLECT;
					
				if ( TaskCompletedEvent != null )
					TaskCompletedEvent( task.TaskId );

				AddToastPopup( task );

				SaveTaskData();
			}
        }

        return;
    }

	static void AddToastPopup( Task task )
	{
		// Text stays null for task types other than crafting and study, and that suppresses the
		// toast.
		string text = null;

		// Get text
		string itemId = TaskManager.GetTaskItemId( task.TaskId );
		string roomName = GetTaskItemLocationName( task.TaskId );

		switch( TaskManager.GetTaskItemType( task.TaskId ) )
		{
			case eTaskType.CRAFT_ITEM:
			{
				ItemTemplate itemTemplate =  ItemTemplateManager.getTemplateFromName( itemId );
			
				string itemName = TextManager.GetText( itemTemplate.NameLocalisationKey );
			
				text = TextManager.GetText( "TOAST_POPUP_CRAFT_COMPLETE" );
				// The localised template contains "(ItemName)" and "(RoomName)" placeholders,
				// which are replaced in place; a template without one keeps its text unchanged.
				text = text.Replace( "(ItemName)", itemName );
				text =	text.Replace( "(RoomName)", roomName );
                break;
			}
			
			case eTaskType.STUDY_SKILL:
			{
				SkillTemplate skillTemplate = SkillTemplateManager.GetTemplateByName( itemId );

				string skillName = TextManager.GetText( skillTemplate.NameKey );
			
				text = TextManager.GetText( "TOAST_POPUP_SKILL_COMPLETE" );
				text = text.Replace( "(ItemName)", skillName );
				text = text.Replace( "(RoomName)", roomName );
                break;
			}
	
		}

		if ( text != null )
			ToastManager.AddToast( eAlfeaCharacter.FLORA, task.Location, text, eScreenLocation.BOTTOM, new Vector2( 0, 0 ), eToastAction.GO_TO_LOCATION, eToastFXType.ITEMREADY );
	}

	static public void WriteCurrentTasksToConsole()
	{
		if( taskList != null )
		{
			if( taskList.Count > 0 )
			{
				foreach( Task task in taskList )
				{
					task.WriteToConsole();
				}
			}
			else
			{
				Utils.DebugLog( "Warning: InventoryManager holds no item data!" );
			}
		}
	}

	public static void Reset()
	{
		// Clearing the list and counter and saving at once overwrites the stored prefs, so the
		// reset survives a restart.
		taskList.Clear();
		taskId = 0;
		
		SaveTaskData();
	}

	private static void Init()
	{
		if(!isInitialised)
		{
			isInitialised = true;

			if (taskList == null)
			{
				taskList              = new List<Task>(32);
			}

			// The counter is zeroed before loading, the load may set it from the stored value, and
			// the loop below raises it to the highest loaded id. A stored counter of 5 with tasks
			// "3" and "7" leaves 7, so the next AddTask returns 8.
			taskId                = 0;
		
			LoadTaskData();

			if ( taskList.Count > 0 )
			{
				foreach( Task task in taskList )
				{
					// int.Parse throws on an id that is not numeric; ids made by AddTask are the
					// counter's decimal text.
					if ( int.Parse( task.TaskId ) > taskId )
						taskId = int.Parse( task.TaskId );
				}
			}
		}
	}
	
	public static bool LoadTaskData()
	{

		// The current prefs format is tried first, with the legacy file as a fallback; the file
		// loader returns true whether or not the file existed.
		if ( LoadFromPrefs( "taskmanager16" ) )
		{
			return true;
		}

		// just in case they have an old install
		return LoadTaskData( "taskmanager" );
	}

	static bool LoadFromPrefs( string prefName )
	{
		bool DEV_TRACE = false;
		
		JSON json = new JSON();
		
		string sJSON = EncryptedPlayerPrefs.GetString( prefName );

		// The list is cleared before the empty check, so a fallback load starts from an empty
		// list.
		TaskManager.taskList.Clear();

		// An empty string means nothing is stored under this key.
		if( sJSON == string.Empty )
		{
			Utils.DebugLog( "couldn't find new format " + prefName );
			return false;
		}

		json.serialized = sJSON;

		// add items to the Task list
		JSON[] taskArray = json.ToArray<JSON>("til");
		for( int i = 0; i < taskArray.Length; i ++ )
		{
			TaskManager.taskList.Add( new Task( taskArray[i] ) );
		}

		// set the taskId
		JSON tmFields	= json.ToJSON( "tmd" ); 
		// Restores the counter from the saved sub-object; Init may still raise it.
		TaskManager.taskId = tmFields.ToInt( "tId" );

		if( DEV_TRACE )
		{
			Utils.DebugLog( "taskId: " + TaskManager.taskId  );
		}

		Utils.DebugLog( "loaded taskmanager from prefs" );
		return true;
	}

	/// <summary>
	/// Writes the compact format that LoadFromPrefs reads: "tmd" holds the counter under "tId", and
	/// "til" holds the task array. The whole list is rewritten on every call.
	/// </summary>
	public static bool SaveTaskData()
	{
		JSON json = new JSON();

		// Put the Task manager id in a sub object
		JSON jsonTaskManagerDataObject = new JSON();
		jsonTaskManagerDataObject[ "tId" ] = TaskManager.taskId;
		json[ "tmd" ] = jsonTaskManagerDataObject;

		// Put all the Task objects in an array
		List< JSON > taskArray = new List< JSON >();
		foreach( Task task in TaskManager.taskList )
		{
			JSON jsonTask = task.toJson();
			taskArray.Add( jsonTask );
		}
		json[ "til" ] = taskArray;  

		string sJSON = json.serialized;

		EncryptedPlayerPrefs.SetString( "taskmanager16", sJSON );

		return true;
	}

	private static bool LoadTaskData( string FileName )
	{
		// Both platform branches build the same path and differ only in logging.
		string FileFolderPath = Helpers.GetFileFolderPath();
		
	    // Editor or Desktop
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			//Load from FileSystem
			string localFilePath = FileFolderPath + FileName + ".txt";
			Utils.DebugLog( "Loading task manager data locally: " + FileName );

		    if(File.Exists(localFilePath))
		    {
				LoadJSON( localFilePath );
			}
			else
			{
				Debug.LogWarning("Task manager data not found!");
			}
		}
		else
		{
			//Load from FileSystem
			string localFilePath = FileFolderPath + FileName;
			localFilePath += ".txt";
			Utils.DebugLog( "Loading task manager data locally: " + FileName );
			
		    if(File.Exists(localFilePath))
		    {
				Utils.DebugLog("Exists...");
				LoadJSON( localFilePath );
			}
			else
			{
				Utils.DebugLog("Task manager data not found!");
			}			
		}
		
		return true;
	}
	
	/// <summary>
	/// Writes the long-key layout produced by GetJSON to the same folder and file naming that
	/// LoadTaskData(string) reads.
	/// </summary>
	private static bool SaveTaskData( string FileName )
	{
		string FileFolderPath = Helpers.GetFileFolderPath();

		string localFilePath = FileFolderPath + FileName + ".txt";
		Utils.DebugLog( "Saving task manager data: " + FileName );
		
		SaveJSON( localFilePath );
		
		return true;
	}

    private static void LoadJSON( string Filename )
    {
		StreamReader streamReader = new StreamReader (Filename);
	    string data = streamReader.ReadToEnd();

		ParseJSON( data );
		
		// The reader is closed only after parsing has finished.
		streamReader.Close();
	}
	
	private static void SaveJSON( string Filename )
	{
		string json = GetJSON();
		
		StreamWriter OutputWriter = File.CreateText( Filename );
		OutputWriter.Write( json );
		OutputWriter.Close();
	}

	/// <summary>
	/// Produces the legacy layout: "taskManagerData" holds "taskId", and "taskItemList" holds the
	/// tasks, converted with a cast instead of toJson.
	/// </summary>
	public static string GetJSON()
	{
		JSON json = new JSON();
		
		// Put the Task manager id in a sub object
		JSON jsonTaskManagerDataObject = new JSON();
		jsonTaskManagerDataObject[ "taskId" ] = TaskManager.taskId;
		json[ "taskManagerData" ] = jsonTaskManagerDataObject;
		
		// Put all the Task objects in an array
		List< JSON > jsonTaskArray = new List< JSON >();
		foreach( Task task in TaskManager.taskList )
		{
			JSON jsonTask = (JSON)task;
			
			jsonTaskArray.Add( jsonTask );
		}
		json[ "taskItemList" ] = jsonTaskArray;  
		
		return json.serialized;
	}

	private static void ParseJSON( string InputText )
	{
		bool DEV_TRACE = false;

		// use the json helper plugin
		JSON json			= new JSON();
		json.serialized 	= InputText;
		
		// The file's contents replace the current list instead of being merged into it.
		TaskManager.taskList.Clear();

		// add items to the Task list
		JSON[] taskArray = json.ToArray< JSON >( "taskItemList" );
		for( int i = 0; i < taskArray.Length; i ++ )
		{
			TaskManager.taskList.Add( (Task)taskArray[i] );
		}
		
		// set the taskId
		JSON taskManagerFields = json.ToJSON( "taskManagerData" ); 
		TaskManager.taskId                = taskManagerFields.ToInt( "taskId" );
		
		if( DEV_TRACE )
		{
			Utils.DebugLog( "taskId: " + TaskManager.taskId  );
		}
	}
}
