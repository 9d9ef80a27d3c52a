using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Base of the job tests: each runs the start (player) in its own process, as a person would,
// with a data folder of its own and, where a job needs it, the server stand-in on a free port.
public abstract class JobTest : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "jobtest-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;

	// The server stand-in, from the test's own state file where one is given; started once.
	protected void StartServer(GameServer.State state = null)
	{
		if (state != null)
		{
			Directory.CreateDirectory(Path.Combine(DataDir, "server"));
			File.WriteAllText(Path.Combine(DataDir, "server", "state.json"), JsonSerializer.Serialize(state, new JsonSerializerOptions { IncludeFields = true }));
		}
		if (server == null)
		{
			server = new GameServer.Server();
			server.Start(0, Path.Combine(DataDir, "server"));
		}
	}

	// The server stand-in's address, started on first use.
	protected string ServerUrl
	{
		get
		{
			StartServer();
			return "http://127.0.0.1:" + server.Port + "/";
		}
	}

	// A server state with these settings (name, value, ...) and two packs on its list.
	protected static GameServer.State ServerState(params string[] settings)
	{
		GameServer.State state = new GameServer.State();
		for (int i = 0; i + 1 < settings.Length; i += 2)
			state.Settings[settings[i]] = settings[i + 1];
		state.Resources["pack"].Add(JsonNode.Parse("{\"code\":\"Pack01\",\"head\":\"Spring Style\",\"text\":\"A top and a skirt.\",\"price\":150,\"category\":\"avatar\"}"));
		state.Resources["pack"].Add(JsonNode.Parse("{\"code\":\"Pack02\",\"head\":\"Cosy Dorm\",\"text\":\"A rug and a lamp.\",\"price\":120,\"category\":\"dorm\"}"));
		return state;
	}

	// The server's state file as it stands.
	protected string ServerFile() { return File.ReadAllText(Path.Combine(DataDir, "server", "state.json")); }

	// The test's own call to the server stand-in: a POST with a JSON body; gives the answer.
	protected JsonElement Post(string path, string json)
	{
		using (HttpClient c = new HttpClient())
			return JsonDocument.Parse(c.PostAsync(ServerUrl + path, new StringContent(json)).Result.Content.ReadAsStringAsync().Result).RootElement;
	}

	// A player registered by the test's own call, from a device of her own.
	protected JsonElement Register(string nik) { return Post("register", "{\"nik\":\"" + nik + "\",\"dev\":\"" + nik + "\"}"); }

	// That player signed in on the start's device.
	protected JsonElement SignIn(JsonElement p, string nik)
	{
		SetPrefs("ServerUid", p.GetProperty("uid").GetString(), "ServerSecret", p.GetProperty("secret").GetString(), "ServerNick", nik);
		return p;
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
		return PlayerRun.Run(PlayerDir, server == null ? null : ServerUrl, scene, Culture, commands);
	}

	// The start's locale (LC_ALL) where a test sets one.
	protected string Culture;

	protected string PlayerDir { get { return Path.Combine(DataDir, "player"); } }

	// The commands, given one by one or as arrays.
	protected static string[] Cmds(params object[] parts)
	{
		return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
	}

	// What each show printed (from 1), after checking that nothing threw.
	protected static string[] Shows(string log)
	{
		Assert.DoesNotContain("Exception", log);
		return log.Split("scene: ");
	}

	// The PlayerPrefs file as the start left it.
	protected string Prefs() { return File.ReadAllText(Path.Combine(PlayerDir, "PlayerPrefs.json")); }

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

	// The save of a level 2 fairy past the castle's intro who has seen every place: unlocked are the
	// castle's places (bits 1 to 12 of eAlfeaLocation) but the locked ones; then more members.
	internal static string Level2(string name = "Ann", int house = 2, int hearts = 0, int locked = 0, string more = "")
	{
		return "{\"pd\":{\"na\":\"" + name + "\",\"ho\":" + house + ",\"fl\":2,\"cgs\":10,\"cg\":" + hearts + ",\"lu\":" + (8190 & ~locked) + ",\"plv\":16382}" + more + "}";
	}

	// A level 1 fairy with 500 hearts who has been in her dorm before; then any other prefs.
	protected void Visited(params object[] more)
	{
		SetPrefs("playermanager16", "{\"pd\":{\"cg\":500,\"fl\":1,\"plv\":4}}");
		SetPrefs(more);
	}

	// The errand save with every errand of the sheet completed but those given.
	protected static string ErrandsDone(params string[] but)
	{
		List<string> done = new List<string>();
		foreach (Match m in Regex.Matches(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Errands/Errands.txt")), "ERND_0*(\\d+)"))
			if (!done.Contains(m.Groups[1].Value) && !but.Contains(m.Groups[1].Value))
				done.Add(m.Groups[1].Value);
		return "{\"pel\":[{\"id\":" + string.Join(",\"st\":4},{\"id\":", done) + ",\"st\":4}]}";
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
