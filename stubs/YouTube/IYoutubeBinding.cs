// Stand-in for the YouTube player plugin's binding: PlayVideo prints the address and reports
// "playing" on the next frame, then "finished" after a short game time, to every IYoutubeDelegate.
using UnityEngine;

public static class IYoutubeBinding
{
	const float VideoSeconds = 2f;

	/// <summary>No player window is shown here, so there is none to close: nothing to set.</summary>
	public static void SetAutoCloseOnComplete(bool autoClose)
	{
	}

	public static bool PlayVideo(string url, string quality)
	{
		Debug.Log("YouTube video: " + url + " (" + quality + ")");
		Later.Run(0f, () => Report(IYoutubeDelegate.MPMoviePlaybackState.MPMoviePlaybackStatePlaying));
		Later.Run(VideoSeconds, () => Report(IYoutubeDelegate.MPMoviePlaybackState.MPMoviePlaybackStateFinish));
		return true;
	}

	static void Report(IYoutubeDelegate.MPMoviePlaybackState state)
	{
		foreach (IYoutubeDelegate listener in Object.FindObjectsOfType<IYoutubeDelegate>())
			listener.MPMoviePlaybackStateCallback?.Invoke(state);
	}
}
