using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12 to 16 and the rules of the shared components that the game's jobs rest on.
/// </summary>
public class ComponentTests
{
    private static string Key(string icon)
    {
        return BuildPath.OtherFolder + icon + ".assetBundles";
    }

    [Fact]
    public void ScreenShotHidesTheObjectWhileItWritesAPngToPictures()
    {
        GameHost host = TestGame.Start();
        string home = Environment.GetEnvironmentVariable("HOME");
        string pictures = Path.Combine(TestGame.SaveFolder, "home", "Pictures");
        Directory.CreateDirectory(pictures);
        Environment.SetEnvironmentVariable("HOME", Path.GetDirectoryName(pictures));
        try
        {
            GameObject menu = GameHost.Find("Menu");
            ScreenShot screenShot = TestGame.Get<ScreenShot>("Camera");
            string name = screenShot.OnSaveClick(menu);
            Assert.False(menu.activeSelf);
            host.RunUntilIdle();
            Assert.True(menu.activeSelf);
            Assert.Equal(Path.Combine(pictures, name + ".png"), screenShot.GetScreenShotFullPath());
            Texture2D saved = new Texture2D(0, 0);
            Assert.True(saved.LoadImage(File.ReadAllBytes(screenShot.GetScreenShotFullPath())));
            Assert.Equal(1280, saved.height);
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
        }
    }

    [Fact]
    public void UIViewportFollowsTheMarkersAsTheSourceCameraSeesThem()
    {
        GameHost host = TestGame.Start();
        Camera source = new GameObject("Source").AddComponent<Camera>();
        source.orthographicSize = Screen.height / 2;
        GameObject topLeft = new GameObject("TopLeft");
        topLeft.transform.localPosition = new Vector3(-260f, 140f, 0f);
        GameObject bottomRight = new GameObject("BottomRight");
        bottomRight.transform.localPosition = new Vector3(-60f, -140f, 0f);
        GameObject viewportObj = new GameObject("Viewport");
        Camera cam = viewportObj.AddComponent<Camera>();
        UIViewport viewport = viewportObj.AddComponent<UIViewport>();
        viewport.sourceCamera = source;
        viewport.topLeft = topLeft.transform;
        viewport.bottomRight = bottomRight.transform;
        viewport.fullSize = 2f;
        host.RunUntilIdle();
        Assert.Equal(100f / 720f, cam.rect.x, 5);
        Assert.Equal(500f / 1280f, cam.rect.y, 5);
        Assert.Equal(200f / 720f, cam.rect.width, 5);
        Assert.Equal(280f / 1280f, cam.rect.height, 5);
        Assert.Equal(2f * 280f / 1280f, cam.orthographicSize, 5);
    }

    [Fact]
    public void AssetsMgrLoadsOneAtATimeQueuedLastFirstOnceEachAndReportsTheEnd()
    {
        GameHost host = TestGame.Start();
        AssetsMgr mgr = AssetsMgr.Instance;
        List<string> done = new List<string>();
        List<string> progress = new List<string>();
        mgr.OnCompleteEvent += (url, www) => done.Add(url == null ? "end" : www == null ? "cached " + url : url);
        mgr.OnProgressEvent += (url, value) => progress.Add(url + " " + value);
        mgr.LoadAssets(Key("beijingicon001"), true);
        mgr.LoadAssets(Key("c-icon-0001"));
        mgr.LoadAssets(Key("nothing"));
        mgr.LoadAssets(Key("w-icon-0001"));
        mgr.LoadAssets(Key("c-icon-0001"));
        mgr.LoadAssets(Key("beijingicon001"));
        host.RunUntilIdle();
        Assert.Equal(new string[] { Key("beijingicon001"), Key("w-icon-0001"), Key("c-icon-0001"), "end" }, done);
        Assert.Equal(new string[] { Key("beijingicon001") + " 1" }, progress);

        done.Clear();
        mgr.SetAsset(Key("w-icon-0001"), new Texture2D(2, 2));
        mgr.LoadAssets(Key("w-icon-0001"));
        Assert.Equal(new string[] { "cached " + Key("w-icon-0001") }, done);
    }

    [Fact]
    public void AssetsMgrCacheKeepsOnlyTexturesInUseWhenDroppingUnused()
    {
        TestGame.Start();
        AssetsMgr mgr = AssetsMgr.Instance;
        Texture2D used = new Texture2D(2, 2);
        Texture2D once = new Texture2D(2, 2);
        mgr.SetAsset("used", used);
        mgr.SetAsset("used", new Texture2D(2, 2));
        mgr.SetAsset("once", once);
        mgr.SetAsset("unused", new Texture2D(2, 2));
        mgr.SetAsset("other", "not a texture");
        AssetBundle bundle = new WWW(BuildPath.PlatformPath + Key("beijingicon001")).assetBundle;
        mgr.SetAsset("bundle", bundle);
        mgr.AddTextureUseCount(used);
        mgr.AddTextureUseCount(used);
        mgr.RemoveTextureUseCount(used);
        mgr.RemoveTextureUseCount(once);
        mgr.AddTextureUseCount(once);
        mgr.RemoveAssetsByUnUse();
        Assert.Same(used, mgr.GetAsset<Texture2D>("used"));
        Assert.Same(once, mgr.GetAsset<Texture2D>("once"));
        Assert.Null(mgr.GetAsset<Texture2D>("unused"));
        Assert.Null(mgr.GetAsset<string>("other"));
        Assert.True(bundle == null);

        mgr.RemoveTextureUseCount(used);
        mgr.RemoveAssetsByUnUse();
        Assert.Null(mgr.GetAsset<Texture2D>("used"));
        mgr.RemoveAsset("once");
        Assert.Null(mgr.GetAsset<Texture2D>("once"));
        mgr.SetAsset("again", used);
        mgr.RemoveAllAssets();
        Assert.Null(mgr.GetAsset<Texture2D>("again"));
    }

