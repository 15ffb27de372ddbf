/*
 * Exposes native iOS functions to C#. Each DllImport("__Internal") declaration binds to a function
 * linked into the iOS player, and a public static wrapper of the same name without the leading
 * underscore forwards its arguments unchanged. These calls only resolve in an iOS build.
 */
using UnityEngine;
using System.Runtime.InteropServices;
public class InterfaceIphone : MonoBehaviour {

    //save photo
    [DllImport("__Internal")]
    extern static private void _IOSThirdSavePhotos(string strPath, string strFileName);
    static public void IOSThirdSavePhotos(string strPath, string strFileName)
    {
        _IOSThirdSavePhotos(strPath, strFileName);
    }


    //share weibo
    [DllImport("__Internal")]
    extern static private void _IOSThirdShareSDKShareProcess(string strPath,string strTitle);
    static public void IOSThirdShareSDKShareProcess(string strPath, string strTitle)
    {
        _IOSThirdShareSDKShareProcess(strPath, strTitle);
    }

    //信息弹窗
    [DllImport("__Internal")]
    extern static private void _ShowOkayAlter(string strTitle, string strMessage);
    static public void ShowOkayAlter(string strTitle, string strMessage)
    {
        _ShowOkayAlter(strTitle, strMessage);
    }

    [DllImport("__Internal")]
    extern static private void _ShowOkayCancelAlter(string strTitle, string strMessage, string strCallback);
    /// <summary>
    /// strCallback is passed on as a plain string, like the title and message.
    /// </summary>
    static public void ShowOkayCancelAlter(string strTitle, string strMessage, string strCallback)
    {
        _ShowOkayCancelAlter(strTitle, strMessage, strCallback);
    }
}
