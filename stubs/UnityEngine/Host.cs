// Stand-in for what the Unity player does around the scripts: the scene and prefab tables, frames, input gestures, Show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool QuitRequested;

		// Hooks of the UI stand-ins (registered from a [ModuleInitializer]) and of other stand-ins' state reset by Boot.
		internal static readonly List<Func<GameObject, bool>> TapHandlers = new List<Func<GameObject, bool>>();
		internal static readonly List<Func<GameObject, string, bool>> TypeHandlers = new List<Func<GameObject, string, bool>>();
		internal static readonly List<Action> BootHandlers = new List<Action>();

		public static void Boot(string dataPath)
		{
			Engine.Reset();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			Random.Reset();
			QuitRequested = false;
			Application.loadedLevelName = "";
			guiShown.Clear();
			lastGui.Clear();
			guiPress = guiTyped = null;
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			PlayerPrefs.HostLoad(dataPath);
			foreach (Action a in BootHandlers)
				a();
		}

		public static void LoadScene(string name) { Engine.LoadNow(name); }

		public static void Frame()
		{
			WWW.AwaitPending();
			Engine.Frame();
			Input.EndFrame();
		}
		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Ceiling(seconds * 60f - 1e-3f); i < n && !QuitRequested; i++)
				Frame();
		}

		// ---- input gestures (screen pixels, origin bottom left as in Unity) ----
		// NAME#N taps the Nth (from 1) active object of that name or path, for list entries that share a name.
		public static void Tap(string nameOrPath)
		{
			GameObject go = Nth(nameOrPath) ?? GameObject.Find(nameOrPath);
			if (go != null)
				Tap(go);
			else if (lastGui.Contains("button: " + nameOrPath))
			{
				guiPress = nameOrPath;
				Frame();
			}
			else
				Console.WriteLine("tap: no active object or button named " + nameOrPath);
		}
		static GameObject Nth(string nameOrPath)
		{
			int hash = nameOrPath.LastIndexOf('#'), n;
			if (hash < 0 || !int.TryParse(nameOrPath.Substring(hash + 1), out n))
				return null;
			string name = nameOrPath.Substring(0, hash);
			List<GameObject> all = Engine.SceneObjects().FindAll(g => g.activeInHierarchy && (g.name == name || Engine.PathOf(g).EndsWith("/" + name)));
			return n >= 1 && n <= all.Count ? all[n - 1] : null;
		}
		static void Tap(GameObject go)
		{
			if (Handled(TapHandlers, h => h(go)))
				return;
			Vector3 p = ScreenPoint(go);
			Touch(p.x, p.y);
		}
		// The first handler that takes the gesture (or throws) ends it with a frame.
		static bool Handled<T>(List<T> handlers, Func<T, bool> take)
		{
			foreach (T h in handlers.ToArray())
			{
				bool done;
				try
				{
					done = take(h);
				}
				catch (Exception e)
				{
					Engine.Report(e);
					done = true;
				}
				if (done)
				{
					Frame();
					return true;
				}
			}
			return false;
		}
		public static void Touch(float x, float y)
		{
			Input.Set(TouchPhase.Began, new Vector2(x, y), new Vector2(0f, 0f));
			Frame();
			Input.Set(TouchPhase.Ended, new Vector2(x, y), new Vector2(0f, 0f));
			Frame();
		}
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			const int steps = 10;
			Vector2 a = new Vector2(x1, y1), d = new Vector2((x2 - x1) / steps, (y2 - y1) / steps);
			Input.Set(TouchPhase.Began, a, new Vector2(0f, 0f));
			Frame();
			for (int i = 1; i <= steps; i++)
			{
				Input.Set(TouchPhase.Moved, a + d * i, d);
				Frame();
			}
			Input.Set(TouchPhase.Ended, new Vector2(x2, y2), new Vector2(0f, 0f));
			Frame();
		}
		// Two fingers centred on (x, y), d1 pixels apart moving to d2 apart (a spread or a pinch).
		public static void Pinch(float x, float y, float d1, float d2)
		{
			const int steps = 10;
			for (int i = 0; i <= steps + 1; i++)
			{
				float h = (d1 + (d2 - d1) * Math.Min(i, steps) / steps) / 2f, dh = i == 0 || i > steps ? 0f : (d2 - d1) / steps / 2f;
				TouchPhase phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
				Input.Set(phase, new Vector2(x - h, y), new Vector2(-dh, 0f));
				Input.AddTouch(phase, new Vector2(x + h, y), new Vector2(dh, 0f));
				Frame();
			}
		}
		// Keys pressed together (e.g. LeftAlt and R), held for one frame.
		public static void Key(params KeyCode[] keys)
		{
			foreach (KeyCode key in keys)
				Input.SetKey(key, true);
			Frame();
			foreach (KeyCode key in keys)
				Input.SetKey(key, false);
			Frame();
		}
		public static void Type(string nameOrPath, string text)
		{
			GameObject go = GameObject.Find(nameOrPath);
			if (go != null && Handled(TypeHandlers, h => h(go, text)))
				return;
			if (go == null && lastGui.Exists(l => l.StartsWith("textfield: ")))
			{
				guiTyped = text;
				Frame();
			}
			else
				Console.WriteLine("type: nothing takes text at " + nameOrPath);
		}

		// Where an object is on screen: the centre of its collider (else its position) seen by the nearest camera that draws its layer.
		static Vector3 ScreenPoint(GameObject go)
		{
			Camera cam = null;
			foreach (Camera c in Camera.allCameras)
				if ((c.cullingMask & (1 << go.layer)) != 0 && (cam == null || c.depth > cam.depth))
					cam = c;
			if (cam == null)
				cam = Camera.main;
			Collider col = go.GetComponent<Collider>();
			Vector3 p = col != null ? col.bounds.center : go.transform.position;
			return cam == null ? p : cam.WorldToScreenPoint(p);
		}

		// ---- what is shown ----
		public static string Show()
		{
			StringBuilder sb = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
			foreach (GameObject go in Engine.SceneObjects())
				if (go.m_tr.m_parent == null)
					ShowTree(go, sb);
			foreach (string l in lastGui)
				sb.Append("gui ").Append(l).Append('\n');
			return sb.ToString();
		}
		static void ShowTree(GameObject go, StringBuilder sb)
		{
			if (!go.activeInHierarchy)
				return;
			List<string> parts = new List<string>();
			foreach (Component c in go.m_comps)
			{
				string d = c.m_dead ? null : c.HostDescribe();
				if (d != null)
					parts.Add(d);
			}
			if (parts.Count > 0)
				sb.Append(Engine.PathOf(go)).Append(": ").Append(string.Join("; ", parts)).Append('\n');
			foreach (Transform t in go.m_tr.m_children.ToArray())
				ShowTree(t.m_go, sb);
		}

		// ---- IMGUI: the GUI stand-in reports each control drawn in an OnGUI pass ----
		static readonly List<string> guiShown = new List<string>(), lastGui = new List<string>();
		static string guiPress, guiTyped;
		internal static void GuiBegin() { guiShown.Clear(); }
		internal static void GuiEnd()
		{
			lastGui.Clear();
			lastGui.AddRange(guiShown);
			guiPress = guiTyped = null;
		}
		// A button or toggle drawn with that name: true when the host tapped it for this pass.
		internal static bool GuiButton(string text)
		{
			guiShown.Add("button: " + text);
			return text == guiPress;
		}
		internal static void GuiLabel(string text)
		{
			if (!string.IsNullOrEmpty(text))
				guiShown.Add("label: " + text);
		}
		// A text field showing that text: the text the host typed, if any, for this pass.
		internal static string GuiTextField(string text)
		{
			guiShown.Add("textfield: " + text);
			return guiTyped ?? text;
		}
	}
}
