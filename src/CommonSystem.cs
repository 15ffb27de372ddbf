/*
 * A lazily created shared object that relays item clicks to onItemClick subscribers, forwards icon
 * setting to UIIconMgr and holds item count limits for each type.
 */
using UnityEngine;

public class CommonSystem
{
    private static CommonSystem _commonSystem;

    public delegate void ItemClickEvent(DataNameSpace.ItemData itemData);

    public ItemClickEvent onItemClick;

    public static int ItemMaxCount_bg = 25;

    public static int ItemMaxCount_role = 50;

    public static int ItemMaxCount_font = 70;

    public static int ItemMaxCount_robe = 70;

    public static int ItemMaxCount_color = 25;

    public bool SetIcon(string icon, UISprite target)
    {
        // Returns false when no loaded atlas holds the icon, leaving target unchanged.
        return UIIconMgr.Instance().SetIcon(icon, target);
    }

    public void ItemOnClick(DataNameSpace.ItemData itemData)
    {
        if (onItemClick != null)
        {
            onItemClick(itemData);
        }
    }

    /// <summary>
    /// 获取公用系统
    /// </summary>
    /// <returns></returns>
    public static CommonSystem instance()
    {
        if (_commonSystem == null)
        {
            _commonSystem = new CommonSystem();
        }

        return _commonSystem;
    }
}
