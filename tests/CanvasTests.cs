using System.IO;
using System.Reflection;
using DataNameSpace;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the canvas (Content) and of the settings file (VELVERENIni) that the jobs rest on.
/// </summary>
public class CanvasTests
{
    [Fact]
    public void CanvasTakesCachedPicturesIgnoresFailedLoadsAndCountsWhatItShows()
    {
        GameHost host = TestGame.Start();
        Content content = TestGame.Get<Content>("Content");
        string key = BuildPath.OtherFolder + "c-icon-0001.assetBundles";
        ItemData sticker = new ItemData { icon = "c-icon-0001", itemType = ItemType.rolec };
        content.ChangeContent(sticker);
        host.RunUntilIdle();
        Texture2D cached = AssetsMgr.Instance.GetAsset<Texture2D>(key);
        Assert.NotNull(cached);
        content.ChangeContent(sticker);
        Transform stickers = GameHost.Find("Stickers").transform;
        Assert.Equal(2, stickers.childCount);
        BaseContentItem first = stickers.GetChild(0).GetComponent<BaseContentItem>();
        BaseContentItem second = stickers.GetChild(1).GetComponent<BaseContentItem>();
        Assert.Same(cached, second.GetAssets());

        content.m_isChange = false;
        content.ChangeContent(new ItemData { icon = "beijingicon404", itemType = ItemType.bg });
        host.RunUntilIdle();
        Assert.False(content.m_isChange);
        Assert.Null(TestGame.Get<UITexture>("Background").mainTexture);

        first.OnRemoveClick();
        AssetsMgr.Instance.RemoveAssetsByUnUse();
        Assert.Same(cached, AssetsMgr.Instance.GetAsset<Texture2D>(key));
        Assert.True(content.m_isChange);
        second.OnRemoveClick();
        AssetsMgr.Instance.RemoveAssetsByUnUse();
        Assert.Null(AssetsMgr.Instance.GetAsset<Texture2D>(key));
    }

    [Fact]
    public void GuideFlagComesFromAFreshCopyOfTheDefaultAndIsWrittenBack()
    {
        TestGame.Start();
        string dir = Path.Combine(TestGame.SaveFolder, "config");
        File.Delete(Path.Combine(dir, "PlayerSetting.ini"));
        typeof(PlayerSetting).GetField("s_PlayerSetting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.False(PlayerSetting.GuideTabPage);
        PlayerSetting.GuideTabPage = true;
        VELVERENIni ini = new VELVERENIni();
        ini.LoadIni(dir, "PlayerSetting.ini");
        Assert.Equal(1, ini.GetInt("Guide", "GuideTabPage", 0));
    }

    [Fact]
    public void IniGivesTheDefaultForWhatIsMissingAndKeepsOtherLinesOnSet()
    {
        string dir = Path.Combine(TestGame.SaveFolder, "ini");
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "a.ini"), new string[] { "; note", "[A]", "x = 5", "y=five", "", "[B]", "z=1" });
        VELVERENIni ini = new VELVERENIni();
        ini.LoadIni(dir, "a.ini");
        Assert.Equal(5, ini.GetInt("A", "x", 0));
        Assert.Equal(7, ini.GetInt("A", "y", 7));
        Assert.Equal(7, ini.GetInt("A", "z", 7));
        Assert.Equal(7, ini.GetInt("C", "x", 7));
        ini.SetInt("A", "x", 6);
        ini.SetInt("A", "w", 2);
        ini.SetInt("C", "v", 3);
        Assert.Equal(new string[] { "; note", "[A]", "x=6", "y=five", "w=2", "", "[B]", "z=1", "[C]", "v=3" }, File.ReadAllLines(Path.Combine(dir, "a.ini")));
    }
}
