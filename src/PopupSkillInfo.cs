/*
 * Skill detail popup, also used as the base for PopupSkillBuy. SetData stores _skill and then
 * calls SetSkillInfo, which fills every label from _skill. The separate "up" argument feeds only
 * the additive-effect descriptions, so a subclass can compare against another level. The region
 * helpers format a stat gain and place it beside its stat label. Closing by button or Escape calls
 * popupClosed first.
 */
using UnityEngine;
using ELROVIO;

public class PopupSkillInfo : PopupBase
{
	public UISprite icon;
	public UILabel txtName;
	public UILabel txtLv;
	public UILabel txtSp;
	public UILabel txtDesc;
	
	public UILabel statDamage;
	public UILabel statRate;
	public UILabel statSp;
	public UILabel statRange;
	
	public UILabel statAdd1;
	public UILabel statAdd2;
	
	/// <summary>
	/// Called from OnExitClick, which both the exit button and Escape reach; the isClosed guard
	/// stops it firing twice.
	/// </summary>
	[HideInInspector]
	public ResultHandler popupClosed;
	
	/// <summary>
	/// Must be set before SetSkillInfo runs, because the labels read _skill rather than the
	/// argument.
	/// </summary>
	protected SkillInfo _skill;
	
	public static PopupSkillInfo Show(SkillInfo skill)
    {
        return Show(skill, false);
    }
	
	public static PopupSkillInfo Show(SkillInfo skill, bool isLeaderSkill)
	{
		GameObject gameCamera = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(gameCamera, Resources.Load("UI/popup_skill_info") as GameObject);
        PopupSkillInfo pop = popup.GetComponent<PopupSkillInfo>();

		pop.SetData(skill, isLeaderSkill);
        return pop;
    }
    
    public void SetData(SkillInfo skill)
    {
        SetData(skill, false);
    }

    public void SetData(SkillInfo skill, bool isLeaderSkill)
    {
        SetBase(this);
        _skill = skill;
        SetSkillInfo(_skill, isLeaderSkill);
    }

    protected void SetSkillInfo(SkillInfo up)
    {
        SetSkillInfo(up, false);
    }

    /// <summary>
    /// Only the additive descriptions read "up"; the icon, name, level, SP and stat labels all come
    /// from _skill.
    /// </summary>
    protected void SetSkillInfo(SkillInfo up, bool isLeaderSkill)
    {
        thumbnailLoader.setIconAtlas(ref icon);
        icon.spriteName = _skill.mForm.icon;
        txtName.text = _skill.mForm.name;
        // Leader skills show no number: an empty label below level 1, otherwise "Lv MAX".
        if(isLeaderSkill)
        {
            if (_skill.mLevel < 1)
                txtLv.text = string.Empty;
            else
                txtLv.text = "Lv MAX";
        }
        else
        {
            txtLv.text = "Lv " + _skill.mLevel;
        }
        txtSp.text = "SP " + _skill.mForm.sp;
        txtDesc.text = _skill.mForm.desc;

        // Shows the heal amount when it is positive, otherwise physical damage.
        if (this._skill.h_dmg > 0)
            statDamage.text = DataString.Get("HEAL") + " : " + this._skill.h_dmg;
        else
            statDamage.text = DataString.Get("DAMAGE") + " : " + this._skill.p_dmg;

        statRate.text = DataString.Get("HITRATE") + " : " + this._skill.mForm.hit;
        statSp.text = DataString.Get("USESP") + " : " + this._skill.mForm.sp;
        // The range text key joins range and who, so values 1 and 2 look up "RANGE_12".
        statRange.text = DataString.Get("RANGE") + " : " + DataString.Get("RANGE_" + _skill.mForm.range + _skill.mForm.who);

        // An additive id above 0 means the skill has that effect. The description gets the current
        // value, turn and rate alongside the "up" ones; an id of 0 shows NO_HAVE.
        if (this._skill.mForm.add1 > 0)
            statAdd1.text = GameData.Instance.mAdditives.GetAdditiveDesc(this._skill.mForm.add1, this._skill.add1_value, this._skill.add1_turn, this._skill.add1_rate, up.add1_value, up.add1_turn, up.add1_rate);
        else
            statAdd1.text = DataString.Get("NO_HAVE");

        if (this._skill.mForm.add2 > 0)
            statAdd2.text = GameData.Instance.mAdditives.GetAdditiveDesc(this._skill.mForm.add2, this._skill.add2_value, this._skill.add2_turn, this._skill.add2_rate, up.add2_value, up.add2_turn, up.add2_rate);
        else
            statAdd2.text = DataString.Get("NO_HAVE");
    }

    #region OnLevelUp
    /// <summary>
    /// Puts s2 10 units right of s1's scaled width on s1's row, keeping s2's depth. For example,
    /// width 5 at scale 20 puts s2 at x = 110. The result does not add s1's own x position.
    /// </summary>
    protected void SetAddStatLoc(UILabel s1, UILabel s2)
    {
        Vector3 pos;
        pos = new Vector3();
        pos.x = s1.relativeSize.x * s1.transform.localScale.x + 10 ;
        pos.y = s1.transform.localPosition.y;
        pos.z = s2.transform.localPosition.z;
        s2.transform.localPosition = pos;
    }

    /// <summary>
    /// Returns "+ n" only for a gain: 120 to 150 gives "+ 30", and equal or lower values give an
    /// empty string.
    /// </summary>
    protected string GetAddString(int s1, int s2)
    {
        int val = s2 - s1;
        if (val <= 0)
            return string.Empty;
        else
            return "+ " + val;
    }
    #endregion

    #region Button
    
	public void OnExitClick(GameObject go)
	{
        if (isClosed)
            return;
			
		if(popupClosed != null)
			popupClosed();		
		
        ClosePopup();
	}
	#endregion	

    #region OnBack
    void Update()
    {
        // Escape calls OnExitClick only when this popup is topmost and no lock image shows, so
        // popupClosed still runs.
        ScreenLock.PushPopupStack(this);
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (ScreenLock.IsTopPopup(this) && ScreenLock.Instance.isLockedImg() == false)
            {
                ScreenLock._isBackKeyObject = this;
                ScreenLock._isBackKey = true;

                OnExitClick(null);
            }
        }
    }

    void OnDisable()
    {
        ProcPopupStack(this);
    }
    #endregion
}
