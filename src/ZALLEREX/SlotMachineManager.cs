using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZALLEREX
{
	/// <summary>
	/// Reward roulette of the battle result: the reward candidates sit in the slots, a light runs
	/// over them, slowing down, and stops on the item the server gave.
	/// </summary>
	public class SlotMachineManager : MonoBehaviour
	{
		public ItemSlot4Result[] slots = new ItemSlot4Result[5];
		public GameObject fxEffectBox;
		public int rounds = 2;
		public float startDelay = 0.05f;
		public float slowDown = 1.15f;

		private List<ItemInfo> _items = new List<ItemInfo>();
		private int _selectIndex = -1;

		public void SetItemSlots(List<ItemInfo> items)
		{
			_items = (items != null) ? items : new List<ItemInfo>();

			for (int i = 0; i < slots.Length; i++)
			{
				if (i < _items.Count)
				{
					slots[i].gameObject.SetActive(true);
					slots[i].SetData(_items[i]);
				}
				else
				{
					slots[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Runs the roulette to the item at index; an index outside the items (no reward) shows
		/// nothing.
		/// </summary>
		public void SetSelectIndex(int index)
		{
			_selectIndex = index;

			int count = Mathf.Min(_items.Count, slots.Length);
			if (_selectIndex < 0 || _selectIndex >= count)
				return;

			StopAllCoroutines();
			StartCoroutine(Run(count));
		}

		IEnumerator Run(int count)
		{
			int steps = rounds * count + _selectIndex;
			float delay = startDelay;
			int prev = -1;
			for (int step = 0; step <= steps; step++)
			{
				if (prev >= 0)
					slots[prev].SetSelect(false);

				prev = step % count;
				slots[prev].SetSelect(true);
				ESoundManager.Instance.Play("event_12");

				if (step < steps)
				{
					yield return new WaitForSeconds(delay);
					delay *= slowDown;
				}
			}

			if (fxEffectBox != null)
				UIUtil.MakeEffectFX("e_9007", fxEffectBox);
		}
	}
}
