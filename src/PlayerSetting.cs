/*
 * Keeps player settings in an ini file in the config folder, behind a lazily built private
 * instance. First access creates the folder, calls the Android activity's checkRes method with a
 * destination path and source name when PlayerSetting.ini is missing, loads the file and caches
 * the Guide/GuideTabPage flag. GuideTabPage reads that cached flag and writes changes back through
 * SetInt.
 */
using UnityEngine;
public class PlayerSetting
{
    VELVERENIni m_PlayerSettingData = new VELVERENIni();

    private static PlayerSetting s_PlayerSetting = null;
    private static PlayerSetting playersetting
    {
        get
        {
            if (s_PlayerSetting == null)
            {
                s_PlayerSetting = new PlayerSetting();

                // This runs inside the getter, so the first read or write of GuideTabPage does the
                // directory, Android and file work.
                if (!System.IO.Directory.Exists(GlobalValue.s_ConfigDir))
                {
                    System.IO.Directory.CreateDirectory(GlobalValue.s_ConfigDir);
                }
                if (!System.IO.File.Exists(GlobalValue.s_ConfigDir + "PlayerSetting.ini"))
                {
                    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            string strDstPath = GlobalValue.s_ConfigDir + "PlayerSetting.ini";
                            string strSrcPath = "PlayerSetting.ini";
                            activity.Call("checkRes",  strDstPath, strSrcPath);
                        }
                    }
                }
                s_PlayerSetting.m_PlayerSettingData.LoadIni(GlobalValue.s_ConfigDir, "PlayerSetting.ini");
                // A missing key reads as 0 and so gives false; any nonzero value gives true.
                s_PlayerSetting.m_PlayerSettingData.m_bGuideTabPage = s_PlayerSetting.m_PlayerSettingData.GetInt("Guide", "GuideTabPage", 0) == 0 ? false : true;
            }
            return s_PlayerSetting;
        }
       
    }

    public static bool GuideTabPage
    {
        set
        {
            // An unchanged value skips SetInt, so setting the same value twice writes only once.
            if (playersetting.m_PlayerSettingData.m_bGuideTabPage != value)
            {
                playersetting.m_PlayerSettingData.m_bGuideTabPage = value;
                int intValue = playersetting.m_PlayerSettingData.m_bGuideTabPage ? 1 : 0;
                playersetting.m_PlayerSettingData.SetInt("Guide", "GuideTabPage", intValue);
            }
        }
        get
        {
            return playersetting.m_PlayerSettingData.m_bGuideTabPage;
        }
    }

}
