/*
 * Plays the reveal sequence for a newly hired mercenary over the shop screen and controls what the
 * player may do during and after it. SetData locks the screen, builds or reuses the avatar, and
 * sets the grade visuals and particles. It then starts the inherited tween, whose completion
 * handler CompleteTweenMotion shows the grade effect, chains the coupon and item popups, and plays
 * a grade-based banner and sound. The isRunning flag is set in SetData and cleared only by
 * ShowRecieveItem at the end of that popup chain; while it is set, the info, exit, boast and
 * repeat-purchase handlers return early. Exit undoes the visual changes and may show a package
 * offer decided in SetData.
 */
using UnityEngine;
using System.Collections.Generic;
using MP.NDK;

namespace CYTENEX
{
    public class MerShopEff : ETweenBox
    {
        public UISprite[] lights;
        public UISprite shine;

        public MerShop main;
        public GameObject avatarHolder;
        public GameObject lockScreen;

        public GameObject go1;
        public GameObject go2;

        public GameObject fxEffectBox;
        public string fxEffectName;
        public int fxEffectGrade;

        public GameObject goBuyContinue;
        public UILabel txtBuyContinue;

        public UISprite gradeMark;

        public UISprite boastButtonSpr;

        MercenaryInfo _mer;
        /// <summary>
        /// Created on the first SetData and reused afterwards by loading the new avatar id into the
        /// same instance.
        /// </summary>
        IAvatar _avt;
        /// <summary>
        /// Set by the caller before the tween ends; CompleteTweenMotion and ShowRecieveItem each
        /// show one in a popup and then set it back to null.
        /// </summary>
        [HideInInspector]
        public ItemInfo recieveCoupone = null;
        [HideInInspector]
        public ItemInfo recieveItem = null;

        /// <summary>
        /// True from SetData until the reward popup chain ends.
        /// </summary>
        bool isRunning = false;

        public List<ParticleSystem> ParticleRunList;
        /// <summary>
        /// Decided in SetData and consumed once by Exit, which resets it before showing the package
        /// popup.
        /// </summary>
        bool shouldShowPackage = false;

        /// <summary>
        /// Grade banner opened in CompleteTweenMotion, kept so that Exit and the purchase handlers
        /// can close it.
        /// </summary>
        PopupEffect popupEff = null;
        /// <summary>
        /// Created only when the grade reaches fxEffectGrade; Exit destroys it.
        /// </summary>
        GameObject fxObjectGradeEff;

        public GameObject retryBtn;

        bool _isShowPackage = false;

        public void SetData(MercenaryInfo mer)
        {
            // Hides the shop's normal/rare list while the reveal plays; Exit turns it back on.
            main.setActiverNormalRareList(false);
            // The shine starts fully transparent and CompleteTweenMotion fades it in.
            shine.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            //초기화 
            ESoundManager.Instance.StopBgm();
            lockScreen.SetActive(true);
            gameObject.SetActive(true);
            _mer = mer;

            if (_avt == null)
            {
                _avt = AvatarUtil.MakeAvatar(mer.mForm.avaid, avatarHolder.transform, false);
            }
            else
            {
                _avt.makeAvatar(mer.mForm.avaid);
            }

            gradeMark.spriteName = "mer_star_" + mer.mForm.grade;
            gradeMark.MakePixelPerfect();

            _avt.alpha = 0.0f;

            // Fades go1 and go2 out over 0.2 seconds; Exit fades them back to full alpha.
            TweenAlphaEveryChilds.Begin(go1, 0.2f, 0.0f);
            TweenAlphaEveryChilds.Begin(go2, 0.2f, 0.0f);

            isRunning = true;
            // onComplete is assigned before Run so that the end of the tween reaches
            // CompleteTweenMotion.
            onComplete = CompleteTweenMotion;
            Run();
            ESoundManager.Instance.Play("event_24");

            // 공유하기 버튼 활성화.
            if (boastButtonSpr != null)
                boastButtonSpr.color = Color.white;

            // Particles are cleared, recoloured and only then played, so leftovers from an earlier
            // reveal do not show. The list needs at least two entries because indices 0 and 1 are
            // set directly.
            ParticleRunList.ForEach(obj => { obj.Clear(); });

            // Grades above 4 get a yellow tint at 0.50 alpha; grades up to 4 get a blue one at
            // 0.40.
            if (mer.mForm.grade > 4)
            {
                ParticleRunList[0].startColor = ExtendUtil.GetColorRGBA(255, 249, 24, 0.50f);
                ParticleRunList[1].startColor = ExtendUtil.GetColorRGBA(255, 249, 24, 0.50f);
            }
            else
            {
                ParticleRunList[0].startColor = ExtendUtil.GetColorRGBA(10, 66, 204, 0.40f);
                ParticleRunList[1].startColor = ExtendUtil.GetColorRGBA(10, 66, 204, 0.40f);
            }

            ParticleRunList.ForEach(obj => { obj.Play(); });

            // Outside tutorial mode, a package offer is queued for grade 4 with tribeType 99 or
            // for any grade above 4. Grade 4 with any other tribe queues nothing.
            if (!ATManager.getInstance().IsTutorialMode())
            {
                if ((_mer.mForm.grade == 4 && _mer.mForm.tribeType == 99) || // 가루다 -> 4성
                    (_mer.mForm.grade > 4)) // 에피크 -> 4성 이상 
                {
                    shouldShowPackage = true;
                }
            }
        }

