/*
 * Holds one task record and converts it to and from the JSON class in two formats. The JSON
 * constructor and toJson use short keys with enums stored as integers, and they match each other.
 * The obsolete operators use long keys with enums stored by name. Data written in one format is
 * not read by the other.
 */
using UnityEngine;

[System.Serializable]
public class Task
{
	/// <summary>
	/// NUM_STATES takes the value 3 after COMPLETED. NULL is fixed at 4 and marks an unset or
	/// unreadable state.
	/// </summary>
	public enum eState
	{
		IN_PROGRESS = 0,
		READY_TO_COLLECT = 1,
		COMPLETED = 2,
		NUM_STATES,
		
		NULL = 4
	}

	//	Member Data...
	private string taskId;
	private eTaskType type;
	private string itemId;
	private double timeStamp;
	private eAlfeaLocation location;
	private Task.eState state;
	
	//	Member Functions...
	public Task()
	{
		taskId = string.Empty;
		type = eTaskType.NULL;
		itemId = string.Empty;
		timeStamp = 0;
		location = eAlfeaLocation.NULL;
		state = Task.eState.NULL;
	}
	
	/// <summary>
	/// Logs every field as it is read. Casting an int to an enum does not throw for undefined
	/// values, so each catch handles only a failure inside ToInt; an unknown number such as 9 is
	/// kept as is.
	/// </summary>
	public Task(JSON json)
	{
		bool writeToConsole = true;
		
   		taskId = json.ToString("tid");
		if(writeToConsole) Utils.DebugLog("taskId: " + taskId);
		
		try 
		{
			type = (eTaskType) json.ToInt("ty");
			if(writeToConsole) Utils.DebugLog("type: " + type);
		}
		catch
		{
   			Utils.DebugLog("Warning: Task type not recognised!");
			type = eTaskType.NULL;
		}
			
		itemId = json.ToString("iid");
		if(writeToConsole) Utils.DebugLog("itemId: " + itemId);
		
		timeStamp = json.ToDouble("ts");
		if(writeToConsole) Utils.DebugLog("timeStamp: " + timeStamp);
		
		try
		{
			location = (eAlfeaLocation) json.ToInt("loc");
			if(writeToConsole) Utils.DebugLog("loc: " + location);
		}
		catch
		{
			Utils.DebugLog("Warning: Task location not recognised!");
			location = eAlfeaLocation.NULL;
		}
		
		try
		{
			state = (Task.eState) json.ToInt("st");
			if(writeToConsole) Utils.DebugLog("st: " + state);
		}
		catch 
		{
			Utils.DebugLog("Warning: Task state not recognised!");
			state = Task.eState.NULL;
		}
	}
	
	/// <summary>
	/// New tasks always start IN_PROGRESS.
	/// </summary>
	public Task(
		string _taskId,
		eTaskType _type, 
		string _itemId, 
		double _timeStamp, 
		eAlfeaLocation _location
	)
	{
		taskId = _taskId;
		type = _type;
		itemId = _itemId;
		timeStamp = _timeStamp;
		location = _location;
		state = Task.eState.IN_PROGRESS;
	}
	
	public string TaskId
	{
		get { return taskId; }
		set { taskId = value; }
	}
	
	public eTaskType Type
	{
		get { return type; }
		set { type = value; }
	}
	
	public string ItemId
	{
		get { return itemId; }
		set { itemId = value; }		
	}
	
	public double TimeStamp
	{
		get { return timeStamp; }
		set { timeStamp = value; }
	}
	
	public eAlfeaLocation Location
	{
		get { return location; }
		set { location = value; }
	}
	
	public Task.eState State
	{
		get { return state; }
		set { state = value; }
	}
	
	/// <summary>
	/// Writes the keys the JSON constructor reads. iid is omitted when itemId is empty, and ts when
	/// timeStamp is zero.
	/// </summary>
	public JSON toJson()
	{
		JSON result = new JSON();
		
		result["tid"] = taskId;
		result["ty"] = (int)type;
		
		if (itemId != string.Empty)
			result["iid"] = itemId;
		
		if(timeStamp != 0)
			result["ts"] = timeStamp;
		
		result["loc"] = (int)location;
		result["st"] = (int)state;
		
		return result;
	}

    public virtual void WriteToConsole()
    {
        Utils.DebugLog("taskId: " + taskId);
        Utils.DebugLog("type: " + type);
        Utils.DebugLog("itemId: " + itemId);
        Utils.DebugLog("timeStamp: " + timeStamp);
        Utils.DebugLog("location: " + location);
        Utils.DebugLog("state: " + state);
    }

	/// <summary>
	/// Writes enums by name; for example, state COMPLETED becomes the text COMPLETED, which the
	/// explicit operator below parses back with Enum.Parse.
	/// </summary>
	[System.Obsolete("use toJson instead")]
	public static implicit operator JSON(Task Value)
	{
		JSON result = new JSON();
		
		result["taskId"] = Value.taskId;
		result["type"] = Value.type.ToString();
		
		if(Value.itemId != string.Empty)
			result["itemId"] = Value.itemId;
		
		if(Value.timeStamp != 0)
			result["timeStamp"] = Value.timeStamp;

		result["location"] = Value.location.ToString();
		result["state"] = Value.state.ToString();
		
		return result;
	}
	/// <summary>
	/// Starts from the default constructor, so any field whose parse fails ends up NULL. Logging is
	/// switched off here.
	/// </summary>
	[System.Obsolete("use constructor instead")]
	public static explicit operator Task(JSON Value)
	{
		Task result = new Task();
		bool writeToConsole = false;
		
   		result.taskId = Value.ToString("taskId");
		if(writeToConsole) Utils.DebugLog("taskId: " + result.taskId);
		
		try 
		{
			result.type = (eTaskType) System.Enum.Parse(typeof(eTaskType), Value.ToString("type"));
			if(writeToConsole) Utils.DebugLog("type: " + result.type);
		}
		catch
		{
   			Utils.DebugLog("Warning: Task type not recognised!");
			result.type = eTaskType.NULL;
		}
			
		result.itemId = Value.ToString("itemId");
		if(writeToConsole) Utils.DebugLog("itemId: " + result.itemId);
		
		result.timeStamp = Value.ToDouble("timeStamp");
		if(writeToConsole) Utils.DebugLog("timeStamp: " + result.timeStamp);
		
		try
		{
			result.location = (eAlfeaLocation) System.Enum.Parse(typeof(eAlfeaLocation), Value.ToString("location"));
			if(writeToConsole) Utils.DebugLog("type: " + result.location);
		}
		catch
		{
			Utils.DebugLog("Warning: Task location not recognised!");
			result.location = eAlfeaLocation.NULL;
		}
		
		try
		{
			result.state = (Task.eState) System.Enum.Parse(typeof(Task.eState), Value.ToString("state"));
			if(writeToConsole) Utils.DebugLog("type: " + result.state);
		}
		catch 
		{
			Utils.DebugLog("Warning: Task state not recognised!");
			result.state = Task.eState.NULL;
		}
		
		return result;
	}
};
