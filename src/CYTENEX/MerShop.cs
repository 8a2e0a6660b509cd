/*
 * Runs the mercenary shop scene: it builds a name-to-object table of tagged UI elements, loads a
 * banner list, and offers several ways to hire a mercenary, paid with honor, gold, stars, owned
 * coupons, a tutorial hire or timed free coupons. A hire follows a chain: a button handler checks
 * the local balance or coupon and opens a confirmation popup. The popup's OK runs a Hire method
 * that locks the screen and sends a query naming its callback. The matching Result method unlocks
 * the screen, handles the status, and on 200 copies the server's values into the shared UserInfo
 * and plays a reveal effect. A local slot check, or status 406 from the server, leads to
 * OnSlotExtend. Start must fill UIElementDic before InitMerShop and StartTimeCouponSystem, since
 * both read it by key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace CYTENEX
{
    public class MerShop : SceneManager
    {

        public UISprite btnHonorCoupon;
        /// <summary>
        /// Shows the 30-honor cost; the same literal is checked in OnButtonClickNormal and written
        /// again in ResultHireNormal, so all three must change together.
        /// </summary>
        public UILabel txtHonorNeed;
        public UISprite btnStarCoupon;
        public UILabel txtStarNeed;
        public UILabel Label_rare_coupon_explain;
        public UILabel Label_Friend_coupon_explain;

        /// <summary>
        /// Mileage markers lit by RefreshMileage; the initializer gives five, but an
        /// inspector-assigned array of another length changes the modulus there.
        /// </summary>
        public GameObject[] points = new GameObject[5];

        public UITweener openMotion1;
        public UITweener openMotion2;

        /// <summary>
        /// effNormal reveals honor, gold, friend-coupon and free-friend hires; effRare reveals
        /// star, star-coupon, tutorial and free-star hires.
        /// </summary>
        public MerShopEff effNormal;
        public MerShopEff effRare;

        public MerShopBanner banner;
        /// <summary>
        /// Set to true by HireNormalCoupone and never cleared in this class.
        /// </summary>
        public bool isNormalCoupone;
        private UserInfo _userInfo;

        public MerShopPopupMerList starGacha;

        /// <summary>
        /// True until the first banner response is handled; ResultBanner uses it to decide between
        /// opening the scene and reporting an empty list.
        /// </summary>
        bool isFirst = true;

        int testCnt = 5188;

        /// <summary>
        /// Filled by RefreshCouponeBtn; null means the coupon is not owned, which the coupon click
        /// handlers test before asking to confirm.
        /// </summary>
        ItemInfo _couponHonor;
        ItemInfo _couponStar;
        
        public StartPack _package;
        /// <summary>
        /// Count of successful rare hires since the last OnButtonClickRare, sent to the server as
        /// "straight"; example: the first request sends 0, the next after one success sends 1.
        /// </summary>
        int rareBuyStraight = 0;

        float scaleAniSizeXY = 0.97f;

        /// <summary>
        /// 무료가챠 쿠폰 UI 제어
        /// </summary>
        // UI 오브젝트들을 찾기 위한 딕셔너리
        Dictionary<string, GameObject> UIElementDic = new Dictionary<string, GameObject>();
        /// <summary>
        /// Set true by the enable callbacks and false while a countdown runs; the click handlers
        /// shake the timer instead of opening a popup while false.
        /// </summary>
        bool enAbleTimeFriendCoupon = false;
        bool enAbleTimeStarCoupon = false;
        int gacha_type = 0; //1:친구초대권, 2:별용병뽑기
        /// <summary>
        /// Last remaining times from the server, kept only to pass to setTimer.
        /// </summary>
        int friend_time = 0;
        int star_time = 0;

        void Awake()
        {
            // Set in Awake so it is in place before Start calls InitScene.
            sceneName = "MerShop";
        }


        void Start()
        {
            // Order matters: the scene is faded out before the banner request, and OpenScene fades
            // it back in when the first banner response arrives.
            InitScene();
            FadeOutImmediate();
            // Must run before InitMerShop and StartTimeCouponSystem, whose dictionary lookups
            // throw KeyNotFoundException for any name not yet added.
            GetUIElementList();
            InitMerShop();
            
            ChatManager.Instance.Init();
            ESoundManager.Instance.PlayBgm("bgm_3");
            ATManager.getInstance().Show("MerShop",this);
            // Sends its own request, separate from the banner request started inside InitMerShop.
            StartTimeCouponSystem();
        }

        void ShowTutorial()
        {
            TutorialBase.Show("MerShop");
        }

        void InitMerShop()
        {
            // Caches the shared UserInfo first, because RefreshCouponeBtn and RefreshMileage both
            // read _userInfo.
            EAvatar.ResetAvatarData();
            _userInfo = GameInfo.Instance.mUserInfo;
            RefreshCouponeBtn();
            RefreshMileage();
            txtHonorNeed.text = DataString.Get("MER_SHOP_NEED_HONOR", "<>VAL<>", 30);
            // Uses MetaData.starMerLareGachaSale, the same value OnButtonClickRare passes to
            // HireRare as the cost.
            txtStarNeed.text = DataString.Get("MER_SHOP_NEED_STAR", "<>VAL<>", MetaData.starMerLareGachaSale);
            Label_rare_coupon_explain.text = DataString.Get("LINE_GACHA_USE_COUPON");
            Label_Friend_coupon_explain.text = DataString.Get("LINE_GACHA_USE_COUPON");
            // Started last; the scene stays faded out until ResultBanner calls OpenScene.
            LoadBanner();
        }

        void LoadBanner()
        {
            // Request code 10000 with platform and type both set to 1; "ShowMessageRetry" is the
            // failure callback name handed to Connector.
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(10000);
            jsonWriter.WritePropertyName("platform");
            jsonWriter.Write(1);
            jsonWriter.WritePropertyName("type");
            jsonWriter.Write(1);

            jsonWriter.WriteObjectEnd();
            // The lock is held until ResultBanner unlocks it.
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultBanner", "ShowMessageRetry");
        }

        void ResultBanner(Result res)
        {
            // On a non-200 status the first load still opens the scene so it does not stay faded
            // out; later failures, from OpenBanner, are silent.
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            if (status != 200)
            {
                if (isFirst)
                {
                    OpenScene();
                    isFirst = false;
                }
                return;
            }
            JsonData banners = res.output["data"]["list"];

            // Each list entry must carry all five fields with the types cast here, or the JsonData
            // casts throw before the banner is shown.
            int n = banners.Count;
            BannerForm[] bannerData = new BannerForm[n];
            for (int i = 0; i < n; ++i)
            {
                BannerForm tmp = new BannerForm();
                tmp.sortNo = (int)banners[i]["sort_no"];
                tmp.flatform = (int)banners[i]["platform"];
                tmp.type = (int)banners[i]["banner_type"];
                tmp.imgUrl = (string)banners[i]["img_url"];
                tmp.linkUrl = (string)banners[i]["link_url"];
                bannerData[i] = tmp;
            }

            // The banner is shown only outside tutorial mode and only when the list is non-empty,
            // fading its alpha from 0 to 1 over 0.2.
            if (ATManager.getInstance().IsTutorialMode() == false && n>0) { 
            banner.gameObject.SetActive(true);
            banner.SetData(bannerData);
            TweenAlpha.Begin(banner.gameObject, 0.2f, 1.0f).from = 0.0f;
            }

            if (isFirst)
            {
                OpenScene();
            }
            else
            {
                // Only a reload after the first load reports an empty list; an empty first load
                // just opens the scene.
                if(n == 0)
                {
                    Popup.Show(DataString.Get("NO_BANNER"));
                }
            }
            // Cleared after every response handled here, so only the first banner load does the
            // opening fade.
            isFirst = false;

        }

        /// <summary>
        /// The opening of the first banner load: the scene fades in and the open motions play.
        /// </summary>
        void OpenScene()
        {
            FadeIn();
            openMotion1.enabled = true;
            openMotion2.enabled = true;
        }

        void RefreshCouponeBtn()
        {
            // Looks up owned coupons by item number; for each kind the coupon button replaces the
            // regular button while one is owned. Called at init and after each coupon hire so the
            // swap follows the server's count.
            _couponHonor = _userInfo.GetItemByItemInfoNo(10701);
            _couponStar = _userInfo.GetItemByItemInfoNo(10702);

            if (_couponHonor != null)
            {
                UIElementDic["Button_Firend_coupon"].SetActive(true);
                UIElementDic["Button_friend"].SetActive(false);
            }
            else
            {
                UIElementDic["Button_Firend_coupon"].SetActive(false);
                UIElementDic["Button_friend"].SetActive(true);
            }

            if (_couponStar != null)
            {
                UIElementDic["Button_rare_coupon"].SetActive(true);
                UIElementDic["Button_rare"].SetActive(false);
            }
            else
            {
                UIElementDic["Button_rare_coupon"].SetActive(false);
                UIElementDic["Button_rare"].SetActive(true);
            }

            // A coupon that is not owned counts as 0 in the label.
            int friendCouponEA = _couponHonor == null ? 0 : _couponHonor.mCount;
            int starCouponEA = _couponStar == null ? 0 : _couponStar.mCount;
            
            // Temporary ItemInfo objects supply the display names, since the owned coupon fields
            // may be null.
            ItemInfo itemFriend = new ItemInfo(10701, 10701);
            ItemInfo itemStar = new ItemInfo(10702, 10702);
            string test = DataString.Get("LINE_COOLTIME_GACHA_EA", "<>NAME<>", itemStar.mForm.name, "<>EA<>", starCouponEA);
            UIElementDic["friendcouponInfoLabel"].GetComponent<UILabel>().text = DataString.Get("LINE_COOLTIME_GACHA_EA", "<>NAME<>", itemFriend.mForm.name, "<>EA<>", friendCouponEA);
            UIElementDic["starcouponInfoLabel"].GetComponent<UILabel>().text = DataString.Get("LINE_COOLTIME_GACHA_EA", "<>NAME<>", itemStar.mForm.name, "<>EA<>", starCouponEA);
        }

        void RefreshMileage()
        {
            // The lit count wraps with the array length; example with five markers: 12 rare star
            // hires give 12 % 5 = 2, so markers 0 and 1 show, and 0 or 10 hires show none.
            int pnt = _userInfo.mAchieve.rareMerBuyStar % points.Length;
            for (int i = 0; i < points.Length; i++)
                points[i].SetActive(i < pnt);
        }

        void OpenBanner()
        {
            LoadBanner();
        }

        void OpenMonBook()
        {
            // Leaves this scene by running the scene-loading coroutine on this object.
            StartCoroutine(SceneChanger.LoadLevel(this, "MonBook"));
        }

        void OnButtonClickNormalCoupon(GameObject go)
        {
            // Tests the cached result of the last RefreshCouponeBtn, not a fresh inventory lookup.
            if (_couponHonor == null)
            {
                Popup.Show(DataString.Get("MER_SHOP_NOCOUPON"));
                return;
            }

            Popup popup = Popup.Show(DataString.Get("MER_COUPON_FRIEND"), Popup.Type.OKCANCEL);
            popup.clickOk = HireNormalCoupone;
        }

        void HireNormalCoupone()
        {
            // Set before the slot check, so it stays true even when the popup stops the request.
            isNormalCoupone = true;
            if (!CheckMerSlotMax())
                return;

            // The body holds nothing beyond what GetDefaultJsonWriter writes for request code 665.
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(665);
            jsonWriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultHireNormalCoupon", "ShowMessageItemBuy");
        }

        void ResultHireNormalCoupon(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];

            // Status handling used by the hire results: CheckCommonError returning true ends
            // handling, 406 offers a slot extension with the extension star price, and any other
            // code shows a raw error popup.
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                if (status == 406)
                {
                    Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
                    popup.clickOk = OnSlotExtend;
                    return;
                }
                Popup.Show("error ResultHireNormalCoupon " + status.ToString(), Popup.Type.OK);
            }
            else
            {
                // The mercenary is added with the server's numbers, then level, lp, exp and
                // revival time are copied from the same response.
                MercenaryInfo newMer = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
                newMer.mLevel = (int)res.output["data"]["level"];
                newMer.mLp = (int)res.output["data"]["lp"];
                newMer.mExp = (int)res.output["data"]["exp"];
                newMer.revivalTime = (int)res.output["data"]["revive_dt"];

                // The server returns the remaining coupon count; the inventory is updated before
                // RefreshCouponeBtn reads it again to swap buttons and labels.
                ItemInfo item = _userInfo.GetItem((int)res.output["data"]["item_no"]);
                item.mCount = (int)res.output["data"]["item_cnt"];
                _userInfo.RefreshInvenItem(item);

                RefreshCouponeBtn();
                // The retry button is hidden for coupon hires, unlike the honor hire, which shows
                // it.
                effNormal.retryBtn.SetActive(false);
                effNormal.SetData(newMer);

                GameInfo.Instance.hasNewMer = true;
                newMer.isNewMer = true;

            }
        }

        public void OnButtonClickNormal()
        {
            // Local check against the 30-honor cost; the server response still decides the
            // outcome.
            if (_userInfo.mHonor < 30)
            {
                Popup.Show(DataString.Get("NEED_HONOR_ITEM", "<>EA<>", 30));
                return;
            }

            Popup popup = Popup.Show(DataString.Get("MER_BUY_HONOR"), Popup.Type.OKCANCEL);
            popup.clickOk = HireNormal;
        }

        void HireNormal()
        {
            // No CheckMerSlotMax here, so a full roster is reported by the server as 406 and
            // handled in ResultHireNormal.
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(667);
            jsonWriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultHireNormal", "ShowMessageItemBuy");
        }

        void ResultHireNormal(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                if (status == 406)
                {
                    Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
                    popup.clickOk = OnSlotExtend;
                    return;
                }
                Popup.Show("error ResultHire " + status.ToString(), Popup.Type.OK);
            }
            else
            {
                MercenaryInfo newMer = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
                newMer.mLevel = (int)res.output["data"]["level"];
                newMer.mLp = (int)res.output["data"]["lp"];
                newMer.mExp = (int)res.output["data"]["exp"];
                newMer.revivalTime = (int)res.output["data"]["revive_dt"];

                ItemInfo item = _userInfo.GetItem((int)res.output["data"]["item_no"]);
                item.mCount = (int)res.output["data"]["item_cnt"];
                _userInfo.RefreshInvenItem(item);

                // Local achievement counter shared with the gold hire; it is not sent anywhere
                // here.
                _userInfo.mAchieve.normalMerBuyGold++;

                // Shows the retry button with the same 30-honor cost text shown on the shop label.
                effNormal.retryBtn.SetActive(true);
                effNormal.SetData(newMer);

                GameInfo.Instance.hasNewMer = true;
                newMer.isNewMer = true;
                effNormal.txtBuyContinue.text = DataString.Get("MER_SHOP_NEED_HONOR", "<>VAL<>", 30);
            }
        }

        void OnButtonClickStarCoupon(GameObject go)
        {
            if (_couponStar == null)
            {
                Popup.Show(DataString.Get("MER_SHOP_NOCOUPON"));
                return;
            }
            Popup popup = Popup.Show(DataString.Get("MER_COUPON_STAR"), Popup.Type.OKCANCEL);
            popup.clickOk = HireRareCoupone;
        }

        void HireRareCoupone()
        {
            // Slot check before the request; when full, the extension popup replaces the hire.
            if (!CheckMerSlotMax())
                return;

            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(675);
            jsonWriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultHireStarCoupon", "ShowMessageItemBuy");
        }

        void ResultHireStarCoupon(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            Debug.Log("ResultHireStarCoupon[" + status + "]");
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                if (status == 406)
                {
                    Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
                    popup.clickOk = OnSlotExtend;
                    return;
                }
                Popup.Show("error ResultHireStarCoupon " + status.ToString(), Popup.Type.OK);
            }
            else
            {
                MercenaryInfo newMer = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
                // Star-coupon and star hires read extra stats through ReadMerAddStat instead of
                // the level and exp fields used by honor hires.
                newMer.mLp = (int)res.output["data"]["lp"];
                newMer.revivalTime = (int)res.output["data"]["revive_dt"];
                MercenaryUtil.ReadMerAddStat(newMer, res.output["data"]);

                ItemInfo item = _userInfo.GetItem((int)res.output["data"]["item_no"]);
                item.mCount = (int)res.output["data"]["item_cnt"];
                _userInfo.RefreshInvenItem(item);

                RefreshCouponeBtn();
                
                // Clears the rare effect's receive fields and hides the continue button so state
                // left by a paid star hire does not show on a coupon reveal.
                effRare.recieveCoupone = null;
                effRare.recieveItem = null;
                effRare.goBuyContinue.SetActive(false);


                effRare.SetData(newMer);

                GameInfo.Instance.hasNewMer = true;
                newMer.isNewMer = true;


            }
        }

        void OnButtonClickRare(GameObject go)
        {
            Debug.Log("void OnButtonClickRare(GameObject go)");
            // Resets the streak so a new series starts by sending 0.
            rareBuyStraight = 0;
            if (ATManager.getInstance().IsTutorialMode() == false)
            {
                HireRare(MetaData.starMerLareGachaSale);
            }
            else
            {
                // In tutorial mode the star check and confirmation popup are skipped and the
                // tutorial hire request is sent directly.
                ATManager.getInstance().ShowSubContent();
                HireRareTutorial();
            }
        }

        public void HireRare(int cost)
        {
            // cost is only compared with the local star balance; the request does not carry it,
            // and the new balance comes from the response.
            if (_userInfo.mStar < cost)
            {
                Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
                popup.clickOk = PopupCashShop.ShowStar;
                return;
            }

            Popup popup2 = Popup.Show(DataString.Get("MER_BUY_STAR"), Popup.Type.OKCANCEL);
            popup2.clickOk = HireRare2;


        }
        

        void HireRare2()
        {
            
            // Runs before the slot check, so it is called even when the slot popup stops the hire.
            ATManager.getInstance().ShowSubContent();
            if (!CheckMerSlotMax())
                return;

            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(670);
            // Sends the current streak count; see rareBuyStraight.
            jsonWriter.WritePropertyName("straight");
            jsonWriter.Write(rareBuyStraight);
            jsonWriter.WritePropertyName("market");
            jsonWriter.Write("GOOGLE");
            jsonWriter.WritePropertyName("location");
            jsonWriter.Write(LGExtension.countryCode);
            jsonWriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultHireRare", "ShowMessageItemBuy");
        }

        void ResultHireRare(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                if (status == 406)
                {
                    Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
                    popup.clickOk = OnSlotExtend;
                    return;
                }
                Popup.Show("error ResultHire " + status.ToString(), Popup.Type.OK);
            }
            else
            {

                // Kept to log the change; example: 100 before and 70 returned by the server give
                // 70 - 100 = -30.
                int beforeStar = _userInfo.mStar;

                // The streak grows only on success, so a failed request resends the same count
                // next time.
                rareBuyStraight++;
                MercenaryInfo newMer = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
                newMer.mLp = (int)res.output["data"]["lp"];
                newMer.revivalTime = (int)res.output["data"]["revive_dt"];
                _userInfo.mStar = (int)res.output["data"]["star"];
                MercenaryUtil.ReadMerAddStat(newMer, res.output["data"]);
                // This counter drives the mileage markers, but RefreshMileage is only called from
                // InitMerShop in this class, so the markers redraw on the next scene init.
                _userInfo.mAchieve.rareMerBuyStar++;
                effRare.goBuyContinue.SetActive(true);

                // The continue button shows the continuation price from
                // MetaData.starMerLareGachaContinueSale.
                effRare.txtBuyContinue.text = DataString.Get("MER_SHOP_SALE_STAR", "<>STAR<>", MetaData.starMerLareGachaContinueSale);
                
                effRare.SetData(newMer);
                GameInfo.Instance.hasNewMer = true;
                newMer.isNewMer = true;

                // Logs the star change computed from beforeStar, negative when stars were spent.
                GrowthyController.SendGrowthyMoneyLog("1", "U009", newMer.mMerInfoNo.ToString(), "Gacha", _userInfo.mStar - beforeStar);
            }
        }

        bool CheckMerSlotMax()
        {
            // Full when the owned count has reached the cap; example: a cap of 40 with 40
            // mercenaries is full, and 39 is not. When full it opens the extension popup and
            // returns false.
            if (_userInfo.mMaxMercenary <= _userInfo.mMercenaries.Count)
            {
                Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
                popup.clickOk = OnSlotExtend;
                return false;
            }
            return true;
        }

        void OnSlotExtend()
        {
            // Local star check against the extension price before any request is sent.
            if (_userInfo.mStar < MetaData.starMerSlotExtendSale)
            {
                Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
                popup.clickOk = PopupCashShop.ShowStar;
                return;
            }
            // Request code 430; its failure callback is "ShowMessageRetryIgnore", unlike the hire
            // requests.
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(430);
            jsonWriter.WritePropertyName("market");
            jsonWriter.Write("GOOGLE");
            jsonWriter.WritePropertyName("location");
            jsonWriter.Write(LGExtension.countryCode);
            jsonWriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultSlotExtend", "ShowMessageRetryIgnore");
        }

        void ResultSlotExtend(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            // 405 is checked before the generic non-200 branch, so it never reaches
            // CheckCommonError.
            if (status == 405)
            {
                Popup.Show(DataString.Get("NO_MORE_SLOT_EXTEND"));
                return;
            }
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                Popup.Show("error ResultSlotExtend(mercenary) " + status.ToString(), Popup.Type.OK);
            }
            else
            {
                int before = _userInfo.mStar;
                // Slot count and star balance come from the server; the interrupted hire is not
                // resent, so the user must press the hire button again.
                _userInfo.mMaxMercenary = (int)res.output["data"]["slot_cnt"];
                _userInfo.mStar = (int)res.output["data"]["star"];
                Popup.Show(DataString.Get("MER_EXTEND_SLOT_CMPT", "<>EA<>", _userInfo.mMaxMercenary.ToString()), Popup.Type.OK);

                GrowthyController.SendGrowthyMoneyLog("1", "U004", string.Empty, "ExtendMerSlot", _userInfo.mStar - before);
            }
        }

        void OnButtonClickGold(GameObject go)
        {
            // The slot check runs before the gold check, so a full roster is reported first even
            // when gold is short.
            if (!CheckMerSlotMax())
                return;
            // Local check against a 3000-gold cost; short gold offers the gold shop instead.
            if (_userInfo.mGold < 3000)
            {
                Popup popup = Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL);
                popup.clickOk = PopupCashShop.ShowGold;
                return;
            }

            Popup popup2 = Popup.Show(DataString.Get("MER_BUY_HONOR"), Popup.Type.OKCANCEL);
            popup2.clickOk = HireGold;
        }

        void HireGold()
        {
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(660);
            jsonWriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultHireGold", "ShowMessageItemBuy");
        }

        void ResultHireGold(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            Debug.Log(res.data.ToString());
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                if (status == 406)
                {
                    Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
                    popup.clickOk = OnSlotExtend;
                    return;
                }
                Popup.Show("error ResultHire " + status.ToString(), Popup.Type.OK);
            }
            else
            {

                MercenaryInfo newMer = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
                newMer.mLevel = (int)res.output["data"]["level"];
                newMer.mLp = (int)res.output["data"]["lp"];
                newMer.mExp = (int)res.output["data"]["exp"];
                newMer.revivalTime = (int)res.output["data"]["revive_dt"];

                int before = _userInfo.mGold;
                // Gold is replaced with the server's value, and the same normal-hire counter as
                // the honor hire is incremented.
                _userInfo.mGold = (int)res.output["data"]["gold"];
                _userInfo.mAchieve.normalMerBuyGold++;

                effNormal.SetData(newMer);

                GameInfo.Instance.hasNewMer = true;
                newMer.isNewMer = true;
            }
        }

        void ShowStarGachaList()
        {
            // Activates the list object before asking it to load, so the load runs on an active
            // object.
            starGacha.gameObject.SetActive(true);
            starGacha.LoadStarGachaMerList();
        }

        void HireRareTutorial()
        {
            // Request code 9020 with no star or slot check; the result changes the streak but not
            // the star balance.
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(9020);
            jsonWriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultHireRareTutorial", "ShowMessageItemBuy");
        }

        void ResultHireRareTutorial(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                Popup.Show("error ResultHireRareTutorial " + status.ToString(), Popup.Type.OK);
            }
            else
            {
                // Advances the streak like a paid rare hire, so a continued hire after the
                // tutorial sends a count of at least 1.
                rareBuyStraight++;
                MercenaryInfo newMer = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
                newMer.mLp = (int)res.output["data"]["lp"];
                newMer.revivalTime = (int)res.output["data"]["revive_dt"];
                MercenaryUtil.ReadMerAddStat(newMer, res.output["data"]);

                effRare.goBuyContinue.SetActive(true);
                effRare.txtBuyContinue.text = DataString.Get("MER_SHOP_SALE_STAR", "<>STAR<>", MetaData.starMerLareGachaContinueSale);
                effRare.SetData(newMer);
                GameInfo.Instance.hasNewMer = true;
                newMer.isNewMer = true;
            }
        }


        /// <summary>
        /// 무료가챠 쿠폰 UI 제어
        /// </summary>
        //무료가챠 초기화
        void StartTimeCouponSystem()
        {
            // When the feature is off, the timer UI is hidden and the buttons are moved, and
            // Request_TimeCouponInfo sends nothing, so no countdown is ever started.
            SetUIFreeGachaActive();
            Request_TimeCouponInfo();
        }
        //ui 요소들 그룹 형성
        void GetUIElementList()
        {
            // FindGameObjectsWithTag returns only active objects, so each element must be active
            // at Start to be found; object names become the keys.
            GameObject[] MonshopElementList = GameObject.FindGameObjectsWithTag("element");
            MonshopElementList.ToList().ForEach(obj =>
            {
                if (UIElementDic.ContainsKey(obj.name))
                {
                    // A duplicate name is logged, then Dictionary.Add throws ArgumentException,
                    // which stops the ForEach and leaves later objects out of the table.
                    Debug.LogError("중복된 키값이 있습니다. : " + obj.name);
                }
                UIElementDic.Add(obj.name, obj);
            });

        }
        //쿠폰상태 서버로 요청
        void Request_TimeCouponInfo()
        {
            // Request code 50410 with no extra fields; its response goes to Result_TimeCouponInfo.
            if (GameInfo.isFreeGachaActive) //쿠폰 기능이 활성이라면
            {
                JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(50410);
                jsonWriter.WriteObjectEnd();
                ScreenLock.Instance.Lock();
                Connector.Instance.Query(jsonWriter.ToString(), gameObject, "Result_TimeCouponInfo", "ShowMessageRetry");
            }
        }
        // 쿠폰 결과
        void Result_TimeCouponInfo(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                Popup.Show("error Result_TimeCouponInfo " + status.ToString(), Popup.Type.OK);
            }
            else
            {

                // Both remaining times must be present in the response; the pair is passed to
                // setTimer together.
                friend_time = (int)res.output["data"]["friend_time"];
                star_time = (int)res.output["data"]["star_time"];
                Debug.Log("Result_TimeCouponInfo : " + res.data);
                setTimer(friend_time, star_time);
            }
        }
        bool SetUIFreeGachaActive()
        {
            // Disabled layout: both timer groups are hidden and the normal and rare anchors move
            // to fixed positions; returning false lets setTimer stop early.
            if (!GameInfo.isFreeGachaActive)
            {
                UIElementDic["freeTimeFriend"].SetActive(false);
                UIElementDic["freeTimeStar"].SetActive(false);
                UIElementDic["Normal_Btn_Anchor"].transform.localPosition = new Vector3(-63f, 0f, 0f);
                UIElementDic["Rare_Btn_Anchor"].transform.localPosition = new Vector3(78f, 0f, 0f);
                return false;
            }
            return true;
        }

        //유저 라벨 타임 표시
        //쿠폰 활성화 
        void setTimer(int friendTime, int starTime)
        {
            Debug.Log("GameInfo.isFreeGachaActive : " + GameInfo.isFreeGachaActive);
            // Checks the feature flag again, since the response may arrive after it changed.
            if (!SetUIFreeGachaActive())
                return;
            // Cleared here, then each enable callback sets it true, so it ends true when either
            // coupon is ready now or as soon as a countdown ends; example: friend 0 and star 120
            // make it true at once.
            GameInfo.Instance.OnfreeGacha = false;
            // A positive time turns the button off and starts a countdown that calls the enable
            // callback when done; zero or a negative value enables the coupon immediately.
            if (friendTime > 0)
            {
                UIElementDic["Button_freeFriend_On"].SetActive(false);
                UIElementDic["Button_freeFriend_Off"].SetActive(true);
                enAbleTimeFriendCoupon = false;
                EtmTimeChecker NorveMex = UIElementDic["freeTimeFriend"].GetComponent<EtmTimeChecker>();
                UILabel label = UIElementDic["Label_freeTimeFriend"].GetComponent<UILabel>();
                NorveMex.SetTimeCheckerAll(friendTime, OnEnableFriendTimeCoupon, label);
            }
            else
            {
                OnEnableFriendTimeCoupon();
            }
            if (starTime > 0)
            {
                UIElementDic["Button_freeStar_On"].SetActive(false);
                UIElementDic["Button_freeStar_Off"].SetActive(true);
                enAbleTimeStarCoupon = false;
                EtmTimeChecker EtmStar = UIElementDic["freeTimeStar"].GetComponent<EtmTimeChecker>();
                UILabel label = UIElementDic["Label_freeTimeStar"].GetComponent<UILabel>();

                EtmStar.SetTimeCheckerAll(starTime, OnEnableStarTimeCoupon, label);
            }
            else
            {
                OnEnableStarTimeCoupon();
            }

        }
        public void setActiverNormalRareList(bool isShow)
        {
            // Both list anchors are shown or hidden together.
            UIElementDic["normal_list_Anchor"].SetActive(isShow);
            UIElementDic["rare_list_Anchor"].SetActive(isShow);
        }
        void OnEnableFriendTimeCoupon()
        {


            // Reached either from the countdown callback or directly from setTimer when no time
            // remains.
            UIElementDic["Button_freeFriend_Off"].SetActive(false);
            UIElementDic["Button_freeFriend_On"].SetActive(true);
            enAbleTimeFriendCoupon = true;
            GameInfo.Instance.OnfreeGacha = true;
        }
        void onBtnFriendTimeCoupon(GameObject go)
        {
            if (!enAbleTimeFriendCoupon)
            {
                // While the countdown runs, a press shakes the timer and no popup opens.
                UIElementDic["freeTimeFriend"].GetComponent<ShakeAnchor>().StartLeftRightShake();
                return;
            }
            // The type is kept in a field between the popup and the response, so HireTimeCoupon
            // and ResultTimeCoupon use the type of the last pressed button.
            gacha_type = 1;
            Popup popup = Popup.Show(DataString.Get("MER_FREE_FRIEND"), Popup.Type.OKCANCEL);
            popup.clickOk = HireTimeCoupon;
        }
        void OnEnableStarTimeCoupon()
        {
            UIElementDic["Button_freeStar_On"].SetActive(true);
            UIElementDic["Button_freeStar_Off"].SetActive(false);
            enAbleTimeStarCoupon = true;
            GameInfo.Instance.OnfreeGacha = true;
        }
        void onBtnRareStarTimeCoupon(GameObject go)
        {
            if (!enAbleTimeStarCoupon)
            {
                UIElementDic["freeTimeStar"].GetComponent<ShakeAnchor>().StartLeftRightShake();
                return;
            }
            gacha_type = 2;
            Popup popup = Popup.Show(DataString.Get("MER_FREE_STAR"), Popup.Type.OKCANCEL);
            popup.clickOk = HireTimeCoupon;
        }
        void HireTimeCoupon()
        {
            // Slot check first, then request code 50420 carrying gacha_type.
            if (!CheckMerSlotMax())
                return;
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(50420);
            jsonWriter.WritePropertyName("gacha_type");
            jsonWriter.Write(gacha_type);

            jsonWriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultTimeCoupon", "ShowMessageItemBuy");
        }
        void ResultTimeCoupon(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            Debug.Log("Result_TimeCouponInfo : " + res.data);

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                if (status == 406)
                {
                    Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
                    popup.clickOk = OnSlotExtend;
                    return;
                }
                // 400 shows the cooldown message without an error code.
                if (status == 400)
                {
                    Popup.Show(DataString.Get("GACHA_USE_COOL_MENT"), Popup.Type.OK);
                    return;
                }
                Popup.Show("error ResultTimeCoupon " + status.ToString(), Popup.Type.OK);
            }
            else
            {
                MercenaryInfo newMer = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
                newMer.mLevel = (int)res.output["data"]["level"];
                newMer.mLp = (int)res.output["data"]["lp"];
                newMer.mExp = (int)res.output["data"]["exp"];

                // Type 1 plays the normal reveal; any other value plays the rare reveal, both with
                // their repeat or continue buttons hidden.
                if (gacha_type == 1)
                {
                    effNormal.recieveCoupone = null;
                    effNormal.recieveItem = null;
                    effNormal.retryBtn.SetActive(false);
                    effNormal.SetData(newMer);
                }
                else
                {
                    effRare.recieveCoupone = null;
                    effRare.recieveItem = null;
                    effRare.goBuyContinue.SetActive(false);
                    effRare.SetData(newMer);
                }
                GameInfo.Instance.hasNewMer = true;
                newMer.isNewMer = true;
                // Asks for the remaining times again so the used coupon's countdown restarts and
                // its button turns off when the new time is positive.
                Request_TimeCouponInfo();

            }
        }
    }
}
