using System.Collections.Generic;

/// <summary>
/// The game settings of the Settings sheet (Resources "Settings/Settings", or Settings.txt in the
/// data folder, see SheetReader). Each row holds a setting name, a fairy level and the value; level
/// -1 is the value at every level that has none of its own, and the value of a setting read
/// without a level.
/// </summary>
public static class SettingsManager
{
	static Dictionary<string, SettingsDataItem> settings = null;

	/// <summary>
	/// Loads the settings ahead of their first use.
	/// </summary>
	public static void Touch()
	{
		Load();
	}

	/// <summary>
	/// The value for the level, else the setting's level -1 value, else defaultValue; a null
	/// defaultValue gives string.Empty, which callers read as "not set".
	/// </summary>
	public static string GetSettingsItem(string setting, int fairyLevel = -1, string defaultValue = null)
	{
		Load();
		SettingsDataItem item;
		if (settings.TryGetValue(setting, out item))
		{
			SettingsDataItemValuePair valuePair = item.GetValuePair(fairyLevel);
			if (valuePair == null)
				valuePair = item.GetValuePair(-1);
			if (valuePair != null)
				return valuePair.value;
		}
		return defaultValue ?? string.Empty;
	}

	static void Load()
	{
		if (settings != null)
			return;

		settings = new Dictionary<string, SettingsDataItem>();
		foreach (string[] row in SheetReader.ReadRows("Settings", "Settings/Settings", 3))
		{
			SettingsDataItem item;
			if (!settings.TryGetValue(row[0], out item))
			{
				item = new SettingsDataItem();
				item.gameSetting = row[0];
				settings.Add(row[0], item);
			}
			item.AddValue(int.Parse(row[1]), row[2]);
		}
	}
}
