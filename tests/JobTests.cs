/*
 * Drives the game's scene end to end, checking the guide, the item tabs, sticker placing and
 * editing, preview, save, share, new and the Android log path. Each test starts a fresh GameHost
 * with TestGame.Start, issues text commands through TestGame.Run or direct UICamera clicks, and
 * then inspects scene objects found by name. The helpers share one layout rule: a list object's
 * first child is its grid of icons, and each child of Stickers is one placed sticker.
 * StartWithPicture gives the editing, preview, save, share and new tests a canvas that already has
 * one background and one sticker.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs 1 to 11, run through the start's scene and commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Takes the list's first child as its grid, so index counts icons from 0 in grid order; an
    /// index past the last icon throws from GetChild.
    /// </summary>
    private static GameObject Icon(string list, int index)
    {
        return GameHost.Find(list).transform.GetChild(0).GetChild(index).gameObject;
    }

    /// <summary>
    /// The click must report success, and RunUntilIdle then lets any loading or follow-up work
    /// started by the click finish before the caller asserts.
    /// </summary>
    private static void Tap(GameHost host, GameObject go)
    {
        Assert.True(UICamera.Click(go));
        host.RunUntilIdle();
    }

    /// <summary>
    /// Each child is one sticker: its first child holds the picture, and its second child is shown
    /// only on the most recently tapped sticker.
    /// </summary>
    private static Transform Stickers()
    {
        return GameHost.Find("Stickers").transform;
    }

    /// <summary>
    /// A background, then the role list's first sticker, placed by taps on their icons.
    /// </summary>
    private static GameHost StartWithPicture()
    {
        GameHost host = TestGame.Start();
        TestGame.Run(host, "click TabBg");
        // The tab is opened through Run first, so its grid is built before Icon indexes into it.
        Tap(host, Icon("BGItemList", 0));
        TestGame.Run(host, "click TabRole");
        Tap(host, Icon("RoleItemList", 0));
        return host;
    }

    [Fact]
    public void StartShowsTheMainScreenAndTheGuideOnFirstLaunch()
    {
        // With false, the guide comes up on this start, while TabCommon stays inactive until some
        // tab is clicked.
        TestGame.Start(false);
        Assert.True(GameObject.Find("Menu").activeInHierarchy);
        Assert.True(GameObject.Find("Guide").activeInHierarchy);
        Assert.False(GameHost.Find("TabCommon").activeSelf);
    }

    [Fact]
    public void GuidePagesBySwipesThenIsMarkedSeenAndSkippedNextStart()
    {
        GameHost host = TestGame.Start(false);
        Transform panel = GameObject.Find("GuidePanel").transform;
        TestGame.Run(host, "swipe left", "swipe left");
        // Two left swipes from the start are expected to leave the panel at -2554 on x, and three
        // right swipes from there end at 6.
        Assert.Equal(-2554f, panel.localPosition.x);
        TestGame.Run(host, "swipe right", "swipe right", "swipe right");
        Assert.Equal(6f, panel.localPosition.x);
        TestGame.Run(host, "swipe left", "swipe left");
        Assert.NotNull(GameObject.Find("Guide"));
        // From the first page, two left swipes leave the guide open and the third closes it, which
        // also writes GuideTabPage=1 into PlayerSetting.ini under the save folder.
        TestGame.Run(host, "swipe left");
        Assert.Null(GameObject.Find("Guide"));
        Assert.Contains("GuideTabPage=1", File.ReadAllText(Path.Combine(TestGame.SaveFolder, "config", "PlayerSetting.ini")));

        // A second start after that setting is written must not create any object named Guide at
        // all.
        TestGame.Start();
        Assert.DoesNotContain(GameHost.Objects(), go => go.name == "Guide");
    }

    [Fact]
    public void BackgroundTabLoadsItsIconsFromBundlesWhileLoadingShows()
    {
        GameHost host = TestGame.Start();
        // Clicked directly rather than through Run, so the Loading overlay is still visible before
        // RunUntilIdle lets the bundle loads finish.
        UICamera.Click(GameObject.Find("TabBg"));
        Assert.True(GameHost.Find("Loading").activeSelf);
        host.RunUntilIdle();
        Assert.False(GameHost.Find("Loading").activeSelf);
        Transform grid = GameHost.Find("BGItemList").transform.GetChild(0);
        Assert.True(grid.gameObject.activeInHierarchy);
        List<string> names = new List<string>();
        for (int i = 0; i < grid.childCount; i++)
        {
            names.Add(grid.GetChild(i).GetChild(0).GetComponent<UITexture>().mainTexture.name);
            // Icons sit 200 apart on x, so icon i = 2 is expected at 400.
            Assert.Equal(200f * i, grid.GetChild(i).localPosition.x);
        }
        Assert.Equal(new string[] { "beijingicon001", "beijingicon002", "beijingicon003" }, names);

        // A second start preloads the three icon textures into AssetsMgr under their bundle paths,
        // so the tab is expected to open with its grid shown, no Loading overlay, and still three
        // icons.
        host = TestGame.Start();
        for (int i = 1; i <= 3; i++)
        {
            AssetsMgr.Instance.SetAsset(BuildPath.OtherFolder + "beijingicon00" + i + ".assetBundles", new Texture2D(2, 2));
        }
        TestGame.Run(host, "click TabBg");
        grid = GameHost.Find("BGItemList").transform.GetChild(0);
        Assert.True(grid.gameObject.activeInHierarchy && !GameHost.Find("Loading").activeSelf);
        Assert.Equal(3, grid.childCount);
    }

    /// <summary>
    /// Each case gives a tab, its list and the expected icons as sprite name with width x height;
    /// in every case the longer side is 200, e.g. 200x100 or 100x200.
    /// </summary>
    [Theory]
    [InlineData("TabRole", "RoleItemList", "c-icon-0001 200x100,c-icon-0002 100x200,w-icon-0001 200x200,wc-icon-0001 200x125")]
    [InlineData("TabFont", "FontItemList", "wenziicon-001 200x50,wenziicon-002 200x200")]
    [InlineData("TabRobe", "RobeItemList", "xzsicon-001 100x200,xzsicon-002 200x133")]
    [InlineData("TabColor", "ColorItemList", "sekuaiicon001 200x200,sekuaiicon002 200x100")]
    public void StickerTabsFillTheirGridsFromTheAtlasesFittedIn200(string tab, string list, string expected)
    {
        GameHost host = TestGame.Start();
        TestGame.Run(host, "click TabBg", "click " + tab);
        Transform grid = GameHost.Find(list).transform.GetChild(0);
        List<string> icons = new List<string>();
        for (int i = 0; i < grid.childCount; i++)
        {
            UISprite sprite = grid.GetChild(i).GetComponent<UISprite>();
            icons.Add(sprite.spriteName + " " + sprite.width + "x" + sprite.height);
        }
        Assert.Equal(expected, string.Join(",", icons));
        Assert.True(grid.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TabClicksLoadFirstSelectOnRepeatToggleTheOpenListAndDropUnusedAssets()
    {
        GameHost host = TestGame.Start();
        GameObject tabCommon = GameHost.Find("TabCommon");
        GameObject roleList = GameHost.Find("RoleItemList");
        // The first click opens the shared panel with the background list, and a second click on
        // the same tab closes the panel.
        TestGame.Run(host, "click TabBg");
        Assert.True(tabCommon.activeSelf && GameHost.Find("BGItemList").activeSelf);
        TestGame.Run(host, "click TabBg");
        Assert.False(tabCommon.activeSelf);
        TestGame.Run(host, "click TabBg", "click TabRole");
        Assert.True(tabCommon.activeSelf && roleList.activeSelf);

        // After switching to the role list, one more click on TabRole keeps the list open and
        // drops assets no list uses, such as this stray texture. Only the click after that closes
        // both the panel and the list.
        AssetsMgr.Instance.SetAsset("unused", new Texture2D(2, 2));
        TestGame.Run(host, "click TabRole");
        Assert.True(roleList.activeSelf);
        Assert.Null(AssetsMgr.Instance.GetAsset<Texture2D>("unused"));
        TestGame.Run(host, "click TabRole");
        Assert.False(tabCommon.activeSelf || roleList.activeSelf);

        host = TestGame.Start();
        // A fresh start that goes straight to TabRole, without first opening the background tab,
        // must not report an exception.
        Assert.DoesNotContain("Exception", TestGame.Run(host, "click TabRole"));
        Assert.True(GameHost.Find("TabCommon").activeSelf && GameHost.Find("RoleItemList").activeSelf);
    }

    [Fact]
    public void TappingIconsReplacesTheBackgroundAndAddsSelectedStickers()
    {
        GameHost host = TestGame.Start();
        Content content = TestGame.Get<Content>("Content");
        UITexture bg = TestGame.Get<UITexture>("Background");
        TestGame.Run(host, "click TabBg");
        Tap(host, Icon("BGItemList", 0));
        Assert.Equal("beijingicon001", bg.mainTexture.name);
        // The background is drawn 720 wide, the same width as the 720x1280 image the save test
        // reads back.
        Assert.Equal(720, bg.width);
        Tap(host, Icon("BGItemList", 1));
        Assert.Equal("beijingicon002", bg.mainTexture.name);

        // Each tapped role icon adds another sticker instead of replacing the last. The newer one
        // gets depth 4, above the first's 3, and its picture is sized 120x240 rather than its
        // 100x200 grid icon.
        TestGame.Run(host, "click TabRole");
        Tap(host, Icon("RoleItemList", 0));
        Tap(host, Icon("RoleItemList", 1));
        Assert.Equal(2, Stickers().childCount);
        UITexture first = Stickers().GetChild(0).GetChild(0).GetChild(0).GetComponent<UITexture>();
        UITexture second = Stickers().GetChild(1).GetChild(0).GetChild(0).GetComponent<UITexture>();
        Assert.Equal("c-icon-0002 120x240 depth 4", second.mainTexture.name + " " + second.width + "x" + second.height + " depth " + second.depth);
        Assert.Equal(3, first.depth);
        // Only the newest sticker's second child is active, and m_isChange marks the canvas as
        // having unsaved edits, which a save clears.
        Assert.False(Stickers().GetChild(0).GetChild(1).gameObject.activeSelf);
        Assert.True(Stickers().GetChild(1).GetChild(1).gameObject.activeSelf);
        Assert.True(content.m_isChange);
    }

    [Fact]
    public void EditingAStickerSelectsMovesScalesTurnsFlipsAndRemovesIt()
    {
        GameHost host = StartWithPicture();
        GameObject sticker = Stickers().GetChild(0).gameObject;
        Transform inner = sticker.transform.GetChild(0);
        UITexture picture = inner.GetChild(0).GetComponent<UITexture>();
        // A background tap deselects: Remove hides and the sticker can't be dragged. Tapping
        // Picture selects it again.
        TestGame.Run(host, "click Background");
        Assert.False(GameHost.Find("Remove").activeSelf);
        Assert.False(sticker.GetComponent<UIDragDropItem>().interactable);
        TestGame.Run(host, "click Picture");
        Assert.True(GameHost.Find("Remove").activeSelf);

        // The expected inner scales are 1.4 after pinch 20, then 2 after pinch 50, then 0.4 after
        // pinch -100. The two scale gestures move it to 1.4 and back to 0.4.
        TestGame.Run(host, "pinch Sticker(Clone) 20");
        Assert.Equal(1.4f, inner.localScale.x, 3);
        TestGame.Run(host, "pinch Sticker(Clone) 50");
        Assert.Equal(2f, inner.localScale.x, 3);
        TestGame.Run(host, "pinch Sticker(Clone) -100");
        Assert.Equal(0.4f, inner.localScale.x, 3);
        TestGame.Run(host, "scale Sticker(Clone) 100 0 130 40");
        Assert.Equal(1.4f, inner.localScale.x, 3);
        TestGame.Run(host, "scale Sticker(Clone) 130 40 1 1");
        Assert.Equal(0.4f, inner.localScale.x, 3);
        // Remove turns with the sticker. The drag of 10, -4 must leave the sticker at 25, -10,
        // compared as Vector3 strings so only the rounded printed values must match.
        TestGame.Run(host, "twist Sticker(Clone) 30", "drag Sticker(Clone) 10 -4");
        Assert.Equal(30f, inner.localEulerAngles.z);
        Assert.Equal(30f, GameHost.Find("Remove").transform.localEulerAngles.z);
        Assert.Equal(new Vector3(25f, -10f, 0f).ToString(), sticker.transform.localPosition.ToString());

        // Flip toggles the picture between a horizontal flip and none.
        TestGame.Run(host, "click Flip");
        Assert.Equal(UIBasicSprite.Flip.Horizontally, picture.flip);
        TestGame.Run(host, "click Flip");
        Assert.Equal(UIBasicSprite.Flip.Nothing, picture.flip);

        TestGame.Run(host, "click Remove");
        Assert.Equal(0, Stickers().childCount);
    }

    [Fact]
    public void PreviewHidesTheMenuAndBackgroundTapsUntilClosed()
    {
        GameHost host = StartWithPicture();
        // While previewing, the menu and Remove are hidden and a background tap is refused with a
        // message. ClosePreview restores the menu, hides itself and makes the background clickable
        // again.
        TestGame.Run(host, "click Preview");
        Assert.False(GameHost.Find("Menu").activeSelf);
        Assert.False(GameHost.Find("Remove").activeSelf);
        Assert.Contains("Background can't be tapped now.", TestGame.Run(host, "click Background"));
        TestGame.Run(host, "click ClosePreview");
        Assert.True(GameHost.Find("Menu").activeSelf);
        Assert.False(GameHost.Find("ClosePreview").activeSelf);
        Assert.True(UICamera.Click(GameHost.Find("Background")));
    }

    [Fact]
    public void SaveFlashesThenWritesTheScreenUnderCjjscreenshotAndToasts()
    {
        GameHost host = StartWithPicture();
        // A direct click with only two frames run catches the flash mid-fade, with the menu
        // hidden. The wait then lets the capture, the toast and the restore of the menu finish.
        UICamera.Click(GameHost.Find("Save"));
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();
        Assert.False(GameHost.Find("Menu").activeSelf);
        Assert.InRange(TestGame.Get<UITexture>("Flash").alpha, 0.5f, 0.99f);
        string output = TestGame.Run(host, "wait 2");
        Assert.Contains("Toast: 壁纸君已经收入相册了哟！", output);
        // The capture is stored under sdcard/cjjscreenshot in the save folder with the name
        // CaptureData holds, and it must decode as a 720x1280 image.
        string file = Path.Combine(TestGame.SaveFolder, "sdcard", "cjjscreenshot", CaptureData.capturedata.m_fileName);
        Texture2D saved = new Texture2D(0, 0);
        Assert.True(saved.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal("720x1280", saved.width + "x" + saved.height);
        Assert.True(GameHost.Find("Menu").activeSelf);
        Assert.False(GameHost.Find("Flash").activeSelf);
        Assert.False(TestGame.Get<Content>("Content").m_isChange);
    }

    [Fact]
    public void ShareCapturesToSharePngAndCallsShowShare()
    {
        GameHost host = StartWithPicture();
        string sharePath = Path.Combine(TestGame.SaveFolder, "share.png");
        // The old file is deleted first, so the existence check proves that this click wrote
        // share.png.
        File.Delete(sharePath);
        string output = TestGame.Run(host, "click Share");
        Assert.Contains("Share: 就酱纸 http://wallpaper.example/ 壁纸制作就是这么简单！ (" + sharePath + ")", output);
        Assert.True(File.Exists(sharePath));
        Assert.True(GameHost.Find("Menu").activeSelf);
    }

    [Fact]
    public void NewAsksWithTheUnsavedTextAndOkClearsTheCanvas()
    {
        GameHost host = StartWithPicture();
        // With unsaved edits the question carries the longer text, and cancel keeps the sticker.
        // After a save the shorter text is asked, and ok removes every sticker and the background
        // texture.
        Assert.Contains("Question: 壁纸还没保存哟，真的要新建吗？ (ok or cancel)", TestGame.Run(host, "click New", "cancel"));
        Assert.Equal(1, Stickers().childCount);
        Assert.Contains("Question: 真的要新建吗？ (ok or cancel)", TestGame.Run(host, "click Save", "click New", "ok"));
        Assert.Equal(0, Stickers().childCount);
        Assert.Null(TestGame.Get<UITexture>("Background").mainTexture);
        // Once a question has been answered, another ok finds nothing open.
        Assert.Contains("No question is open.", TestGame.Run(host, "ok"));
    }

    [Fact]
    public void AndroidLogMessageReachesControls()
    {
        GameHost host = TestGame.Start();
        // send delivers ShowAndroidLog with the rest of the line as its text to the Controls
        // object, which echoes it to the output.
        Assert.Contains("ShowAndroidLog: hello there", TestGame.Run(host, "send Controls ShowAndroidLog hello there"));
    }
}
