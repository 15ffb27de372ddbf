/*
 * Static path strings for loading bundles and config on Android, built from Application.dataPath
 * when the class is first used.
 */
using UnityEngine;

public class BuildPath
{
    public static string Platform = "Android";
    public static string HttpPath = "file://" + Application.dataPath + "/AssetsOutput/";   //Just for url
    public static string LocalPath = "jar:file://" + Application.dataPath + "!/assets/"; //Just for url
    /// <summary>
    /// Built from LocalPath and Platform during static initialisation, so changing either later
    /// doesn't update it.
    /// </summary>
    public static string PlatformPath = LocalPath + Platform + "/";
    public static string OtherFolder = "res/other/";
    public static readonly string extensionName = ".assetBundles";
    public static string ConfigFolder = Application.dataPath + "!/assets/";
}
