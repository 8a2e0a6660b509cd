/*
 * Shows a guild member's hero or mercenary as a popup, with a stats page, a skills page and, for
 * the guild master, buttons to remove the member or to appoint or dismiss the sub-master. A static
 * Show builds the prefab and calls SetData, which stores exactly one of _hero or _mer and then
 * calls LoadFriendInfo. LoadFriendInfo either uses skills that are already loaded or sends request
 * 5020; both paths end in OnLoadedHeroStat, which builds the avatar and fills the stats. Each
 * guild action first asks for confirmation, then sends a request whose result handler updates the
 * shared GameInfo guild record and calls updatePage again. Update watches the back key through the
 * ScreenLock popup stack.
 */
using UnityEngine;
using LitJson;

public class PopupGuildMemberInfo : PopupBase
{
	/// <summary>
	/// Called only after the server confirms a removal, and after ClosePopup has run; callers set
	/// it on the instance that Show returns.
	/// </summary>
	[HideInInspector] public ResultHandler onMemberOut;
	
	/// <summary>
	/// Only one of _hero and _mer is non-null after SetData; every branch below checks _hero first.
	/// </summary>
	GuildMemberInfo _hero;
	GuildMemberMerInfo _mer;
	
	public UICheckbox btnChange;
	public UISprite btnChangeBG;
	public GameObject goMaster;
	public GameObject btnSetSubMaster;
	public GameObject btnFireSubMaster;
	public GameObject goMember;
	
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
	public ImageLevel nosLv;
	public HeroTexture illu;
	
	public GameObject goSkill;
	/// <summary>
	/// Ten slots. Heroes are packed into them from index 0 in list order. Mercenaries are placed by
	/// slotNo, and slot numbers 3 and above are shifted by two.
	/// </summary>
	public SkillIcon4Mer[] skillSlots = new SkillIcon4Mer[10];
	public SkillIcon4Mer specialSkillSlot;
	public UILabel txtLeaderSkillName;
	
	AvatarBone _avatar;
	public UISprite btnattackbg;
	public UISprite btnskillbg;
	public UISprite btntiredbg;
	public UISprite name_bg;
	public UISprite type_bg;
	public GameObject avatarHolder;
	public UILabel lv;
	
	/// <summary>
	/// This field is not reset by SetData, so reusing an instance opens on whichever page was
	/// showing last.
	/// </summary>
	bool isSkillMode = false;
	
	
	#region DATA
	/// <summary>
	/// Finds the scene object named "Camera", adds the popup prefab under it, and fills it; the
	/// caller gets the component back so it can set onMemberOut.
	/// </summary>
	public static PopupGuildMemberInfo Show(GuildMemberInfo hero)
	{
		GameObject parent = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(parent, Resources.Load("UI/popup_guild_member_info") as GameObject);
		PopupGuildMemberInfo p = go.GetComponent<PopupGuildMemberInfo>();
		p.SetData(hero);
		return p;
	}
	public static PopupGuildMemberInfo Show(GuildMemberMerInfo mer)
	{
		GameObject parent = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(parent, Resources.Load("UI/popup_guild_member_info") as GameObject);
		PopupGuildMemberInfo p = go.GetComponent<PopupGuildMemberInfo>();
		p.SetData(mer);
		return p;
	}
	
	
	internal void SetData(GuildMemberMerInfo mer)
	{
		// The panel is made fully transparent before the page is filled.
		panel.alpha = 0;
		
		_hero = null;
		_mer = mer;
		updatePage();
		goSkill.SetActive(isSkillMode);
		goStatus.SetActive(!isSkillMode);
		
		LoadFriendInfo();
	}
	internal void SetData(GuildMemberInfo hero)
	{
		panel.alpha = 0;
		
		_hero = hero;
		_mer = null;
		updatePage();
		goSkill.SetActive(isSkillMode);
		goStatus.SetActive(!isSkillMode);
		
		LoadFriendInfo();
	}
	void updatePage()
	{
		// The master sees goMaster with only one of the set and fire buttons, chosen by the
		// target's isGuildSubMaster flag. A sub-master and an ordinary member both get goMember,
		// so the two else branches behave the same.
		if (GameInfo.Instance.mUserInfo.IsGuildMaster())
		{
			goMaster.SetActive(true);
			goMember.SetActive(false);
			if (_hero != null)
			{
				btnSetSubMaster.SetActive(!_hero.isGuildSubMaster);
				btnFireSubMaster.SetActive(_hero.isGuildSubMaster);
			}
			else if (_mer != null)
			{
				btnSetSubMaster.SetActive(!_mer.isGuildSubMaster);
				btnFireSubMaster.SetActive(_mer.isGuildSubMaster);
			}
		}
		else if (GameInfo.Instance.mUserInfo.IsGuildSubMaster())
		{
			goMaster.SetActive(false);
			goMember.SetActive(true);
		}
		else
		{
			goMaster.SetActive(false);
			goMember.SetActive(true);
		}
	}

