// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass (the Android device: calls and fields give empty strings, zeros, false and further stand-in objects) and SystemInfo.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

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

		public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }
		public T Get<T>(string fieldName) { return Blank<T>(); }
		public T GetStatic<T>(string fieldName) { return Blank<T>(); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class SystemInfo
	{
		// The same id on every run; PlayerPrefs do not hold it.
		public static string deviceUniqueIdentifier { get { return "5a1e7c0de5a1e7c0de5a1e7c0de5a1e7"; } }
	}
}