        /// <summary>
        /// Last link of the reward popup chain. With an item waiting, it shows the shop again and
        /// opens the item popup, whose OK calls back here. recieveItem is cleared right after the
        /// popup opens, so that call-back takes the else branch and ends the run. During tutorial
        /// play no popup is shown and isRunning is cleared at once.
        /// </summary>
        void ShowRecieveItem()
        {
            if (recieveItem != null)
            {
                ATManager.getInstance().Show("MerShop", main);
                ATManager.getInstance().ShowSubContent();

                if(!ATManager.getInstance().IsTutorialPlaying())
                {
                    Popup.Show(DataString.Get("MER_SHOP_RECIEVED_COUPONE", "<>ITEM<>", recieveItem.mForm.name, "<>EA<>", recieveItem.mCount))
                        .clickOk = ShowRecieveItem;
                }
                else
                {
                    isRunning = false;
                }

                recieveItem = null;
            }
            else
            {
                isRunning = false;
            }
        }

        /// <summary>
        /// Runs when the reveal tween ends. It fades the shine to 0.145 alpha over 0.5 seconds and
        /// starts the reward popup chain. Example: with a coupon and an item both set, the coupon
        /// popup's OK calls ShowRecieveItem, which shows the item popup. That popup's OK calls
        /// ShowRecieveItem again, now with nothing left, and isRunning is cleared.
        /// </summary>
        void CompleteTweenMotion(ETweenBox tween)
        {
            TweenAlpha.Begin(shine.gameObject, 0.5f, 0.145f);
            ATManager.getInstance().Show("MerShop", main);

            // The extra effect is spawned for any grade at or above fxEffectGrade.
            if ((_mer.mForm.grade >= fxEffectGrade))
            {
                fxObjectGradeEff = UIUtil.MakeEffectFX(fxEffectName , fxEffectBox);
            }

            if (recieveCoupone != null)
            {
                Popup.Show(DataString.Get("MER_SHOP_RECIEVED_COUPONE", "<>ITEM<>", recieveCoupone.mForm.name, "<>EA<>", recieveCoupone.mCount))
                    .clickOk = ShowRecieveItem;
                recieveCoupone = null;
            }
            else
            {
                ShowRecieveItem();
            }

            // Grades 1 and 2 share COOL, 3 gets GREATE, 4 gets EXCELLENT and 5 gets FANTASTIC with
            // event_43. Any other value, including grades above 5, gets FANTASTIC with event_44.
            switch (_mer.mForm.grade)
            {
                case 1:
                case 2:
                    popupEff = PopupEffect.Show(PopupEffect.EFFECT.COOL, true);
                    ESoundManager.Instance.Play("event_25");
                    break;
                case 3:
                    popupEff = PopupEffect.Show(PopupEffect.EFFECT.GREATE, true);
                    ESoundManager.Instance.Play("event_25");
                    break;
                case 4:
                    popupEff = PopupEffect.Show(PopupEffect.EFFECT.EXCELLENT, true);
                    ESoundManager.Instance.Play("event_25");
                    break;
                case 5:
                    popupEff = PopupEffect.Show(PopupEffect.EFFECT.FANTASTIC, true);
                    ESoundManager.Instance.Play("event_43");
                    break;
                default:
                    popupEff = PopupEffect.Show(PopupEffect.EFFECT.FANTASTIC, true);
                    ESoundManager.Instance.Play("event_44");
                    break;
            }

            // 효과 이펙트
            if (popupEff != null)
            {
                // Moves the banner 100 units below where it was placed.
                popupEff.gameObject.transform.localPosition = popupEff.gameObject.transform.localPosition - new Vector3(0, 100, 0);
            }
        }

