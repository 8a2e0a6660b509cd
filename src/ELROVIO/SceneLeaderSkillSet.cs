/*
 * Shows a hero's mounted leader skills and learned special skills, and mounts a tapped skill
 * through the server. SetData must come first, because Refresh does nothing while no hero is set.
 * Refresh rebuilds both rows from the hero's data. A mount runs OnSkillIconClick, then SendMount
 * (which locks the screen and sends the query), then resultSpecialSkillMount. That result writes
 * into hero.mSpecialties, and OnMountChanged refreshes this screen and the parent HeroSelect. A
 * slot's own unmount also reports back through OnMountChanged.
 */
using UnityEngine;
using LitJson;

namespace ELROVIO
{
	/// <summary>
	/// Hero screen for the leader (special) skills: the three mounted slots (hero.mSpecialties)
	/// and the special skills the hero has learned (skill slots 10 to 12). Tapping a learned skill
	/// mounts it in the first free slot (command 570); tapping a mounted slot offers to take it
	/// off.
	/// </summary>
	public class SceneLeaderSkillSet : MonoBehaviour
	{
		public MountedSpecialSkillSlot[] mountedSlots = new MountedSpecialSkillSlot[3];
		public SkillIcon[] skillIcons = new SkillIcon[3];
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

			for (int i = 0; i < mountedSlots.Length; i++)
			{
				MountedSpecialSkillSlot slot = mountedSlots[i];
				// A stored 0 means the slot is empty, so it gets a null skill and no unmount mode.
				// Slots beyond mSpecialties' length are also treated as empty.
				SkillInfo skill = (i < _hero.mSpecialties.Length) ? FindSkill((int)_hero.mSpecialties[i]) : null;
				slot.eventReciver = gameObject;
				slot.isUnMountMode = skill != null;
				slot.OnStatusChange = OnMountChanged;
				slot.SetData(_hero, skill);
			}

			foreach (SkillIcon icon in skillIcons)
			{
				icon.eventReciver = gameObject;
				// Every icon is cleared first, so icons from a previous hero with more learned
				// skills do not stay visible.
				icon.SetData(null);
			}

			if (_hero.mSkills == null)
				return;

			int count = 0;
			foreach (SkillInfo skill in _hero.mSkills)
			{
				// Icons fill in mSkills order, not by slot number. Once three special skills are
				// placed, any further ones are skipped.
				if (skill.mSlot < 10 || skill.mSlot > 12 || count >= skillIcons.Length)
					continue;
				skillIcons[count++].SetData(skill, IsMounted(skill.mSkillInfoNo), true);
			}
		}

		private SkillInfo FindSkill(int skillInfoNo)
		{
			if (skillInfoNo == 0 || _hero.mSkills == null)
				return null;

			foreach (SkillInfo skill in _hero.mSkills)
			{
				if (skill.mSkillInfoNo == skillInfoNo)
					return skill;
			}
			// A mounted number missing from mSkills still gets a bare SkillInfo, so the slot shows
			// it.
			return new SkillInfo(skillInfoNo);
		}

		private bool IsMounted(int skillInfoNo)
		{
			foreach (SecInt no in _hero.mSpecialties)
			{
				if ((int)no == skillInfoNo)
					return true;
			}
			return false;
		}

		/// <summary>
		/// A learned special skill goes into the first free slot.
		/// </summary>
		private void OnSkillIconClick(SkillIcon icon)
		{
			SkillInfo skill = icon.skill;
			if (skill == null)
				return;

			// A hero that is not owned (negative number), an unlearned skill or an already mounted
			// one only opens the info popup.
			if (_hero.mHeroNo < 0 || skill.mLevel < 1 || IsMounted(skill.mSkillInfoNo))
			{
				PopupSkillInfo.Show(skill, true);
				return;
			}

			// For example, mSpecialties {501, 0, 0} gives slotIndex 1, which is sent as slot_no 2.
			int slotIndex = -1;
			for (int i = 0; i < _hero.mSpecialties.Length; i++)
			{
				if ((int)_hero.mSpecialties[i] == 0)
				{
					slotIndex = i;
					break;
				}
			}
			if (slotIndex < 0)
			{
				PopupSkillInfo.Show(skill, true);
				return;
			}

			SendMount(skill.mSkillInfoNo, slotIndex);
		}

		/// <summary>
		/// An empty mounted slot has nothing to show; a filled one handles its own tap (unmount).
		/// </summary>
		private void OnMountClick(MountedSpecialSkillSlot slot)
		{
			if (slot.skill != null)
				PopupSkillInfo.Show(slot.skill, true);
		}

		private void SendMount(int skillInfoNo, int slotIndex)
		{
			JsonWriter w = NetUtil.GetDefaultJsonWriter(570);
			w.WritePropertyName("hero_no"); w.Write(_hero.mHeroNo);
			w.WritePropertyName("skill_info_no"); w.Write(skillInfoNo);
			// Slots are numbered 1 to 3 on the server.
			w.WritePropertyName("slot_no"); w.Write(slotIndex + 1);
			w.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(w.ToString(), gameObject, "resultSpecialSkillMount", "ShowMessageRetryIgnore", true);
		}

		private void resultSpecialSkillMount(Result res)
		{
			// The screen is unlocked before the status check, so the error paths also release it.
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if (status != 200)
			{
				if (NetErrorManager.CheckCommonError(status))
					return;
				Popup.Show("error resultSpecialSkillMount " + status.ToString(), Popup.Type.OK);
				return;
			}

			int skillNo = (int)res.output["data"]["skill_info_no"];
			int slotNo = (int)res.output["data"]["slot_no"];
			// The server's 1-based slot_no and its skill number are used, not the values that were
			// requested.
			_hero.mSpecialties[slotNo - 1] = skillNo;

			ESoundManager.Instance.Play("event_12");
			OnMountChanged();
		}

		private void OnMountChanged()
		{
			Refresh();

			HeroSelect main = NGUITools.FindInParents<HeroSelect>(gameObject);
			if (main != null)
				main.RefreshSkills();
		}

		private void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}

		private void Update()
		{
			// The screen is pushed onto the popup stack every frame; Escape closes it only while
			// it is the top popup.
			ScreenLock.PushPopupStack(this);
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
				Exit(null);
		}
	}
}
