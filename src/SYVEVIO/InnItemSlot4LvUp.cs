using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// One material box of a level-up screen, holding an item put in from the bag (slot is the
	/// bag slot it came from). A tap on a filled box asks the screen to take the item out again.
	/// </summary>
	public class InnItemSlot4LvUp : MonoBehaviour
	{
		public UISprite icon;
		public GameObject goEmpty;

		HeroItemSlot _slot;

		public HeroItemSlot slot { get { return _slot; } }

		/// <summary>
		/// A null slot empties the box.
		/// </summary>
		public void SetData(HeroItemSlot slot)
		{
			_slot = slot;

			if (_slot == null)
			{
				icon.gameObject.SetActive(false);
				goEmpty.SetActive(true);
				return;
			}

			goEmpty.SetActive(false);
			icon.gameObject.SetActive(true);
			thumbnailLoader.setIconAtlas(ref icon);
			icon.spriteName = _slot.item.mForm.icon;
			icon.MakePixelPerfect();
		}

		void OnClick()
		{
			if (_slot == null)
				return;

			IPopupLevelUp popup = NGUITools.FindInParents<IPopupLevelUp>(gameObject);
			if (popup != null)
				popup.OnClickMountedItem(this);
		}
	}
}
