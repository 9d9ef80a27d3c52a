// Stand-in for EZ GUI's SpriteText: keeps its text, colour and size, and wraps at maxWidth with a fixed glyph width; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float characterSize = 1f;
	public float maxWidth;
	public bool hidden;

	public string Text { get { return text; } set { text = value; } }
	public Color Color { get { return color; } set { color = value; } }
	public void SetColor(Color c) { color = c; }
	public void SetCharacterSize(float size) { characterSize = size; }
	public void Hide(bool hide) { hidden = hide; }

	// Every glyph counts as half the character size wide; the widest line decides.
	public float GetWidth(string s)
	{
		float w = 0f;
		foreach (string line in (s ?? "").Split('\n'))
			w = Math.Max(w, line.Length * characterSize * 0.5f);
		return w;
	}

	// The text as shown: with a maxWidth, lines too wide are broken at spaces.
	public string DisplayString
	{
		get
		{
			if (maxWidth <= 0f || text == null)
				return text;
			List<string> lines = new List<string>();
			foreach (string line in text.Split('\n'))
			{
				string cur = null;
				foreach (string word in line.Split(' '))
				{
					if (cur != null && GetWidth(cur + " " + word) > maxWidth)
					{
						lines.Add(cur);
						cur = null;
					}
					cur = cur == null ? word : cur + " " + word;
				}
				lines.Add(cur);
			}
			return string.Join("\n", lines);
		}
	}

	internal override string HostDescribe() { return hidden || string.IsNullOrEmpty(text) ? null : "\"" + text + "\""; }
}
