/*
 * Runs skill training for one mercenary: the player picks up to six other owned mercenaries of the
 * same kind as material, they are sent to the server as command 750, and the reply is applied.
 * SetData builds the skill boxes, the material list and the row of picked faces. Slot taps update
 * _picked, and confirming the OK popup calls MerSkillUp, whose reply arrives in ResultMerSkillUp.
 * That method compares skill levels before and after to find the raised slots, removes the used
 * mercenaries and opens the result popup, whose closing rebuilds the skill boxes.
 * _needMerListRefresh makes Exit refresh main's list once mercenaries have been used up.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace SYVEVIO
{
	/// <summary>
	/// Skill training of a mercenary: up to six other mercenaries of the same kind are used up to
	/// raise its skill levels (command 750). Tapping a skill box shows that skill; the result
	/// popup shows which skills rose.
	/// </summary>
	public class PopupMerSkillUp : PopupMerBase
	{
		private const int MAX_STUFF = 6;

		/// <summary>
		/// Indexed by the skill row's slotNo; rows whose slotNo falls outside this array are
		/// skipped both in SetSkills and in ResultMerSkillUp.
		/// </summary>
		public SkillBox[] Skills = new SkillBox[6];
		public UIGrid grid;
		public GameObject[] goItems = new GameObject[MAX_STUFF];
		public UISprite[] items = new UISprite[MAX_STUFF];
		public UILabel txtSkillName;
		public UILabel txtSkillLv;
		public UILabel txtSkillDesc;
		public PopupMerSkillUpResult popupResult;

		private List<InnMerSlot> _slots = new List<InnMerSlot>();
		private List<InnMerSlot> _picked = new List<InnMerSlot>();
		/// <summary>
		/// Snapshot of the picked mercenaries, taken while the request is built, because _picked is
		/// cleared before the result popup receives them.
		/// </summary>
		private List<MercenaryInfo> _stuffMers = new List<MercenaryInfo>();
		/// <summary>
		/// Set after a successful skill-up, since the used mercenaries then no longer exist; Exit
		/// checks it to refresh main's slots.
		/// </summary>
		private bool _needMerListRefresh;

		public void SetData(MercenaryInfo mer)
		{
			SetBase(mer);
			_needMerListRefresh = false;
			SetSkills();
			SetMerSlot();
			RefreshStuff();

			txtSkillName.text = string.Empty;
			txtSkillLv.text = string.Empty;
			txtSkillDesc.text = string.Empty;
		}

		/// <summary>
		/// Fills the skill boxes from the mercenary's skill list and its current levels.
		/// </summary>
		public void SetSkills()
		{
			// Every box is reset first, so a slot without a skill row keeps nothing from the
			// previously shown mercenary.
			foreach (SkillBox box in Skills)
			{
				box.SetMain(this);
				box.ResetData();
			}

			List<DataFormMercSkill> skills = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);
			foreach (DataFormMercSkill data in skills)
			{
				if (data.slotNo < 0 || data.slotNo >= Skills.Length)
					continue;

				SkillInfo skill = new SkillInfo(data.skillInfoNo);
				skill.mLevel = _mer.GetSkillLevel(data.slotNo);
				Skills[data.slotNo].SetData(skill);
			}
		}

		public void PrintSkillInfo(SkillBox box)
		{
			SkillInfo skill = box.skillInfo;
			// Boxes left empty by ResetData have no skillInfo, so tapping them leaves the labels
			// as they are.
			if (skill == null)
				return;

			txtSkillName.text = skill.mForm.name;
			txtSkillLv.text = "LV" + skill.mLevel;
			txtSkillDesc.text = skill.mForm.desc;
		}

		/// <summary>
		/// Lists the other owned mercenaries of the same kind; locked ones are left out.
		/// </summary>
		void SetMerSlot()
		{
			foreach (Transform child in grid.transform)
			{
				Destroy(child.gameObject);
			}
			// Destroy only takes effect at the end of the frame, so the children are also detached
			// here; the grid reposition then sees only the new slots.
			grid.transform.DetachChildren();
			_slots.Clear();
			_picked.Clear();

			List<int> locks = main.lockMerList;
			foreach (MercenaryInfo mer in GameInfo.Instance.mUserInfo.mMercenaries.Values)
			{
				// Skips the trained mercenary itself and every mercenary of a different kind
				// (another mMerInfoNo).
				if (mer.mMerNo == _mer.mMerNo || mer.mMerInfoNo != _mer.mMerInfoNo)
					continue;
				if (locks != null && locks.Contains(mer.mMerNo))
					continue;

				GameObject go = Instantiate(main.prefabMerSlot) as GameObject;
				go.name = AvatarUtil.GetSortNameLevel(mer);
				go.transform.parent = grid.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;

				InnMerSlot slot = go.GetComponent<InnMerSlot>();
				slot.SetData(mer, false);
				slot.main = main;
				slot.onClickHanddler = OnClickSlot;
				_slots.Add(slot);
			}

			grid.repositionNow = true;
		}

		void OnClickSlot(InnMerSlot slot)
		{
			// A seventh pick is ignored, but deselecting a picked slot is always allowed.
			if (!slot.isSelected && _picked.Count >= MAX_STUFF)
				return;

			slot.OnSelected(!slot.isSelected);
			if (slot.isSelected)
				_picked.Add(slot);
			else
				_picked.Remove(slot);

			ESoundManager.Instance.Play("event_12");
			RefreshStuff();
		}

		void RefreshStuff()
		{
			for (int i = 0; i < goItems.Length; i++)
			{
				// Slot i shows the face of the i-th pick in pick order; for example, with two
				// picks, slots 0 and 1 show faces and slots 2 to 5 are hidden.
				bool has = i < _picked.Count;
				goItems[i].SetActive(has);
				if (has)
					items[i].spriteName = _picked[i].mer.mForm.face;
			}
		}

		void OnSkillUp(GameObject go)
		{
			if (_picked.Count == 0)
			{
				Popup.Show(DataString.Get("EVO_NOT_ENOUGH_MER"));
				return;
			}

			Popup.Show(DataString.Get("MER_SKILL_UP_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerSkillUp;
		}

		void MerSkillUp()
		{
			_stuffMers.Clear();
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(750);
			jw.WritePropertyName("mercenary_no");
			jw.Write(_mer.mMerNo);
			jw.WritePropertyName("stuff_mercenary_no");
			jw.WriteArrayStart();
			foreach (InnMerSlot slot in _picked)
			{
				jw.Write(slot.mer.mMerNo);
				_stuffMers.Add(slot.mer);
			}
			jw.WriteArrayEnd();
			jw.WritePropertyName("location");
			jw.Write(LGExtension.countryCode);
			jw.WriteObjectEnd();

			// The screen stays locked until ResultMerSkillUp, which unlocks it first on every
			// reply.
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultMerSkillUp", "ShowMessageRetryIgnore", true);
		}

		void ResultMerSkillUp(Result res)
		{
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if (status != 200)
			{
				// On failure nothing local changes: picks, levels and gold stay as they were.
				if (NetErrorManager.CheckCommonError(status)) return;
				Popup.ShowUpFader("error ResultMerSkillUp " + status, Popup.Type.OK);
				return;
			}

			JsonData data = res.output["data"];

			// Skills whose level changed are the ones the result popup lights up.
			int[] before = new int[_mer.skillLevels.Length];
			// The old levels must be read before SetSkillLevel overwrites them from the reply.
			for (int i = 0; i < before.Length; i++)
				before[i] = _mer.GetSkillLevel(i);

			_mer.SetSkillLevel(data["skill"]);

			List<int> upSkills = new List<int>();
			List<DataFormMercSkill> skills = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);
			foreach (DataFormMercSkill skill in skills)
			{
				// The slot is also checked against Skills.Length, so every raised slot handed to
				// the result popup has a matching skill box.
				if (skill.slotNo < 0 || skill.slotNo >= before.Length || skill.slotNo >= Skills.Length)
					continue;
				if (_mer.GetSkillLevel(skill.slotNo) != before[skill.slotNo])
					upSkills.Add(skill.slotNo);
			}

			UserInfo user = GameInfo.Instance.mUserInfo;
			user.mGold = (int)data["gold"];

			// The used-up mercenaries leave the user's list and this screen's list.
			foreach (InnMerSlot slot in _picked)
			{
				user.RemoveMercenary(slot.mer.mMerNo);
				_slots.Remove(slot);
				// DestroyImmediate is used so that grid.Reposition below no longer lays out the
				// removed slots.
				DestroyImmediate(slot.gameObject);
			}
			_picked.Clear();
			_needMerListRefresh = true;
			grid.Reposition();
			RefreshStuff();

			popupResult.gameObject.SetActive(true);
			popupResult.popupClosed = PopupResultClosed;
			popupResult.SetData(_mer, new List<MercenaryInfo>(_stuffMers), (int)data["result"], upSkills);
		}

		void PopupResultClosed()
		{
			// Rebuilding reads the new levels, so the boxes only show the raised levels after the
			// result popup is closed.
			SetSkills();
		}

		void Update()
		{
			ScreenLock.PushPopupStack(this);
			if (Input.GetKeyUp(KeyCode.Escape) &&
			    ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
				Exit(null);
		}

		void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			if (_needMerListRefresh && main != null)
				main.Slotrefresh();
			gameObject.SetActive(false);
		}
	}
}
