// Stand-in for NGUI's NGUITools, UIRoot, UICamera, TweenPosition and Localization.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null)
			{
				return c;
			}
		}
		return null;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetLayer(child.gameObject, layer);
		}
	}
}

public class UIRoot : MonoBehaviour
{
	// The enabled roots.
	public static List<UIRoot> list = new List<UIRoot>();

	// The UI's height in its own units, whatever the screen's.
	public int activeHeight
	{
		get { return 720; }
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}

public class UICamera : MonoBehaviour
{
	// The object under the touch while NGUIHost delivers a tap to it.
	public static GameObject hoveredObject;
}

// Plays forward while enabled: moves the local position from `from` to `to` over a second, then
// disables itself.
public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;

	float mFactor;

	public void ResetToBeginning()
	{
		mFactor = 0f;
		transform.localPosition = from;
	}

	void Update()
	{
		mFactor = Mathf.Clamp01(mFactor + Time.deltaTime);
		transform.localPosition = from + (to - from) * mFactor;
		if (mFactor >= 1f)
		{
			enabled = false;
		}
	}
}

// Reads the Resources text "Localization" once: CSV with a header row (KEY,English,...); Get gives
// the first language's text, or the key when there is none.
public static class Localization
{
	static Dictionary<string, string> mTable;

	// Boot may point the host at other Resources.
	internal static void Reset()
	{
		mTable = null;
	}

	public static string Get(string key)
	{
		if (mTable == null)
		{
			mTable = new Dictionary<string, string>();
			TextAsset asset = Resources.Load("Localization") as TextAsset;
			if (asset != null)
			{
				string[] lines = asset.text.Replace("\r", "").Split('\n');
				for (int i = 1; i < lines.Length; i++)
				{
					List<string> row = SplitCsv(lines[i]);
					if (row.Count > 1 && row[0].Length > 0)
					{
						mTable[row[0]] = row[1].Replace("\\n", "\n");
					}
				}
			}
		}
		string text;
		return mTable.TryGetValue(key, out text) ? text : key;
	}

	// Fields split at commas; a quoted field may hold commas and doubled quotes.
	static List<string> SplitCsv(string line)
	{
		List<string> fields = new List<string>();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"')
			{
				if (quoted && i + 1 < line.Length && line[i + 1] == '"')
				{
					sb.Append('"');
					i++;
				}
				else
				{
					quoted = !quoted;
				}
			}
			else if (c == ',' && !quoted)
			{
				fields.Add(sb.ToString());
				sb.Length = 0;
			}
			else
			{
				sb.Append(c);
			}
		}
		fields.Add(sb.ToString());
		return fields;
	}
}
