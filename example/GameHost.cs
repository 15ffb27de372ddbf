/*
 * Builds the game's scene in code, plays its frames and turns typed commands into taps, gestures
 * and Android answers. Build creates each GameObject, adds its components and fills their
 * serialized fields by reflection through Set. Start runs Build between PlayerLoop.Unload and
 * Load, then plays frames until idle. Execute splits a line into words, handles quit, show and
 * wait itself, and hands every other verb to Command. After Command, RunUntilIdle plays frames
 * until no coroutine, tween or spring is left. Objects, Find and Show share one depth-first
 * numbering, so a #N printed by show is what Find accepts while the scene stays unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part: builds the objects the game's scene holds, with their fields, loads them, runs
/// frames and turns typed commands into taps, gestures and the Android side's answers.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Must be called before Start. It repoints the static Application paths and the device's
    /// storage folder, then creates that folder; CreateDirectory leaves it alone if it already
    /// exists.
    /// </summary>
    public GameHost(string playerFolder, string saveFolder)
    {
        Application.dataPath = playerFolder;
        Application.persistentDataPath = saveFolder;
        AndroidDevice.externalStorageDirectory = Path.Combine(saveFolder, "sdcard");
        Directory.CreateDirectory(AndroidDevice.externalStorageDirectory);
    }

    /// <summary>
    /// Builds and loads the scene, then runs frames until it settles.
    /// </summary>
    public void Start()
    {
        // Build sits between Unload and Load, so every object and every field given by Set is in
        // place before Load; the first frames then run until nothing is pending.
        PlayerLoop.Unload();
        Build();
        PlayerLoop.Load();
        RunUntilIdle();
    }

    /// <summary>
    /// Fields are wired by name: every string given to Set must be an exact field name on the
    /// target or on one of its base classes, and every EventDelegate names a method on its target.
    /// </summary>
    private void Build()
    {
        MainUI main = new GameObject("Controls").AddComponent<MainUI>();
        new GameObject("AssetsMgr").AddComponent<AssetsMgr>();
        GameObject cameraObj = new GameObject("Camera");
        cameraObj.tag = "MainCamera";
        ScreenShot screenShot = cameraObj.AddComponent<ScreenShot>();
        // The screen size is read once here, so a later change of Screen.width or Screen.height
        // does not reach ScreenShot.
        Set(screenShot, "m_camera", cameraObj.AddComponent<Camera>(), "m_width", Screen.width, "m_height", Screen.height);

        Content content = new GameObject("Content").AddComponent<Content>();
        // The background fills the screen and is itself a button, so a tap on empty space calls
        // Content.HideBtn.
        UITexture bg = Widget<UITexture>("Background", content.transform, Screen.width, Screen.height);
        Button(bg.gameObject, new EventDelegate(content, "HideBtn"));
        Set(content, "m_bgTexture", bg, "m_loadingObj", Child("Loading", content.transform, false),
            "m_itemParent", Child("Stickers", content.transform, true).transform, "m_itemPrefab", StickerPrefab());

        // Two inactive root templates, a sprite icon and a texture icon, each a button calling its
        // own BaseIconItem.OnItemClick; every list below gets both.
        GameObject iconSprite = Child("IconSprite", null, false);
        BaseIconItem spriteItem = iconSprite.AddComponent<BaseIconItem>();
        Set(spriteItem, "m_iconSp", iconSprite.AddComponent<UISprite>(), "m_bg", Button(iconSprite, new EventDelegate(spriteItem, "OnItemClick")));
        GameObject iconTexture = Child("IconTexture", null, false);
        BaseIconItem textureItem = iconTexture.AddComponent<BaseIconItem>();
        UITexture iconPicture = Widget<UITexture>("Texture", iconTexture.transform, 100, 100);
        iconPicture.gameObject.SetActive(false);
        Set(textureItem, "m_texture", iconPicture, "m_bg", Button(iconTexture, new EventDelegate(textureItem, "OnItemClick")));

        GameObject tabCommon = Child("TabCommon", null, false);
        // Order matters: lists[i] pairs with tabs[i] and tabMethods[i] below and with the indexes
        // in the final Set, from 0 for background through 4 for color.
        BaseItemList[] lists = new BaseItemList[]
        {
            List<BGItemList>("BGItemList", tabCommon, content, iconSprite, iconTexture),
            List<RoleItemList>("RoleItemList", tabCommon, content, iconSprite, iconTexture),
            List<FontItemList>("FontItemList", tabCommon, content, iconSprite, iconTexture),
            List<RobeItemList>("RobeItemList", tabCommon, content, iconSprite, iconTexture),
            List<ColorItemList>("ColorItemList", tabCommon, content, iconSprite, iconTexture),
        };

        GameObject menu = Child("Menu", null, true);
        string[] tabs = new string[] { "TabBg", "TabRole", "TabFont", "TabRobe", "TabColor" };
        string[] tabMethods = new string[] { "OnTabBGClick", "OnTabRoleClick", "OnTabFontClick", "OnTabRobeClick", "OnTabColorClick" };
        GameObject[] tabObjs = new GameObject[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            tabObjs[i] = Child(tabs[i], menu.transform, true);
            // For example, i = 2 makes TabFont call OnTabFontClick and then OnTableClickCommon
            // with the FontItemList object.
            Button(tabObjs[i], new EventDelegate(main, tabMethods[i]), new EventDelegate(main, "OnTableClickCommon", lists[i].gameObject));
        }
        Button(Child("Preview", menu.transform, true), new EventDelegate(main, "OnPreviewClick"));
        Button(Child("Save", menu.transform, true), new EventDelegate(main, "OnScreenShotClick"));
        Button(Child("Share", menu.transform, true), new EventDelegate(main, "OnShareClick"));
        Button(Child("New", menu.transform, true), new EventDelegate(main, "OnNewScreenClick"));
        GameObject closePreview = Child("ClosePreview", null, false);
        Button(closePreview, new EventDelegate(main, "OnClosePreviewClick"));

        // The flash tween fades alpha from 1 to 0 but is disabled at build, so it neither plays
        // nor counts as pending until something enables it.
        UITexture flash = Widget<UITexture>("Flash", null, Screen.width, Screen.height);
        TweenAlpha tween = flash.gameObject.AddComponent<TweenAlpha>();
        tween.from = 1f;
        tween.to = 0f;
        tween.enabled = false;

        GameObject guide = Child("Guide", null, true);
        guide.AddComponent<SwipeRecognizer>();
        GameObject panel = Child("GuidePanel", guide.transform, true);
        panel.AddComponent<UIPanel>();
        panel.AddComponent<UIScrollView>();
        UIGrid guideGrid = Child("GuideGrid", panel.transform, true).AddComponent<UIGrid>();
        guideGrid.cellWidth = 1280f;
        guideGrid.repositionNow = true;
        // Page1 to Page3 come from i + 1; reds stays parallel to pages, so reds[i] is the Red
        // child of pages[i].
        UITexture[] pages = new UITexture[3];
        UITexture[] reds = new UITexture[3];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = Widget<UITexture>("Page" + (i + 1), guideGrid.transform, Screen.width, Screen.height);
            reds[i] = Widget<UITexture>("Red", pages[i].transform, 40, 40);
        }

        // The names must match MainUI's fields exactly as spelled, robeContetntObj and tabeRobeObj
        // included, since FindField looks them up by exact string.
        Set(main, "bgContentObj", lists[0], "roleContentObj", lists[1], "fontContentObj", lists[2],
            "robeContetntObj", lists[3], "colorContentObj", lists[4], "content", content,
            "menuObj", menu, "closePreviewObj", closePreview, "screenShot", screenShot,
            "tabBgObj", tabObjs[0], "tabRoleObj", tabObjs[1], "tabFontObj", tabObjs[2],
            "tabeRobeObj", tabObjs[3], "tabColorObj", tabObjs[4], "tabCommonObj", tabCommon,
            "m_screenShotTexture", flash, "m_screenTweenAlpha", tween,
            "m_guideObj", guide, "m_guidePanelObj", panel, "m_guideGridObj", guideGrid.gameObject,
            "m_guideTexture", pages, "m_guideRedTexture", reds);
    }

    /// <summary>
    /// The sticker: its picture and outline under a content child, a remove and a flip button.
    /// </summary>
    private static GameObject StickerPrefab()
    {
        // The root is the drag handle, carrying the collider and UIDragDropItem that
        // BaseContentItem receives as m_boxCollider and m_dragDropItem.
        GameObject sticker = Child("Sticker", null, false);
        BoxCollider box = sticker.AddComponent<BoxCollider>();
        UIDragDropItem dragDrop = sticker.AddComponent<UIDragDropItem>();
        BaseContentItem item = sticker.AddComponent<BaseContentItem>();
        // Picture and Outline sit under Inner, which is given as contentTf, so transforms applied
        // to Inner reach both but not Remove and Flip, which hang from the root.
        GameObject inner = Child("Inner", sticker.transform, true);
        UITexture picture = Widget<UITexture>("Picture", inner.transform, 100, 100);
        Button(picture.gameObject, new EventDelegate(item, "OnSelectClickHandler"));
        GameObject remove = Child("Remove", sticker.transform, true);
        Button(remove, new EventDelegate(item, "OnRemoveClick"));
        // Flip gets a collider but no UIButton or delegate; it reaches BaseContentItem only as
        // m_scaleBtnObj.
        GameObject flip = Child("Flip", sticker.transform, true);
        flip.AddComponent<BoxCollider>();
        Set(item, "contentTexture", picture, "contentTf", inner.transform, "parentTf", sticker.transform,
            "m_removeBtnObj", remove, "m_scaleBtnObj", flip, "m_line", Widget<UISprite>("Outline", inner.transform, 100, 100),
            "m_boxCollider", box, "m_dragDropItem", dragDrop);
        return sticker;
    }

    /// <summary>
    /// The list object starts inactive under parent, and type T must have the fields named in Set,
    /// either directly or through a base class.
    /// </summary>
    private static T List<T>(string name, GameObject parent, Content content, GameObject iconSprite, GameObject iconTexture) where T : BaseItemList, new()
    {
        GameObject obj = Child(name, parent.transform, false);
        UIScrollView scrollView = obj.AddComponent<UIScrollView>();
        T list = obj.AddComponent<T>();
        Set(list, "m_grid", Child("Grid", obj.transform, true).AddComponent<UIGrid>(), "objPrefab", iconSprite,
            "m_scrollView", scrollView, "objPrefabTexture", iconTexture, "m_contentObj", content);
        return list;
    }

    /// <summary>
    /// active sets only the object's own flag: Grid, made active under an inactive list, is still
    /// inactive in the hierarchy. A null parent leaves a root.
    /// </summary>
    private static GameObject Child(string name, Transform parent, bool active)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Widgets are always created active; callers that need one hidden, like the icon picture,
    /// switch it off afterwards.
    /// </summary>
    private static T Widget<T>(string name, Transform parent, int width, int height) where T : UIWidget, new()
    {
        T widget = Child(name, parent, true).AddComponent<T>();
        widget.width = width;
        widget.height = height;
        return widget;
    }

    private static UIButton Button(GameObject go, params EventDelegate[] calls)
    {
        go.AddComponent<BoxCollider>();
        UIButton button = go.AddComponent<UIButton>();
        button.onClick.AddRange(calls);
        return button;
    }

    /// <summary>
    /// Climbs from the runtime type through each base type, because GetField with NonPublic does
    /// not return private fields declared in a base class.
    /// </summary>
    private static FieldInfo FindField(object target, string name)
    {
        FieldInfo field = null;
        for (Type t = target.GetType(); field == null; t = t.BaseType)
        {
            field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        return field;
    }

    /// <summary>
    /// Sets serialized fields, names and values in turn, as the scene file holds them.
    /// </summary>
    private static void Set(object target, params object[] namesAndValues)
    {
        // Names sit at even indexes with each value right after; Set(x, "a", 1, "b", 2) sets a at
        // i = 0 and b at i = 2.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            FindField(target, (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        }
    }

    /// <summary>
    /// Runs one command; false on quit.
    /// </summary>
    public bool Execute(string line)
    {
        // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so "
        // wait   2 " yields wait and 2; a blank line runs no frames.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "show":
                    Show();
                    return true;
                // Frames run on the simulated clock: at Time.time 3, "wait 1.5" plays frames until
                // the time reaches 4.5, and a zero or negative wait plays none. Like show, it
                // returns without RunUntilIdle.
                case "wait":
                    float end = Time.time + Number(words[1]);
                    while (Time.time < end)
                    {
                        PlayerLoop.RunFrame();
                    }
                    return true;
                default:
                    Command(words);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("Usage: click NAME | swipe left|right | pinch NAME DELTA | twist NAME DEGREES | drag NAME DX DY | scale NAME X1 Y1 X2 Y2 | ok | cancel | send OBJECT METHOD TEXT | wait SECONDS | show | quit");
        }
        RunUntilIdle();
        return true;
    }

    private void Command(string[] w)
    {
        switch (w[0])
        {
            case "click":
                // Find has already reported an unknown name, so the second message only covers an
                // existing object that UICamera.Click refuses.
                GameObject target = Find(w[1]);
                if (target != null && !UICamera.Click(target))
                {
                    Console.WriteLine(w[1] + " can't be tapped now.");
                }
                break;
            case "swipe":
                if (w[1] != "left" && w[1] != "right")
                {
                    throw new FormatException();
                }
                // Every SwipeRecognizer, inactive ones included, gets one 300-unit horizontal
                // movement, negative for left.
                foreach (SwipeRecognizer recognizer in Resources.FindObjectsOfTypeAll<SwipeRecognizer>())
                {
                    recognizer.Feed(new Vector2(w[1] == "left" ? -300f : 300f, 0f));
                }
                break;
            case "pinch":
                // Each gesture is sent as Started, one Updated carrying the whole amount, then
                // Ended; "pinch Sticker 0.5" sends a single update with Delta 0.5.
                Gesture(w[1], "PinchEvent", new PinchGesture { Phase = ContinuousGesturePhase.Started },
                    new PinchGesture { Phase = ContinuousGesturePhase.Updated, Delta = Number(w[2]) },
                    new PinchGesture { Phase = ContinuousGesturePhase.Ended });
                break;
            case "twist":
                Gesture(w[1], "TwistEvent", new TwistGesture { Phase = ContinuousGesturePhase.Started },
                    new TwistGesture { Phase = ContinuousGesturePhase.Updated, DeltaRotation = Number(w[2]) },
                    new TwistGesture { Phase = ContinuousGesturePhase.Ended });
                break;
            case "drag":
                Gesture(w[1], "DragEvent", new DragGesture { Phase = ContinuousGesturePhase.Started },
                    new DragGesture { Phase = ContinuousGesturePhase.Updated, DeltaMove = new Vector2(Number(w[2]), Number(w[3])) },
                    new DragGesture { Phase = ContinuousGesturePhase.Ended });
                break;
            // scale drives ScaleRotationEvent with DragGesture positions: an Updated at from with
            // no movement, then one at to whose DeltaMove is to minus from, so "scale S 0 0 10 20"
            // moves by (10, 20).
            case "scale":
                Vector2 from = new Vector2(Number(w[2]), Number(w[3]));
                Vector2 to = new Vector2(Number(w[4]), Number(w[5]));
                Gesture(w[1], "ScaleRotationEvent", new DragGesture { Phase = ContinuousGesturePhase.Started, Position = from },
                    new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = from },
                    new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = to, DeltaMove = new Vector2(to.x - from.x, to.y - from.y) },
                    new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = to });
                break;
            case "ok":
            case "cancel":
                // With no question open, the message prints and Answer still runs, finding nothing
                // to send.
                if (!AndroidDevice.questionOpen)
                {
                    Console.WriteLine("No question is open.");
                }
                AndroidDevice.Answer(w[0] == "ok");
                break;
            case "send":
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    // The text is every word from index 3 on, joined by single spaces, so spacing
                    // collapses and "send A B" passes an empty string.
                    jc.CallStatic("UnitySendMessage", w[1], w[2], string.Join(" ", w, 3, w.Length - 3));
                }
                break;
            default:
                throw new FormatException();
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sends a gesture's phases to the object, one frame apart, as the recognizers do.
    /// </summary>
    private void Gesture(string name, string method, params object[] phases)
    {
        // The object is found once. If it is missing, no phase is sent and no frame runs;
        // otherwise each phase gets its own frame, three for a pinch.
        GameObject target = Find(name);
        foreach (object gesture in phases)
        {
            if (target != null)
            {
                target.SendMessage(method, gesture);
                PlayerLoop.RunFrame();
            }
        }
    }

    /// <summary>
    /// Frames run until no coroutine, tween or spring is pending, ten simulated seconds at most.
    /// </summary>
    public void RunUntilIdle()
    {
        // The do-while always plays at least one frame, and the ten-second cap is measured on
        // Time.time, so something that never settles ends the wait instead of hanging it.
        float end = Time.time + 10f;
        do
        {
            PlayerLoop.RunFrame();
        }
        while (Time.time < end && Pending());
    }

    private static bool Pending()
    {
        List<Behaviour> moving = new List<Behaviour>(Resources.FindObjectsOfTypeAll<TweenAlpha>());
        moving.AddRange(Resources.FindObjectsOfTypeAll<SpringPanel>());
        // Only enabled TweenAlpha and SpringPanel components that are active in the hierarchy
        // count as motion; any live coroutine counts by itself.
        return PlayerLoop.coroutineCount > 0 || moving.Exists(b => b.enabled && b.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Every object, parents before their children, as show numbers them.
    /// </summary>
    public static List<GameObject> Objects()
    {
        // Roots come in the order FindObjectsOfTypeAll gives transforms, and each tree is added
        // depth first in child order, so numbers shift whenever objects are created, destroyed or
        // reparented.
        List<GameObject> objects = new List<GameObject>();
        foreach (Transform t in Resources.FindObjectsOfTypeAll<Transform>())
        {
            if (t.parent == null)
            {
                AddTree(t, objects);
            }
        }
        return objects;
    }

    private static void AddTree(Transform t, List<GameObject> objects)
    {
        objects.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++)
        {
            AddTree(t.GetChild(i), objects);
        }
    }

    /// <summary>
    /// An object by its name, or by #N as show numbers it.
    /// </summary>
    public static GameObject Find(string name)
    {
        List<GameObject> objects = Objects();
        int index;
        // #N is used only when N parses and lies between 1 and the count; "#0" or a too-large N
        // falls back to a name search for the literal text. Among duplicate names, the earliest in
        // show order wins.
        GameObject found = name.StartsWith("#") && int.TryParse(name.Substring(1), out index) && index >= 1 && index <= objects.Count
            ? objects[index - 1] : objects.Find(go => go.name == name);
        if (found == null)
        {
            Console.WriteLine("No object " + name + ".");
        }
        return found;
    }

    private static void Show()
    {
        List<GameObject> objects = Objects();
        for (int i = 0; i < objects.Count; i++)
        {
            Console.WriteLine("#" + (i + 1) + " " + Describe(objects[i]));
        }
    }

    /// <summary>
    /// The name is indented two spaces per ancestor, so Picture, under Inner under Sticker, gets
    /// four. Only non-default details follow, joined by " | ".
    /// </summary>
    public static string Describe(GameObject go)
    {
        List<string> parts = new List<string>();
        int depth = 0;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            depth++;
        }
        parts.Add(new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " (inactive)"));
        Transform tf = go.transform;
        if (tf.localPosition.magnitude > 0f)
        {
            parts.Add("at " + tf.localPosition);
        }
        if ((tf.localScale - Vector3.one).magnitude > 0f)
        {
            parts.Add("scale " + tf.localScale);
        }
        if (tf.localEulerAngles.z != 0f)
        {
            parts.Add("turned " + tf.localEulerAngles.z);
        }
        // A widget part gives type and size, the texture name (or none) for a UITexture and the
        // sprite name for a UISprite, then depth, alpha and flip only when not default. UIButton
        // and non-Behaviour components such as Transform add no part.
        foreach (Component c in go.GetComponents<Component>())
        {
            UIWidget widget = c as UIWidget;
            if (widget != null)
            {
                UITexture texture = widget as UITexture;
                UISprite sprite = widget as UISprite;
                parts.Add(c.GetType().Name + " " + widget.width + "x" + widget.height
                    + (texture != null ? " texture " + (texture.mainTexture != null ? texture.mainTexture.name : "none") : "")
                    + (sprite != null ? " sprite " + sprite.spriteName : "")
                    + (widget.depth != 0 ? " depth " + widget.depth : "")
                    + (widget.alpha != 1f ? " alpha " + widget.alpha.ToString("0.##") : "")
                    + (widget is UIBasicSprite && ((UIBasicSprite)widget).flip != UIBasicSprite.Flip.Nothing ? " flipped" : ""));
            }
            else if (c is BoxCollider)
            {
                parts.Add(((BoxCollider)c).enabled ? "collider" : "collider off");
            }
            else if (c is UIDragDropItem)
            {
                parts.Add(((UIDragDropItem)c).interactable ? "draggable" : "not draggable");
            }
            else if (c is Behaviour && !(c is UIButton))
            {
                parts.Add(c.GetType().Name + (((Behaviour)c).enabled ? "" : " (off)"));
            }
        }
        return string.Join(" | ", parts);
    }
}