        void ShowMerInfo(GameObject go)
        {
            if (isRunning == true)
                return;

            ESoundManager.Instance.Play("event_7");
            PopupMerInfo.Show(_mer, false);
        }

        /// <summary>
        /// Restores the shop: closes the banner, resets the shine, fades go1 and go2 back in, hides
        /// the lock screen and this object, and restores the sub content and bgm_3. Update calls it
        /// with a null argument on Escape.
        /// </summary>
        void Exit(GameObject go)
        {
            if (isRunning == true)
                return;

            ESoundManager.Instance.Play("event_7");

            if (popupEff != null)
                popupEff.ClosePopup();

            shine.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            // Removes the TweenAlpha left by CompleteTweenMotion so it cannot keep driving the
            // shine's alpha after the reset.
            TweenAlpha alpha = shine.GetComponent<TweenAlpha>();

            if (alpha != null)
                Destroy(alpha);

            TweenAlphaEveryChilds.Begin(go1, 0.2f, 1.0f);
            TweenAlphaEveryChilds.Begin(go2, 0.2f, 1.0f);

            lockScreen.SetActive(false);
            gameObject.SetActive(false);

            ATManager.getInstance().ShowSubContent();
            ESoundManager.Instance.PlayBgm("bgm_3");
            main.setActiverNormalRareList(true);

            DestroyObject(fxObjectGradeEff);
            // The package offer decided in SetData appears at most once per reveal.
            if(shouldShowPackage)
            {
                shouldShowPackage = false;
                PopupLineStarterPack.Show(PopupLineStarterPack.PackageType.EvolutionPack);
            } 

        }

        /// <summary>
        /// The banner closes before the isRunning check, so it closes even when the repeat hire
        /// itself is blocked.
        /// </summary>
        void BuyContinue(GameObject go)
        {
            if (popupEff != null)
                popupEff.ClosePopup();

            if (isRunning == true)
                return;

            ESoundManager.Instance.Play("event_7");
            main.HireRare(MetaData.starMerLareGachaContinueSale);
        }

        /// <summary>
        /// Registers this object on the popup stack every frame. Escape closes the reveal only when
        /// this is the top popup and IsEscapeEventNone holds; PressedEscapeKey is called before
        /// Exit.
        /// </summary>
        void Update()
        {
            ScreenLock.PushPopupStack(this);
            if (Input.GetKeyUp(KeyCode.Escape)
                && ScreenLock.IsTopPopup(this)
                && GameInfo.Instance.IsEscapeEventNone())
            {
                GameInfo.Instance.PressedEscapeKey();
                Exit(null);
            }
        }

        /// <summary>
        /// The button colour doubles as its enabled state: white means available. BoastSuccess
        /// greys it so a second boast is refused, and BoastFail restores white.
        /// </summary>
        public void ShowBoastPopup()
        {
            if (isRunning || boastButtonSpr.color != Color.white)
                return;

            ESoundManager.Instance.Play("event_7");
            Popup.Show(DataString.Get("LINE_BOAST_MENT"), Popup.Type.OKCANCEL).clickOk = Boast;
        }

        /// <summary>
        /// Guest logins do nothing. Otherwise the screen stays locked until BoastSuccess or
        /// BoastFail unlocks it.
        /// </summary>
        public void Boast()
        {
            if (!GameInfo.Instance.IsGuestLogin())
            {
                GrowthyController.SendGrowthySocialLog("3", string.Empty);
                ScreenLock.Instance.Lock();
                LGExtension.Instance.SendTimeLineMessage(BoastSuccess, BoastFail, LGExtensionConst.TIME_LINE_TYPE.ACQUIRE_MERCENARY, _mer.mMerInfoNo);
            }
        }

        public void BoastSuccess()
        {
            boastButtonSpr.color = new Color(0.576f, 0.576f, 0.576f);
            ScreenLock.Instance.UnLock();
            Popup.Show(DataString.Get("LINE_BOAST_MENT_COMPLETE"), Popup.Type.OK);
        }

        public void BoastFail(int _state)
        {
            boastButtonSpr.color = Color.white;

            ScreenLock.Instance.UnLock();
            Popup.Show(DataString.Get("LINE_BOAST_MENT_FAIL"), Popup.Type.OK);
        }

        /// <summary>
        /// Same order as BuyContinue: the banner closes first, then the isRunning check guards the
        /// normal hire.
        /// </summary>
        void BuyContinueNormal()
        {
            if (popupEff != null)
                popupEff.ClosePopup();

            if (isRunning == true)
                return;

            ESoundManager.Instance.Play("event_7");
            main.OnButtonClickNormal();
        }

