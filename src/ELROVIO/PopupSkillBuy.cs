/*
 * Popup that buys a skill at level 0 or raises an owned skill by one level, built on top of the
 * skill-info popup. Show puts the prefab under the "Camera" object and calls SetData. SetData
 * picks one of three states: buy, maxed (button disabled), or upgrade (next-level stats with a
 * damage delta). The button opens an OK/CANCEL confirm. On OK, UpgradeSkill checks gold, locks the
 * screen and sends request 565. ResultSkillUpgrade applies the server's level and gold, shows the
 * success popup, refreshes the owning HeroSelect, calls clickOk, then closes and unlocks.
 */
using UnityEngine;
using System;
using LitJson;
using ELROVIO;

namespace ELROVIO
{
	public class PopupSkillBuy : PopupSkillInfo
    {
        public UILabel addDamage;
        public UILabel txtBuyInfo;
        public BoxCollider btnUpgrade;					//'관리 버튼
        public UISprite btnUpgradeImg;
        public UILabel txtGold;
		
		private HeroSelect _main;
		private HeroInfo _hero;
		/// <summary>
		/// Set to true once a request is sent and reset only by SetData, so a second click cannot
		/// send another request while this popup lives.
		/// </summary>
		private bool isWorking = false;
		/// <summary>
		/// Price shown on both labels and in the confirm text; it is 0 in the maxed state.
		/// </summary>
		private int _needGold = 0;

		public static PopupSkillBuy Show(SkillInfo skill, HeroInfo hero, HeroSelect main)
		{
		 	GameObject gameCamera = GameObject.Find("Camera");
			GameObject popup = NGUITools.AddChild(gameCamera, Resources.Load("UI/popup_skill_buy") as GameObject);
			
			PopupSkillBuy pop = popup.GetComponent<PopupSkillBuy>();
			pop.SetData(skill, hero, main);
			
			return pop;
		}
				
		public void SetData(SkillInfo skill, HeroInfo hero, HeroSelect main)
		{
            SetBase(this);
			_main = main;
			_skill = skill;
			_hero = hero;
			isWorking = false;

            // Level 0 means the hero does not own the skill yet, so the popup shows the
            // current-level info with a purchase price.
            if (_skill.mLevel == 0)
            {
                SetSkillInfo(_skill);
                _needGold = MetaData.GetSkillUpgradeSale(_skill);
                txtBuyInfo.text = DataString.Get("SKILL_BUY_COST", "<>GOLD<>", _needGold.ToString("###,##0"));
                btnUpgradeImg.spriteName = "ui_popup_btn_buy_up";
                OffAddStat();
            }
			else if(HeroUtil.IsSkillLvMax(_skill))
			{
                SetSkillInfo(_skill);
		 		_needGold = 0;
		 		txtBuyInfo.text = DataString.Get("SKILLUP_MAXLV");
		 		btnUpgradeImg.spriteName = "ui_popup_btn_levelup_dis";
		 		// Turning off the collider keeps clicks from reaching OnUpgradeButtonClick.
		 		btnUpgrade.enabled = false;
		 		OffAddStat();
		 	}
		 	else
		 	{
                // A fresh SkillInfo at the next level is passed as the "up" value, so the additive
                // descriptions compare current and next-level values, for example level 3 against
                // level 4.
                SkillInfo sk = new SkillInfo(_skill.mSkillInfoNo);
                sk.mLevel = _skill.mLevel + 1;
                SetSkillInfo(sk);

		 		_needGold = MetaData.GetSkillUpgradeSale(_skill);
		 		txtBuyInfo.text = DataString.Get("SKILL_UP_COST", "<>GOLD<>", _needGold.ToString("###,##0"));
		 		btnUpgradeImg.spriteName = "ui_popup_btn_levelup_up";
		 		OnAddStat();
	 		}	
            
		 	// "###,##0" adds group separators and keeps at least one digit: 12500 becomes "12,500"
		 	// and 0 becomes "0".
		 	txtGold.text = _needGold.ToString("###,##0");
		}
		
