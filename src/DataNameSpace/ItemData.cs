/*
 * A plain data record for one item: its type, numeric and string ids, icon name and value.
 */
namespace DataNameSpace
{
    public class ItemData
    {
        public ItemType itemType;
        public int itemID;
        public string strItemID;
        public string icon;
        public int value;
    }
}
