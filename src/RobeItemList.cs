/*
 * Robe icon list, built synchronously from atlas sprites with three-digit IDs from one up to the
 * robe maximum.
 */
using UnityEngine;

public class RobeItemList : BaseItemList
{
    protected override void Awake()
    {
        atlasName = "Atlas/robeicon/robeicon";
    }

    protected override void _ResetGrid()
    {
        AddGrid("xzsicon-", DataNameSpace.ItemType.robe, CommonSystem.ItemMaxCount_robe, "d3");
        RepositionGrid();
    }
}
