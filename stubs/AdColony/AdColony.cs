// Stand-in for the AdColony plugin (V4VC rewarded videos): no video is ever available; a request to
// show one reports, on the next frame, that no video played and nothing was earned.
using System;

public enum ADCVideoZoneType
{
}

public static class AdColony
{
	public static Action<bool> OnVideoFinished;
	public static Action<bool, string, int> OnV4VCResult;

	/// <summary>There is no ad service to register the app and zones with.</summary>
	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return false;
	}

	public static int GetV4VCAmount(string zoneId)
	{
		return 0;
	}

	public static void OfferV4VC(bool postPopup, string zoneId)
	{
		ShowV4VC(postPopup, zoneId);
	}

	public static void ShowV4VC(bool postPopup, string zoneId)
	{
		Later.Run(0f, () =>
		{
			OnVideoFinished?.Invoke(false);
			OnV4VCResult?.Invoke(false, "", 0);
		});
	}
}
