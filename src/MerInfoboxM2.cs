using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mercenary info panel of the inn and of the mercenary info popup, with a status page (avatar,
/// level, exp, LP and stats) and a skill page. mer4Status is the mercenary the status page was
/// built for; clearing it makes the next Refresh build the page again (e.g. after a limit
/// break changed the name and stats). A friend's mercenary shows no exp and LP.
/// </summary>
public class MerInfoboxM2 : MonoBehaviour
{
	public GameObject goStatus;
	public GameObject goSkill;
	public GameObject goMyInfo;
	public UISprite btnChange;

	public GameObject avatarHolder;
	public UISprite statBattleTypeBadge;
	public UISprite statBattleTypeTxt;
	public UISprite statNameBg;
	public UILabel statTxtName;
	public WELDARELGrid gridGrade;
	public UISprite[] nosLv = new UISprite[3];
	public UILabel txtExp;
	public UISlider statGageExp;
	public UISprite[] nosLp = new UISprite[2];
	public UISprite[] nosLpMax = new UISprite[2];
	public StatNumber4 statHp;
	public StatNumber4 statSp;
	public StatNumber4 statStr;
	public StatNumber4 statDef;
	public StatNumber4 statTp;
	public StatNumber4 statInt;
	public StatNumber4 statDex;

	public SkillIcon4Mer[] skillSlots = new SkillIcon4Mer[10];

	[HideInInspector]
	public MercenaryInfo mer4Status;

	private MercenaryInfo _mer;
	private bool _isFriend;
	private bool _isStatusMode = true;
	private AvatarBone _avatar;

	public void Setdata(MercenaryInfo mer)
	{
		Setdata(mer, false);
	}

	/// <summary>
	/// A null mercenary empties the panel.
	/// </summary>
	public void Setdata(MercenaryInfo mer, bool isfriend)
	{
		_mer = mer;
		_isFriend = isfriend;
		mer4Status = null;

		if (_mer == null)
		{
			if (_avatar != null)
				Destroy(_avatar.gameObject);
			_avatar = null;
			goStatus.SetActive(false);
			goSkill.SetActive(false);
			return;
		}

		Refresh();
	}

	public void Refresh()
	{
		if (_mer == null)
			return;

		if (mer4Status != _mer)
		{
			mer4Status = _mer;
			SetStatusBase();
		}

		SetStatusValue();
		SetSkills();
		ShowPage();
	}

	void SetStatusBase()
	{
		if (_avatar != null)
			Destroy(_avatar.gameObject);
		_avatar = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder.transform, false, _mer);

		statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
		statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
		statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
		statTxtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
		statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);

		// One star child per grade point.
		int i = 0;
		foreach (Transform child in gridGrade.transform)
		{
			child.gameObject.SetActive(i < _mer.mForm.grade);
			i++;
		}
		gridGrade.repositionNow = true;
	}

	void SetStatusValue()
	{
		UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");

		goMyInfo.SetActive(!_isFriend);
		if (!_isFriend)
		{
			MercenaryUtil.SetExpView(txtExp, statGageExp, _mer);
			UIUtil.SetNumber(nosLp, _mer.mLp, "ui_base_status_");
			UIUtil.SetNumber(nosLpMax, _mer.mForm.lpMax, "ui_base_status_exp_");
		}

		statHp.SetValue(_mer.mHp, _mer.mAddHp, _mer.mLBHp);
		statSp.SetValue(_mer.mSp, _mer.mAddSp, _mer.mLBSp);
		statStr.SetValue(_mer.mStr, _mer.mAddStr, _mer.mLBStr);
		statDef.SetValue(_mer.mDef, _mer.mAddDef, _mer.mLBDef);
		statTp.SetValue(_mer.mSpd, _mer.mAddSpd, _mer.mLBSpd);
		statInt.SetValue(_mer.mInt, _mer.mAddInt, _mer.mLBInt);
		statDex.SetValue(_mer.mDex, _mer.mAddDex, _mer.mLBDex);
	}

	/// <summary>
	/// Mercenary skill slots 0 to 2 go to icons 0 to 2 and slots 3 and up two icons further, as
	/// on the other mercenary info panels.
	/// </summary>
	void SetSkills()
	{
		foreach (SkillIcon4Mer slot in skillSlots)
		{
			slot.SetData(null);
		}

		List<DataFormMercSkill> list = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);
		foreach (DataFormMercSkill form in list)
		{
			SkillInfo skill = new SkillInfo(form.skillInfoNo);
			skill.mLevel = MercenaryUtil.GetSKillLv(_mer.mLevel, form);

			int index = (form.slotNo >= 3) ? form.slotNo + 2 : form.slotNo;
			if (index >= 0 && index < skillSlots.Length)
				skillSlots[index].SetData(skill);
		}
	}

	void ShowPage()
	{
		goStatus.SetActive(_isStatusMode);
		goSkill.SetActive(!_isStatusMode);
		btnChange.spriteName = _isStatusMode ? "mer_btn_info_skill" : "mer_btn_info_status";
	}

	void OnChangeMode()
	{
		if (_mer == null)
			return;

		_isStatusMode = !_isStatusMode;
		ShowPage();
	}

	void OnSkillIconClick(SkillIcon4Mer slot)
	{
		if (slot.skill == null)
			return;
		PopupSkillInfo.Show(slot.skill);
	}
}
