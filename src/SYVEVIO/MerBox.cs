using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// One picked mercenary of the evolve material list in PopupMerEvolve: shows its face and
	/// level, or the empty box. A tap on a filled box gives the mercenary back to the list.
	/// </summary>
	public class MerBox : MonoBehaviour
	{
		public UISprite[] faces = new UISprite[2];
		UISprite face;
		public UISprite battleTypeBadge;
		public UISprite[] nosLv = new UISprite[3];
		public GameObject goMer;
		public GameObject goEmpty;
		public UISprite gradeIcon;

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

		/// <summary>
		/// The empty box shows the grade the material must have.
		/// </summary>
		public void SetGrade(int grade)
		{
			gradeIcon.spriteName = "mer_star_" + grade;
			gradeIcon.MakePixelPerfect();
		}

		void OnClick()
		{
			if (_mer == null)
				return;

			PopupMerEvolve popup = NGUITools.FindInParents<PopupMerEvolve>(gameObject);
			if (popup != null)
				popup.UnSelect(_slot, this);
		}
	}
}
