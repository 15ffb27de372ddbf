/*
 * Downloads one URL at a time with WWW inside a coroutine, either uncached or through Unity's
 * versioned cache. Update polls the download and raises OnProgress only when the value changed. On
 * finish it raises OnComplete and then onReset. isLoading is cleared between those two events, so
 * an onReset handler can start the next load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetsLoader : MonoBehaviour
{
	public delegate void ProgressEvent(string url,float progress);
	public event ProgressEvent OnProgress;

	public delegate void CompleteEvent(WWW www,int version);
	public event CompleteEvent OnComplete;
	
	public delegate void ResetEvent(string url);
	public event ResetEvent onReset;

	private WWW www;

    private bool isLoading = false;

	private float progress;

	public void Load(string url,int ver=0)
	{
		// A call while a download is running is dropped without notice, so callers must queue
		// further requests themselves.
		if(isLoading)
		{
			return;
		}
        isLoading = true;
		progress = 0;

		StartCoroutine(LoadHandler(url,ver));
	}

	private IEnumerator LoadHandler(string url,int ver)
	{
		// AssetsVersion.GetVersion returns -1 for assets it does not list, so those are fetched
		// without caching.
		if(ver<0)
		{
			www = new WWW ( url );
		}
		else
		{
			www = WWW.LoadFromCacheOrDownload (url, ver);
		}
		
		yield return www;
		
		OnComplete (www,ver);
		isLoading = false;
		progress = -1;
		onReset (www.url);
	}
	
	void Update () 
	{
        if (isLoading && OnProgress != null)
        {
            if (progress != www.progress)
            {
                progress = www.progress;
                OnProgress(www.url, www.progress);
            }
        }
	}
    
}
