using UnityEngine;

namespace ZALLEREX
{
	/// <summary>
	/// One mercenary caught in the battle, on the result screen: face, grade, level and name.
	/// </summary>
	public class CaptureMerSlot : MonoBehaviour
	{
		public UISprite[] faces = new UISprite[2];
		UISprite face;
		public UISprite battleTypeBadge;
		public UISprite gradeIcon;
		public UISprite[] nosLv = new UISprite[3];
		public UILabel txtName;

		private MercenaryInfo _mer;

		public void SetData(MercenaryInfo mer)
		{
			_mer = mer;

			// Both face sprites are hidden; setFaceIcon sets face from them by the atlas index,
			// and only that one is shown.
			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			thumbnailLoader.setFaceIcon(faces, ref face, _mer.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = _mer.mForm.avaid;

			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			// e.g. grade 4 uses "mer_star_4"; MakePixelPerfect then sizes the icon to that sprite.
			gradeIcon.spriteName = "mer_star_" + _mer.mForm.grade;
			gradeIcon.MakePixelPerfect();
			UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");

			txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
		}
	}
}
