/*
 * Sets up the battle item buttons. It fills slots from the global item setting, caps each item's
 * per-battle count by hero level, and shows a lock on slots beyond the unlocked slot count. A
 * click on a filled slot records the item on gMain with no target and disables every button.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class ItemButtonManager : MonoBehaviour
	{
		public BattleMain main;
		
		public ItemButton[] itemButtons = new ItemButton[5];
		/// <summary>
		/// Starts true so the equality guard in setItemBtnEnable does not skip Init's call with
		/// false.
		/// </summary>
		private bool _itemEnabled = true;
		
		public void Init()
		{
			setItemBtnEnable(false);
			foreach (ItemButton item in itemButtons) {
				item.onClick = OnClickedItem;
			}
		}
		
		public void SetItemButtons()
		{
			ItemInfo[] curItems = GlobalItemSetting.Instance().GetItems();
			int itemLength = curItems.Length;
			int battleItemCnt = GetBattleItemCnt(GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel);
			int itemSlotCnt = GameInfo.Instance.mUserInfo.mBattleItemSlotCount;
			for (int i = 0; i < itemLength; i++) {
				if (curItems [i] != null) {
					// For example, a hero at level 30 gets a cap of 3, so owning 7 leaves 3
					// usable.
					curItems [i].mCount4Battle = Mathf.Min (curItems [i].mCount, battleItemCnt);
				}
				// With a slot count of 2, indices 0 and 1 get items and the rest show the lock
				// mark.
				if ((itemSlotCnt - 1) >= i) {
					itemButtons [i].SetItem (curItems [i]);
				} else {
					itemButtons [i].SetLockMark ();
				}
			}
		}

		public static bool IsExtendedItemSlot(int heroLv) {
			// Levels 10, 25, 50 and 75 are where GetBattleItemCnt's cap rises; 100 is also listed.
			if (heroLv == 100 || heroLv == 75 || heroLv == 50 || heroLv == 25 || heroLv == 10) {
				return true;
			}
			return false;
		}

		public static int GetBattleItemCnt(int lv) {
			if (75 <= lv) return 5;
			if (50 <= lv) return 4;
			if (25 <= lv) return 3;
			if (10 <= lv) return 2;
			return 1;
		}
		
		public void setItemBtnEnable(bool enable)
		{
			if (_itemEnabled == enable) return;
			_itemEnabled = enable;
			
			foreach (var itemButton in itemButtons) {
				itemButton.isEnabled = enable;
			}
		}
		
		private void OnClickedItem(ItemButton item)
		{
			// An empty slot is ignored and the buttons stay enabled.
			if (item.item == null) return;
			
			main.gMain.selectedItem = item;
			main.gMain.selectedItemTarget = null;
			setItemBtnEnable(false);
			Debug.Log("use item");
		}
		
		
	}
}
