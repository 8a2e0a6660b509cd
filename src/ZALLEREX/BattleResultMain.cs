/*
 * Runs the battle result screen in two steps: the first shows the outcome, stars, clear time,
 * captured mercenaries, and gained exp and gold; the second shows the item slot machine and
 * next-stage options. Start commits the static battleReward to the user record before building any
 * UI, and every later step reads that same object. Start then shows first-clear purchase offers,
 * or goes straight to CheckEvent. CheckEvent shows the level-up, item-slot and market-review
 * popups. Leaving the screen goes through CheckUserGuide, which may show a guide popup and passes
 * a continuation that loads the next scene. Server calls name their reply handlers by method-name
 * strings, so those method names must stay as written.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using ZALLEREX;

namespace ZALLEREX
{
    public class BattleResultMain : SceneManager
    {
        delegate void GoNextScene();

        // prefabs
        public UISprite heroIllu;
        public GameObject goStep1;
        public GameObject stageBtn;
        public GameObject nextBtn;
        public UISprite saveMerSprite;
        public GameObject nextStageBtn;
        public GameObject talkBox;
        public UILabel notCaptureTxt;
        public UISprite merSaveImage;
        public GameObject goSaveDeco;

        public GameObject goStep2;
        public GameObject expComma1;
        public GameObject expComma2;
        public GameObject goldComma1;
        public GameObject goldComma2;
        public ETMGrid itemGrid;
        public SlotMachineManager slotMain;
        public GameObject popup_boast;

        public GameObject[] stars1 = new GameObject[3];
        public GameObject[] stars2 = new GameObject[3];
        public UISprite[] clearTimeNos = new UISprite[4];
        public UISprite[] clearTimeLimitNos = new UISprite[4];
        public UISprite[] nosExp = new UISprite[9];
        public UISprite[] nosGold = new UISprite[9];
        public GameObject[] fxEffectBox = new GameObject[3];
        public ItemSlot4Result[] items = new ItemSlot4Result[10];

        // datas
        [HideInInspector]
        public static RewardManager battleReward = null;
        /// <summary>
        /// Counts finished star tweens and picks the next fxEffectBox slot for each one. It is
        /// never reset, so it stays below the three boxes only while at most three star tweens
        /// finish.
        /// </summary>
        private int _tweenCnt = 0;
        /// <summary>
        /// Set by the action tutorial in Start and again in GoStep2; when true, the next-stage
        /// setup in SetStep2 and the guide popups in GoField are skipped.
        /// </summary>
        private bool isActionTutorial = false;

        /// <summary>
        /// Set in GoFieldNow and read again in DelPlayCutScene after the cutscene ends, so both
        /// must see the same stage's cutscene.
        /// </summary>
        private DataFormCutscene dataFormCutscene = null;
        private bool IsOneTimeMovie;
        private const bool REVIEW_EVENT = true;

        protected override void Awake()
        {
            // Tutorial mode and normal play call the camera fade with different arguments.
            if (ATManager.getInstance().IsTutorialMode())
                Utils.CameraUtils.FadeCamera(1f, 1f, 0f);
            else
                Utils.CameraUtils.FadeCamera(0, 0, 0);
        }

        // ==============================
        // Message
        // ==============================
        void Start()
        {
            InitScene();
            // Runs before any UI setup so that the user data read below already includes this
            // battle's rewards.
            battleReward.SaveToUserInfo(); // 결과를 유저에 저장

            EAvatar.ResetAvatarData();

            // SetStep1 activates goStep1 and hides goStep2, and Update later uses this to tell
            // which step is on screen.
            SetStep1();
            FadeIn();

            CheckReceiveStar();
            // Clears leftover grid children before SetCaptureMer adds the new mercenary slots.
            MerListReset();
            SetCaptureMer();
            SetExpAndGold();

            // isFirst == 1 together with a clear marks a first clear, and only then can the next
            // world unlock.
            if (battleReward.isFirst == 1 && battleReward.isClear)
            {
                GetNextFieldWorld();
            }

            ShowInviteFriend();

            // When the tutorial takes over, it returns true and the purchase offers and CheckEvent
            // below are skipped.
            isActionTutorial = ATManager.getInstance().Show("battleResult", this);

            if (!isActionTutorial)
            {
                // Each stage group below asks the server about one package type (1, 2 or 3) and
                // returns. CheckEvent then runs from the purchase reply instead of here, so the
                // popups do not stack.
                if (battleReward.isFirst == 1 && battleReward.isClear && GlobalStageSetting.Instance().GetStage().stageNo == 10103)
                {
                    CheckLinePurchaseCash(1);
                    return;
                }

                if (battleReward.isFirst == 1 && battleReward.isClear && (GlobalStageSetting.Instance().GetStage().stageNo == 20406 || GlobalStageSetting.Instance().GetStage().stageNo == 20606))
                {
                    Debug.Log("ExpertPack!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    CheckLinePurchaseCash(2);
                    return;
                }

                if (battleReward.isFirst == 1 && battleReward.isClear && (GlobalStageSetting.Instance().GetStage().stageNo == 30306 || GlobalStageSetting.Instance().GetStage().stageNo == 30506 || GlobalStageSetting.Instance().GetStage().stageNo == 40206 || GlobalStageSetting.Instance().GetStage().stageNo == 40406))
                {
                    Debug.Log("ChampionPack!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    CheckLinePurchaseCash(3);
                    return;
                }
                // Reached only when no stage-specific purchase check was sent.
                CheckEvent();
            }
        }

        /// <summary>
        /// Runs when the review popup's OK is pressed. It marks the review as done locally so
        /// CheckEvent will not offer it again, then opens the store page and reports the review.
        /// </summary>
        void GoReview()
        {
            Debug.Log("private void GoReview()");
            GameInfo.Instance.mUserInfo.marketReview = true;
            Application.OpenURL(DataString.Get("url_store_google"));

            StartCoroutine(SendReview());
        }

        private IEnumerator SendReview()
        {
            // The one-second wait lets the store page open before the request goes out.
            yield return new WaitForSeconds(1.0f);
            JsonWriter writer = NetUtil.GetDefaultJsonWriter(480);
            writer.WritePropertyName("market");
            writer.Write(MetaData.MARKET);
            writer.WriteObjectEnd();

            // The reply goes to ResultReview by name, so that method must keep its exact name.
            Connector.Instance.Query(writer.ToString(), gameObject, "ResultReview", "ShowMessageRetry", true);
        }

        void ResultReview(Result res)
        {
            // 403 and 405 get their own messages. Any other non-200 status first goes through the
            // common error check, and a generic network error is shown only if that check does not
            // handle it.
            int _tmpStatus = (int)res.output["status"];

            switch (_tmpStatus)
            {
                case 403:
                    Popup.Show(DataString.Get("REVIEW_ERROR_403"));
                    return;
                case 405:
                    Popup.Show(DataString.Get("REVIEW_ERROR_405"));
                    return;
            }

            if (_tmpStatus != 200)
            {
                if (NetErrorManager.CheckCommonError(_tmpStatus))
                    return;
                else
                    Popup.Show(DataString.Get("NET_ERROR") + " ResultReview  " + _tmpStatus.ToString());

                return;
            }

            // On success, the reward item from the reply is added to the user with add_cnt as its
            // count, and a popup names the item and count.
            int _item_no = (int)res.output["data"]["item_no"];
            int _item_info_no = (int)res.output["data"]["item_info_no"];
            int _addcnt = (int)res.output["data"]["add_cnt"];
            ItemInfo _itemInfo = new ItemInfo(_item_no, _item_info_no);
            _itemInfo.mCount = _addcnt;
            GameInfo.Instance.mUserInfo.AddItem(_itemInfo);
            Popup.Show(DataString.Get("RECIVE_ITEM",
                                      "<>ITEM<>", _itemInfo.mForm.name,
                                       "<>EA<>", _addcnt));
        }

        /// <summary>
        /// Offers to invite the friend whose unit joined the battle. The friend mercenary wins over
        /// the friend hero when both are set, and the popup appears only when that friend has
        /// isRecommendFriend == 1.
        /// </summary>
        void ShowInviteFriend()
        {
            if (battleReward.friendHero == null && battleReward.friendMer == null)
                return;

            if (battleReward.friendMer != null)
            {
                if (battleReward.friendMer.isRecommendFriend != 1)
                    return;

                Popup.Show(DataString.Get("FRIEND_RECMD_FRIEND_INVITE",
                                          "<>NICK<>", battleReward.friendMer.friendNick),
                           Popup.Type.OKCANCEL).clickOk = InviteFriend;
            }
            else
            {
                if (battleReward.friendHero.isRecommendFriend != 1)
                    return;

                Popup.Show(DataString.Get("FRIEND_RECMD_FRIEND_INVITE",
                                          "<>NICK<>", battleReward.friendHero.friendNick),
                           Popup.Type.OKCANCEL).clickOk = InviteFriend;
            }
        }

        /// <summary>
        /// Uses the same mercenary-over-hero order as ShowInviteFriend, so the request targets the
        /// friend named in the popup. It locks the screen, and ResultInviteFrriend unlocks it.
        /// </summary>
        void InviteFriend()
        {
            Debug.Log("invitefriend");
            JsonWriter writer = NetUtil.GetDefaultJsonWriter(5030);
            if (battleReward.friendMer != null)
            {
                writer.WritePropertyName("target_user_no");
                writer.Write(battleReward.friendMer.mUserNo);
            }
            else
            {
                writer.WritePropertyName("target_user_no");
                writer.Write(battleReward.friendHero.mUserNo);
            }
            writer.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(writer.ToString(), gameObject, "ResultInviteFrriend", "ShowMessageRetryIgnore", true);
        }

        void ResultInviteFrriend(Result res)
        {
            Debug.Log("ResultInviteFrriend: " + res.data.ToString());

            // Unlocks before checking the status, so the screen never stays locked on an error
            // reply.
            ScreenLock.Instance.UnLockAll();

            int _tmpStatus = (int)res.output["status"];

            if (battleReward.friendMer != null)
            {
                // Invite-specific errors are handled first and stop here. Only then does the
                // common error check run, and success shows the sent message.
                if (HeroUtil.ShowFriendInviteError(_tmpStatus, GameInfo.Instance.mUserInfo.mNick, battleReward.friendMer.friendNick))
                    return;

                if (_tmpStatus != 200)
                {
                    if (NetErrorManager.CheckCommonError(_tmpStatus))
                        return;
                    else
                        Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteFrriend  " + _tmpStatus.ToString());

                    return;
                }

                // success
                Popup.Show(DataString.Get("FRIEND_INVITE_SENT",
                                          "<>NICK<>", battleReward.friendMer.friendNick));
            }
            else
            {
                if (HeroUtil.ShowFriendInviteError(_tmpStatus, GameInfo.Instance.mUserInfo.mNick, battleReward.friendHero.friendNick))
                    return;

                if (_tmpStatus != 200)
                {
                    if (NetErrorManager.CheckCommonError(_tmpStatus))
                        return;
                    else
                        Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteFrriend  " + _tmpStatus.ToString());

                    return;
                }

                // success
                Popup.Show(DataString.Get("FRIEND_INVITE_SENT",
                                          "<>NICK<>", battleReward.friendHero.friendNick));
            }
        }

        /// <summary>
        /// Returns the tweener on go that ends last, by delay plus duration. For example, (delay
        /// 0.2, duration 0.5) ends at 0.7 and beats (0, 0.6), which ends at 0.6. On a tie the first
        /// tweener found is kept, and with no tweeners the result is null.
        /// </summary>
        UITweener GetLastMotion(GameObject go)
        {
            UITweener[] tweenArry = go.GetComponents<UITweener>();
            UITweener lastMotion = null;
            foreach (UITweener t in tweenArry)
            {
                if (lastMotion == null || lastMotion.delay + lastMotion.duration < t.delay + t.duration)
                    lastMotion = t;
            }
            return lastMotion;
        }

        void OnStarTweenComplete(UITweener t)
        {
            // Each finished star tween plays the effect in the next box in order: the first in box
            // 0, the second in box 1, and so on.
            UIUtil.MakeEffectFX("e_9008", fxEffectBox[_tweenCnt++]);

            ESoundManager.Instance.Play("event_33");
        }

        /** Step 1 */
        void SetStep1()
        {
            goStep1.SetActive(true);
            goStep2.SetActive(false);
            UserInfo user = GameInfo.Instance.mUserInfo;

            // success 
            if (battleReward.isClear)
            {
                // A clear uses the "_sd" hero sprite and the next button. A failure uses "_sd2"
                // and the stage button instead.
                heroIllu.spriteName = user.GetCurrentHero().mForm.avaid + "_sd";
                nextBtn.SetActive(true);
                stageBtn.SetActive(false);
            }
            // fail 
            else
            {
                heroIllu.spriteName = user.GetCurrentHero().mForm.avaid + "_sd2";
                nextBtn.SetActive(false);
                stageBtn.SetActive(true);
            }

            // MakePixelPerfect resizes the sprite to its source size, so it must run before the
            // 0.8 scale is applied, or that size would overwrite the shrink.
            heroIllu.MakePixelPerfect();
            Vector3 scale = heroIllu.transform.localScale;
            heroIllu.transform.localScale = new Vector3(scale.x * 0.8f, scale.y * 0.8f, 1f);

            // clearRank sets how many of the three stars show. For example, clearRank 2 turns on
            // stars 0 and 1 and hooks their last tweens, and hides star 2.
            for (int i = 0; i < 3; i++)
            {
                if (i < battleReward.clearRank)
                {
                    stars1[i].SetActive(true);
                    stars2[i].SetActive(true);

                    UITweener tween = GetLastMotion(stars1[i]);
                    // Hooking the tween that ends last makes the effect and sound fire when a
                    // star's whole animation is done.
                    tween.onFinished = OnStarTweenComplete;
                }
                else
                {
                    stars1[i].SetActive(false);
                    stars2[i].SetActive(false);
                }
            }

            if (battleReward.saveAllMer)
            {
                saveMerSprite.gameObject.SetActive(false);
            }
            else
            {
                saveMerSprite.gameObject.SetActive(true);
            }
            merSaveImage.MakePixelPerfect();

            // clearTime is in seconds and is turned into hundredths. For example, 125.37 gives ms
            // 12537, m = 12537/60/100 = 2, and sec = (12537/100)%60 = 5, so the digits read
            // 0,2,0,5, which is 02:05.
            int ms = (int)(battleReward.clearTime * 100);
            int m = ms / 60 / 100;
            string numberHead = "battle_result_time_count0";

            clearTimeNos[0].spriteName = numberHead + m / 10;
            clearTimeNos[1].spriteName = numberHead + m % 10;

            int sec = (ms / 100) % 60;
            clearTimeNos[2].spriteName = numberHead + sec / 10;
            clearTimeNos[3].spriteName = numberHead + sec % 10;

            foreach (UISprite numberSprite in clearTimeNos)
            {
                numberSprite.MakePixelPerfect();
            }

            // limitTime is whole seconds, so the limit skips the hundredths step. For example, 180
            // gives m 3 and sec 0, which shows 03:00.
            m = battleReward.limitTime / 60;

            clearTimeLimitNos[0].spriteName = numberHead + m / 10;
            clearTimeLimitNos[1].spriteName = numberHead + m % 10;

            sec = battleReward.limitTime % 60;

            clearTimeLimitNos[2].spriteName = numberHead + sec / 10;
            clearTimeLimitNos[3].spriteName = numberHead + sec % 10;

            foreach (UISprite numberSprite in clearTimeLimitNos)
            {
                numberSprite.MakePixelPerfect();
            }
        }

        /// <summary>
        /// Locks the screen; SetStep2 unlocks it when done. The tutorial flag is updated only after
        /// SetStep2 has read the value set in Start.
        /// </summary>
        void GoStep2(GameObject go)
        {
            ScreenLock.Instance.Lock();
            SetStep2();
            isActionTutorial = ATManager.getInstance().ShowSubContent();
        }

        void SetStep2()
        {
            goStep1.SetActive(false);
            goStep2.SetActive(true);
            nextStageBtn.SetActive(false);

            if (!isActionTutorial)
            {
                DataFormStage stageInfo = GlobalStageSetting.Instance().GetStage();
                DataFormField fieldData = GameData.Instance.mField.Get(stageInfo.fieldNo);

                // NextStage 
                if (fieldData.fieldType == 1 || fieldData.fieldType == 5) // normal, boss
                {
                    nextStageBtn.SetActive(true);
                }

                // CheckClearLastStage
                if (stageInfo.bestStarCnt == 0 && battleReward.isClear)
                {
                    if (GameData.Instance.mStages.IsLastStage(stageInfo))
                    {
                        Popup clearPopup;
                        int result = GameData.Instance.mStages.IsLastField(stageInfo);
                        if (result == 0)
                        {
                            clearPopup = Popup.Show(DataString.Get("LAST_STAGE_CLEAR"));
                            UIUtil.MakeEffectFX("e_9007", clearPopup.gameObject);
                        }
                        else if (result == 1)
                        {
                            clearPopup = Popup.Show(DataString.Get("LAST_FIELD_CLEAR"));
                            UIUtil.MakeEffectFX("e_9007", clearPopup.gameObject);
                        }
                    }
                }
            }

            // Runs whether or not the tutorial is active: the slot machine gets the reward items
            // and the index of the item won.
            slotMain.SetItemSlots(battleReward.GetItems());
            slotMain.SetSelectIndex(battleReward.clearItemIndex);

            ScreenLock.Instance.UnLockAll();
        }

        /// <summary>
        /// Shows at most one guide popup and then continues with fn, either at once or from the
        /// popup's button. Some OK buttons load another scene instead, and in that case fn never
        /// runs. A level-up counts only when the current hero is the user's highest-level hero.
        /// </summary>
        void CheckUserGuide(PopupBase.ResultHandler fn)
        {
            Popup userGuidePopup;
            HeroInfo heroInfo = GameInfo.Instance.mUserInfo.GetCurrentHero();
            if (battleReward.herolLvUp && heroInfo.mLevel == GameInfo.Instance.mUserInfo.GetHighestHeroLevel())
            {
                // At levels 10 and 20 this OKCANCEL popup carries fn on cancel; at level 10,
                // USER_GUIDE10 opens over it.
                if (heroInfo.mLevel <= 20 && heroInfo.mLevel % 10 == 0)
                {
                    userGuidePopup = Popup.Show(DataString.Get("USER_GUIDE5PER"), Popup.Type.OKCANCEL);
                    userGuidePopup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "heroSelect"));
                        };
                    userGuidePopup.clickCancel = fn;
                }

                // user guide index
                switch (heroInfo.mLevel)
                {
                    case 3:
                        Popup.Show(DataString.Get("USER_GUIDE3")).clickOk = fn;
                        return;
                    case 4:
                        Popup.Show(DataString.Get("USER_GUIDE4")).clickOk = fn;
                        return;
                    case 5:
                        Popup.Show(DataString.Get("USER_GUIDE5")).clickOk = fn;
                        return;
                    case 6:
                        Popup.Show(DataString.Get("USER_GUIDE6")).clickOk = fn;
                        return;
                    case 7:
                        Popup.Show(DataString.Get("USER_GUIDE7")).clickOk = fn;
                        return;
                    case 8:
                        Popup.Show(DataString.Get("USER_GUIDE8")).clickOk = fn;
                        return;
                    case 9:
                        userGuidePopup = Popup.Show(DataString.Get("USER_GUIDE9"), Popup.Type.OKCANCEL);
                        userGuidePopup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "Friend"));
                        };
                        userGuidePopup.clickCancel = fn;
                        return;
                    case 10:
                        // fn is carried by the USER_GUIDE5PER popup under this one.
                        Popup.Show(DataString.Get("USER_GUIDE10"));
                        return;
                    case 11:
                        Popup.Show(DataString.Get("USER_GUIDE11")).clickOk = fn;
                        return;
                    case 20:
                        return;
                }
            }

            // On a failure with no level guide, one of six failure guides is picked at random.
            if (!battleReward.isClear)
            {
                // user guide fail index
                int index = (int)(UnityEngine.Random.value * 6);

                // Random.value can return exactly 1, giving index 6, which goes to the default
                // case together with index 5.
                switch (index)
                {
                    case 0:
                        userGuidePopup = Popup.Show(DataString.Get("USER_GUIDE_FAIL0"), Popup.Type.OKCANCEL);
                        userGuidePopup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "inn"));
                        };
                        userGuidePopup.clickCancel = fn;
                        return;
                    case 1:
                        userGuidePopup = Popup.Show(DataString.Get("USER_GUIDE_FAIL1"), Popup.Type.OKCANCEL);
                        userGuidePopup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "heroSelect"));
                        };
                        userGuidePopup.clickCancel = fn;
                        return;
                    case 2:
                        userGuidePopup = Popup.Show(DataString.Get("USER_GUIDE_FAIL2"), Popup.Type.OKCANCEL);
                        userGuidePopup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "EcolShop"));
                        };
                        userGuidePopup.clickCancel = fn;
                        return;
                    case 3:
                        Popup.Show(DataString.Get("USER_GUIDE_FAIL3")).clickOk = fn;
                        return;
                    case 4:
                        Popup.Show(DataString.Get("USER_GUIDE_FAIL4")).clickOk = fn;
                        return;
                    default:
                        Popup.Show(DataString.Get("USER_GUIDE_FAIL5")).clickOk = fn;
                        return;
                }
            }

            // Reached on a clear with no level guide: the scene moves on at once.
            fn();
        }

        void GoField(GameObject go)
        {
            // Restores the system sleep timeout before the scene changes.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            ATManager.getInstance().ShowSubContent();

            // During the action tutorial the scene goes straight to the village, with no guide
            // popups.
            if (isActionTutorial)
                StartCoroutine(SceneChanger.LoadLevel(this, "village"));
            else
                CheckUserGuide(GoFieldNow);
        }

        void GoFieldNow()
        {
            // A failure always returns to the field. A clear first looks up the stage's cutscene.
            if (!battleReward.isClear) //실패라면.
                StartCoroutine(SceneChanger.LoadLevel(this, "Field"));
            else
            {
                DataFormStage stageInfo = GlobalStageSetting.Instance().GetStage();
                Debug.Log("@@@@@ stage.stageNo :" + stageInfo.stageNo);
                dataFormCutscene = GameData.Instance.mCutscene.Get(stageInfo.stageNo);
                // With IsOneTimeMovie set, a PlayerPrefs flag keyed by the cutscene id lets each
                // cutscene play once; when the flag is 1, or there is no cutscene, the field loads
                // directly. Without it, the cutscene is started every time.
                if (IsOneTimeMovie)
                {
                    if (dataFormCutscene != null)
                    {
                        if (PlayerPrefs.GetInt(dataFormCutscene.id.ToString(), 0) == 0)
                        {
                            CutSceneManager.instance.Begin(dataFormCutscene, DelPlayCutScene);
                        }
                        else
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "Field"));
                        }
                    }
                    else
                    {
                        StartCoroutine(SceneChanger.LoadLevel(this, "Field"));
                    }
                }
                else
                {
                    CutSceneManager.instance.Begin(dataFormCutscene, DelPlayCutScene);
                }
            }
        }

        /// <summary>
        /// Runs after the cutscene ends. It stores the played flag only in one-time mode, then
        /// loads the field.
        /// </summary>
        void DelPlayCutScene()
        {
            if (IsOneTimeMovie)
            {
                PlayerPrefs.SetInt(dataFormCutscene.id.ToString(), 1);
                PlayerPrefs.Save();
            }
            StartCoroutine(SceneChanger.LoadLevel(this, "Field"));
        }

        void GoBattle(GameObject go)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            UserInfo ui = GameInfo.Instance.mUserInfo;
            // Blocks a new battle when the mercenary list is full. For example, with a limit of 20
            // and 20 held, the popup shows and nothing loads.
            if (ui.mMaxMercenary <= ui.mMercenaries.Count)
            {
                Popup.Show(DataString.Get("MAX_MER_SLOT_MENT"));
                return;
            }
            CheckUserGuide(GoBattleNow);
        }

        void GoBattleNow()
        {
            StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
        }

        void GoDialogueNow()
        {
            StartCoroutine(SceneChanger.LoadLevelStageDialogue(this, "battlePlacement", DataFormStageDialogue.PointType.Battle_before));
        }

        /// <summary>
        /// The talk box shows only with all three stars and receiveStar set; every other result
        /// hides it.
        /// </summary>
        void CheckReceiveStar()
        {
            talkBox.SetActive(false);
            if (battleReward.clearRank == 3 && battleReward.receiveStar) //별을 받으면.
            {
                talkBox.SetActive(true);
                talkLabel.text = DataString.Get("STAGE_CLEAR_STAR_MENT");
            }
        }

        [SerializeField]
        public UILabel talkLabel;
        [SerializeField]
        public ETMGrid merGrid;

        [SerializeField]
        public GameObject captureMerSlot;

        /// <summary>
        /// Moves to the stage after the current one in its field, with the same full-mercenary
        /// check as GoBattle. For example, in a field of stages [a, b, c], b moves to c, while c,
        /// or any stage of type 2 or 3, ends at the last-stage popup. The next stage is stored
        /// before CheckUserGuide, so the scene it loads reads the new stage.
        /// </summary>
        void GetNextStage()
        {
            UserInfo ui = GameInfo.Instance.mUserInfo;
            if (ui.mMaxMercenary <= ui.mMercenaries.Count)
            {
                Popup.Show(DataString.Get("MAX_MER_SLOT_MENT"));
                return;
            }

            DataFormStage stageInfo = GlobalStageSetting.Instance().GetStage();
            List<DataFormStage> stageList = GameData.Instance.mStages.GetStages(stageInfo.fieldNo);
            int count = stageList.Count;
            Debug.Log("no :" + stageInfo.stageNo + " type: " + stageInfo.type);
            if ((stageInfo.type != 2) && (stageInfo.type != 3))
            {
                for (int i = 0; i < count; i++)
                {
                    if (stageList[i].stageNo == stageInfo.stageNo)
                    {
                        if (i + 1 < count)
                        {
                            GlobalStageSetting.Instance().SetStage(stageList[i + 1]);
                            // If a pre-battle dialogue exists for the new stage, the dialogue
                            // loads before the placement scene.
                            if (DialogueManager.isRunStageDialogue(DataFormStageDialogue.PointType.Battle_before))
                            {
                                CheckUserGuide(GoDialogueNow);
                            }
                            else
                            {
                                CheckUserGuide(GoBattleNow);
                            }
                            return;
                        }
                    }
                }
            }

            Popup.Show(DataString.Get("LINE_LAST_STAGE_RETRY_MENT"));
            return;
        }

        void MerListReset()
        {
            // Destroy takes effect only at the end of the frame, so DetachChildren removes the
            // children from the grid now. This keeps the later Reposition from laying out slots
            // that are about to go away.
            foreach (Transform child in merGrid.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            merGrid.transform.DetachChildren();
        }

        /// <summary>
        /// On a first clear of a stage with type 2, it moves the stored last field and world to the
        /// next entry in the field list.
        /// </summary>
        void GetNextFieldWorld()
        {
            DataFormField field = GameData.Instance.mField.Get(GlobalStageSetting.Instance().GetStage().fieldNo);
            // Only fieldType 1 gets past this check; every other type, 5 included, returns here.
            if (field.fieldType != 1 || field.fieldType == 5) //1:normal field, 5:boss field
                return;

            DataFormStage stageInfo = GlobalStageSetting.Instance().GetStage();
            List<DataFormStage> stageList = GameData.Instance.mStages.GetStages(stageInfo.fieldNo);
            int count = stageList.Count;
            // With fewer than two stages in the field the loop body never runs, so nothing
            // unlocks. A match in the field list returns at once.
            for (int i = 0; i < count - 1; i++) //마지막 스테이지가 아닌 경우
            {
                if (stageInfo.type == 2)
                {
                    //각 월드의 boss stage를 클리어하면 다음 월드 잠금 해제
                    List<DataFormField> fieldList = GameData.Instance.mField.GetFields();
                    int index = 0;
                    foreach (DataFormField fieldInfo in fieldList)
                    {
                        // lastFieldNo moves on to the field after the stored one; the last field
                        // in the list has none and keeps it.
                        if (fieldInfo.fieldInfoNo == FieldData.lastFieldNo)
                        {
                            if (index + 1 >= fieldList.Count)
                                return;
                            FieldData.lastFieldNo = fieldList[index + 1].fieldInfoNo;
                            FieldData.lastWorldNo = fieldList[index + 1].worldNo;
                            return;
                        }
                        index++;
                    }
                }
            }
        }

        void SetExpAndGold()
        {
            // Both counters use the nine digit sprites with the time-digit sprite set; UIUtil
            // handles turning off the unused digits.
            UIUtil.SetNumberDeactiveZero(nosExp, battleReward.addExp, "battle_result_time_count0");
            UIUtil.SetNumberDeactiveZero(nosGold, battleReward.addGold, "battle_result_time_count0");

            foreach (UISprite spr in nosExp)
            {
                spr.MakePixelPerfect();
            }
            foreach (UISprite spr in nosGold)
            {
                spr.MakePixelPerfect();
            }

            // Commas follow the decimal digit count. 1234567 has 7 digits and shows both commas,
            // 1234 shows only the second, and 999 shows none.
            if (battleReward.addExp.ToString().Length >= 7)
            {
                expComma1.SetActive(true);
                expComma2.SetActive(true);
            }
            else if (battleReward.addExp.ToString().Length >= 4)
            {
                expComma1.SetActive(false);
                expComma2.SetActive(true);
            }
            else
            {
                expComma1.SetActive(false);
                expComma2.SetActive(false);
            }

            if (battleReward.addGold.ToString().Length >= 7)
            {
                goldComma1.SetActive(true);
                goldComma2.SetActive(true);
            }
            else if (battleReward.addGold.ToString().Length >= 4)
            {
                goldComma1.SetActive(false);
                goldComma2.SetActive(true);
            }
            else
            {
                goldComma1.SetActive(false);
                goldComma2.SetActive(false);
            }
        }

        void SetCaptureMer()
        {
            // When no mercenary was captured, only the not-hired text shows and the grid stays
            // empty.
            notCaptureTxt.gameObject.SetActive(false);
            List<MercenaryInfo> mers = battleReward.GetMers();
            if (mers.Count == 0)
            {
                notCaptureTxt.gameObject.SetActive(true);
                notCaptureTxt.text = DataString.Get("MERCENARY_NOT_HIRE");
                return;
            }

            Debug.Log("capture mer Count>>>>>>>>" + mers.Count);
            foreach (MercenaryInfo mer in mers)
            {
                // The local position and scale are reset after reparenting, because the new parent
                // otherwise changes where the slot sits and how large it is.
                GameObject go = (GameObject)Instantiate(captureMerSlot, Vector3.zero, Quaternion.identity);
                go.transform.parent = merGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                CaptureMerSlot cmSlot = go.GetComponent<CaptureMerSlot>();
                cmSlot.SetData(mer);

                // Grade 4 and up also opens a boast popup under the "Camera" object, at z -80. The
                // argument 1 tells PopupBoast it is a mercenary boast, with the mercenary
                // attached.
                if (mer.mForm.grade >= 4)
                {
                    GameObject getObj = GameObject.Find("Camera");
                    GameObject boastPop = NGUITools.AddChild(getObj, popup_boast);
                    if (boastPop != null)
                    {
                        string mergeOfStr = DataString.Get("BT_REWARD_GETMER",
                                                           "<>NAME<>", mer.mForm.name,
                                                           "<>LV<>", mer.mLevel);
                        boastPop.GetComponent<PopupBoast>().SetData(this, mergeOfStr, 1, mer);
                        boastPop.transform.localPosition = new Vector3(0f, 0f, -80f);
                    }
                }
            }

            // Runs once after all slots are added, so the grid lays them out together.
            merGrid.Reposition(false);
        }

        /// <summary>
        /// Guest logins send nothing. Otherwise the hero's level-up is posted to the timeline, and
        /// BoastSuccess or BoastFail reports the outcome.
        /// </summary>
        public void OnBoastHeroLv()
        {
            if (!GameInfo.Instance.IsGuestLogin())
            {
                HeroInfo heroInfo = GameInfo.Instance.mUserInfo.GetCurrentHero();
                LGExtension.Instance.SendTimeLineMessage(BoastSuccess, BoastFail, LGExtensionConst.TIME_LINE_TYPE.HERO_LEVEL_UP, heroInfo.mHeroNo);
            }
        }

        /// <summary>
        /// Same as OnBoastHeroLv, but it posts the mercenary capture with that mercenary's info
        /// number.
        /// </summary>
        public void OnBoastCapMer(MercenaryInfo _merData)
        {
            if (!GameInfo.Instance.IsGuestLogin())
            {
                LGExtension.Instance.SendTimeLineMessage(BoastSuccess, BoastFail, LGExtensionConst.TIME_LINE_TYPE.ACQUIRE_MERCENARY, _merData.mMerInfoNo);
            }
        }

        public void BoastSuccess()
        {
            Popup.Show(DataString.Get("LINE_BOAST_MENT_COMPLETE"), Popup.Type.OK);
        }

        /// <summary>
        /// The failure state is not shown; the same message appears for any state.
        /// </summary>
        public void BoastFail(int _state)
        {
            Popup.Show(DataString.Get("LINE_BOAST_MENT_FAIL"), Popup.Type.OK);
        }

        void Update()
        {
            // Pushes itself onto the popup stack every frame, so IsTopPopup can tell when no popup
            // is covering this screen.
            ScreenLock.PushPopupStack(this);
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape acts only when this screen is on top and no other escape event is
                // pending. Step 1 moves to step 2 on a clear and back to the field on a failure;
                // step 2 always goes to the field.
                if (ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
                {
                    GameInfo.Instance.PressedEscapeKey();
                    if (goStep1.gameObject.activeSelf)
                    {
                        if (battleReward.isClear)
                        {
                            GoStep2(null);
                        }
                        else GoField(null);
                    }
                    else if (goStep2.gameObject.activeSelf)
                    {
                        GoField(null);
                    }
                }
            }
        }

        void SetServerTutoInfo()
        {
            Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@  SetServerTutoInfo");
            UserInfo ui = GameInfo.Instance.mUserInfo;
            // Builds the request header by hand with cmd 9010 and the user's id, session and
            // number, and reports tutorial step 1.
            JsonWriter writer = new JsonWriter();

            writer.WriteObjectStart();
            writer.WritePropertyName("cmd");
            writer.Write(9010);
            writer.WritePropertyName("kakao_id");
            writer.Write(ui.mKakaoId);
            writer.WritePropertyName("session");
            writer.Write(ui.mSession);
            writer.WritePropertyName("user_no");
            writer.Write(ui.mUserNo);
            writer.WritePropertyName("tuto_step");
            writer.Write(1);
            writer.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(writer.ToString(), gameObject, "ResultSetServerTutoInfo", "ShowMessageRetry", true);
        }

        void ResultSetServerTutoInfo(Result res)
        {
            // Drops one lock on every reply, and releases all locks on an error before the error
            // check.
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            Debug.Log("ResultSetServerTutoInfo[" + status + "]");

            if (status != 200)
            {
                ScreenLock.Instance.UnLockAll();

                if (NetErrorManager.CheckCommonError(status))
                    return;
                else
                    Popup.Show("error ResultSetServerTutoInfo " + status.ToString(), Popup.Type.OK);

                return;
            }
        }

        /// <summary>
        /// Asks the server whether the given package should be offered. The screen stays locked
        /// until ResultCheckLinePurchaseCash replies.
        /// </summary>
        void CheckLinePurchaseCash(int type)
        {
            Debug.Log("CheckLinePurchaseCash");
            JsonWriter writer = NetUtil.GetDefaultJsonWriter(51040);
            writer.WritePropertyName("package_type");
            writer.Write(type);
            writer.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(writer.ToString(), gameObject, "ResultCheckLinePurchaseCash", "ShowMessageRetry", true);
        }

        void ResultCheckLinePurchaseCash(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            Debug.Log("ResultCheckLinePurchaseCash[" + status + "]" + "res.data" + res.data);

            // A common error returns without running CheckEvent. Any other error shows a popup and
            // still runs CheckEvent, so the level-up and review popups are not lost.
            if (status != 200)
            {
                ScreenLock.Instance.UnLockAll();

                if (NetErrorManager.CheckCommonError(status))
                    return;
                else
                    Popup.Show("error ResultCheckLinePurchaseCash " + status.ToString(), Popup.Type.OK);

                CheckEvent();
                return;
            }

            int _pack_type = (int)res.output["data"]["package_type"];
            int _payment = (int)res.output["data"]["payment"];

            // payment 0 shows the package popup for a known type, and CheckEvent runs when that
            // popup closes. An unknown type shows nothing, and CheckEvent does not run. Any other
            // payment value runs CheckEvent at once.
            if (_payment == 0)
            {
                if (_pack_type == 1)
                    PopupLineStarterPack.Show(PopupLineStarterPack.PackageType.StarterPack).closed = CheckEvent;
                else if (_pack_type == 2)
                    PopupLineStarterPack.Show(PopupLineStarterPack.PackageType.ExpertPack).closed = CheckEvent;
                else if (_pack_type == 10000)
                    PopupLineStarterPack.Show(PopupLineStarterPack.PackageType.EvolutionPack).closed = CheckEvent;
                else if (_pack_type == 3)
                    PopupLineStarterPack.Show(PopupLineStarterPack.PackageType.ChampionPack).closed = CheckEvent;
            }
            else
            {
                CheckEvent();
            }
        }

        void CheckEvent()
        {
            // On a hero level-up it may show the item-slot popup, then opens the level-up boast
            // popup at z -150. The argument 0 marks it as a hero boast.
            if (battleReward.herolLvUp)
            {
                HeroInfo heroInfo = GameInfo.Instance.mUserInfo.GetCurrentHero();

                if (ItemButtonManager.IsExtendedItemSlot(heroInfo.mLevel))
                {
                    Popup.Show(DataString.Get("BATTLE_ITEMSLOT_EXTENDED",
                                              "<>HERO<>", heroInfo.mForm.name,
                                              "<>EA<>", ItemButtonManager.GetBattleItemCnt(heroInfo.mLevel)));
                }

                GameObject getObj = GameObject.Find("Camera");
                GameObject boastPop = NGUITools.AddChild(getObj, popup_boast);
                if (boastPop != null)
                {
                    string mergeOfStr = DataString.Get("BT_REWARD_LEVELUP",
                                                       "<>NAME<>", heroInfo.mForm.name,
                                                       "<>LV<>", heroInfo.mLevel);
                    boastPop.GetComponent<PopupBoast>().SetData(this, mergeOfStr, 0, null);
                    boastPop.transform.localPosition = new Vector3(0f, 0f, -150f);
                }
            }

            // Market Review Event
            if (battleReward.isFirst == 1 && battleReward.isClear && !GameInfo.Instance.IsCustomEvent("hideMenu") && !GameInfo.Instance.mUserInfo.marketReview && PlayerPrefs.GetInt(PlayerPrefsString.GetReviewCount()) < 1 && GlobalStageSetting.Instance().GetStage().stageNo == 10109)
            {
                int tmpTimeCount = PlayerPrefs.GetInt(PlayerPrefsString.GetReviewCount());
                tmpTimeCount = tmpTimeCount + 1;
                PlayerPrefs.SetInt(PlayerPrefsString.GetReviewCount(), tmpTimeCount);
                PlayerPrefs.Save();
                PopupReview.Show(DataString.Get("DO_MARKET_REVIEW")).clickOk= GoReview;
            }
        }
    }
}
