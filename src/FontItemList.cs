/*
 * Font icon list that fills its grid synchronously from sprites, with three-digit IDs from one up
 * to the font maximum.
 */
using UnityEngine;


public class FontItemList : BaseItemList
{
    protected override void Awake()
    {
        atlasName = "Atlas/fonticon/fonticon";
    }

    protected override void _ResetGrid()
    {
        AddGrid("wenziicon-", DataNameSpace.ItemType.font, CommonSystem.ItemMaxCount_font, "d3");
        RepositionGrid();
    }
}
