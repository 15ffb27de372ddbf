/*
 * Character icon list that fills one sprite grid with three runs of items, each run with its own
 * prefix, item type and four-digit numbering up to the shared role maximum.
 */
using UnityEngine;

public class RoleItemList : BaseItemList
{
    protected override void Awake()
    {
        atlasName = "Atlas/roleicon/roleicon";
    }

    protected override void _ResetGrid()
    {
        AddGrid("c-icon-",DataNameSpace.ItemType.rolec,CommonSystem.ItemMaxCount_role,"d4");
        AddGrid("w-icon-", DataNameSpace.ItemType.rolew, CommonSystem.ItemMaxCount_role, "d4");
        AddGrid("wc-icon-", DataNameSpace.ItemType.rolewc, CommonSystem.ItemMaxCount_role, "d4");
        RepositionGrid();
    }





}
