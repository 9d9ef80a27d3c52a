// Stand-in for Prime31's Twitter plugin (TwitterCombo, TwitterManager): login succeeds on the next
// frame (a test may make it fail) and a status update prints what it would send, then reports done.
using System;
using UnityEngine;

public static class TwitterCombo
{
	/// <summary>Set by a test's own call: the next login fails (TwitterManager.loginFailedEvent).</summary>
	public static bool FailNextLogin;
	static bool loggedIn;

	/// <summary>A fresh start is logged out: the stand-in stores no login.</summary>
	public static void init(string consumerKey, string consumerSecret)
	{
		loggedIn = false;
	}

	public static bool isLoggedIn()
	{
		return loggedIn;
	}

	public static void showLoginDialog()
	{
		bool fail = FailNextLogin;
		FailNextLogin = false;
		Later.Run(0f, () =>
		{
			if (fail)
			{
				TwitterManager.loginFailedEvent?.Invoke("Twitter login failed");
				return;
			}
			loggedIn = true;
			TwitterManager.loginSucceededEvent?.Invoke("");
		});
	}

	public static void postStatusUpdate(string status, string pathToImage)
	{
		Debug.Log("Twitter status update: " + status + " (image " + pathToImage + ")");
		Later.Run(0f, () => TwitterManager.requestDidFinishEvent?.Invoke(status));
	}
}

public static class TwitterManager
{
	public static Action<string> loginSucceededEvent;
	public static Action<string> loginFailedEvent;
	public static Action<string> requestDidFailEvent;
	public static Action<object> requestDidFinishEvent;
}
