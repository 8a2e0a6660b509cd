using UnityEngine;

/// <summary>
/// Item slot of an inventory bag (battle item screen, item shop) and of the battle item slots. A
/// battle slot the user has not opened yet is in extend mode and shows the extend mark. A tap
/// sends ClickFunctionName with this slot to eventReciver.
/// </summary>
public class ItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel txtCount;
	public GameObject goExtend;

	public GameObject eventReciver;
	public string ClickFunctionName = "OnItemSlotClick";

	[HideInInspector]
	public int slotIndex;

	private ItemInfo _item;
	private bool _isExtndMode = false;

	public ItemInfo item { get { return _item; } }

	public bool isExtndMode { get { return _isExtndMode; } }

	/// <summary>
	/// A null item leaves an empty, usable slot.
	/// </summary>
	public void SetData(ItemInfo item)
	{
		_item = item;
		_isExtndMode = false;
		goExtend.SetActive(false);

		if (_item == null)
		{
			icon.gameObject.SetActive(false);
			txtCount.text = string.Empty;
			return;
		}

		icon.gameObject.SetActive(true);
		thumbnailLoader.setIconAtlas(ref icon);
		icon.spriteName = _item.mForm.icon;
		icon.MakePixelPerfect();
		txtCount.text = _item.mCount.ToString();
	}

	public void SetExtendMode()
	{
		_item = null;
		_isExtndMode = true;
		icon.gameObject.SetActive(false);
		txtCount.text = string.Empty;
		goExtend.SetActive(true);
	}

	void OnClick()
	{
		if (eventReciver == null)
			return;

		eventReciver.SendMessage(ClickFunctionName, this, SendMessageOptions.DontRequireReceiver);
	}
}
