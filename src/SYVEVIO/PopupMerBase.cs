/*
 * Shared base for mercenary popups. SetBase stores the mercenary in _mer and fills a common
 * header: type badges, a coloured name, an avatar at 1.5x scale, grade markers, level digits and
 * an experience gauge. Subclasses call it and can then use _mer and _avatar.
 */
using System;
using UnityEngine;

namespace SYVEVIO
{
	public class PopupMerBase : MonoBehaviour
	{
		public Inn main;

		public UISprite statBattleTypeBadge;

		public UISprite statBattleTypeTxt;

		public UILabel statTxtName;

		public GameObject avatarHolder;

		public WELDARELGrid gridGrade;

		public UISprite[] nosLv = new UISprite[3];

		public UILabel txtExp;

		public UISlider statGageExp;

		protected MercenaryInfo _mer;

		protected AvatarBone _avatar;

		protected void SetBase(MercenaryInfo mer)
		{
			_mer = mer;
			statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(mer.mForm.battleType, mer.mForm.attackType);
			statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			statTxtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			foreach (Transform item in avatarHolder.transform)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			_avatar = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder.transform, false, _mer);
			avatarHolder.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			int num = 0;
			// Shows one marker per grade point, so with grade 3 only the first three children stay
			// active.
			foreach (Transform item2 in gridGrade.transform)
			{
				item2.gameObject.SetActive(num < _mer.mForm.grade);
				num++;
			}
			gridGrade.repositionNow = true;
			UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");
			int exp4View = MercenaryUtil.GetExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate, _mer.mExp);
			int maxExp4View = MercenaryUtil.GetMaxExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate);
			txtExp.text = exp4View + "/" + maxExp4View;
			// Float division: 30 of 120 gives 0.25, and a zero maximum gives infinity or NaN
			// instead of throwing.
			statGageExp.sliderValue = (float)exp4View / (float)maxExp4View;
		}
	}
}
