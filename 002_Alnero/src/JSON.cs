/*
 * Reads and writes JSON text for a small object model. Serializing walks values recursively
 * through Write and WriteString. Parsing is a recursive descent: Parse, ParseString, SkipSpace and
 * Expect share one cursor, passed by ref, which each call advances past whatever it consumed.
 * Setting serialized is the only entry to the parser, and it accepts only text whose top value is
 * an object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// A JSON object: named values in the order they were set. Values are strings, numbers, bools,
/// null, nested JSON objects and lists (parsed arrays come back as List&lt;object&gt;, parsed
/// integers as long). serialized reads and writes the text form with the invariant culture. The
/// typed getters read a missing key as 0, false or null.
/// </summary>
public class JSON
{
	/// <summary>
	/// Internal so WebData.DictFromBytes can hand this dictionary out directly. Setting serialized
	/// swaps in a new dictionary, so a reference taken earlier keeps the old fields.
	/// </summary>
	internal Dictionary<string, object> fields = new Dictionary<string, object>();

	public object this[string key]
	{
		get
		{
			object value;
			// A missing key leaves value null, so a missing key and a JSON null read the same way,
			// and the typed getters rely on that.
			fields.TryGetValue(key, out value);
			return value;
		}
		set { fields[key] = value; }
	}

	/// <summary>
	/// Setting parses the text (null or blank gives an empty object) and replaces every field.
	/// </summary>
	public string serialized
	{
		get { return Text(this); }
		set
		{
			// Cleared before the blank check, so blank text empties the object instead of keeping
			// the old fields.
			fields = new Dictionary<string, object>();
			if (string.IsNullOrWhiteSpace(value))
				return;
			int at = 0;
			// Only the first value is read; any text after it is ignored. A top-level array such
			// as "[1]" gives a List, not a JSON, and fails the check below.
			JSON parsed = Parse(value, ref at) as JSON;
			if (parsed == null)
				throw new FormatException("JSON text is not an object");
			fields = parsed.fields;
		}
	}

	public bool ContainsJSON(string key)
	{
		return fields.ContainsKey(key);
	}

	public List<string> GetFieldsContaining(string part)
	{
		List<string> keys = new List<string>();
		foreach (string key in fields.Keys)
		{
			if (key.Contains(part))
				keys.Add(key);
		}
		return keys;
	}

	/// <summary>
	/// Strings as they are; any other value as its JSON text (numbers in the invariant culture).
	/// </summary>
	public string ToString(string key)
	{
		object value = this[key];
		// For example a parsed 3L gives "3", and a nested object gives its object text.
		return value == null ? null : (value as string ?? Text(value));
	}

	public int ToInt(string key)
	{
		object value = this[key];
		// Parsed numbers are long or double. Convert throws OverflowException for a long outside
		// int range and rounds a double, to even at .5, so 2.5 gives 2.
		return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public float ToFloat(string key)
	{
		object value = this[key];
		return value == null ? 0f : Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	public double ToDouble(string key)
	{
		object value = this[key];
		return value == null ? 0.0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
	}

	public bool ToBoolean(string key)
	{
		object value = this[key];
		// A string value is accepted only if it spells a boolean; any other string throws
		// FormatException.
		return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
	}

	public JSON ToJSON(string key)
	{
		return this[key] as JSON;
	}

	/// <summary>
	/// The list under key with each entry converted to T (numbers become strings for T string), or
	/// null when the key holds no list.
	/// </summary>
	public T[] ToArray<T>(string key)
	{
		IList list = this[key] as IList;
		if (list == null)
			return null;
		T[] result = new T[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			object value = list[i];
			// For T int, a parsed 5L is converted to 5. For T string, 5L is written as "5" instead
			// of being converted.
			if (value != null && !(value is T))
				value = typeof(T) == typeof(string) ? Text(value) : Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			result[i] = (T)value;
		}
		return result;
	}

	/// <summary>
	/// JSON text of a value: JSON objects and string-keyed dictionaries as objects, other
	/// enumerables as arrays.
	/// </summary>
	internal static string Text(object value)
	{
		StringBuilder text = new StringBuilder();
		Write(text, value);
		return text.ToString();
	}

	static void Write(StringBuilder text, object value)
	{
		if (value == null)
		{
			text.Append("null");
		}
		else if (value is string)
		{
			WriteString(text, (string)value);
		}
		else if (value is bool)
		{
			text.Append((bool)value ? "true" : "false");
		}
		else if (value is JSON || value is IDictionary<string, object>)
		{
			IDictionary<string, object> entries = value is JSON ? ((JSON)value).fields : (IDictionary<string, object>)value;
			text.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, object> entry in entries)
			{
				if (!first)
					text.Append(',');
				first = false;
				WriteString(text, entry.Key);
				text.Append(':');
				Write(text, entry.Value);
			}
			text.Append('}');
		}
		else if (value is IEnumerable)
		{
			text.Append('[');
			bool first = true;
			// Strings are caught by an earlier branch, so they never reach here and are never
			// written as arrays of characters.
			foreach (object entry in (IEnumerable)value)
			{
				if (!first)
					text.Append(',');
				first = false;
				Write(text, entry);
			}
			text.Append(']');
		}
		else
		{
			// Any other value must be IFormattable. The invariant culture keeps 1.5f written as
			// "1.5" on every device.
			text.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		}
	}

	static void WriteString(StringBuilder text, string value)
	{
		text.Append('"');
		foreach (char c in value)
		{
			switch (c)
			{
			case '"': text.Append("\\\""); break;
			case '\\': text.Append("\\\\"); break;
			case '\n': text.Append("\\n"); break;
			case '\r': text.Append("\\r"); break;
			case '\t': text.Append("\\t"); break;
			default:
				if (c < ' ')
					text.Append("\\u").Append(((int)c).ToString("x4"));
				else
					text.Append(c);
				break;
			}
		}
		text.Append('"');
	}

	static object Parse(string text, ref int at)
	{
		SkipSpace(text, ref at);
		if (at >= text.Length)
			throw new FormatException("JSON text ends early");
		char c = text[at];
		if (c == '{')
		{
			JSON json = new JSON();
			at++;
			SkipSpace(text, ref at);
			if (text[at] == '}')
			{
				at++;
				return json;
			}
			while (true)
			{
				SkipSpace(text, ref at);
				string key = ParseString(text, ref at);
				SkipSpace(text, ref at);
				Expect(text, ref at, ':');
				// A repeated key keeps only its last value.
				json.fields[key] = Parse(text, ref at);
				SkipSpace(text, ref at);
				// After each value, a comma means another entry follows; any other character must
				// be the closing brace, which Expect checks.
				if (text[at] != ',')
					break;
				at++;
			}
			Expect(text, ref at, '}');
			return json;
		}
		if (c == '[')
		{
			List<object> list = new List<object>();
			at++;
			SkipSpace(text, ref at);
			if (text[at] == ']')
			{
				at++;
				return list;
			}
			while (true)
			{
				list.Add(Parse(text, ref at));
				SkipSpace(text, ref at);
				if (text[at] != ',')
					break;
				at++;
			}
			Expect(text, ref at, ']');
			return list;
		}
		if (c == '"')
			return ParseString(text, ref at);
		foreach (string word in new string[] { "true", "false", "null" })
		{
			// The literal is matched by an ordinal compare of the next characters at the cursor.
			if (string.CompareOrdinal(text, at, word, 0, word.Length) == 0)
			{
				at += word.Length;
				return word == "null" ? null : (object)(word == "true");
			}
		}
		int start = at;
		// An unexpected character gives an empty number string, which double.Parse rejects with a
		// FormatException.
		while (at < text.Length && "+-.0123456789eE".IndexOf(text[at]) >= 0)
			at++;
		string number = text.Substring(start, at - start);
		long whole;
		// "42" becomes 42L. "4.2e1", "1.5" and integers too big for long become double.
		if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
			return whole;
		return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static string ParseString(string text, ref int at)
	{
		Expect(text, ref at, '"');
		StringBuilder value = new StringBuilder();
		// Reads until an unescaped quote. An escaped quote goes through the default case below, so
		// it does not end the string.
		while (text[at] != '"')
		{
			char c = text[at++];
			if (c != '\\')
			{
				value.Append(c);
				continue;
			}
			c = text[at++];
			switch (c)
			{
			case 'b': value.Append('\b'); break;
			case 'f': value.Append('\f'); break;
			case 'n': value.Append('\n'); break;
			case 'r': value.Append('\r'); break;
			case 't': value.Append('\t'); break;
			case 'u':
				value.Append((char)int.Parse(text.Substring(at, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
				at += 4;
				break;
			// Covers \", \\ and \/ by appending the character that follows the backslash.
			default: value.Append(c); break;
			}
		}
		// Steps past the closing quote.
		at++;
		return value.ToString();
	}

	static void SkipSpace(string text, ref int at)
	{
		while (at < text.Length && char.IsWhiteSpace(text[at]))
			at++;
	}

	static void Expect(string text, ref int at, char c)
	{
		if (at >= text.Length || text[at] != c)
			throw new FormatException("JSON text: '" + c + "' expected at " + at);
		// Advances only after a match, so the cursor points just past the expected character.
		at++;
	}
}
