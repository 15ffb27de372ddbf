/*
 * Finds NGUI sprites across icon atlases loaded from Resources and assigns them to UISprites. On
 * the first SetIcon call, while the dictionary is empty, atlases are loaded into it, keyed by
 * their Resources path. SetIcon then looks up the atlas that holds the icon name, sets the sprite
 * and fits it into a 200x200 box that keeps its aspect ratio.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// icon管理
/// </summary>

public class UIIconMgr
{
    private static UIIconMgr _instance = null;

    private Dictionary<string, UIAtlas> m_dictIconsAtlas;

    private UIIconMgr()
    {
        m_dictIconsAtlas = new Dictionary<string, UIAtlas>();
    }

    /// <summary>
    /// 初始化 Atlas
    /// </summary>
    private void InitIconAtlas()
    {
        // If neither atlas loads, the dictionary stays empty and loading is tried again on the
        // next SetIcon.
        if (m_dictIconsAtlas.Count > 0)
        {
            // 只初始化一次
            return;
        }

        _InitIconAtlas("Atlas/iconother/iconother");
        _InitIconAtlas("Atlas/iconrole/iconrole");
    }

    /// <summary>
    /// 加载单个Atlas
    /// </summary>
    /// <param name="fileName"></param>
    private void _InitIconAtlas(string fileName)
    {
        UIAtlas atlas = (UIAtlas)Resources.Load(fileName, typeof(UIAtlas));

        if (atlas == null)
        {
            return;
        }

        // Add throws on a duplicate key; loading only while the dictionary is empty keeps each
        // path from being added twice.
        m_dictIconsAtlas.Add(fileName, atlas);
    }

    public void ClearIconsAtlas()
    {
        // After clearing, the next SetIcon reloads both atlases.
        m_dictIconsAtlas.Clear();
    }

    public UIAtlas GetAtlasBySpriteName(string spName, string atlasName = null)
    {
        UIAtlas atlas = null;

        // Without an atlas name, the first atlas in enumeration order that has the sprite wins;
        // the result is null if none has it.
        if (string.IsNullOrEmpty(atlasName))
        {
            foreach (KeyValuePair<string, UIAtlas> kvp in m_dictIconsAtlas)
            {
                atlas = kvp.Value;
                if (atlas.GetSprite(spName) != null)
                    break;
                else
                    atlas = null;
            }

        }
        else
        {
            // A given name must be the full Resources path used as the key, such as
            // "Atlas/iconrole/iconrole". The sprite name is not checked in this branch.
            m_dictIconsAtlas.TryGetValue(atlasName, out atlas);
        }

        return atlas;
    }

    /// <summary>
    /// 设置图标
    /// </summary>
    /// <param name="icon">字符串形式的icon名字</param>
    /// <param name="target">相应sprite</param>
    public bool SetIcon(string icon, UISprite target, string atlasName = null)
    {
        if (m_dictIconsAtlas.Count == 0)
        {
            InitIconAtlas();
        }

        UIAtlas atlas = GetAtlasBySpriteName(icon, atlasName);

        if (atlas != null)
        {
            target.atlas = atlas;
            target.spriteName = icon;
            target.MakePixelPerfect();

            int tarWidth = 200;
            int tarHeight = 200;

            int width = target.width;
            int height = target.height;

            // Scales the longer side to 200 using integer division: a 400x100 sprite becomes
            // 200x50, a 100x300 sprite becomes 66x200, and a square sprite becomes 200x200.
            if (width > height)
            {
                tarHeight = 200 * height / width;
            }
            else
            {
                tarWidth = 200 * width / height;
            }


            target.width = tarWidth;
            target.height = tarHeight;

            return true;
        }
        return false;
    }

    /// <summary>
    /// 返回静态实例default
    /// </summary>
    public static UIIconMgr Instance()
    {
        // Created on the first call and kept from then on.
        if (_instance == null)
            _instance = new UIIconMgr();

        return _instance;
    }
}
