/*
 * Works out storage directories: the Android external storage root through JNI, a capture folder
 * under it, and an app data folder chosen by platform. GlobalValue derives the config folder from
 * that app folder.
 */
using UnityEngine;

public class GlobalFunc
{
    public static string GetStorageRootDir()
    {
        // Calls Android's Environment.getExternalStorageDirectory and returns its path as a
        // string, so this needs the Android runtime.
        using ( AndroidJavaClass jc = new AndroidJavaClass("android.os.Environment") )
        {
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
            return jo.Call<string>("toString");
        }
    }

    public static string GetCaptureRelativeDir()
    {
        string strScreenshotFolderName = "screenshot/";
        strScreenshotFolderName = "cjjscreenshot/";
        return strScreenshotFolderName;
    }

    public static string GetCaptureAbsoluteDir()
    {
        return GlobalFunc.GetStorageRootDir() + "/" + GetCaptureRelativeDir();
    }
    public static string GetAppDir()
    {
        string strDir = string.Empty;
        // Web players, macOS players, iOS and Android use persistentDataPath. Every other
        // platform, such as the editor, uses the folder above the data folder.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer
            || Application.platform == RuntimePlatform.OSXWebPlayer
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            strDir = Application.persistentDataPath + "/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            strDir = Application.persistentDataPath + "/";
        }
        else
        {
            strDir = Application.dataPath + "/../";
        }
        return strDir;
    }
}


public class GlobalValue
{
    /// <summary>
    /// Computed once, when GlobalValue is first used.
    /// </summary>
    public static string s_ConfigDir = GlobalFunc.GetAppDir() + "config/";
}
