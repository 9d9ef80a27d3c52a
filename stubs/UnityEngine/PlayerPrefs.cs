// Stand-in for Unity's PlayerPrefs: ints, floats and strings by key, written through to PlayerPrefs.json in the data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// key -> [type ("i", "f" or "s"), value in invariant text]
		static Dictionary<string, string[]> prefs = new Dictionary<string, string[]>();
		static string file;

		// Host.Boot: forgets what is held and loads the file kept in dataPath, if any.
		internal static void HostLoad(string dataPath)
		{
			file = Path.Combine(dataPath, "PlayerPrefs.json");
			prefs = File.Exists(file)
				? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file))
				: new Dictionary<string, string[]>();
		}

		static string Get(string key, string type)
		{
			string[] v;
			return prefs.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}
		static void Set(string key, string type, string value)
		{
			prefs[key] = new[] { type, value };
			// Every change writes the whole file at once, while Unity keeps changes in memory
			// until Save is called or the application quits.
			Save();
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "i");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "f");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }

		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value); }

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			if (prefs.Remove(key))
				Save();
		}
		public static void DeleteAll()
		{
			prefs.Clear();
			Save();
		}
		public static void Save()
		{
			if (file != null)
				File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}
}
