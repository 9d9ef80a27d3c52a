/// <summary>
/// Serializable record of a location entry holding a title, a mission identifier, timer text and
/// integer start and end times; the constructor fills empty defaults.
/// </summary>
[System.Serializable]
public class CastleLocationData
{
	public eAlfeaLocation	location;

	public string	title;
	public string	missonID;
	public string	missionTimer;

	public int missionStartTime;
	public int missionEndTime;


	public CastleLocationData()
	{
		location = eAlfeaLocation.NULL;
		
		title			= string.Empty;
		missonID		= string.Empty;
		missionTimer	= string.Empty;

		missionStartTime	= 0;
		missionEndTime		= 0;
	}
	/// <summary>
	/// Builds a new instance with all six fields assigned from this one, so reassigning a field on
	/// either object leaves the other unchanged.
	/// </summary>
	public CastleLocationData Copy()
	{
		return new CastleLocationData()
		{
			location			= this.location,
			title				= this.title,
			missonID			= this.missonID,
			missionTimer		= this.missionTimer,
			missionStartTime	= this.missionStartTime,
			missionEndTime		= this.missionEndTime
		};
	}
}