	/// <summary>
	/// Both paths of LoadFriendInfo end here, whether the data was cached or came back from the
	/// server.
	/// </summary>
	void OnLoadedHeroStat()
	{
		SetBase(this);
		SetStatus();
	}

	void ShowSkill()
	{
		if (_hero == null && _mer == null) return;
		
		if (_hero != null)
		{
			foreach (SkillIcon4Mer slot in skillSlots)
				slot.SetData(null);
			
			int index = 0;
			// Only skills with mSlot from 0 to 9 are shown. They go into the next free slot, not
			// at index mSlot. More than ten such skills would run past the array.
			foreach (SkillInfo skill in _hero.mSkills)
			{
				if (skill.mSlot >= 0 && skill.mSlot <= 9)
				{
					skillSlots[index].SetData(skill);
					index++;
				}
			}
			
			SkillInfo specialSkill = HeroUtil.GetSpecialSkill(_hero);
			specialSkillSlot.SetData(specialSkill);
			if (specialSkill != null)
				txtLeaderSkillName.text = specialSkill.mForm.name;
			else
				txtLeaderSkillName.text = string.Empty;			
		}
		else if (_mer != null)
		{
			foreach (SkillIcon4Mer slot in skillSlots)
				slot.SetData(null);
			
			// Mercenary skills come from the game data table keyed by merInfoNo; each skill's
			// level is worked out from the mercenary's level by MercenaryUtil.GetSKillLv.
			var list = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);
			foreach (DataFormMercSkill form in list)
			{
				SkillInfo skill = new SkillInfo(form.skillInfoNo);
				skill.mLevel = MercenaryUtil.GetSKillLv(_mer.mLevel, form);
				
				// Example: slotNo 3 goes to skillSlots[5] and slotNo 1 goes to skillSlots[1].
				// Indices 3 and 4 keep the null set by the reset loop, and a slotNo above 7 would
				// index past the ten slots.
				if (form.slotNo >= 3)
					skillSlots[form.slotNo+2].SetData(skill);
				else
					skillSlots[form.slotNo].SetData(skill);
			}
			specialSkillSlot.SetData(null);
			txtLeaderSkillName.text = string.Empty;
		}
	}
	
	
	void SetStatus()
	{		
		if (_hero == null && _mer == null) return;
		
		// Each call builds a new avatar, so the old one is destroyed first. Without this, every
		// switch back to the status page would leave another avatar under avatarHolder.
		if (_avatar != null)
			Destroy(_avatar.gameObject);
		
		if (_mer != null)
		{
			_avatar = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder.transform, false, _mer);	
			statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType); 
			statTxtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			
			nosLv.SetLevel(_mer.mLevel);
			
			statHp.SetValue(_mer.mHp, _mer.mAddHp, _mer.mLBHp);
			statSp.SetValue(_mer.mSp, _mer.mAddSp, _mer.mLBSp);
			statStr.SetValue(_mer.mStr, _mer.mAddStr, _mer.mLBStr);
			statDef.SetValue(_mer.mDef, _mer.mAddDef, _mer.mLBDef);
			statTp.SetValue(_mer.mSpd, _mer.mAddSpd, _mer.mLBSpd);
			statInt.SetValue(_mer.mInt, _mer.mAddInt, _mer.mLBInt);
			statDex.SetValue(_mer.mDex, _mer.mAddDex, _mer.mLBDex);
			
			if (type_bg != null)
				type_bg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
			
			if(_mer.mForm.tribeType == 99) name_bg.gameObject.SetActive(true);
		}
		else if (_hero != null)
		{
			_avatar = AvatarUtil.MakeAvatarWithUI(_hero.mForm.avaid, avatarHolder.transform, false, _mer);	
			statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_hero.mForm.battleType, _hero.mForm.attackType);
			statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _hero.mForm.battleType); 
			statTxtName.text = UIUtil.GetLimitUpName(_hero.mForm.name, _hero);
			statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);
			
			nosLv.SetLevel(_hero.mLevel);
			
			statHp.SetValue(_hero.mHp,_hero.mAddHp, _hero.mLBHp);
			statSp.SetValue(_hero.mSp, _hero.mAddSp, _hero.mLBSp);
			statStr.SetValue(_hero.mStr, _hero.mAddStr, _hero.mLBStr);
			statDef.SetValue(_hero.mDef, _hero.mAddDef, _hero.mLBDef);
			statTp.SetValue(_hero.mSpd, _hero.mAddSpd, _hero.mLBSpd);
			statInt.SetValue(_hero.mInt, _hero.mAddInt, _hero.mLBInt);
			statDex.SetValue(_hero.mDex, _hero.mAddDex, _hero.mLBDex);	
			
			if (type_bg != null)
				type_bg.spriteName = MercenaryUtil.GetMerNameBgSprite(_hero.mForm.battleType);
		}
		
		// show popup
		SetPopup(true);
	}
	
	
	
	#endregion
	
	#region CALLBACK
	/// <summary>
	/// Closes first, then calls clickOk if a handler was set; the back key in Update also comes
	/// through here.
	/// </summary>
	void OnClose()
	{
		ClosePopup();
		if (clickOk != null)
			clickOk();
	}
	void ChangeMode()
	{
		// Clicks after the popup has closed are ignored. Each switch rebuilds the page it shows:
		// the skill page repopulates every slot, and the status page recreates the avatar through
		// SetStatus.
		if (isClosed) return;

		isSkillMode = !isSkillMode;
		
		goSkill.SetActive(isSkillMode);
		goStatus.SetActive(!isSkillMode);
		
		if (isSkillMode)
		{
			ShowSkill();
			btnChangeBG.spriteName = "mer_btn_info_skill";		
		}
		else
		{
			SetStatus();		
			btnChangeBG.spriteName = "mer_btn_info_status";					
		}
	}

	void OnClickLeaderSkill(SkillIcon4Mer slot)
	{
		PopupSkillInfo.Show(slot.skill);
	}
	void OnSkillIconClick(SkillIcon4Mer slot)
	{
		PopupSkillInfo.Show(slot.skill);
	}
	
	
	
	/// <summary>
	/// Refuses to remove the current sub-master, based on SubMasterNo in the cached guild record.
	/// Otherwise the request is sent only if the user presses OK.
	/// </summary>
	void OnMemberOut()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		if (_hero != null)
		{
			if (user.mGuild.SubMasterNo == _hero.mUserNo)
			{
				Popup.Show(DataString.Get("E_MEMBER_OUT_SUBMASTER"));
				return;
			}
		}
		else if (_mer != null)
		{
			if (user.mGuild.SubMasterNo == _mer.mUserNo)
			{
				Popup.Show(DataString.Get("E_MEMBER_OUT_SUBMASTER"));
				return;
			}
		}
		
		Popup p = Popup.Show(DataString.Get("ASK_MEMBER_OUT"), Popup.Type.OKCANCEL);
		p.clickOk = new ResultHandler(checkMemberOut);
	}
	void checkMemberOut()
	{
		memberOut();
	}
	
	
	void OnSetSubMaster()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		// Only one sub-master is allowed: any SubMasterNo above 0 blocks this, and 0 means none,
		// which is the value resultFireSubMaster writes.
		if (user.mGuild.SubMasterNo > 0)
		{
			Popup.Show(DataString.Get("E_SET_SUBMASTER_DUP"));
			return;
		}
		
		Popup p = Popup.Show(DataString.Get("ASK_SET_SUBMASTER"), Popup.Type.OKCANCEL);
		p.clickOk = new ResultHandler(checkSetSubMaster);
	}
	void checkSetSubMaster()
	{
		setSubMaster();
	}
	
	
	void OnFireSubMaster()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		// Dismissal is only offered when the cached SubMasterNo matches this target's user number.
		if (_hero != null)
		{
			if (user.mGuild.SubMasterNo != _hero.mUserNo)
			{
				Popup.Show(DataString.Get("E_FIRE_SUBMASTER_NOT"));
				return;
			}
		}
		else if (_mer != null)
		{
			if (user.mGuild.SubMasterNo != _mer.mUserNo)
			{
				Popup.Show(DataString.Get("E_FIRE_SUBMASTER_NOT"));
				return;
			}
		}
		
		Popup p = Popup.Show(DataString.Get("ASK_FIRE_SUBMASTER"), Popup.Type.OKCANCEL);
		p.clickOk = new ResultHandler(checkFireSubMaster);
	}
	void checkFireSubMaster()
	{
		fireSubMaster();
	}
	#endregion
	
	#region REQUEST
	/// <summary>
	/// A hero whose mSkills is already loaded skips the network call. Mercenaries always send a
	/// request. The screen lock taken here is released in ResultFriendInfo.
	/// </summary>
	void LoadFriendInfo()
	{
		// hero skill
		if (_hero != null && _hero.mSkills != null)
		{
			OnLoadedHeroStat();
			return;
		}
		
		// SCREENLOCK!!!
		ScreenLock.Instance.Lock();
		
		JsonWriter jw = NetUtil.GetDefaultJsonWriter(5020);
		// With _hero null this reads _mer, so one of the two must be set. The hero number falls
		// back to 0, and the mercenary number is 0 for heroes.
		jw.WritePropertyName("friend_user_no"); if (_hero != null) jw.Write(_hero.mUserNo); else jw.Write(_mer.mUserNo);
		jw.WritePropertyName("friend_hero_no"); if (_hero != null) jw.Write(_hero.mHeroNo); else if (_mer != null) jw.Write(_mer.mHeroNo); else jw.Write(0);
		jw.WritePropertyName("friend_mercenary_no"); if (_mer != null) jw.Write(_mer.mMerNo); else jw.Write(0);

		jw.WriteObjectEnd();
		
		// The reply is routed by method name to ResultFriendInfo on this gameObject, and to
		// ShowMessageRetry on failure, so renaming either method breaks the callback.
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultFriendInfo", "ShowMessageRetry", true); 
	}
	
	void ResultFriendInfo(Result res)
	{
		// The lock is released before the status check, so an error reply does not leave the
		// screen locked.
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];		
		
		// On a non-200 status the page is never filled. Errors that
		// NetErrorManager.CheckCommonError reports as common get no extra popup here; any other
		// gets the generic NET_ERROR message with the status number.
		if (status != 200)
		{
			
			if(NetErrorManager.CheckCommonError(status))
			{
			} 
			else
			{
				Popup.Show(DataString.Get("NET_ERROR")+" ResultFriendInfo  "+status );
			}
			return;
		}
		
		if (_hero != null)
		{
			// A hero reply carries extra stats and the skill list, and the skills are then cached
			// on _hero. A mercenary reply carries only extra stats.
			HeroUtil.ReadHeroAddStat(_hero, res.output["data"]["hero"]);
			JsonData skillData = res.output["data"]["skills"];
			HeroUtil.ReadHeroSkill(_hero, skillData);
		}
		else if (_mer != null)
		{
			MercenaryUtil.ReadMerAddStat(_mer, res.output["data"]["mercenary"]);
		}
		
		OnLoadedHeroStat();
	}
	
	
	/// <summary>
	/// Builds the request by hand with cmd 50100, the user's own credentials and the guild number;
	/// target_user_no comes from whichever of _hero or _mer is set.
	/// </summary>
	void memberOut()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		Debug.Log("memberOut");
		// SCREENLOCK!!!
		ScreenLock.Instance.Lock();
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");		jw.Write(50100);
		jw.WritePropertyName("kakao_id");	jw.Write(user.mKakaoId);
		jw.WritePropertyName("user_no");	jw.Write(user.mUserNo);
		jw.WritePropertyName("session");	jw.Write(user.mSession);
		jw.WritePropertyName("guild_no");	jw.Write(user.mGuild.No);
		jw.WritePropertyName("target_user_no");
		if (_hero != null)
			jw.Write(_hero.mUserNo);
		else if (_mer != null)
			jw.Write(_mer.mUserNo);
		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(), gameObject, "resultMemberOut", "ShowMessageRetry", true);
	}
	
	
	void resultMemberOut(Result res)
	{
		ScreenLock.Instance.UnLock();
		Debug.Log("resultMemberOut : "+res.output.ToJson());
		
		// Statuses 404, 405 and 406 each get their own message. Any other failure follows the same
		// common-error rule as ResultFriendInfo.
		int status = (int)res.output["status"];
		if (status != 200)
		{
			switch (status)
			{
			case 404: Popup.Show(DataString.Get("E_MEMBER_OUT_MASTER_NOT")); break;
			case 405: Popup.Show(DataString.Get("E_MEMBER_OUT_PWD")); break;
			case 406: Popup.Show(DataString.Get("E_MEMBER_OUT_TARGET")); break;
			default:
				if(NetErrorManager.CheckCommonError(status))
				{
				} 
				else
				{
					Popup.Show(DataString.Get("NET_ERROR")+" resultMemberOut  "+status );
				}
				
            	break;
			}
			return;
		}

		// The guild member count is replaced with the server's value rather than decremented, then
		// the popup closes and onMemberOut runs.
		GameInfo.Instance.mUserInfo.mGuild.mMemberCount = (int)res.output["data"]["member_cnt"];
		
		ClosePopup();
		if (onMemberOut != null) onMemberOut();
	}
	
	
	
	/// <summary>
	/// Same request shape as memberOut, with cmd 50150.
	/// </summary>
	void setSubMaster()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		Debug.Log("setSubMaster");
		// SCREENLOCK!!!
		ScreenLock.Instance.Lock();
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");		jw.Write(50150);
		jw.WritePropertyName("kakao_id");	jw.Write(user.mKakaoId);
		jw.WritePropertyName("user_no");	jw.Write(user.mUserNo);
		jw.WritePropertyName("session");	jw.Write(user.mSession);
		jw.WritePropertyName("guild_no");	jw.Write(user.mGuild.No);
		jw.WritePropertyName("target_user_no");
		if (_hero != null)
			jw.Write(_hero.mUserNo);
		else if (_mer != null)
		jw.Write(_mer.mUserNo);
		jw.WriteObjectEnd();
		
		Debug.Log(jw.ToString());
		Connector.Instance.Query(jw.ToString(), gameObject, "resultSetSubMaster", "ShowMessageRetry", true);
	}
	
	
	void resultSetSubMaster(Result res)
	{
		ScreenLock.Instance.UnLock();
		Debug.Log("resultSetSubMaster : "+res.output.ToJson());
		
		int status = (int)res.output["status"];
		if (status != 200)
		{
			switch (status)
			{
			case 404: Popup.Show(DataString.Get("E_SET_SUBMASTER_MASTER_NOT")); break;
			case 405: Popup.Show(DataString.Get("E_SET_SUBMASTER_PWD")); break;
			case 406: Popup.Show(DataString.Get("E_SET_SUBMASTER_TARGET")); break;
			default:
				if(NetErrorManager.CheckCommonError(status))
				{
				} 
				else
				{
					Popup.Show(DataString.Get("NET_ERROR")+" resultSetSubMaster  "+status );
				}
				
            	break;
			}
			return;
		}
		
		// On success the target's flag and the shared guild record are updated, so updatePage
		// swaps to the fire button and OnSetSubMaster will now refuse another appointment.
		if (_hero != null)
		{
			_hero.isGuildSubMaster = true;
			GameInfo.Instance.mUserInfo.mGuild.SubMasterNo = _hero.mUserNo;
			GameInfo.Instance.mUserInfo.mGuild.mSubMasterName = _hero.name;
		}
		else if (_mer != null)
		{
			_mer.isGuildSubMaster = true;
			GameInfo.Instance.mUserInfo.mGuild.SubMasterNo = _mer.mUserNo;
			GameInfo.Instance.mUserInfo.mGuild.mSubMasterName = _mer.name;
		}
		updatePage();
	}
	
	
	/// <summary>
	/// Same request shape as memberOut, with cmd 50160.
	/// </summary>
	void fireSubMaster()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		Debug.Log("fireSubMaster");
		// SCREENLOCK!!!
		ScreenLock.Instance.Lock();
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");		jw.Write(50160);
		jw.WritePropertyName("kakao_id");	jw.Write(user.mKakaoId);
		jw.WritePropertyName("user_no");	jw.Write(user.mUserNo);
		jw.WritePropertyName("session");	jw.Write(user.mSession);
		jw.WritePropertyName("guild_no");	jw.Write(user.mGuild.No);
		jw.WritePropertyName("target_user_no");
		if (_hero != null)
			jw.Write(_hero.mUserNo);
		else if (_mer != null)
		jw.Write(_mer.mUserNo);
		jw.WriteObjectEnd();
		
		Debug.Log(jw.ToString());
		Connector.Instance.Query(jw.ToString(), gameObject, "resultFireSubMaster", "ShowMessageRetry", true);
	}
	void resultFireSubMaster(Result res)
	{
		ScreenLock.Instance.UnLock();
		Debug.Log("resultFireSubMaster : "+res.output.ToJson());
		
		int status = (int)res.output["status"];
		if (status != 200)
		{
			switch (status)
			{
			case 404: Popup.Show(DataString.Get("E_FIRE_SUBMASTER_MASTER_NOT")); break;
			case 405: Popup.Show(DataString.Get("E_FIRE_SUBMASTER_PWD")); break;
			case 406: Popup.Show(DataString.Get("E_FIRE_SUBMASTER_TARGET")); break;
			default:
				if(NetErrorManager.CheckCommonError(status))
				{
				} 
				else
				{
					Popup.Show(DataString.Get("NET_ERROR")+" resultFireSubMaster  "+status );
				}
            	break;
			}
			return;
		}
		
		if (_hero != null)
		{
			_hero.isGuildSubMaster = false;
			// Resetting to 0 and an empty name is what lets OnSetSubMaster allow a new
			// appointment.
			GameInfo.Instance.mUserInfo.mGuild.SubMasterNo = 0;
			GameInfo.Instance.mUserInfo.mGuild.mSubMasterName = string.Empty;
		}
		else if (_mer != null)
		{
			_mer.isGuildSubMaster = false;
			GameInfo.Instance.mUserInfo.mGuild.SubMasterNo = 0;
			GameInfo.Instance.mUserInfo.mGuild.mSubMasterName = string.Empty;
		}
		updatePage();
	}

	
	#endregion
	
	
	#region Battle
	/// <summary>
	/// Each SetAni method plays one avatar animation if an avatar exists, and the attack, skill and
	/// tired methods also swap in the "_up" sprite for the matching button while resetting the
	/// others. SetAniDamaged changes no button sprites.
	/// </summary>
	public void SetAniStay()
	{
		if (_avatar != null) 
			_avatar.SetAniStay();
		
		btnattackbg.spriteName = "button_attack";
		btnskillbg.spriteName = "button_skill";
		btntiredbg.spriteName = "button_tired";
	}
	public void SetAniTired()
	{
		if (_avatar != null)
			_avatar.SetAniTired();		
		
		btnattackbg.spriteName = "button_attack";
		btnskillbg.spriteName = "button_skill";
		btntiredbg.spriteName = "button_tired_up";

	}
	public void SetAniDamaged()
	{
		if (_avatar != null)
			_avatar.SetAniDamaged();		
	}
	public void SetAniSkill()
	{
		if (_avatar != null)
			_avatar.SetAniSkill();		
		
		btnattackbg.spriteName = "button_attack";
		btnskillbg.spriteName = "button_skill_up";
		btntiredbg.spriteName = "button_tired";

	}
	public void SetAniAttack()
	{
		if (_avatar != null)
			_avatar.SetAniAttack();	
		
		btnattackbg.spriteName = "button_attack_up";
		btnskillbg.spriteName = "button_skill";
		btntiredbg.spriteName = "button_tired";

	}
	#endregion
	#region Popup
	/// <summary>
	/// Forwards to the avatar. SetStatus passes true after building it, and OnDestroy passes false.
	/// </summary>
	public void SetPopup(bool _view)
	{
		if (_avatar != null)
			_avatar.SetPopup(_view);		
	}
	
	void OnDestroy()
	{
		SetPopup(false);
	}

	#region BACKKEY_EVENT
	void Update()
	{
		// Runs every frame, pushing this popup onto the ScreenLock stack before the back-key
		// check.
		ScreenLock.PushPopupStack(this);

		// Escape closes the popup only when it is the top popup and
		// ScreenLock.Instance.isLockedImg() returns false; the two static fields record the
		// back-key source before OnClose runs.
		if(Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())	
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			
			Debug.Log("\n DiCE BackKey");
			OnClose();
		}
	}
	
	void OnDisable()
	{
		// Passes this popup to ProcPopupStack whenever the component is disabled, including when
		// it is closed without OnClose.
		ProcPopupStack(this);
	}
	#endregion

	#endregion
}
