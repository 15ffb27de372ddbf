using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The canvas: one background and the stickers placed on it. Pictures come from the same asset
/// bundles as the icons, through AssetsMgr.
/// </summary>
public class Content : MonoBehaviour
{
    [SerializeField]
    private UITexture m_bgTexture = null;
    [SerializeField]
    private GameObject m_loadingObj = null;
    [SerializeField]
    private Transform m_itemParent = null;
    [SerializeField]
    private GameObject m_itemPrefab = null;

    /// <summary>
    /// True after any change to the canvas; cleared by RemoveAllTextureHandler and by MainUI on save.
    /// </summary>
    public bool m_isChange = false;

    private List<BaseContentItem> m_itemList = new List<BaseContentItem>();

    /// <summary>
    /// Bundle keys asked for and not yet placed. A failed load is never reported, so its key stays
    /// until the queue is done.
    /// </summary>
    private Dictionary<string, DataNameSpace.ItemData> m_loadList = new Dictionary<string, DataNameSpace.ItemData>();

    public void ChangeContent(DataNameSpace.ItemData itemData)
    {
        string key = BuildPath.OtherFolder + itemData.icon + BuildPath.extensionName;
        m_loadList[key] = itemData;
        AssetsMgr.Instance.OnCompleteEvent -= OnLoadComplete;
        AssetsMgr.Instance.OnCompleteEvent += OnLoadComplete;
        AssetsMgr.Instance.LoadAssets(key, false, true);
    }

    private void OnLoadComplete(string url, WWW www)
    {
        // A null url ends the queue: nothing asked for is still coming.
        if (url == null)
        {
            m_loadList.Clear();
            AssetsMgr.Instance.OnCompleteEvent -= OnLoadComplete;
            return;
        }
        DataNameSpace.ItemData itemData = null;
        if (!m_loadList.TryGetValue(url, out itemData))
        {
            return;
        }
        m_loadList.Remove(url);
        Texture2D texture = null;
        // A key already cached comes back with a null WWW.
        if (www == null)
        {
            texture = AssetsMgr.Instance.GetAsset<Texture2D>(url);
        }
        else if (www.assetBundle != null)
        {
            texture = (Texture2D)www.assetBundle.LoadAsset(itemData.icon, typeof(Texture2D));
            www.assetBundle.Unload(false);
            if (texture != null)
            {
                AssetsMgr.Instance.SetAsset(url, texture);
            }
        }
        if (texture == null)
        {
            return;
        }

        AssetsMgr.Instance.AddTextureUseCount(texture);
        if (itemData.itemType == DataNameSpace.ItemType.bg)
        {
            RemoveBg();
            m_bgTexture.mainTexture = texture;
            m_bgTexture.MakePixelPerfect();
        }
        else
        {
            GameObject obj = GameObject.Instantiate(m_itemPrefab) as GameObject;
            obj.SetActive(true);
            obj.transform.parent = m_itemParent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            BaseContentItem item = obj.GetComponent<BaseContentItem>();
            item.SetAssets(texture, itemData);
            item.onSelectEvent += OnSelectItem;
            item.onRemoveEvent += OnRemoveItem;
            m_itemList.Add(item);
            OnSelectItem(item);
        }
        m_isChange = true;
    }

    /// <summary>
    /// Selects the item alone.
    /// </summary>
    private void OnSelectItem(BaseContentItem item)
    {
        foreach (BaseContentItem other in m_itemList)
        {
            other.IsSelect(other == item);
        }
    }

    private void OnRemoveItem(BaseContentItem item)
    {
        AssetsMgr.Instance.RemoveTextureUseCount(item.GetAssets());
        m_itemList.Remove(item);
        Destroy(item.gameObject);
        m_isChange = true;
    }

    private void RemoveBg()
    {
        if (m_bgTexture.mainTexture != null)
        {
            AssetsMgr.Instance.RemoveTextureUseCount((Texture2D)m_bgTexture.mainTexture);
            m_bgTexture.mainTexture = null;
        }
    }

    /// <summary>
    /// Deselects every sticker; a tap on the background calls it.
    /// </summary>
    public void HideBtn()
    {
        OnSelectItem(null);
    }

    public void HideShowBgBoxCollider(bool bEnable)
    {
        m_bgTexture.GetComponent<BoxCollider>().enabled = bEnable;
    }

    public void HideShowLoading(bool bShow)
    {
        m_loadingObj.SetActive(bShow);
    }

    /// <summary>
    /// Clears the canvas for a new picture.
    /// </summary>
    public void RemoveAllTextureHandler()
    {
        while (m_itemList.Count > 0)
        {
            OnRemoveItem(m_itemList[0]);
        }
        RemoveBg();
        m_isChange = false;
    }
}
