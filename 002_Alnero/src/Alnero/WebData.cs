using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Alnero
{
	/// <summary>
	/// Helpers for the dictionaries sent to and received from the web service.
	/// </summary>
	public static class WebData
	{
		/// <summary>
		/// Decodes a UTF-8 JSON object: nested objects come back as JSON, arrays as List&lt;object&gt;.
		/// An empty body gives an empty dictionary.
		/// </summary>
		public static IDictionary<string, object> DictFromBytes(byte[] bytes)
		{
			JSON json = new JSON();
			json.serialized = Encoding.UTF8.GetString(bytes);
			return json.fields;
		}

		/// <summary>
		/// A dictionary from alternating keys and values: QuickDict("badge", 3, "nik", "Ann").
		/// </summary>
		public static IDictionary<string, object> QuickDict(params object[] keysAndValues)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
				dict[(string)keysAndValues[i]] = keysAndValues[i + 1];
			return dict;
		}

		/// <summary>
		/// The value under key as T (numbers converted, e.g. a long read as int), or fallback when
		/// the key is missing or null.
		/// </summary>
		public static T Get<T>(IDictionary<string, object> dict, string key, T fallback)
		{
			object value;
			if (!dict.TryGetValue(key, out value) || value == null)
				return fallback;
			if (value is T)
				return (T)value;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
