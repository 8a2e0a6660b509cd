using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The user's owned items as ItemSlots in a grid (battle item screen, item shop). itemFillter
/// picks the items; taps on a slot go to eventReciver as SlotClickFunctionName.
/// </summary>
public class ItemBag : MonoBehaviour
{
	public delegate bool ItemFillter(ItemInfo item);

	public UIGrid grid;
	public GameObject prefabItemSlot;
	public UIDraggablePanel dragPanel;

	[HideInInspector]
	public ItemFillter itemFillter;
	[HideInInspector]
	public GameObject eventReciver;
	[HideInInspector]
	public string SlotClickFunctionName = "OnItemSlotClick";

	private List<ItemSlot> _slots = new List<ItemSlot>();

	public void SetBag()
	{
		foreach (Transform child in grid.transform)
		{
			Destroy(child.gameObject);
		}
		// Destroy waits for the end of the frame, so the old slots are detached now.
		grid.transform.DetachChildren();
		_slots.Clear();

		int index = 0;
		foreach (KeyValuePair<int, ItemInfo> pair in GameInfo.Instance.mUserInfo.GetInventory())
		{
			ItemInfo item = pair.Value;
			if (item == null)
				continue;
			if (itemFillter != null && !itemFillter(item))
				continue;

			GameObject go = Instantiate(prefabItemSlot) as GameObject;
			go.name = item.mItemInfoNo.ToString("D8");
			go.transform.parent = grid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			ItemSlot slot = go.GetComponent<ItemSlot>();
			slot.slotIndex = index++;
			slot.eventReciver = eventReciver;
			slot.ClickFunctionName = SlotClickFunctionName;
			slot.SetData(item);
			_slots.Add(slot);
		}

		grid.sorted = true;
		grid.Reposition();
		if (dragPanel != null)
			dragPanel.ResetPosition();
	}
}
