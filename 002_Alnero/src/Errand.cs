/*
 * Holds one player's progress on an errand: an id, a lifecycle state, and six counts (three
 * per-goal item counts plus friends liked, friends added and messages sent) recorded when the
 * errand starts. It reads and writes two JSON shapes. The compact shape (the JSON constructor and
 * toJSON) uses short keys and stores the id as a bare number. The long shape (the implicit and
 * explicit operators) uses full field names and keeps the string id. Data must be read back
 * through the reader of the shape that wrote it, because the keys and the id formats differ. Both
 * writers leave out counts that are zero.
 */
using UnityEngine;

[System.Serializable]
public class Errand
{
	/// <summary>
	/// NUM_STATES and NULL sit after the five real states; NULL is the value the default
	/// constructor and both JSON readers give when no state is known.
	/// </summary>
	public enum eState
	{
		HIDDEN = 0,				// don't even show errand button
		PENDING,				// don't show errand but show the errand button, and message room
		AVAILABLE,  			// player can accept errand
		READY_TO_COLLECT,		// dragon has returned, tell player to complete errand
		COMPLETED,				// errand completed, show rewards and then go to HIDDEN
		NUM_STATES,
		NULL
    }

	private string id;
	private eState state;
	/// <summary>
	/// Item counts for goals 1 to 3; each is written to JSON only when it is non-zero.
	/// </summary>
	public int numItemsAtStartGoal01;
	public int numItemsAtStartGoal02;
	public int numItemsAtStartGoal03;

	public int numFriendsLikedAtStart;
	public int numFriendsAddedAtStart;
	public int numMessagesSentAtStart;

	/// <summary>
	/// Empty id and NULL state with zeroed counts; the explicit operator starts from this and then
	/// overwrites every field.
	/// </summary>
	public Errand()
	{
		id = string.Empty;
		state = eState.NULL;

		numItemsAtStartGoal01 = 0;
		numItemsAtStartGoal02 = 0;
		numItemsAtStartGoal03 = 0;

		numFriendsLikedAtStart = 0;
		numFriendsAddedAtStart = 0;
		numMessagesSentAtStart = 0;
	}

	/// <summary>
	/// Counts start at zero; only the id and the state come from the caller.
	/// </summary>
	public Errand(string _errandId, eState _state)
	{
		id = _errandId;
		state = _state;

		numItemsAtStartGoal01 = 0;
		numItemsAtStartGoal02 = 0;
		numItemsAtStartGoal03 = 0;
		
		numFriendsLikedAtStart = 0;
		numFriendsAddedAtStart = 0;
		numMessagesSentAtStart = 0;
	}

	/// <summary>
	/// Reads the compact shape. The integer "id" is padded to at least four digits and given the
	/// ERND_ prefix, so 7 gives "ERND_0007" and 193 gives "ERND_0193"; PadLeft never truncates, so
	/// 12345 gives "ERND_12345".
	/// </summary>
	public Errand(JSON Value)
	{
		// Local switch; set it to true to log each parsed field.
		bool verbose = false;

		id = "ERND_" + Value.ToInt("id").ToString().PadLeft(4, '0');
		if (verbose)	Utils.DebugLog("errand id: " + id);

		// A missing "st" key logs a warning and gives NULL. A present value is cast without a
		// range check, so a number outside the enum still becomes an eState value.
		if (null != Value["st"])
		{
			state = (eState)Value.ToInt("st");
			if (verbose)	Utils.DebugLog("errand state: " + state);
		}
		else
		{
			Utils.DebugLog("Warning: Errand state not recognised!");
			state = eState.NULL;
		}

		numItemsAtStartGoal01 = Value.ToInt("NISTG1");
		if (verbose)	Utils.DebugLog("errand numItemsAtStartGoal01: " + numItemsAtStartGoal01);
		numItemsAtStartGoal02 = Value.ToInt("NISTG2");
		if (verbose)	Utils.DebugLog("errand numItemsAtStartGoal02: " + numItemsAtStartGoal02);
		numItemsAtStartGoal03 = Value.ToInt("NISTG3");
		if (verbose)	Utils.DebugLog("errand numItemsAtStartGoal03: " + numItemsAtStartGoal03);

		numFriendsLikedAtStart = Value.ToInt("NF");
		if (verbose)	Utils.DebugLog("errand numFriendsAtStart: " + numFriendsLikedAtStart);
		numFriendsAddedAtStart = Value.ToInt("NFA");
		if (verbose)	Utils.DebugLog("errand numFriendsAddedAtStart: " + numFriendsAddedAtStart);
		numMessagesSentAtStart = Value.ToInt("NM");
		if (verbose)	Utils.DebugLog("errand numMessagesSentAtStart: " + numMessagesSentAtStart);
	}

	public string Id
	{get{return id;} set{id = value;}}
	public eState State
	{get{return state;} set{state = value;}}
	
	public int NumItemsAtStartGoal01
	{get{return numItemsAtStartGoal01;} set{numItemsAtStartGoal01 = value;}}
	public int NumItemsAtStartGoal02
	{get{return numItemsAtStartGoal02;} set{numItemsAtStartGoal02 = value;}}
	public int NumItemsAtStartGoal03
	{get{return numItemsAtStartGoal03;} set{numItemsAtStartGoal03 = value;}}

	/// <summary>
	/// The property name drops "Liked", and the long JSON shape uses the key "numFriendsAtStart"
	/// for this field.
	/// </summary>
	public int NumFriendsAtStart
	{get{return numFriendsLikedAtStart;} set{numFriendsLikedAtStart = value;}}
	public int NumFriendsAddedAtStart
	{get{return numFriendsAddedAtStart;} set{numFriendsAddedAtStart = value;}}
	public int NumMessagesSentAtStart
	{get{return numMessagesSentAtStart;} set{numMessagesSentAtStart = value;}}

