// Stand-in for Prime31's Facebook plugin (FacebookCombo, FacebookManager): login succeeds on the next
// frame (a test may make it fail) and a share prints what it would send, then reports a post url.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public static class FacebookCombo
{
	/// <summary>Set by a test's own call: the next login fails (FacebookManager.loginFailedEvent).</summary>
	public static bool FailNextLogin;
	static bool session;
	static int posts;

	/// <summary>A fresh start has no session: the stand-in stores none.</summary>
	public static void init()
	{
		session = false;
	}

	public static bool isSessionValid()
	{
		return session;
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Debug.Log("Facebook login, read permissions: " + string.Join(",", permissions));
		bool fail = FailNextLogin;
		FailNextLogin = false;
		Later.Run(0f, () =>
		{
			if (fail)
				FacebookManager.loginFailedEvent?.Invoke(new P31Error("Facebook login failed"));
			else
				session = true;
		});
	}

	public static void showFacebookShareDialog(Dictionary<string, object> parameters)
	{
		List<string> fields = new List<string>();
		foreach (KeyValuePair<string, object> p in parameters)
			fields.Add(p.Key + "=" + p.Value);
		Debug.Log("Facebook share: " + string.Join(", ", fields));
		int post = ++posts;
		Later.Run(0f, () => FacebookManager.dialogCompletedWithUrlEvent?.Invoke("fbconnect://success?post_id=" + post));
	}
}

public static class FacebookManager
{
	public static Action<string> dialogCompletedWithUrlEvent;
	public static Action<P31Error> dialogFailedEvent;
	public static Action<P31Error> loginFailedEvent;
}
