using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Checks names against the words of Resources "textfiles/profanity", one a line.
/// </summary>
public static class ProfanityFilter
{
	static List<string> badWords = null;

	/// <summary>
	/// True when the text contains a listed word anywhere, in any case.
	/// </summary>
	public static bool DoesStringContainBadWords(string text)
	{
		if (badWords == null)
		{
			badWords = new List<string>();
			TextAsset asset = (TextAsset)Resources.Load("textfiles/profanity", typeof(TextAsset));
			if (asset != null)
			{
				foreach (string line in asset.text.Split('\n'))
				{
					if (line.Trim() != string.Empty)
						badWords.Add(line.Trim().ToLower());
				}
			}
		}

		string lowerText = text.ToLower();
		foreach (string word in badWords)
		{
			if (lowerText.Contains(word))
				return true;
		}
		return false;
	}
}
