/// <summary>
/// The game's edition. FullVersion would be true only in a build of the full edition; this build
/// can't vouch for that, so it runs as the Lite edition.
/// </summary>
public static class VersionState
{
	public static readonly bool FullVersion = false;

	/// <summary>
	/// The edition's name, reported to analytics and the ad service.
	/// </summary>
	public static string VersionString
	{
		get { return FullVersion ? "Full" : "Lite"; }
	}
}
