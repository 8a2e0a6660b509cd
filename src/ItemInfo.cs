/// <summary>
/// Holds one owned item: its number, its item-info number, the DataFormItem looked up from GameData
/// at construction, and general and battle counts stored as SecInt. The Type enum numbers the item
/// kinds that are used from the inventory.
/// </summary>
public class ItemInfo
{
    public const int TYPE_BATTLE_MOUNT = 1;
    public const int TYPE_BATTLE_USE = 2;
    public const int TYPE_STAT_UPGRAE = 3;
    public const int TYPE_MER_GROW = 4;
    public const int TYPE_NORMAL = 6;
    public const int TYPE_RANDOMBOX = 7;
    public const int TYPE_BUNDLEBOX = 8;
    public const int TYPE_STAR = 9;

    /// <summary>
    /// Item types (item_info.item_type) that are used from the inventory, numbered as Types.ITEM_TYPE_*.
    /// </summary>
    public enum Type
    {
        RANDOMBOX = 7,
        BUNDLEBOX = 8,
        STAR = 9,
        /// <summary>
        /// GlobalInfoWindow checks for this value when deciding whether to offer an AP item.
        /// </summary>
        AP = 11,
        GOLDBOX = 16,
        HEROEXP = 17,
        MERBOX = 18,
        STARBOX = 20,
        POINT = 21,
        LIMITBREAK = 22,
    }

    public ItemInfo(int itemNo, int itemInfoNo)
    {
        _itemNo = itemNo;
        _itemInfoNo = itemInfoNo;
        _mForm = GameData.Instance.mItems.Get(itemInfoNo);
    }
    public int mItemNo
    {
        get { return _itemNo; }
    }
    public int mItemInfoNo
    {
        get { return _itemInfoNo; }
    }
    public int mCount
    {
        get { return (int)_count; }
        // Both counts convert to SecInt on write and back to int on read, so callers work with
        // plain ints.
        set { _count = (SecInt)value; }
    }

    public int mCount4Battle
    {
        get { return (int)_count4Battle; }
        set { _count4Battle = (SecInt)value; }
    }

    public DataFormItem mForm
    {
        get { return _mForm; }
    }

    private int _itemNo;
    private int _itemInfoNo;
    private DataFormItem _mForm;
    private SecInt _count = 0;
    private SecInt _count4Battle = 0;
}
