/*
 * On Start, reads the Android build manufacturer and model. It then opens the app's installed file
 * through java.util.zip.ZipFile and stores the CRC of its classes.dex entry in DexCRC.
 */
using UnityEngine;

public class DeviceCheck : MonoBehaviour
{

    /// <summary>
    /// Null until Start has run on some instance of this component.
    /// </summary>
    public static string Manufacturer = null;
    public static string Model;
    public static long DexCRC;

	public enum StoreType
	{
		INVALID = -1,
    	NONE  = 0,
    	APPLE = 1,
    	KINDLE = 2,
    	PLAY = 3,
        SAMSUNG = 4
	}
    public static StoreType Store;

    void Start()
    {

        AndroidJavaClass BuildClass = new AndroidJavaClass("android.os.Build");
        Manufacturer = BuildClass.GetStatic<string>("MANUFACTURER");
        Model = BuildClass.GetStatic<string>("MODEL");

        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject appInfo = currentActivity.Call<AndroidJavaObject>("getApplicationInfo");
        string sourcePath = appInfo.Get<string>("sourceDir");
        AndroidJavaObject zf = new AndroidJavaObject("java.util.zip.ZipFile", sourcePath);
        AndroidJavaObject dexEntry = zf.Call<AndroidJavaObject>("getEntry", "classes.dex");
        // When the file has no classes.dex entry, DexCRC keeps its previous value, 0 by default.
        if (dexEntry != null)
        {
            DexCRC = dexEntry.Call<long>("getCrc");
        }

    }



    void Update()
    {

    }



}
