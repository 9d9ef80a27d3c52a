using System.Collections.Generic;

/// <summary>
/// The game's texts in the player's language (PreHelpers.GetLanguageCode): the key and text rows of
/// the Localisations_&lt;CODE&gt; and MyStory_&lt;CODE&gt; sheets (Resources
/// "Localisations/Localisations_EN", "MyStory/MyStory_EN", ..., or the data folder's files, see
/// SheetReader). A language without its own sheet reads the English one.
/// </summary>
public static class TextManager
{
	static Dictionary<string, string> texts = null;
	static List<string> friendMessageKeys = new List<string>();

	/// <summary>
	/// Loads the texts ahead of their first use.
	/// </summary>
	public static void Touch()
	{
		Load();
	}

	/// <summary>
	/// A key with no text gives the key itself.
	/// </summary>
	public static string GetText(string key)
	{
		Load();
		string text;
		if (key != null && texts.TryGetValue(key, out text))
			return text;
		return key;
	}

	/// <summary>
	/// The keys of the messages a player can send a friend (MSG_FRIEND_...), in sheet order.
	/// </summary>
	public static List<string> GetFriendMessageKeys()
	{
		Load();
		return friendMessageKeys;
	}

	/// <summary>
	/// The name of a fairy power, PlayerManager.FairyPower: 0 fire to 5 technology (houses 2 to 7).
	/// </summary>
	public static string GetFairyPowerType(int power)
	{
		switch (power)
		{
			case 0: return GetText("POPUP_FIRE");
			case 1: return GetText("POPUP_LIGHT");
			case 2: return GetText("POPUP_LIFE");
			case 3: return GetText("POPUP_MORPHIX");
			case 4: return GetText("POPUP_AIR");
			case 5: return GetText("POPUP_MAGITECH");
		}
		return string.Empty;
	}

	static void Load()
	{
		if (texts != null)
			return;

		texts = new Dictionary<string, string>();
		string code = PreHelpers.GetLanguageCode().ToUpper();
		LoadSheet("Localisations", code);
		LoadSheet("MyStory", code);
	}

	static void LoadSheet(string sheet, string code)
	{
		List<string[]> rows = SheetReader.ReadRows(sheet + "_" + code, sheet + "/" + sheet + "_" + code, 2);
		if (rows.Count == 0 && code != "EN")
			rows = SheetReader.ReadRows(sheet + "_EN", sheet + "/" + sheet + "_EN", 2);

		foreach (string[] row in rows)
		{
			if (texts.ContainsKey(row[0]))
				continue;
			texts.Add(row[0], row[1]);
			if (row[0].StartsWith("MSG_FRIEND_"))
				friendMessageKeys.Add(row[0]);
		}
	}
}
