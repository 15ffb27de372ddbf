/*
 * Item categories; each item list stamps the items it builds with one of these values.
 */
using UnityEngine;

namespace DataNameSpace
{
    public enum ItemType
    {
        bg = 1,
        rolec = 2,
        rolew = 3,
        rolewc = 4,
        font = 5,
        robe = 6,
        color = 7
    }
}
