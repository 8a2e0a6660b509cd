using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// One picked mercenary of a popup's pick list (MerBox, MerFireBox, MerLevelUpBox,
	/// MerSynthBox): shows its face and level, or the empty box. A tap on a filled box gives the
	/// mercenary back to the popup's list.
	/// </summary>
	public abstract class MerPickBox : MonoBehaviour
	{
		public UISprite[] faces = new UISprite[2];
		UISprite face;
		public UISprite battleTypeBadge;
		public UISprite[] nosLv = new UISprite[3];
		public GameObject goMer;
		public GameObject goEmpty;

		MercenaryInfo _mer;
		InnMerSlot _slot;

		public MercenaryInfo mer { get { return _mer; } }

		public InnMerSlot slot { get { return _slot; } }

		/// <summary>
		/// A null mer empties the box.
		/// </summary>
		public void SetData(MercenaryInfo mer, InnMerSlot slot)
		{
			_mer = mer;
			_slot = slot;

			if (_mer == null)
			{
				goMer.SetActive(false);
				goEmpty.SetActive(true);
				return;
			}

			goMer.SetActive(true);
			goEmpty.SetActive(false);

			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			thumbnailLoader.setFaceIcon(faces, ref face, _mer.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = _mer.mForm.avaid;

			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");
		}

		void OnClick()
		{
			if (_mer == null)
				return;

			GiveBack();
		}

		/// <summary>
		/// Hands the mercenary back to the popup the box belongs to (its UnSelect).
		/// </summary>
		protected abstract void GiveBack();
	}
}
