// Stand-in for the YouTube player plugin's delegate component: passes the player's state on.
using System;
using UnityEngine;

public class IYoutubeDelegate : MonoBehaviour
{
	public enum MPMoviePlaybackState
	{
		MPMoviePlaybackStatePlaying,
		MPMoviePlaybackStateFinish
	}

	public Action<MPMoviePlaybackState> MPMoviePlaybackStateCallback;
}
