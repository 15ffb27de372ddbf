/*
 * Queues asset download requests and runs them one by one through an AssetsLoader it adds to its
 * own GameObject. It forwards progress and completion under the asset's relative path. When the
 * queue runs dry it raises OnCompleteEvent with both arguments null as an end signal. It also
 * keeps a Hashtable cache of objects keyed by relative path, filled only through SetAsset. Texture
 * use counts decide which entries RemoveAssetsByUnUse keeps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One load request: the URL given to the loader, the key used in events and lookups, and whether
/// progress is forwarded for it.
/// </summary>
class AssetInfo
{
    public string absolutePath;
    public string relativePath;
    public bool progress;
}

public class AssetsMgr : MonoBehaviour {

    public delegate void CompleteEvent(string url, WWW www);
    public event CompleteEvent OnCompleteEvent;

    public delegate void ProgressEvent(string url, float progress);
    public event ProgressEvent OnProgressEvent;

    private AssetsLoader loader;

    /// <summary>
    /// Requests waiting behind loadingInfo, which is the one inside the loader and is null when
    /// idle.
    /// </summary>
    private List<AssetInfo> requestAssetInfo = new List<AssetInfo>();
    private AssetInfo loadingInfo;
    private Hashtable loadedAssets = new Hashtable();

    /// <summary>
    /// A texture missing from this map counts as zero uses.
    /// </summary>
    private Dictionary<Texture2D, int> m_currentUseList = new Dictionary<Texture2D, int>();

    public static AssetsMgr Instance
    {
        get
        {
            return _Instance;
        }
    }

    private static AssetsMgr _Instance = null;

    private void Awake()
    {
        // Instance stays null until this Awake has run.
        _Instance = this;

        loader = gameObject.AddComponent<AssetsLoader>();
        loader.OnComplete += OnLoadComplete;
        loader.onReset += OnLoadReset;
    }

    public void LoadAssets(string url, bool progress = false, bool isRelativePath = true)
    {
		string relativePath=url;
        if (!isRelativePath)
        {
			url=AssetsVersion.Instance.GetRelativePath(url);
		}
        string absolutePath = AssetsVersion.Instance.GetAbsolutePath(url, true);
		// A cached asset completes at once with a null WWW, so handlers have to read it through
		// GetAsset.
		if(loadedAssets.ContainsKey(relativePath))
		{
			OnCompleteEvent(relativePath,null);
			return;
		}

        // Requests equal to the active one or to any queued one are ignored.
        if (loadingInfo!=null&&loadingInfo.relativePath.CompareTo(relativePath) ==0)
        {
            return;
        }

        if (requestAssetInfo.Count > 0)
        {
            bool isRequest = false;
            for (int i = 0; i < requestAssetInfo.Count; i++)
            {
                AssetInfo info = requestAssetInfo[i];
				if (info.relativePath == relativePath)
                {
                    isRequest = true;
                    break;
                }
            }
            if (isRequest)
            {
                return;
            }
        }

        if (loadingInfo == null)
        {
			loadingInfo=new AssetInfo();
			loadingInfo.absolutePath=absolutePath;
			loadingInfo.relativePath=relativePath;
			loadingInfo.progress=progress;

			loader.Load(absolutePath,AssetsVersion.Instance.GetVersion(relativePath));

			if(progress)
			{
				// The progress handler is attached only for this request and detached in
				// OnLoadReset.
				loader.OnProgress+=OnLoadProgress;
			}
		}
		else
		{
			AssetInfo info=new AssetInfo();
			info.absolutePath=absolutePath;
			info.relativePath=relativePath;
			info.progress=progress;

			requestAssetInfo.Add(info);
		}
    }

    private void OnLoadComplete(WWW www,int ver)
    {
        if (OnCompleteEvent == null)
        {
            return;
        }
        // A failed download never reaches OnCompleteEvent, though OnLoadReset still runs
        // afterwards.
        if (www!=null)
        {
            if (www.error != null)
            {
                return;
            }
            AssetBundle bundle = www.assetBundle;
        }
        OnCompleteEvent(loadingInfo.relativePath,www);
    }

    /// <summary>
    /// Runs after every finished load. The queue is taken from the end, so after A and then B are
    /// queued, B loads before A.
    /// </summary>
    private void OnLoadReset(string url)
    {
		if(loadingInfo.progress)
		{
			loader.OnProgress-=OnLoadProgress;
		}
        if (requestAssetInfo.Count > 0)
        {
            loadingInfo = requestAssetInfo[requestAssetInfo.Count - 1];
            requestAssetInfo.RemoveAt(requestAssetInfo.Count - 1);
			loader.Load(loadingInfo.absolutePath,AssetsVersion.Instance.GetVersion(loadingInfo.relativePath));

			if(loadingInfo.progress)
			{
				loader.OnProgress+=OnLoadProgress;
			}
		}
		else
		{
			loadingInfo=null;
			if(OnCompleteEvent!=null)
			{
				OnCompleteEvent.Invoke(null,null);
			}
		}
    }

    private void OnLoadProgress(string url, float progress)
    {
        if (OnProgressEvent != null)
        {
            OnProgressEvent(loadingInfo.relativePath,progress);
        }
    }

	public T GetAsset<T>(string key,bool isRelativePath=true)
	{
		string relativePath=key;
		if(!isRelativePath)
		{
			relativePath=AssetsVersion.Instance.GetRelativePath(key);
		}
		if(loadedAssets.ContainsKey(relativePath))
		{
			// Entries stored as null are pruned when read.
			if(loadedAssets[relativePath]==null)
			{
				loadedAssets.Remove(relativePath);
				return default(T);
			}

			return (T)loadedAssets[relativePath];
		}

		return default(T);
	}

	public void SetAsset<T>(string key,T asset,bool isRelativePath=true)
	{
		string relativePath=key;
		if(!isRelativePath)
		{
			relativePath=AssetsVersion.Instance.GetRelativePath(key);
		}
		// The first non-null value for a key wins, and later sets are ignored.
		if(loadedAssets.ContainsKey(relativePath)&&loadedAssets[relativePath]!=null)
		{
			return;
		}
		loadedAssets[relativePath]=asset;
	}

	public void RemoveAsset(string key,bool isRelativePath=true)
	{
		string relativePath=key;
		if(!isRelativePath)
		{
			relativePath=AssetsVersion.Instance.GetRelativePath(key);
		}
		if(loadedAssets.ContainsKey(relativePath))
		{
			loadedAssets.Remove(relativePath);
		}
	}

	public void RemoveAllAssets()
	{
		if(loadedAssets.Count>0)
		{
			// Unload(true) also destroys objects already loaded from each bundle.
			foreach(string key in loadedAssets.Keys)
			{
				if(loadedAssets[key]!=null&&loadedAssets[key] is AssetBundle)
				{
					(loadedAssets[key] as AssetBundle).Unload(true);
				}
			}
			loadedAssets.Clear();
            Resources.UnloadUnusedAssets();
            GC.Collect();
		}
	}

    public void RemoveAssetsByUnUse()
    {
        // Iterating a copy of the keys allows removal inside the loop.
        ArrayList keys = new ArrayList(loadedAssets.Keys);

        foreach (string key in keys)
        {
            // Textures stay while their use count is positive. Every other entry is dropped, and a
            // bundle is unloaded first, keeping what was loaded from it.
            if (loadedAssets[key] != null && loadedAssets[key] is Texture2D)
            {
                int count = 0;
                m_currentUseList.TryGetValue((Texture2D)loadedAssets[key], out count);

                if (count <= 0)
                {
                    loadedAssets.Remove(key);   
                }
            }
            else
            {
                if (loadedAssets[key] is AssetBundle)
                {
                    (loadedAssets[key] as AssetBundle).Unload(false);
                }
                loadedAssets.Remove(key);
            }
        }

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public void AddTextureUseCount(Texture2D texture)
    { 
        int count = 0;
        m_currentUseList.TryGetValue(texture, out count);
        // A count of 2 becomes 3, and a missing texture starts at 1.
        if (count > 0)
        {
            count = count + 1;
            m_currentUseList[texture] = count;
        }
        else
        {
            m_currentUseList[texture] = 1;
        }
    }

    public void RemoveTextureUseCount(Texture2D texture)
    { 
        int count = 0;
        m_currentUseList.TryGetValue(texture, out count);
        // Counts never go below zero. At zero the entry is removed, so RemoveAssetsByUnUse will
        // then drop that texture.
        if (count > 0)
        {
            count = count - 1;
            m_currentUseList[texture] = count;
            if (m_currentUseList[texture] == 0)
            {
                m_currentUseList.Remove(texture);
            }
        }
    }
}
