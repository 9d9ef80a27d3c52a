using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

// Base of the job tests: each runs the start (player) in its own process, as a person would,
// with a data folder of its own and, where a job needs it, the server stand-in on a free port.
public abstract class JobTest : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "jobtest-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;

	// The server stand-in's address, started on first use.
	protected string ServerUrl
	{
		get
		{
			if (server == null)
			{
				server = new GameServer.Server();
				server.Start(0, Path.Combine(DataDir, "server"));
			}
			return "http://127.0.0.1:" + server.Port + "/";
		}
	}

	// Runs the commands from scene Intro and gives what the start printed. The player's saves
	// stay in PlayerDir between runs.
	protected string Play(params string[] commands)
	{
		return PlayFrom(null, commands);
	}

	// The same from the scene named (a test's own save in PlayerDir can put the player there).
	protected string PlayFrom(string scene, params string[] commands)
	{
		return PlayerRun.Run(PlayerDir, server == null ? null : ServerUrl, scene, commands);
	}

	protected string PlayerDir { get { return Path.Combine(DataDir, "player"); } }

	// A test's own call preparing the player's saves: sets PlayerPrefs entries (int, float or
	// string values) in the file the engine stand-in keeps them in.
	protected void SetPrefs(params object[] keysAndValues)
	{
		string file = Path.Combine(PlayerDir, "PlayerPrefs.json");
		Directory.CreateDirectory(PlayerDir);
		Dictionary<string, string[]> prefs = File.Exists(file)
			? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file))
			: new Dictionary<string, string[]>();
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
		{
			object v = keysAndValues[i + 1];
			string type = v is int ? "i" : v is float ? "f" : "s";
			prefs[(string)keysAndValues[i]] = new[] { type, Convert.ToString(v, CultureInfo.InvariantCulture) };
		}
		File.WriteAllText(file, JsonSerializer.Serialize(prefs));
	}

	public void Dispose()
	{
		if (server != null)
			server.Stop();
		try
		{
			Directory.Delete(DataDir, true);
		}
		catch (IOException)
		{
		}
	}
}
