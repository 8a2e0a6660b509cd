/*
 * Shows a hero's detail popup with two pages, a status page and a skill page, which ChangeMode
 * switches between. Show adds the popup_heroinfo prefab under the Camera object and calls SetData,
 * which hides the panel and goes through LoadFriendInfo. If the hero's skills are already loaded,
 * it draws at once. Otherwise it locks the screen and sends a request, and ResultFriendInfo fills
 * in added stats and skills before drawing. OnLoadedHeroStat runs SetBase and then SetStatus,
 * which rebuilds the avatar that the SetAni methods animate, while Update handles the Android back
 * key and OnDisable processes the shared popup stack.
 */
using UnityEngine;
using LitJson;
using AssemblyCSharp;

public class PopupHeroInfo : PopupBase {
    [HideInInspector]
    public ResultHandler PopupClosed;

    /// <summary>
    /// Each of these is set only by the matching SetData overload. LoadFriendInfo reads its request
    /// ids from whichever one is set, and takes _hero first.
    /// </summary>
    private HeroInfo _hero;
    private MercenaryInfo _mer;

    public UISprite btnChange;
    public GameObject goStatus;
    public UISprite statBattleTypeBadge;
    public UISprite statBattleTypeTxt;
    public UILabel statTxtName;
    public StatNumber4 statHp;
    public StatNumber4 statSp;
    public StatNumber4 statStr;
    public StatNumber4 statDef;
    public StatNumber4 statTp;
    public StatNumber4 statInt;
    public StatNumber4 statDex;
    //LimitLevelUp
    public UISprite[] nosLv = new UISprite[3]; //nos
    public GameObject avatarHolder;
    public UILabel txtSkillName;
    public UILabel txtSkillLv;
    public UISprite iconSkill;

    public GameObject goSkill;
    /// <summary>
    /// SetSkills fills these in list order, one slot per skill whose mSlot is in the range 0–9.
    /// </summary>
    public SkillIcon4Mer[] skillSlots = new SkillIcon4Mer[10];
    public UILabel txtActive;
    public UILabel txtPassive;
    public UILabel txtSkillName2;
    public UILabel txtSkillDesc;
    public UILabel statSkillDamage;
    public UILabel statSkillRate;
    public UILabel statSkillSp;
    public UILabel statSkillRange;
    public UILabel statSkillAdd1;
    public UILabel statSkillAdd2;

    /// <summary>
    /// Rebuilt on every SetStatus. SetPopup and the SetAni methods dereference it, so SetStatus
    /// must have run before they are called.
    /// </summary>
    private AvatarBone _avatar;     //애니메이션때문에 사용하는 것

    // for popup anim
    public UISprite btnattackbg;
    public UISprite btnskillbg;
    public UISprite btntiredbg;
    public UISprite name_bg;

    /// <summary>
    /// The returned script lets the caller attach PopupClosed or clickOk after the data has started
    /// loading.
    /// </summary>
    public static PopupHeroInfo Show (HeroInfo hero) {
		GameObject obj = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(obj, Resources.Load("UI/popup_heroinfo") as GameObject);
		
		PopupHeroInfo script = go.GetComponent<PopupHeroInfo>();
        script.SetData(hero);
        return script;
	}

    internal void SetData(HeroInfo hero)
    {
        // Keeps the panel invisible at alpha 0 while the stats may still be arriving from the
        // server.
        panel.alpha = 0;
        _hero = hero;
        LoadFriendInfo();
    }

    internal void SetData(MercenaryInfo mer)
    {
        panel.alpha = 0;
        _mer = mer;
        LoadFriendInfo();
    }

    /// <summary>
    /// Reached either straight from LoadFriendInfo or from ResultFriendInfo once the reply is read.
    /// SetBase runs before the status page is drawn.
    /// </summary>
    void OnLoadedHeroStat () {
        SetBase(this);
        SetStatus();
    }

    /// <summary>
    /// False means the status page is showing. It starts false, so the first ChangeMode switches to
    /// the skill page.
    /// </summary>
    bool isSkillMode;