        /// <summary>
        /// Grades 4 and 5 have their own packages and 6 to 9 share one; any other grade leaves
        /// popup_url null, so nothing is shown. The offer is also skipped in tutorial mode, when
        /// the URL is empty, or when the cost is zero or negative.
        /// </summary>
        void OnPackage()
        {
            if (ATManager.getInstance().IsTutorialMode())
                return;

            if (_mer.mForm.grade < 4)
                return;

            UserInfo user = GameInfo.Instance.mUserInfo;

            string popup_url = null;
            int cost = 0;
            GerrillaPack.Type type = GerrillaPack.Type._STARTER_PACK;

            switch (_mer.mForm.grade)
            {
                case 4:
                    popup_url = user.gerrillaPackage4.popup_url;
                    cost = user.gerrillaPackage4._sale_cost;
                    type = GerrillaPack.Type._GERRILLA_PACK_4;
                    break;
                case 5:
                    popup_url = user.gerrillaPackage5.popup_url;
                    cost = user.gerrillaPackage5._sale_cost;
                    type = GerrillaPack.Type._GERRILLA_PACK_5;
                    break;
                case 6:
                case 7:
                case 8:
                case 9:
                    popup_url = user.gerrillaPackage6.popup_url;
                    cost = user.gerrillaPackage6._sale_cost;
                    type = GerrillaPack.Type._GERRILLA_PACK_6;
                    break;
            }

            if (popup_url == null || popup_url == string.Empty || cost <= 0)
                return;

            GerrillaPack gerrilla = GerrillaPack.Show("Booster Pack", popup_url, type, cost);

            gerrilla.main = this.main;
            // Confirming in the popup calls PackConfirm, which buys through main._package.
            gerrilla.OnConfirm = PackConfirm;

            MarkingOnTimeGerrillaPopup(type);
        }

        /// <summary>
        /// 게릴라팩 구매 결과.
        /// </summary>
        public void PackConfirm()
        {
            // Maps the grade to the same package chosen in OnPackage; grades outside 4 to 9 buy
            // nothing.
            switch (_mer.mForm.grade)
            {
                case 4:
                    main._package.BuyPackage(StartPack.Type._GERRILLA_PACK_4);
                    break;
                case 5:
                    main._package.BuyPackage(StartPack.Type._GERRILLA_PACK_5);
                    break;
                case 6:
                case 7:
                case 8:
                case 9:
                    if (_mer.mForm.grade >= 6)
                        main._package.BuyPackage(StartPack.Type._GERRILLA_PACK_6);
                    break;
            }
        }

        #region OnTime

        /// <summary>
        /// Null or empty text counts as on time. Any other text must parse as an integer, or
        /// int.Parse throws.
        /// </summary>
        bool IsOnTime(string strTime)
        {
            if (strTime == null || strTime == string.Empty)
                return true;

            return IsOnTime(int.Parse(strTime));
        }

        /// <summary>
        /// True when time is zero or negative, or when at least 30 days (2,592,000 seconds) have
        /// passed since it. Example: time 1,000,000 at current time 3,592,000 gives 1,000,000 +
        /// 2,592,000 - 3,592,000 = 0, so the result is true; one second earlier gives 1, so it is
        /// false.
        /// </summary>
        bool IsOnTime(int time)
        {
            if (time <= 0)
                return true;

            int SUB = 60 * 60 * 24 * 30; //30일
            int curTime = GameInfo.Instance.GetCurrentUnixTime();
            int remainTime = time + SUB - curTime;

            if (remainTime <= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Stores the current Unix time in PlayerPrefs under the key for package 4, 5 or 6; any
        /// other type has no key and stores nothing.
        /// </summary>
        void MarkingOnTimeGerrillaPopup(GerrillaPack.Type gType)
        {
            int curTime = GameInfo.Instance.GetCurrentUnixTime();
            string onTimeKeyString = null;

            switch (gType)
            {
                case GerrillaPack.Type._GERRILLA_PACK_4:
                    onTimeKeyString = PlayerPrefsString.GetGerrilla4();
                    break;
                case GerrillaPack.Type._GERRILLA_PACK_5:
                    onTimeKeyString = PlayerPrefsString.GetGerrilla5();
                    break;
                case GerrillaPack.Type._GERRILLA_PACK_6:
                    onTimeKeyString = PlayerPrefsString.GetGerrilla6();
                    break;
                default:
                    break;
            }
            if (onTimeKeyString != null)
                PlayerPrefs.SetInt(onTimeKeyString, curTime);
        }
        #endregion
    }
}
