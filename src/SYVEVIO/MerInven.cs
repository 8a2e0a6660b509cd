using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// Item bag of one item type (stat items, LP items, growth materials): a grid of HeroItemSlot
	/// built from the user's inventory. The tapped slot becomes currentSlot and is reported
	/// through onSelect.
	/// </summary>
	public class MerInven : MonoBehaviour
	{
		public UIGrid grid;
		public GameObject prefabItemSlot;
		public UIDraggablePanel dragPanel;

		[HideInInspector]
		public Action<HeroItemSlot> onSelect;

		List<HeroItemSlot> _slots = new List<HeroItemSlot>();
		HeroItemSlot _currentSlot;

		public HeroItemSlot currentSlot { get { return _currentSlot; } }

		/// <summary>
		/// Lists the owned items of the given item type. Growth materials are counted with
		/// mCount4Battle, which the level-up screens lower for each unit put into a box.
		/// </summary>
		public void SetBag(int type)
		{
			foreach (Transform child in grid.transform)
			{
				Destroy(child.gameObject);
			}
			// Destroy waits for the end of the frame, so the old slots are detached now to keep
			// them out of this layout.
			grid.transform.DetachChildren();
			_slots.Clear();
			_currentSlot = null;

			bool useBattleCount = (type == ItemInfo.TYPE_MER_GROW);

			foreach (KeyValuePair<int, ItemInfo> pair in GameInfo.Instance.mUserInfo.GetInventory())
			{
				ItemInfo item = pair.Value;
				if (item == null || item.mForm == null)
					continue;
				if (item.mForm.itemType != type || item.mCount <= 0)
					continue;

				GameObject go = Instantiate(prefabItemSlot) as GameObject;
				go.name = GetSortName(item, false);
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = new Vector3(0, 0, -2);

				HeroItemSlot slot = go.GetComponent<HeroItemSlot>();
				slot.main = gameObject;
				item.mCount4Battle = item.mCount;
				slot.useBattleCount = useBattleCount;
				slot.SetData(item);
				_slots.Add(slot);
			}

			grid.sorted = true;
			grid.Reposition();
			if (dragPanel != null)
				dragPanel.ResetPosition();
		}

		public int SlotCount()
		{
			return _slots.Count;
		}

		/// <summary>
		/// Takes a used-up item out of the bag.
		/// </summary>
		public void RemoveSlot(HeroItemSlot slot)
		{
			if (slot == null)
				return;

			_slots.Remove(slot);
			if (_currentSlot == slot)
				_currentSlot = null;

			DestroyImmediate(slot.gameObject);
			grid.Reposition();
		}

		/// <summary>
		/// Higher grade items first, then by item number.
		/// </summary>
		public void sortByGrade()
		{
			foreach (HeroItemSlot slot in _slots)
			{
				slot.name = GetSortName(slot.item, true);
			}
			grid.sorted = true;
			grid.repositionNow = true;
		}

		string GetSortName(ItemInfo item, bool byGrade)
		{
			string key = item.mItemInfoNo.ToString("D8") + "_" + item.mItemNo.ToString("D10");
			if (!byGrade)
				return key;
			return (99 - item.mForm.grade).ToString("D2") + "_" + key;
		}

		void OnClickSlot(HeroItemSlot slot)
		{
			if (_currentSlot != null)
				_currentSlot.SetSelect(false);

			_currentSlot = slot;
			_currentSlot.SetSelect(true);

			if (onSelect != null)
				onSelect(slot);
		}
	}
}
