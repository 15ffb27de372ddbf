/*
 * Builds a scrolling grid of item icons for one category, either from atlas sprites in a single
 * synchronous pass or from individual textures that may load asynchronously. Subclasses override
 * _ResetGrid, which Init calls once the grid, prefab and scroll view are assigned, and choose
 * AddGrid or AddGridWithTexture. Texture mode records each requested path in m_pathList, hides the
 * grid and creates one item per path as OnLoadComplete reports it. A call with a null url ends
 * loading: it shows the grid, drops the AssetsMgr subscription and repositions.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseItemList : MonoBehaviour
{
    [SerializeField]
    protected UIGrid m_grid = null;
    [SerializeField]
    protected GameObject objPrefab = null;
    [SerializeField]
    protected UIScrollView m_scrollView = null;


    [SerializeField]
    protected GameObject objPrefabTexture = null;

    protected string atlasName = "Atlas/Common/Common";
    [SerializeField]
    protected Content m_contentObj = null;

    /// <summary>
    /// Pending texture loads, keyed by asset path, each mapped to the item that will be built when
    /// its load completes; entries are removed as they are handled.
    /// </summary>
    private Dictionary<string, DataNameSpace.ItemData> m_pathList = new Dictionary<string, DataNameSpace.ItemData>();

    protected virtual void Awake()
    {
        m_pathList.Clear();
    }

    // Use this for initialization
    protected virtual void Start()
    {
        
    }

    /// <summary>
    /// Does nothing unless the grid, the sprite prefab and the scroll view are all assigned;
    /// objPrefabTexture is not checked here.
    /// </summary>
    protected virtual void Init()
    {
        if (m_grid == null || objPrefab == null || m_scrollView == null)
            return;
        _ResetGrid();
    }

    /// <summary>
    /// If the derived must implement it. Called by Init();
    /// </summary>
    protected virtual void _ResetGrid()
    {

    }

    void OnDestroy()
    {
        m_grid = null;
        objPrefab = null;
        m_scrollView = null;
    }

    public void InitData()
    {
        Init();
    }

    /// <summary>
    /// Counts down from nItemCount to 1, so textures are requested in descending ID order. numCount
    /// is a standard numeric format: with "d3", ID 7 becomes "007" and the icon name becomes
    /// iconPrefix + "007". A count of zero or less requests nothing.
    /// </summary>
    protected void AddGridWithTexture(string iconPrefix, DataNameSpace.ItemType itemType, int nItemCount, string numCount = "d3")
    {
        List<DataNameSpace.ItemData> tmpListItemData = new List<DataNameSpace.ItemData>();
        for (int i = nItemCount; i >= 1; --i)
        {
            DataNameSpace.ItemData itemData = new DataNameSpace.ItemData();
            itemData.itemID = i;
            itemData.strItemID = itemData.itemID.ToString(numCount);
            itemData.icon = iconPrefix + itemData.strItemID;
            itemData.itemType = itemType;
            tmpListItemData.Add(itemData);
        }
        _AddGridWithTexture(tmpListItemData);
    }

    /// <summary>
    /// Same naming as AddGridWithTexture but ascending: for nItemCount 3 and "d4" the suffixes are
    /// "0001", "0002" and "0003".
    /// </summary>
    protected void AddGrid(string iconPrefix, DataNameSpace.ItemType itemType, int nItemCount, string numCount = "d3")
    {
        List<DataNameSpace.ItemData> tmpListItemData = new List<DataNameSpace.ItemData>();
        for (int i = 1; i <= nItemCount; ++i)
        {
            DataNameSpace.ItemData itemData = new DataNameSpace.ItemData();
            itemData.itemID = i;
            itemData.strItemID = itemData.itemID.ToString(numCount);
            itemData.icon = iconPrefix + itemData.strItemID;
            itemData.itemType = itemType;
            tmpListItemData.Add(itemData);
        }
        _AddGrid(tmpListItemData);
    }

    protected void _AddGrid(List<DataNameSpace.ItemData> itemDataList)
    {
        for (int i = 0; i < itemDataList.Count; ++i)
        {
            GameObject item = GameObject.Instantiate(objPrefab) as GameObject;
            item.SetActive(true);
            UISprite itemIconSp = item.GetComponent<UISprite>();

            itemIconSp.gameObject.SetActive(true);

            // An instance is kept and parented to the grid only if SetIcon reports that the sprite
            // was applied; otherwise it is destroyed.
            bool result = CommonSystem.instance().SetIcon(itemDataList[i].icon, itemIconSp);
            if (result)
            {
                item.transform.parent = m_grid.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                UIDragScrollView itemDrag = item.AddComponent<UIDragScrollView>();
                itemDrag.scrollView = m_scrollView;
                BaseIconItem itemComponent = item.GetComponent<BaseIconItem>();
                itemComponent.m_itemData = itemDataList[i];
            }
            else
            {
                GameObject.Destroy(item);
            }
        }
    }

    private void _AddGridWithTexture(List<DataNameSpace.ItemData> itemDataList)
    {
        m_grid.gameObject.SetActive(false);
        for (int i = 0; i < itemDataList.Count; ++i)
        {

            string key = BuildPath.OtherFolder + itemDataList[i].icon + BuildPath.extensionName;
            Texture2D texture = AssetsMgr.Instance.GetAsset<Texture2D>(key,true);
            // Dictionary.Add throws on a duplicate key, so the same path must not be requested
            // again while an earlier request is still pending.
            m_pathList.Add(key, itemDataList[i]);
            // A cached texture is handled at once through OnLoadComplete with a null WWW, which
            // builds the item and removes its entry before the next iteration. Uncached paths stay
            // pending for the asset manager.
            if (texture == null)
            {
                AssetsMgr.Instance.LoadAssets(key,false,true);
            }
            else {
                OnLoadComplete(key, null);
            }
        }
        // With every texture cached no load runs, so the completion call comes from here.
        if (m_pathList.Count == 0)
        {
            OnLoadComplete(null, null);
        }
    }

    /// <summary>
    /// With a url, builds one item if that url is still pending and then removes it. A download
    /// whose error is non-null only removes the entry, and unknown urls are ignored.
    /// </summary>
    protected virtual void OnLoadComplete(string url, WWW www)
    {
        if (url != null)
        {
            DataNameSpace.ItemData itemData = null;
            m_pathList.TryGetValue(url, out itemData);
            if (itemData != null)
            {
                // A null WWW means that the texture is cached already.
                if (www == null || www.error == null)
                {
                    // For a fresh download the texture is loaded out of the asset bundle by icon
                    // name, and the bundle is then unloaded with false, so the texture already
                    // loaded stays usable.
                    Texture2D tmpTexture = www == null ? AssetsMgr.Instance.GetAsset<Texture2D>(url) : (Texture2D)www.assetBundle.LoadAsset(itemData.icon, typeof(Texture2D));
                    if (www != null)
                    {
                        www.assetBundle.Unload(false);
                    }
                    GameObject item = GameObject.Instantiate(objPrefabTexture) as GameObject;
                    item.SetActive(true);
                    item.transform.parent = m_grid.transform;
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                    UIDragScrollView itemDrag = item.AddComponent<UIDragScrollView>();
                    itemDrag.scrollView = m_scrollView;
                    BaseIconItem itemComponent = item.GetComponent<BaseIconItem>();
                    itemComponent.m_itemData = itemData;
                    itemComponent.SetTexture(tmpTexture);

                }
                m_pathList.Remove(url);
            }
        }
        else
        {
            // The null-url call closes the loading phase: the grid hidden in _AddGridWithTexture
            // is shown again and laid out.
            m_contentObj.HideShowLoading(false);
            m_grid.gameObject.SetActive(true);
            AssetsMgr.Instance.OnCompleteEvent -= OnLoadComplete;
            RepositionGrid();
        }
    }

    protected virtual void RepositionGrid()
    {
        m_grid.repositionNow = true;
        m_grid.sorting = UIGrid.Sorting.None;
        m_grid.Reposition();
    }

    /// <summary>
    /// remove all gameobject from the a grid.
    /// </summary>
    public void RemoveAll()
    {
        // Once the pending paths are cleared, loads still in flight are ignored when they
        // complete.
        m_pathList.Clear();       
        // DestroyImmediate is required here because Destroy is deferred to the end of the frame,
        // so childCount would never drop and the loop would not end.
        while (m_grid.transform.childCount > 0)
            GameObject.DestroyImmediate(m_grid.transform.GetChild(0).gameObject);
    }
}
