using UnityEngine;

namespace ZALLEREX
{
	/// <summary>
	/// One reward item of the battle result: icon and count, and the frame of the item won.
	/// </summary>
	public class ItemSlot4Result : MonoBehaviour
	{
		public UISprite icon;
		public UILabel txtCount;
		public GameObject selectMark;

		private ItemInfo _item;

		public void SetData(ItemInfo item)
		{
			_item = item;
			SetSelect(false);

			if (_item == null || _item.mForm == null)
			{
				icon.gameObject.SetActive(false);
				txtCount.text = string.Empty;
				return;
			}

			icon.gameObject.SetActive(true);
			thumbnailLoader.setIconAtlas(ref icon);
			icon.spriteName = _item.mForm.icon;
			icon.MakePixelPerfect();
			txtCount.text = "x" + _item.mCount.ToString();
		}

		public void SetSelect(bool select)
		{
			selectMark.SetActive(select);
		}
	}
}
