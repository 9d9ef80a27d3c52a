// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass (the Android device: calls give empty strings, zeros, false and further stand-in objects; fields set are kept) and SystemInfo.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		static T Blank<T>()
		{
			Type t = typeof(T);
			if (t == typeof(string))
				return (T)(object)"";
			if (typeof(AndroidJavaObject).IsAssignableFrom(t))
				return (T)(object)new AndroidJavaObject("java.lang.Object");
			if (t.IsArray)
				return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
			return default(T);
		}
		static T Read<T>(Dictionary<string, object> from, string name)
		{
			object v;
			return from.TryGetValue(name, out v) && v is T ? (T)v : Blank<T>();
		}

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return Blank<T>(); }
		public T Get<T>(string fieldName) { return Read<T>(fields, fieldName); }
		public void Set<T>(string fieldName, T val) { fields[fieldName] = val; }
		public T GetStatic<T>(string fieldName) { return Read<T>(statics, className + "." + fieldName); }
		public void SetStatic<T>(string fieldName, T val) { statics[className + "." + fieldName] = val; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class SystemInfo
	{
		// The same id on every run; PlayerPrefs do not hold it.
		public static string deviceUniqueIdentifier { get { return "5a1e7c0de5a1e7c0de5a1e7c0de5a1e7"; } }
		public static string deviceModel { get { return "Stand-in Android Device"; } }
		public static string deviceName { get { return "<unknown>"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int systemMemorySize { get { return 1024; } }
	}
}