    [Fact]
    public void AssetsVersionMapsPathsWithoutAndWithAVersionTable()
    {
        TestGame.Start();
        FieldInfo instance = typeof(AssetsVersion).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static);
        instance.SetValue(null, null);
        AssetsVersion version = AssetsVersion.Instance;
        try
        {
            Assert.Equal(BuildPath.LocalPath + "data/a.txt", version.GetAbsolutePath("data/a.txt", true));
            Assert.Equal(BuildPath.PlatformPath + "res/b", version.GetAbsolutePath(BuildPath.LocalPath + "res/b"));
            Assert.Equal("res/b", version.GetRelativePath("/res/b"));
            Assert.Equal(-1, version.GetVersion("res/b", true));

            version.SetVersion("<assets>\n  <asset name=\"res/b\" md5=\"0f\" size=\"12\" version=\"3\"/>\n</assets>");
            Assert.Equal(3, version.GetVersion(BuildPath.HttpPath + "res/b"));
            Assert.Equal(BuildPath.HttpPath + "res/b", version.GetAbsolutePath("res/b", true));
            Assert.Equal(-1, version.GetVersion("res/c", true));
            Assert.Equal("res/c", version.GetAbsolutePath("res/c", true));
        }
        finally
        {
            instance.SetValue(null, null);
        }
    }

    [DllImport("libc")]
    private static extern int dup(int fd);

    [DllImport("libc")]
    private static extern int dup2(int fd, int fd2);

    [Fact]
    public void InterfaceIphoneCallsReachTheDevice()
    {
        string log = Path.Combine(TestGame.SaveFolder, "ios.txt");
        Directory.CreateDirectory(TestGame.SaveFolder);
        int stdout = dup(1);
        using (FileStream file = new FileStream(log, FileMode.Create))
        {
            dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
            InterfaceIphone.IOSThirdSavePhotos("/photos", "a.png");
            InterfaceIphone.IOSThirdShareSDKShareProcess("/photos/a.png", "title");
            InterfaceIphone.ShowOkayAlter("Saved", "done");
            InterfaceIphone.ShowOkayCancelAlter("New", "sure?", "OnOk");
            dup2(stdout, 1);
        }
        Assert.Equal(new string[]
        {
            "_IOSThirdSavePhotos(/photos, a.png)",
            "_IOSThirdShareSDKShareProcess(/photos/a.png, title)",
            "_ShowOkayAlter(Saved, done)",
            "_ShowOkayCancelAlter(New, sure?, OnOk)",
        }, File.ReadAllLines(log));
    }

    [Fact]
    public void SetIconFitsTheSpriteIn200AndRefusesANameNoAtlasHolds()
    {
        TestGame.Start();
        UISprite sprite = new GameObject("Icon").AddComponent<UISprite>();
        Assert.True(UIIconMgr.Instance().SetIcon("wenziicon-001", sprite));
        Assert.Equal("200x50", sprite.width + "x" + sprite.height);
        Assert.True(UIIconMgr.Instance().SetIcon("c-icon-0002", sprite));
        Assert.Equal("100x200", sprite.width + "x" + sprite.height);
        Assert.Same(UIIconMgr.Instance().GetAtlasBySpriteName("c-icon-0002"), sprite.atlas);
        Assert.False(UIIconMgr.Instance().SetIcon("c-icon-0099", sprite));
        Assert.Equal("c-icon-0002", sprite.spriteName);
    }

    /// <summary>
    /// Asks for a capture in its LateUpdate, while another capture is under way.
    /// </summary>
    private class LateCapture : MonoBehaviour
    {
        public int started;

        void LateUpdate()
        {
            CaptureData.CaptureImage(data => started++, null);
            enabled = false;
        }
    }

    [Fact]
    public void CaptureIsIgnoredWhileOneIsInProgress()
    {
        GameHost host = TestGame.Start();
        int ended = 0;
        CaptureData.CaptureImage(null, data => ended++);
        CaptureData.CaptureImage(null, data => ended += 10);
        LateCapture late = new GameObject("Late").AddComponent<LateCapture>();
        host.RunUntilIdle();
        Assert.Equal(0, late.started);
        Assert.Equal(1, ended);
        Assert.Equal(Screen.width, CaptureData.capturedata.m_texture.width);
    }
}
