/*
 * Base for skill upgrade rows. Subclasses call SetDefaultData to fill level, name, description and
 * icon. It returns true, and shows the plus mark, when HeroUtil reports the skill as upgradable.
 * OnSkillUpgradeSuccess forwards to OnStatusChange when one is set.
 */
using UnityEngine;

namespace ELROVIO {
	public abstract class SkillUpgradeButton : MonoBehaviour {
		public delegate void ResultHandler();
		public UILabel txtLv;
		public UILabel txtName;
		public UILabel txtDesc;
		
		public SkillIcon skillIcon;
		public UISprite plusMark;
		
		public HeroSelect main;
		
		protected SkillInfo _skill;
		protected HeroInfo _hero;
		[HideInInspector] public ResultHandler OnStatusChange;
		
		/// <summary>
		/// The skill must not be null; its level and form are read before any check.
		/// </summary>
		protected bool SetDefaultData(HeroInfo hero,SkillInfo skill) {
			txtLv.text = "LV " + skill.mLevel;
			txtName.text = skill.mForm.name;
			txtDesc.text = skill.mForm.desc;
			
			skillIcon.SetData(skill);
			
			if (HeroUtil.IsSkillUpgradable(hero,skill)) {
				plusMark.gameObject.SetActive(true);
				return true;
			}
			
			plusMark.gameObject.SetActive(false);
			return false;
		}
		public void OnSkillUpgradeSuccess() {
			if (OnStatusChange != null) OnStatusChange();
		}
	}
}
