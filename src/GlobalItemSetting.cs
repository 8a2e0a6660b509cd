using UnityEngine;

/// <summary>
/// The items taken into the next battle, one per battle slot. The battle item shop fills it; a
/// battle started without the shop reads the slots saved last time.
/// </summary>
public class GlobalItemSetting
{
	private const int SLOT_COUNT = 5;

	private static GlobalItemSetting _instance;
	public static GlobalItemSetting Instance()
	{
		if (_instance == null)
			_instance = new GlobalItemSetting();
		return _instance;
	}

	private ItemInfo[] _items = new ItemInfo[SLOT_COUNT];

	public void Format()
	{
		_items = new ItemInfo[SLOT_COUNT];
	}

	public void AddItem(int slot, ItemInfo item)
	{
		_items[slot] = item;
	}

	/// <summary>
	/// One entry per slot; empty slots are null.
	/// </summary>
	public ItemInfo[] GetItems()
	{
		return _items;
	}

	/// <summary>
	/// Only owned battle items (normal ones, and boss items, which the shop refuses outside
	/// raids) can go into a slot.
	/// </summary>
	public bool itemFilter(ItemInfo item)
	{
		if (item == null || item.mForm == null || item.mCount <= 0)
			return false;
		return item.mForm.itemType == Types.ITEM_TYPE_BATTLE_NORMAL || item.mForm.itemType == Types.ITEM_TYPE_FOR_BOSS;
	}

	/// <summary>
	/// Fills the slots from the keys the battle item shop saves, raids from their own keys.
	/// Slots beyond the user's slot count, items used up and items no longer allowed stay empty.
	/// </summary>
	public void ReadLastSetting()
	{
		Format();
		UserInfo user = GameInfo.Instance.mUserInfo;
		bool isBossRaid = GlobalPlacement.Instance().isBossRaid;
		for (int i = 0; i < SLOT_COUNT && i < user.mBattleItemSlotCount; i++)
		{
			string key = isBossRaid ? string.Format("BOSSRAID_ITEM_SLOT_{0}", i) : PlayerPrefsString.GetBattleItem(i);
			int itemInfoNo = PlayerPrefs.GetInt(key);
			if (itemInfoNo == 0)
				continue;
			ItemInfo item = user.GetItemByItemInfoNo(itemInfoNo);
			if (itemFilter(item))
				_items[i] = item;
		}
	}
}
