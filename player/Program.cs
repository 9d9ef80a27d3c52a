using System;
using System.IO;
using UnityEngine;

// The start: does the host's part. Boots the engine stand-in with the scene and prefab tables,
// loads scene Intro (or the one named) and reads one command a line from standard input:
//   tap NAME | touch X Y | drag X1 Y1 X2 Y2 | pinch X Y D1 D2 | key KEYCODE [KEYCODE...] | type NAME TEXT
//   wait SECONDS | show | net on|off | quit
public static class Program
{
	public static int Main(string[] args)
	{
		string server = null, data = "data", scene = "Intro";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
			case "--server": server = args[i + 1]; break;
			case "--data": data = args[i + 1]; break;
			case "--scene": scene = args[i + 1]; break;
			default: Console.Error.WriteLine("usage: player [--server URL] [--data DIR] [--scene NAME]"); return 2;
			}
		}
		Start(server, data, scene);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			if (!Command(line))
				break;
		return 0;
	}

	// Boots the engine, points the game at its server and loads the first scene.
	public static void Start(string server, string dataDir, string scene)
	{
		Host.Boot(Path.GetFullPath(dataDir));
		if (server != null)
			ServerManager.ServerUrl = server;
		Scenes.Register();
		Host.LoadScene(scene);
		Host.Frame();
	}

	// Runs one typed command; false when the session should end.
	public static bool Command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return true;
		try
		{
			switch (w[0])
			{
			case "tap": Host.Tap(Rest(line, 1)); break;
			case "touch": Host.Touch(F(w[1]), F(w[2])); break;
			case "drag": Host.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
			case "pinch": Host.Pinch(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
			case "key": Host.Key(Array.ConvertAll(w[1..], k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true))); break;
			case "type": Host.Type(w[1], Rest(line, 2)); break;
			case "wait": Host.Run(F(w[1])); break;
			case "show": Console.Write(Host.Show()); break;
			case "net": Host.Reachability = w[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Console.WriteLine("bad command: " + line.Trim());
		}
		return true;
	}

	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	// The text after the first n words of the line.
	static string Rest(string line, int n)
	{
		string s = line.Trim();
		for (int i = 0; i < n; i++)
			s = s.Substring(s.IndexOf(' ') + 1).TrimStart();
		return s;
	}
}
