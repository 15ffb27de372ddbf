/*
 * Background icon list built from individually loaded textures rather than atlas sprites, in
 * descending ID order, with the content's loading state shown until all of them have arrived.
 */
using UnityEngine;

public class BGItemList : BaseItemList
{
    protected override void Awake()
    {
        atlasName = "Atlas/bgicon/bgicon";
    }

    protected override void _ResetGrid()
    {
        m_contentObj.HideShowLoading(true);
        // Subscribing before any texture is requested routes each finished load to OnLoadComplete;
        // the base class unsubscribes when the null-url completion arrives.
        AssetsMgr.Instance.OnCompleteEvent += OnLoadComplete;
        AddGridWithTexture("beijingicon", DataNameSpace.ItemType.bg, CommonSystem.ItemMaxCount_bg, "d3");
        RepositionGrid();

    }
}
