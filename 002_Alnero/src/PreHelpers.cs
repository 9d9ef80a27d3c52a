using UnityEngine;

public static class PreHelpers
{
	/// <summary>
	/// The two-letter code of the device language the game has texts for: "ru", "it", else "en".
	/// </summary>
	public static string GetLanguageCode()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Russian: return "ru";
			case SystemLanguage.Italian: return "it";
		}
		return "en";
	}
}
