using UnityEngine;

namespace ELROVIO
{
	/// <summary>
	/// Hero screen listing the hero's active (slots 0 to 4) and passive (slots 5 to 9) skills.
	/// Tapping a skill of an owned hero opens the buy / level-up popup; for a hero not owned it
	/// only shows the skill.
	/// </summary>
	public class SceneSkillSet : MonoBehaviour
	{
		public SkillIcon[] skillIcons = new SkillIcon[10];
		public UILabel txtName;

		private HeroInfo _hero;

		public void SetData(HeroInfo hero)
		{
			_hero = hero;
			Refresh();
		}

		public void Refresh()
		{
			if (_hero == null)
				return;

			txtName.text = UIUtil.GetLimitUpName(_hero.mForm.name, _hero);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);

			foreach (SkillIcon icon in skillIcons)
			{
				icon.eventReciver = gameObject;
				icon.SetData(null);
			}

			if (_hero.mSkills == null)
				return;

			foreach (SkillInfo skill in _hero.mSkills)
			{
				if (skill.mSlot < 0 || skill.mSlot >= skillIcons.Length)
					continue;
				skillIcons[skill.mSlot].SetData(skill);
			}
		}

		private void OnSkillIconClick(SkillIcon icon)
		{
			if (icon.skill == null)
				return;

			HeroSelect main = NGUITools.FindInParents<HeroSelect>(gameObject);
			if (_hero.mHeroNo < 0 || main == null)
			{
				PopupSkillInfo.Show(icon.skill);
				return;
			}

			PopupSkillBuy.Show(icon.skill, _hero, main);
		}

		private void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}

		private void Update()
		{
			ScreenLock.PushPopupStack(this);
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
				Exit(null);
		}
	}
}
