// Stand-in for the PlayerPrefsX community script: arrays kept in UnityEngine.PlayerPrefs as one
// string each: numbers joined by ',' (invariant culture), strings joined by the caller's separator;
// an empty array is an empty string. A missing key gives an empty array (or the given default).
using System;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetIntArray(string key, int[] value)
	{
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(value, v => v.ToString(CultureInfo.InvariantCulture))));
	}

	public static void SetFloatArray(string key, float[] value)
	{
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(value, v => v.ToString(CultureInfo.InvariantCulture))));
	}

	public static void SetStringArray(string key, char separator, string[] value)
	{
		PlayerPrefs.SetString(key, string.Join(separator.ToString(), value));
	}

	/// <summary>A missing key gives defaultSize entries of defaultValue.</summary>
	public static int[] GetIntArray(string key, int defaultValue = 0, int defaultSize = 0)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			int[] values = new int[defaultSize];
			Array.Fill(values, defaultValue);
			return values;
		}
		return Array.ConvertAll(GetStringArray(key, ','), s => int.Parse(s, CultureInfo.InvariantCulture));
	}

	public static float[] GetFloatArray(string key)
	{
		return Array.ConvertAll(GetStringArray(key, ','), s => float.Parse(s, CultureInfo.InvariantCulture));
	}

	public static string[] GetStringArray(string key, char separator)
	{
		string text = PlayerPrefs.GetString(key);
		return text.Length == 0 ? new string[0] : text.Split(separator);
	}
}