		/// <summary>
		/// Compares heal if the skill heals, otherwise physical damage, between the current and
		/// next level. For example, 120 and 150 give "+ 30". The delta label is then placed just
		/// right of statDamage.
		/// </summary>
		void OnAddStat()
		{
            SkillInfo sk = new SkillInfo(_skill.mSkillInfoNo);
            sk.mLevel = _skill.mLevel + 1;

            if (_skill.h_dmg > 0)
                addDamage.text = GetAddString(_skill.h_dmg, sk.h_dmg);
            else
                addDamage.text = GetAddString(_skill.p_dmg, sk.p_dmg);

            SetAddStatLoc(statDamage, addDamage);
		}
		
		void OffAddStat()
		{
			addDamage.gameObject.SetActive(false);
		}

        #region Button Event

		public void OnUpgradeButtonClick(GameObject go)
		{
            if (isWorking) return;

            // Both branches wire OK to UpgradeSkill; only the message key differs between buying
            // and upgrading.
            if (_skill.mLevel == 0)
		 		Popup.Show(DataString.Get("SKILL_BUY_MENT", "<>SKILL<>", _skill.mForm.name, "<>GOLD<>", _needGold), Popup.Type.OKCANCEL).clickOk = UpgradeSkill;
			else
				Popup.Show(DataString.Get("SKILL_UP_MENT", "<>SKILL<>", _skill.mForm.name, "<>GOLD<>", _needGold), Popup.Type.OKCANCEL).clickOk = UpgradeSkill;
		}
		
		void UpgradeSkill()
		{
			// The price is read again here instead of using _needGold. If gold is short, OK on the
			// notice opens the gold shop instead of sending anything.
			if(MetaData.GetSkillUpgradeSale(_skill) > GameInfo.Instance.mUserInfo.mGold)
			{
                Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;
                return;
			}
			
			// The lock is released at the end of ResultSkillUpgrade, after the popup is closed.
			isWorking = true;
            ScreenLock.Instance.Lock();

            //- 스킬 구매 또는 승급 (565)
            JsonWriter w = NetUtil.GetDefaultJsonWriter(565);
            w.WritePropertyName("hero_no"); w.Write(_hero.mHeroNo);
            w.WritePropertyName("skill_info_no"); w.Write(_skill.mSkillInfoNo);
            w.WritePropertyName("location"); w.Write(LGExtension.countryCode);
            w.WriteObjectEnd();
            // The reply is delivered by method name to ResultSkillUpgrade on this gameObject.
            Connector.Instance.Query(w.ToString(), gameObject, "ResultSkillUpgrade", "ShowMessageRetryIgnore", true);
        }

		void ResultSkillUpgrade(Result res)
		{
			int status = (int)res.output["status"];
			if(status != 200)
			{
                // Common errors return here before the refresh, close and unlock below. Other
                // codes show the raw status and fall through to them.
                if (NetErrorManager.CheckCommonError(status))
                    return;
                else
                    Popup.Show("error ResultSkillUpgrade " + status.ToString(), Popup.Type.OK);
			}
			else
			{
				// The server's "rank" becomes the skill level, and the server's gold total
				// replaces the local value.
				_skill.mLevel = (int)res.output["data"]["rank"];
                int preGold = GameInfo.Instance.mUserInfo.mGold;
				GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];

                PopupSkillUpgradeSucces.Show(_skill);

                HeroInfo currentHero = GameInfo.Instance.mUserInfo.GetCurrentHero();

                // The logged amount is the gold change, so spending 2000 from 5000 logs -2000. The
                // hero id comes from the current hero, not from _hero.
                GrowthyController.SendGrowthyMoneyLog("2", "U008", currentHero.mHeroInfoNo.ToString() + "/" + _skill.mLevel, string.Empty, GameInfo.Instance.mUserInfo.mGold - preGold);
			}

			_main.RefreshSkills();

            if (clickOk != null)
                clickOk();

            ClosePopup();
            ScreenLock.Instance.UnLock();
		}

        #endregion

        #region OnBack
        void Update()
        {
            // Registers with the popup stack every frame. Escape closes the popup only when it is
            // on top and no lock image is showing, and it marks the back key as used by this popup
            // first.
            ScreenLock.PushPopupStack(this);
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (ScreenLock.IsTopPopup(this) && ScreenLock.Instance.isLockedImg() == false)
                {
                    ScreenLock._isBackKeyObject = this;
                    ScreenLock._isBackKey = true;

                    ClosePopup();
                }
            }
        }

        void OnDisable()
        {
            // Releases this popup from the popup stack when it is disabled.
            ProcPopupStack(this);
        }
        #endregion
    }
}