	public virtual void WriteToConsole()
	{
		Utils.DebugLog("errandId: " + id);
		Utils.DebugLog("state: " + state);
	
		Utils.DebugLog("numItemsAtStartGoal01: " + numItemsAtStartGoal01);
		Utils.DebugLog("numItemsAtStartGoal02: " + numItemsAtStartGoal02);
		Utils.DebugLog("numItemsAtStartGoal03: " + numItemsAtStartGoal03);
		
		Utils.DebugLog("numFriendsAtStart: " + numFriendsLikedAtStart);
		Utils.DebugLog("numFriendsAddedAtStart: " + numFriendsAddedAtStart);
		Utils.DebugLog("numMessagesSentAtStart: " + numMessagesSentAtStart);
	}

	/// <summary>
	/// Reverses the compact id by skipping the first five characters and parsing the rest, so
	/// "ERND_0193" becomes "0193" and then 193. The prefix text is not checked. An id shorter than
	/// five characters makes Substring throw, and a non-numeric remainder makes int.Parse throw.
	/// </summary>
	internal JSON toJSON()
	{
		JSON json = new JSON();

		json["id"] = int.Parse(id.Substring("ERND_".Length));

		// The state is stored as its integer value, which the JSON constructor casts back.
		json["st"] = (int)state;

		if (numItemsAtStartGoal01 != 0)
			json["NISTG1"] = numItemsAtStartGoal01;
		if (numItemsAtStartGoal02 != 0)
			json["NISTG2"] = numItemsAtStartGoal02;
		if (numItemsAtStartGoal03 != 0)
			json["NISTG3"] = numItemsAtStartGoal03;

		if (numFriendsLikedAtStart != 0)
			json["NF"] = numFriendsLikedAtStart;
		if (numFriendsAddedAtStart != 0)
			json["NFA"] = numFriendsAddedAtStart;
		if (numMessagesSentAtStart != 0)
			json["NM"] = numMessagesSentAtStart;
		
		return json;
	}
	
	/// <summary>
	/// Long shape: the id stays a string, the state goes under "state", and zero counts are
	/// omitted.
	/// </summary>
	public static implicit operator JSON(Errand Value)
	{
		JSON json = new JSON();
		
		json["id"] = Value.id;
		
		json["state"] = (int)Value.state;
		
		if (Value.numItemsAtStartGoal01 != 0)
			json["numItemsAtStartGoal01"] = Value.numItemsAtStartGoal01;
		if (Value.numItemsAtStartGoal02 != 0)
			json["numItemsAtStartGoal02"] = Value.numItemsAtStartGoal02;
		if (Value.numItemsAtStartGoal03 != 0)
			json["numItemsAtStartGoal03"] = Value.numItemsAtStartGoal03;
		
		if (Value.numFriendsLikedAtStart != 0)
			json["numFriendsAtStart"] = Value.numFriendsLikedAtStart;
		if (Value.numFriendsAddedAtStart != 0)
			json["numFriendsAddedAtStart"] = Value.numFriendsAddedAtStart;
		if (Value.numMessagesSentAtStart != 0)
			json["numMessagesSentAtStart"] = Value.numMessagesSentAtStart;
		
		return json;
	}
	
	/// <summary>
	/// Reads the long shape by filling a default-constructed Errand; each count is read through
	/// ToInt by its full field name.
	/// </summary>
	public static explicit operator Errand(JSON Value)
	{
		Errand errand = new Errand();
		bool verbose = false;
		
		errand.id = Value.ToString("id");
		if (verbose)	Utils.DebugLog("errand id: " + errand.id);
		
		// Same fallback as the compact reader: a missing "state" key logs a warning and gives
		// NULL.
		if (null != Value["state"])
		{
			errand.state = (eState)Value.ToInt("state");
			if (verbose)	Utils.DebugLog("errand state: " + errand.state);
		}
		else
		{
			Utils.DebugLog("Warning: Errand state not recognised!");
			errand.state = eState.NULL;
		}
		
		errand.numItemsAtStartGoal01 = Value.ToInt("numItemsAtStartGoal01");
		if (verbose)	Utils.DebugLog("errand numItemsAtStartGoal01: " + errand.numItemsAtStartGoal01);
		errand.numItemsAtStartGoal02 = Value.ToInt("numItemsAtStartGoal02");
		if (verbose)	Utils.DebugLog("errand numItemsAtStartGoal02: " + errand.numItemsAtStartGoal02);
		errand.numItemsAtStartGoal03 = Value.ToInt("numItemsAtStartGoal03");
		if (verbose)	Utils.DebugLog("errand numItemsAtStartGoal03: " + errand.numItemsAtStartGoal03);
		
		errand.numFriendsLikedAtStart = Value.ToInt("numFriendsAtStart");
		if (verbose)	Utils.DebugLog("errand numFriendsAtStart: " + errand.numFriendsLikedAtStart);
		errand.numFriendsAddedAtStart = Value.ToInt("numFriendsAddedAtStart");
		if (verbose)	Utils.DebugLog("errand numFriendsAddedAtStart: " + errand.numFriendsAddedAtStart);
		errand.numMessagesSentAtStart = Value.ToInt("numMessagesSentAtStart");
		if (verbose)	Utils.DebugLog("errand numMessagesSentAtStart: " + errand.numMessagesSentAtStart);
		
		return errand;
	}
	
}
