/*
 * Color icon list, filled synchronously from atlas sprites with three-digit IDs from one up to the
 * color maximum.
 */
using UnityEngine;

public class ColorItemList : BaseItemList
{
    protected override void Awake()
    {
        atlasName = "Atlas/coloricon/coloricon";
    }

    protected override void _ResetGrid()
    {
        AddGrid("sekuaiicon", DataNameSpace.ItemType.color, CommonSystem.ItemMaxCount_color, "d3");
        RepositionGrid();
    }

}
