// Stand-in for Prime31's Etcetera plugin: the web view opens the address as Application.OpenURL does
// (which prints it).
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showWebView(string url)
	{
		Application.OpenURL(url);
	}
}
