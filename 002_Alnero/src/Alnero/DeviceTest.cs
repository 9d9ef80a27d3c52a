/*
 * Collects Android device details and one value read from the installed package into static fields
 * for later reporting. Init reads the manufacturer and model from a Java class named through Fusc.
 * It then reaches the application info through the current activity and builds a Java object from
 * a path field of that info. It reads a long from one entry of that object into Feature, folds in
 * a debug bit and XORs Feature with a fixed constant. SetShopInfo runs Init first if it has not
 * run, then sets the suffix that Model appends. ToDict and GetJSON expose the values under "man",
 * "mod" and "feat".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alnero
{
	public class DeviceTest
	{
		/// <summary>
		/// Null until Init runs; SetShopInfo and GetJSON use null to mean Init has not happened.
		/// </summary>
		public static string Manufacturer;
		public static string Model
		{
			// Returns the raw model plus the shop suffix, for example raw "X1" after
			// SetShopInfo(true) gives "X1.".
			get
			{
                return m_Model + m_ShopCode;
			}
		}
        public static long Feature;
        public static bool Debuggable;

        public static bool LandscapeInverted;

        private static string m_Model;
		/// <summary>
		/// Stays empty until SetShopInfo, so Model returns the bare model before then.
		/// </summary>
		private static string m_ShopCode = string.Empty;

	    // fusc.
	    private static string Fusc(string mangled)
	    {
			// 1) '&' replace with "-"
			string temp = string.Empty;
			// The first pass expands marker characters, so temp can be longer than the input: '*'
			// becomes three characters and '%' becomes four.
			for (int ch_ndx = 0; ch_ndx < mangled.Length; ch_ndx++)
			{
				switch (mangled[ch_ndx])
				{
				case '&':
					temp += "-";
					break;
				case '*':
					temp += "fds";
					break;
				case '%':
					temp += "-cdw";
					break;
				default:
					temp += mangled[ch_ndx];
					break;
				}
			}

        	// 2) Strings Method #06: Go through each character in the string, adding 1 to its stored integer value.
			char[] temp_array = new char[temp.Length];
			// The second pass raises every character by one code point, including the inserted
			// replacements, so "abc" becomes "bcd".
			for (int ch_ndx = 0, count = temp_array.Length; ch_ndx < count; ch_ndx++)
			{
				temp_array[ch_ndx] = (char) (temp[ch_ndx] + 1);
			}

        	// 3) Reassemble the String
			return new string(temp_array);
	    }

        /// <summary>
        /// Every Java name and member string below goes through Fusc, so each literal is written
        /// one code point lower than the name actually used.
        /// </summary>
        public static void Init()
        {
    		// Get the Manufacturer
        	AndroidJavaClass BuildClass = new AndroidJavaClass(Fusc("`mcqnhc&nr&Athkc"));
			Manufacturer = BuildClass.GetStatic<string>("MANUFACTURER");
			m_Model = BuildClass.GetStatic<string>("MODEL");

			// Get the Current Activity for ApplicationInfo
        	AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        	AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>(Fusc("btqqdms@bshuhsx"));

			// Get the App Info via getApplicationInfo
			AndroidJavaObject appInfo = currentActivity.Call<AndroidJavaObject>(Fusc("*@ookhb`shnmHmen"));
			string sourcePath = appInfo.Get<string>(Fusc("rntqbdChq"));

			// Get the APK Size/CRC values via APK
			AndroidJavaObject zf = new AndroidJavaObject(Fusc("i`u`&tshk&yho&YhoEhkd"), sourcePath);
			AndroidJavaObject dexEntry = zf.Call<AndroidJavaObject>("getEntry", Fusc("bk`rrdr%"));
			// If the entry is absent, Feature keeps its earlier value (0 on the first run) before
			// the debug bit and the XOR are applied.
			if (dexEntry != null)
			{
				Feature = dexEntry.Call<long>(Fusc("*Bqb"));
			}

            // Determine whether APK is debugging
            Debuggable = (appInfo.Get<int>(Fusc("ek`fr")) & 2) != 0;
            // A debuggable build flips bit 2, so the same entry value reports a different Feature
            // in debug and non-debug builds.
            if (Debuggable)
                Feature ^= 2;

            // Obfuscate slightly.
            Feature ^= 43379;
        }

		/// <summary>
		/// Init runs only while Manufacturer is null, so repeated calls do not repeat the Java
		/// lookups; true sets suffix "." and false sets "?".
		/// </summary>
		public static void SetShopInfo(bool shopOK)
		{
			if (Manufacturer == null)
				Init();

			m_ShopCode = shopOK
				? "."
				: "?";
		}

		public static IDictionary<string, object> ToDict()
		{
			return WebData.QuickDict(
				"man", Manufacturer,
				"mod", Model,
				"feat", Feature
				);
		}

		public static JSON GetJSON()
		{
			if (Manufacturer == null || Model == null)
				return null;

			JSON json = new JSON();
			json["man"] = Manufacturer;
			json["mod"] = Model;
			json["feat"] = Feature;
			return json;
		}
	}
}
