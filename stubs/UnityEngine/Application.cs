// Stand-in for Unity's Application, Time, Screen and Debug: a fixed 1/60 s frame, an Android device, console logging.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, WindowsWebPlayer, IPhonePlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, German, Italian, Russian }
	public enum ScreenOrientation { LandscapeLeft, LandscapeRight }
	public enum DeviceOrientation { LandscapeLeft, LandscapeRight }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath { get; internal set; } = "";
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get { return Host.Reachability; } }
		/// <summary>
		/// Settable in this stub, unlike Unity, where systemLanguage is read-only and gives the
		/// device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; }

		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		// Progress climbs to 0.9 over frames, then the scene loads at the end of a frame that allows activation.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { m_scene = name };
			Engine.loads.Add(op);
			return op;
		}
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		/// <summary>
		/// This stub sets Host.QuitRequested and calls OnApplicationQuit at once, just for the
		/// first request; Unity shuts the player down.
		/// </summary>
		public static void Quit()
		{
			if (Host.QuitRequested)
				return;
			Host.QuitRequested = true;
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (mb.m_awoken && !mb.m_dead)
					Engine.CallMethod(mb, "OnApplicationQuit", null, false, true);
		}
	}

	public static class Time
	{
		const float Step = 1f / 60f;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			time = deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
		internal static void Advance()
		{
			frameCount++;
			deltaTime = Step * timeScale;
			time += deltaTime;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width { get; } = 1024;
		public static int height { get; } = 768;
		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}
