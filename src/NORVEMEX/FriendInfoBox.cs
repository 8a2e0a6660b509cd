/*
 * Shows a friend's hero or mercenary in a panel that switches between a status view and a skill
 * view, with an avatar whose animation the caller can set. SetData or SetMerData stores one
 * subject and clears the other. LoadFriendInfo then either reuses hero skills already loaded or
 * asks the server for extra stats, and ResultFriendInfo writes the reply into that same object.
 * Both paths end in OnLoadedHeroStat, which redraws whichever view is current through ChangeMode.
 * The screen stays locked from the request until ResultFriendInfo runs.
 */
using UnityEngine;
using LitJson;
using System;

namespace NORVEMEX
{
    public class FriendInfoBox : MonoBehaviour
    {
        public UISprite btnChange;

        private HeroInfo _hero;
        public UISprite btnattackbg;
        public UISprite btnskillbg;
        public UISprite btntiredbg;
        public UISprite name_bg;
        private MercenaryInfo _mer;

        public GameObject _avatarImage;
        public UISprite[] nosLv = new UISprite[3];
        private AvatarBone _avatar;

        public GameObject goStatus;
        public HeroTexture illu;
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

        public GameObject goSkill;
        public SkillIcon4Mer[] skillSlots = new SkillIcon4Mer[10];
        public SkillIcon4Mer specialSkillSlot;
        public UILabel txtLeaderSkillName;

        /// <summary>
        /// Starts true, so the first display after loading is the status view.
        /// </summary>
        bool _isStatusMode = true;

        /// <summary>
        /// A null hero hides both views and returns without touching the avatar. SetAniStay runs
        /// right after the load starts, so while a server reply is pending it acts on whatever
        /// avatar exists at that moment, which is the previous subject's, if any.
        /// </summary>
        public void SetData(HeroInfo f)
        {
            _hero = f;
            _mer = null;

            if (_hero == null)
            {
                goSkill.SetActive(false);
                goStatus.SetActive(false);
                return;
            }

            LoadFriendInfo();
            SetAniStay();
        }

        /// <summary>
        /// Works like SetData but for a mercenary. A mercenary always goes through the server
        /// request, since LoadFriendInfo skips the request only for a hero.
        /// </summary>
        public void SetMerData(MercenaryInfo f)
        {
            _mer = f;
            _hero = null;

            if (_mer == null)
            {
                goSkill.SetActive(false);
                goStatus.SetActive(false);
                return;
            }

            LoadFriendInfo();
            SetAniStay();
        }

        void LoadFriendInfo()
        {
            // A hero whose skill list is already filled is redrawn at once, without locking the
            // screen or sending a request.
            if (_hero != null && _hero.mSkills != null)
            {
                OnLoadedHeroStat();		// 이미 있으면 패스~
                return;
            }

            ScreenLock.Instance.Lock();
            // Request 5020 carries the friend's user number, hero number and mercenary number,
            // with 0 for whichever is absent. For example, a mercenary sends its mHeroNo and
            // mMerNo, while a hero sends its mHeroNo and 0.
            JsonWriter jw = NetUtil.GetDefaultJsonWriter(5020);
            jw.WritePropertyName("friend_user_no");
            if (_hero != null)
                jw.Write(_hero.mUserNo);
            else
                jw.Write(_mer.mUserNo);
            jw.WritePropertyName("friend_hero_no");
            if (_hero != null)
                jw.Write(_hero.mHeroNo);
            else if (_mer != null)
                jw.Write(_mer.mHeroNo);
            else
                jw.Write(0);
            jw.WritePropertyName("friend_mercenary_no");
            if (_mer != null)
                jw.Write(_mer.mMerNo);
            else
                jw.Write(0);

            jw.WriteObjectEnd();
            // ResultFriendInfo is named as the reply handler, and it releases the lock taken
            // above.
            Connector.Instance.Query(jw.ToString(), this.gameObject, "ResultFriendInfo", "ShowMessageRetry", true);
        }

        void ResultFriendInfo(Result res)
        {
            Debug.Log("ResultFriendInfo :" + res.data.ToString());
            ScreenLock.Instance.UnLock();
            // On a non-200 status the method returns before OnLoadedHeroStat, so the views keep
            // whatever they showed before.
            int status = (int)res.output["status"];
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendInfo  " + status.ToString());
                return;
            }
            // The reply is merged into the stored object itself. A hero gets added stats and its
            // skill list. A mercenary gets added stats only, because ShowSkill takes its skills
            // from game data.
            if (_hero != null)
            {
                HeroUtil.ReadHeroAddStat(_hero, res.output["data"]["hero"]);

                JsonData jsonSkills = res.output["data"]["skills"];
                HeroUtil.ReadHeroSkill(_hero, jsonSkills);
            }
            else if (_mer != null)
            {
                MercenaryUtil.ReadMerAddStat(_mer, res.output["data"]["mercenary"]);
            }