    void SetStatus () {
        // The badge depends on both battleType and attackType, while the type label, name colour
        // and name background use battleType alone.
        statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_hero.mForm.battleType, _hero.mForm.attackType);
        statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _hero.mForm.battleType);
        statTxtName.text = UIUtil.GetLimitUpName(_hero.mForm.name, _hero);
        statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);

        // Destroys the previous avatar's GameObject first, so repeated calls leave only one avatar
        // under avatarHolder.
        if (_avatar != null) Destroy( _avatar.gameObject );
        _avatar = AvatarUtil.MakeAvatarWithUI (_hero.mForm.avaid, avatarHolder.transform);
        
        UIUtil.SetNumber(nosLv, _hero.mLevel, _hero.mForm.maxLv, "ui_base_status_lv_");
        // Each row receives the base value, the added value and the LB value, in that order. The
        // statTp row shows the speed fields.
        statHp.SetValue(_hero.mHp, _hero.mAddHp, _hero.mLBHp);
        statSp.SetValue(_hero.mSp, _hero.mAddSp, _hero.mLBSp);
        statStr.SetValue(_hero.mStr, _hero.mAddStr, _hero.mLBStr);
        statDef.SetValue(_hero.mDef, _hero.mAddDef, _hero.mLBDef);
        statTp.SetValue(_hero.mSpd, _hero.mAddSpd, _hero.mLBSpd);
        statInt.SetValue(_hero.mInt, _hero.mAddInt, _hero.mLBInt);
        statDex.SetValue(_hero.mDex, _hero.mAddDex, _hero.mLBDex);

        // The special skill fills the small skill block on the status page. With no special skill,
        // the labels are blanked and the icon hidden, so values from an earlier call are not left
        // showing.
        SkillInfo skill = HeroUtil.GetSpecialSkill(_hero);

        if (skill == null) {
            txtSkillName.text = string.Empty;
            txtSkillLv.text = string.Empty;
            iconSkill.gameObject.SetActive(false);
        } else {
            iconSkill.gameObject.SetActive(true);
            txtSkillName.text = skill.mForm.name;
            txtSkillLv.text = "Lv" + skill.mLevel;
            
            // Sets the icon atlas before assigning the sprite name taken from the skill form.
            thumbnailLoader.setIconAtlas(ref iconSkill);
            iconSkill.spriteName = skill.mForm.icon;
        }
        
        // name_bg may be unassigned in the prefab; a null reference just skips this step.
        if (name_bg != null)
            name_bg.spriteName = MercenaryUtil.GetMerNameBgSprite (_hero.mForm.battleType);
        
        // Calls the rebuilt avatar's SetPopup with true, after the avatar has been created above.
        SetPopup (true); 
    }

    void SetSkills () {
        // Clears every slot first, so slots used by an earlier call show nothing.
        foreach (SkillIcon4Mer slot in skillSlots) slot.SetData(null);
        
        SkillIcon4Mer selectedSlot = null;
        int idx = 0;
        foreach (SkillInfo skill in _hero.mSkills) {
            // Skills whose mSlot is outside 0–9 are skipped. The rest fill slots by position in
            // the list, not by their mSlot value: skills with mSlot 5 and then 2 land in slots 0
            // and 1.
            if (skill.mSlot < 0 || skill.mSlot > 9) continue;
            skillSlots[idx].SetData(skill);
            if (selectedSlot == null) selectedSlot = skillSlots[idx];
            idx++;
        }

        // Selects the first filled slot, which also fills the detail labels. With no skill shown,
        // every detail field is blanked instead.
        if (selectedSlot != null) {
            OnSkillIconClick (selectedSlot);
        } else {
            txtSkillName2.text = string.Empty;
            txtSkillDesc.text = string.Empty;
            txtActive.gameObject.SetActive(false);
            txtPassive.gameObject.SetActive(false);
            statSkillDamage.text = string.Empty;
            statSkillRate.text = string.Empty;
            statSkillSp.text = string.Empty;
            statSkillRange.text = string.Empty;
            statSkillAdd1.text = string.Empty;
            statSkillAdd2.text = string.Empty;
        }
    }

    void SetSkill (SkillInfo skill) { 
        txtSkillName2.text = skill.mForm.name + " Lv " +  skill.mLevel;
		txtSkillDesc.text = skill.mForm.desc;
        
        // A form type of 1 shows the active label; any other value shows the passive label.
        txtActive.gameObject.SetActive(skill.mForm.type == 1);
        txtPassive.gameObject.SetActive(skill.mForm.type != 1);

        // A positive heal amount takes precedence. Otherwise the damage value is shown, even when
        // it is zero.
        if (skill.h_dmg > 0)
            statSkillDamage.text = DataString.Get("HEAL") + " : " + skill.h_dmg.ToString();
        else 
            statSkillDamage.text = DataString.Get("DAMAGE") + " : " + skill.p_dmg.ToString();
        
        statSkillRate.text = DataString.Get("HITRATE") + " : " + skill.mForm.hit.ToString();
        statSkillSp.text = DataString.Get("USESP") + " : " + skill.mForm.sp.ToString();
        // The range text key joins range and who. For example, range 2 with who 1 looks up
        // RANGE_21.
        statSkillRange.text = DataString.Get("RANGE") + " : " + DataString.Get("RANGE_" + skill.mForm.range.ToString() + skill.mForm.who.ToString());
        
        // An add-effect id above zero is described through the additives table. When there is
        // none, add1 shows the NO_HAVE text while add2 is left blank.
        if (skill.mForm.add1 > 0) {
            statSkillAdd1.text = GameData.Instance.mAdditives.GetAdditiveDesc(skill.mForm.add1, skill.add1_value, skill.add1_turn, skill.add1_rate);
        } else {
            statSkillAdd1.text = DataString.Get("NO_HAVE");
        }
        
        if (skill.mForm.add2 > 0)
            statSkillAdd2.text = GameData.Instance.mAdditives.GetAdditiveDesc(skill.mForm.add2, skill.add2_value, skill.add2_turn, skill.add2_rate);
        else
            statSkillAdd2.text = string.Empty;
    }

    /// <summary>
    /// Hides the avatar and closes the popup, then raises clickOk and PopupClosed in that order.
    /// </summary>
    void Exit () {
        SetPopup(false);
        ClosePopup();

        if (clickOk != null) clickOk();

        if (PopupClosed != null)
            PopupClosed();
    }

    /// <summary>
    /// Ignored once the popup is closed. Each call flips the page, swaps which container is active,
    /// redraws that page and sets the matching toggle-button sprite.
    /// </summary>
    void ChangeMode () {
        if (isClosed) return;

        isSkillMode = !isSkillMode;

        goSkill.SetActive(isSkillMode);
        goStatus.SetActive(!isSkillMode);

        if (isSkillMode) {
            SetSkills();
            btnChange.spriteName = "mer_btn_info_skill";
        } else {
            SetStatus();
            btnChange.spriteName = "mer_btn_info_status";
        }
    }

    /// <summary>
    /// Opens PopupSkillInfo for the special skill; does nothing when the hero has none.
    /// </summary>
    void OnClickLeaderSkill (GameObject go) {
        if (isClosed) return;
        
        SkillInfo skill = HeroUtil.GetSpecialSkill (_hero);
        if (skill == null) return;

        PopupSkillInfo.Show(skill);
    }

    /// <summary>
    /// Remembers the highlighted slot so the next click can unselect it, keeping at most one slot
    /// selected.
    /// </summary>
    SkillIcon4Mer _currentSkillSlot;
    void OnSkillIconClick (SkillIcon4Mer icon) {
        if (isClosed) return;

        if (_currentSkillSlot != null) _currentSkillSlot.SetSelect(false);
        _currentSkillSlot = icon;
        _currentSkillSlot.SetSelect(true);

        SetSkill ( _currentSkillSlot.skill );
    }

    /// <summary>
    /// Skips the network when _hero.mSkills is already set. Otherwise it builds request 5020 with
    /// friend_user_no, friend_hero_no and friend_mercenary_no taken from _hero or _mer, writing 0
    /// for ids it does not have.
    /// </summary>
    void LoadFriendInfo () {
        if (_hero.mSkills != null) {
            OnLoadedHeroStat ();
            return;
        }

        ScreenLock.Instance.Lock ();
        
        JsonWriter writer = NetUtil.GetDefaultJsonWriter ( 5020 );
        writer.WritePropertyName("friend_user_no"); if (_hero == null) writer.Write(_mer.mUserNo); else writer.Write(_hero.mUserNo);
        writer.WritePropertyName("friend_hero_no");
        if (_hero == null) {
            if (_mer != null)
                writer.Write(_mer.mHeroNo);
            else
                writer.Write(0);
        }
        else
            writer.Write(_hero.mHeroNo);
        writer.WritePropertyName("friend_mercenary_no");
        if (_mer == null) writer.Write( 0 ); else writer.Write(_mer.mMerNo);
        writer.WriteObjectEnd();
        
        // The reply goes to ResultFriendInfo on this GameObject; failures go to ShowMessageRetry.
        Connector.Instance.Query ( writer.ToString(), gameObject, "ResultFriendInfo", "ShowMessageRetry", true);
    }
    
    void ResultFriendInfo(Result res) {
        // Unlocks first, so every path, success or error, releases the lock taken in
        // LoadFriendInfo.
        ScreenLock.Instance.UnLock ();

        int status = (int)res.output["status"];
        if (status != 200) {
            // NetErrorManager handles common errors. Any other non-200 status shows a NET_ERROR
            // popup and leaves the stats undrawn.
            if (NetErrorManager.CheckCommonError(status)) return;

            Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendInfo  " + status.ToString());
            return;
        }
        // For a hero, added stats come from data.hero and skills from data.skills. For a
        // mercenary, only data.mercenary is read.
        if (_hero != null ) {
            HeroUtil.ReadHeroAddStat(_hero, res.output["data"] ["hero"]);
            JsonData data = res.output["data"] ["skills"];
            HeroUtil.ReadHeroSkill(_hero, data);
        }
        else if (_mer != null)
        {
            MercenaryUtil.ReadMerAddStat(_mer, res.output["data"]["mercenary"]);
        }


        
        OnLoadedHeroStat ();
    }
    
    /// <summary>
    /// Each SetAni call plays its animation and switches only its own button to the _up sprite,
    /// resetting the others. For example, SetAniTired shows button_tired_up with plain attack and
    /// skill buttons.
    /// </summary>
    public void SetAniStay()
    {
        _avatar.SetAniStay();
        btnattackbg.spriteName = "button_attack";
        btnskillbg.spriteName = "button_skill";
        btntiredbg.spriteName = "button_tired";
    }
    public void SetAniTired()
    {
        _avatar.SetAniTired();
        btnattackbg.spriteName = "button_attack";
        btnskillbg.spriteName = "button_skill";
        btntiredbg.spriteName = "button_tired_up";
    }
    public void SetAniDamaged()
    {
        // Plays the damaged animation without changing any button sprite.
        _avatar.SetAniDamaged();
    }
    public void SetAniSkill()
    {
        _avatar.SetAniSkill();
        btnattackbg.spriteName = "button_attack";
        btnskillbg.spriteName = "button_skill_up";
        btntiredbg.spriteName = "button_tired";
    }
    public void SetAniAttack()
    {
        _avatar.SetAniAttack();
        btnattackbg.spriteName = "button_attack_up";
        btnskillbg.spriteName = "button_skill";
        btntiredbg.spriteName = "button_tired";
    }
    public void SetPopup(bool _view) { _avatar.SetPopup(_view); }
    
    void Update() {

        // for Android device //
        ScreenLock.PushPopupStack(this);
        // Pushes this popup onto the shared stack every frame. Escape, which is the Android back
        // key, runs Exit only when this is the top popup and the lock image is not showing, and
        // the back-key flags are set first.
        if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
        {
            ScreenLock._isBackKeyObject = this;
            ScreenLock._isBackKey = true;

            Debug.Log("\n DiCE BackKey");
            Exit();
        }
    }

    void OnDisable()
    {
        // Processes the shared popup stack for this popup whenever it is disabled.
        ProcPopupStack(this);
    }
}