            OnLoadedHeroStat();
        }

        void OnLoadedHeroStat()
        {
            // Flipping here cancels the flip at the start of ChangeMode, so this redraws the
            // current view instead of toggling it. For example, true becomes false, ChangeMode
            // turns it back to true, and ShowStatus runs.
            _isStatusMode = !_isStatusMode;
            ChangeMode();
        }

        /// <summary>
        /// Rebuilds the avatar under _avatarImage on every call, destroying the previous one first
        /// so only one exists. It then fills the badge, type, coloured name, level digits and seven
        /// stats from base, added and LB values, and finally puts the avatar into popup mode.
        /// </summary>
        void ShowStatus()
        {
            if (_hero == null && _mer == null)
                return;

            if (_avatar != null)
                UnityEngine.Object.Destroy(_avatar.gameObject);

            if (_mer != null)
            {
                _avatar = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, _avatarImage.transform, false, _mer);

                statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
                statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
                statTxtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
                statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);

                // The three nosLv sprites show the level as digits built from the given sprite
                // prefix.
                UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");
                statHp.SetValue(_mer.mHp, _mer.mAddHp, _mer.mLBHp);
                statSp.SetValue(_mer.mSp, _mer.mAddSp, _mer.mLBSp);
                statStr.SetValue(_mer.mStr, _mer.mAddStr, _mer.mLBStr);
                statDef.SetValue(_mer.mDef, _mer.mAddDef, _mer.mLBDef);
                statTp.SetValue(_mer.mSpd, _mer.mAddSpd, _mer.mLBSpd);
                statInt.SetValue(_mer.mInt, _mer.mAddInt, _mer.mLBInt);
                statDex.SetValue(_mer.mDex, _mer.mAddDex, _mer.mLBDex);
                // name_bg is optional and is skipped when not assigned.
                if (name_bg != null)
                {
                    name_bg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
                }
            }

            else if (_hero != null)
            {
                _avatar = AvatarUtil.MakeAvatarWithUI(_hero.mForm.avaid, _avatarImage.transform, false, _mer);

                statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_hero.mForm.battleType, _hero.mForm.attackType);
                statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _hero.mForm.battleType);
                statTxtName.text = UIUtil.GetLimitUpName(_hero.mForm.name, _hero);
                statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);

                UIUtil.SetNumber(nosLv, _hero.mLevel, _hero.mForm.maxLv, "ui_base_status_lv_");
                statHp.SetValue(_hero.mHp, _hero.mAddHp, _hero.mLBHp);
                statSp.SetValue(_hero.mSp, _hero.mAddSp, _hero.mLBSp);
                statStr.SetValue(_hero.mStr, _hero.mAddStr, _hero.mLBStr);
                statDef.SetValue(_hero.mDef, _hero.mAddDef, _hero.mLBDef);
                statTp.SetValue(_hero.mSpd, _hero.mAddSpd, _hero.mLBSpd);
                statInt.SetValue(_hero.mInt, _hero.mAddInt, _hero.mLBInt);
                statDex.SetValue(_hero.mDex, _hero.mAddDex, _hero.mLBDex);
                if (name_bg != null)
                {
                    name_bg.spriteName = MercenaryUtil.GetMerNameBgSprite(_hero.mForm.battleType);
                }
            }
            SetPopup(true);
        }

        /// <summary>
        /// Every one of the ten slots is cleared first, so skills from an earlier subject don't
        /// remain.
        /// </summary>
        void ShowSkill()
        {
            if (_hero == null && _mer == null)
                return;

            if (_hero != null)
            {
                foreach (SkillIcon4Mer slot in skillSlots)
                {
                    slot.SetData(null);
                }

                // index counts placed skills rather than following mSlot, so matching skills fill
                // slots from 0 in list order. For example, skills with mSlot 4, 12 and 7 land in
                // slots 0 and 1, and the one with 12 is dropped.
                int index = 0;
                foreach (SkillInfo s in _hero.mSkills)
                {
                    if (s.mSlot >= 0 && s.mSlot <= 9)
                    {
                        skillSlots[index].SetData(s);
                        ++index;
                    }
                }

                SkillInfo l = HeroUtil.GetSpecialSkill(_hero);
                specialSkillSlot.SetData(l);
                if (l != null)
                {
                    txtLeaderSkillName.text = l.mForm.name;
                }
                else
                {
                    txtLeaderSkillName.text = string.Empty;
                }
            }
            else if (_mer != null)
            {
                foreach (SkillIcon4Mer slot in skillSlots)
                {
                    slot.SetData(null);
                }

                // Mercenary skills come from game data for the mercenary's form. Each is built
                // fresh with a level derived from the mercenary's level.
                var list = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);

                foreach (var ms in list)
                {
                    var sinfo = new SkillInfo(ms.skillInfoNo);
                    sinfo.mLevel = MercenaryUtil.GetSKillLv(_mer.mLevel, ms);

                    // Slot numbers 3 and up shift by two, which leaves slots 3 and 4 empty. For
                    // example, slotNo 2 goes to slot 2 and slotNo 3 goes to slot 5.
                    if (ms.slotNo >= 3)
                    {
                        skillSlots[ms.slotNo + 2].SetData(sinfo);
                    }
                    else
                    {
                        skillSlots[ms.slotNo].SetData(sinfo);
                    }

                }

                // Mercenaries have no special skill, so that slot and the leader skill name are
                // cleared.
                specialSkillSlot.SetData(null);
                txtLeaderSkillName.text = string.Empty;
            }

        }

        /// <summary>
        /// Toggles the mode and shows the matching view, or hides both views when no subject is
        /// set. It then redraws that view and sets the button sprite for the view now shown.
        /// </summary>
        void ChangeMode()
        {
            _isStatusMode = !_isStatusMode;

            if (_hero == null && _mer == null)
            {
                goSkill.SetActive(false);
                goStatus.SetActive(false);
            }
            else
            {
                goSkill.SetActive(!_isStatusMode);
                goStatus.SetActive(_isStatusMode);
            }

            if (!_isStatusMode)
            {
                ShowSkill();
                btnChange.spriteName = "mer_btn_info_skill";
            }
            else
            {
                ShowStatus();
                btnChange.spriteName = "mer_btn_info_status";
            }
        }

        /// <summary>
        /// Opens the skill popup for the skill stored in the clicked slot.
        /// </summary>
        void OnSkillIconClick(SkillIcon4Mer slot)
        {
            PopupSkillInfo.Show(slot.skill);

        }

        /// <summary>
        /// Each SetAni method plays the avatar animation when an avatar exists and marks the
        /// matching button with its "_up" sprite. Stay marks no button, and the damaged variant
        /// leaves the buttons unchanged.
        /// </summary>
        public void SetAniStay()
        {
            if (_avatar != null)
            {
                _avatar.SetAniStay();
            }
     
                btnattackbg.spriteName = "button_attack";
                btnskillbg.spriteName = "button_skill";
                btntiredbg.spriteName = "button_tired";
        }

        public void SetAniTired()
        {
            if (_avatar != null)
            {
                _avatar.SetAniTired();
            }
                btnattackbg.spriteName = "button_attack";
                btnskillbg.spriteName = "button_skill";
                btntiredbg.spriteName = "button_tired_up";
        }

        public void SetAniDamaged()
        {
            if (_avatar != null)
            {
                _avatar.SetAniDamaged();
            }
        }

        public void SetAniSkill()
        {
            if (_avatar != null)
            {
                _avatar.SetAniSkill();
            }
                btnattackbg.spriteName = "button_attack";
                btnskillbg.spriteName = "button_skill_up";
                btntiredbg.spriteName = "button_tired";
        }

        public void SetAniAttack()
        {
            if (_avatar != null)
            {
                _avatar.SetAniAttack();
            }
                btnattackbg.spriteName = "button_attack_up";
                btnskillbg.spriteName = "button_skill";
                btntiredbg.spriteName = "button_tired";
        }

        /// <summary>
        /// Forwards popup mode to the avatar and does nothing when there is none.
        /// </summary>
        public void SetPopup(bool _view)
        {
            if (_avatar != null)
            {
                _avatar.SetPopup(_view);
            }
        }

        /// <summary>
        /// Turns popup mode off on the avatar before this object goes away.
        /// </summary>
        void OnDestroy()
        {
            SetPopup(false);
        }
    }
}
