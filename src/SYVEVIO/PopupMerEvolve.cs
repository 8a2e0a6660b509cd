/*
 * Lets the player pick material heroes and evolve one hero into the form given by its evolution
 * record. SetData builds a preview of the evolved hero, fills the grid with candidate slots, and
 * shows one material box per grade of the hero. Clicking a slot moves it into or out of the first
 * free box, and consumeMerCnt tracks how many are picked; a tribe-96 hero fills box 0 alone and
 * sets the count to 10. OnEvo checks level, gold and count, then a confirmation sends the server
 * request. On success ResultMerEvolve updates the user data and opens the result popup, whose
 * close callback removes the consumed heroes and hides both popups.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace SYVEVIO
{
    public class PopupMerEvolve : MonoBehaviour 
    {
        /// <summary>
        /// Material boxes. Each box keeps both the chosen hero and the slot it came from, so
        /// clearing a box can also deselect or destroy that slot.
        /// </summary>
        public MerBox[] merBoxs = new MerBox[5];
        /// <summary>
        /// Sort deselects both buttons and then selects only the one that was clicked.
        /// </summary>
        public InnSortButton[] sortBtns = new InnSortButton[2];

        public Inn main;
        public UIGrid grid;

        public PopupMerEvolveResult popupResult;
        public WELDARELGrid stars_mer_Grid;
        public WELDARELGrid stars_target_Grid;
        public WELDARELGrid merSlotGrid; 

        public UILabel txtGold;
        public UILabel txtName;
        public UISprite battleTypeIcon;
        public UISprite faceIcon;
        public UISprite statNameBg;
        public UISprite gradeIcon;
        public UISprite battleTypeLabel;
        public GameObject merListAtMain;
        public GameObject avatarHolder1;
        public GameObject avatarHolder2;

        public UISprite[] nosLv1 = new UISprite[3];
        public UISprite[] nosLv1Need = new UISprite[3];

        /// <summary>
        /// _mer is the hero being evolved. _merEvo is a preview with number -1 built by MakeEvoMer.
        /// _evo supplies needLevel and goldCost.
        /// </summary>
        MercenaryInfo _mer;
        MercenaryInfo _merEvo;
        DataFormMercenaryEvo _evo;

        UserInfo _userInfo;
        /// <summary>
        /// Candidate slots created by SetMerSlot. Sort renames them, and RemoveMers/RemoveSynthMers
        /// drop consumed ones.
        /// </summary>
        List<InnMerSlot> _slots;
        /// <summary>
        /// Set by RemoveSynthMers so that Exit asks main to refresh its list.
        /// </summary>
        bool _needMerListRefresh;

        // avatar
        AvatarBone _avatar1;
        AvatarBone _avatar2;
      

        /// <summary>
        /// Count of normal materials picked, or 10 while a tribe-96 hero is picked. OnClickSlot and
        /// OnEvo compare it with the hero's grade.
        /// </summary>
        int consumeMerCnt;
        int _gold;
        /// <summary>
        /// Snapshot of the picked materials taken before the request, because RemoveMers empties
        /// the boxes before the result popup is closed.
        /// </summary>
        List<MercenaryInfo> mers;

        #region Set Up

        public void SetData(MercenaryInfo merc)
        {
            _userInfo = GameInfo.Instance.mUserInfo;
            _mer = merc;
     
            // Must run first: SetMerInfo reads _merEvo, and SetGold reads _evo.
            MakeEvoMer();
            SetMerSlot(merc);
            SetMerInfo();
            SetGold();
            GridMerBox();

            // Empties boxes left over from an earlier opening. Unlike ResetMerBoxs, it does not
            // deselect their slots.
            foreach (MerBox box in merBoxs)
            {
                if (box.mer == null)
                    continue;

                box.SetData(null, null);
            }
            foreach (InnSortButton btn in sortBtns)
                btn.OnSelected(false);
        }

        /// <summary>
        /// Destroys the avatars from the previous call first, so each holder keeps a single avatar.
        /// Both avatars pass _mer as the last argument.
        /// </summary>
        void SetMerInfo()
        {
            if (_avatar1 != null)
                Destroy(_avatar1.gameObject);

            if (_avatar2 != null)
                Destroy(_avatar2.gameObject);

            battleTypeIcon.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
            battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
            battleTypeLabel.MakePixelPerfect();

            txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
            txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
            faceIcon.spriteName = _mer.mForm.avaid;
            statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);

            gradeIcon.spriteName = "mer_star_" + _mer.mForm.grade;
            gradeIcon.MakePixelPerfect();

  

            _avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
            _avatar2 = AvatarUtil.MakeAvatarWithUI(_merEvo.mForm.avaid, avatarHolder2.transform, false, _mer);

            SetStarGrade(stars_mer_Grid, _mer);
            SetStarGrade(stars_target_Grid, _merEvo);

  

            _evo = GameData.Instance.mMerEvo.Get(_mer.mMerInfoNo);


            UIUtil.SetNumber(nosLv1, _mer.mLevel, "ui_base_status_lv_");
            // Shows the required level next to the current level, with a different sprite prefix.
            UIUtil.SetNumber(nosLv1Need, _evo.needLevel, "ui_base_status_");

        }

        /// <summary>
        /// Turns on the first grade-many children and hides the rest. For example, grade 3 in a
        /// five-star grid shows stars 0–2.
        /// </summary>
        void SetStarGrade(WELDARELGrid grid, MercenaryInfo mer)
        {
            int cnt = 0;

            foreach (Transform child in grid.transform)
            {
                child.gameObject.SetActive(cnt < mer.mForm.grade );
                cnt++;
            }

            grid.repositionNow = true;
        }
       
        /// <summary>
        /// Rebuilds the candidate grid. Each hero whose dictionary key matches a battle number
        /// stored in PlayerPrefs is flagged isUsed and passed into its slot.
        /// </summary>
        void SetMerSlot(MercenaryInfo mer)
        {
            // 초기화
            foreach (Transform child in grid.transform)
                Destroy(child.gameObject);

            // Destroy only takes effect at the end of the frame, so detaching now keeps the old
            // slots out of the reposition requested below.
            grid.transform.DetachChildren();

            // 용병 슬롯 설정
            Dictionary<int, MercenaryInfo> mercsUnSorted = _userInfo.mMercenaries;
            _slots = new List<InnMerSlot>();

            // Read as six pairs (j, j+1): (0,0), (0,1), (1,0), (1,1), (2,0), (2,1). With i from 0
            // to 4 this makes 30 PlayerPrefs lookups.
            int[] arrIndex = new int[] { 0, 0, 0, 1, 1, 0, 1, 1, 2, 0, 2, 1 };
            int length = 5;

            List<int> arrBattleNo = new List<int>();
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < arrIndex.Length; j += 2)
                {
                    int battleNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(i, arrIndex[j], arrIndex[j + 1]));
                    // GetInt returns 0 for a missing key, so 0 is treated as an empty location.
                    if (battleNo == 0)
                        continue;

                    arrBattleNo.Add(battleNo);
                }
            }

            int cnt = 0;
      

            foreach (var pair in mercsUnSorted)
            {
                bool isUsed = false;
                foreach (int b in arrBattleNo)
                {
                    if (b == pair.Key)
                    {
                        isUsed = true;
                        break;
                    }
                }
                Debug.Log( pair.Value.mForm.name + ": "+pair.Value.mMerNo);
                // Heroes of the same grade, or tribe-96 heroes of any grade, other than the one
                // being evolved, are offered as material.
                if (pair.Value.mForm.grade == _mer.mForm.grade && pair.Value.mMerNo != _mer.mMerNo)
                {
                    _slots.Add(InsertMerSlot(pair.Value, "AT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
                    
                    cnt++;
                } else if(pair.Value.mMerNo != _mer.mMerNo && pair.Value.mForm.tribeType == 96)
                {
                    _slots.Add(InsertMerSlot(pair.Value, "AT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
                    cnt++;
                }
                    
     

            }

            // Fades the grid from alpha 0 to 1 over 0.2 seconds.
            TweenAlpha ta = TweenAlpha.Begin(grid.gameObject, 0.2f, 1f);
            ta.from = 0f;
            // 재배치
            grid.repositionNow = true;
        }

        /// <summary>
        /// Creates a slot from main's prefab under the grid, at zero position and unit scale, and
        /// routes its clicks to OnClickSlot. A slot whose hero number is in main.lockMerList is
        /// created and returned but hidden, so it stays in _slots.
        /// </summary>
        private InnMerSlot InsertMerSlot(MercenaryInfo mer, string name, bool isUsed)
        {
            GameObject obj = Instantiate(main.prefabMerSlot) as GameObject;
            obj.name = name;
            InnMerSlot slot = obj.GetComponent<InnMerSlot>();
            obj.transform.parent = grid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            slot.SetData(mer, isUsed);
            slot.main = main;
            slot.onClickHanddler = new InnMerSlot.OnClickHanddler(OnClickSlot);

            List<int> lockMerNoList = main.lockMerList;
            foreach (int MerNo in lockMerNoList)
            {

                if (mer.mMerNo == MerNo)
                {
                    slot.gameObject.SetActive(false);
                    break;
                }

            }

            return slot;
        }

        /// <summary>
        /// Ordering is done only through names: each slot's GameObject is renamed to the sort key,
        /// then the grid is repositioned. For an unknown sortName the names stay unchanged, but the
        /// button is still selected.
        /// </summary>
        void Sort(InnSortButton btn)
        {
            // 캐릭터 정렬
            foreach (InnSortButton b in sortBtns)
                b.OnSelected(false);

            switch (btn.sortName)
            {
                case "lv":
                    foreach (InnMerSlot slot in _slots)
                        slot.name = AvatarUtil.GetSortNameLevel(slot.mer);
                    break;
                case "type":
                    foreach (InnMerSlot slot in _slots)
                        slot.name = AvatarUtil.GetSortNameType(slot.mer);
                    break;
            }

            // 버튼 On
            btn.OnSelected(true);

            // 재배치
            grid.repositionNow = true;
        }

     

        #endregion

        /// <summary>
        /// Deselects and empties every filled box without touching consumeMerCnt; the caller sets
        /// the count itself.
        /// </summary>
        void ResetMerBoxs()
        {
            foreach (MerBox box in merBoxs)
            {
                if (box.mer == null)
                    continue;

                box.slot.OnSelected(false);
                box.SetData(null, null);
            }
        }



        #region Event Handler

        /// <summary>
        /// For example, with grade 3, three normal picks bring the count to 3, so a click on an
        /// unselected slot returns here. Clicking a selected slot still deselects it. A tribe-96
        /// pick sets the count to 10, which blocks every new selection until it is removed.
        /// </summary>
        void OnClickSlot(InnMerSlot slot)
        {
            ATManager.getInstance().ShowSubContent();
            if (!slot.isSelected && consumeMerCnt >= _mer.mForm.grade)
                return;

            slot.OnSelected(!slot.isSelected);

            if (slot.isSelected)
            {
                // A tribe-96 hero replaces all current picks and occupies box 0 by itself.
                if (slot.mer.mForm.tribeType == 96)
                {
                    ResetMerBoxs();
                    merBoxs[0].SetData(slot.mer, slot);
                    consumeMerCnt = 10;
                }
                else
                {
                    // Fills the first empty box. The count only rises if an empty box is found.
                    foreach (var box in merBoxs)
                    {
                        if (box.mer == null)
                        {
                            box.SetData(slot.mer, slot);
                                 consumeMerCnt++;
                                break;
                        }
                    }
                    // 스냅효과
                    ESoundManager.Instance.Play("event_12");
                }
            }
            else
            {
                if (slot.mer.mForm.tribeType == 96)
                {
                    merBoxs[0].SetData(null, null);
                    // Resetting to 0 is correct because a tribe-96 pick is always the only one.
                    consumeMerCnt = 0;
                }
                else
                {

                    // Finds the box holding this hero by reference.
                    foreach (var box in merBoxs)
                    {
                        if (box.mer == slot.mer)
                        {
                            box.SetData(null, null);
                            consumeMerCnt--;
                            break;
                        }
                    }
                }
                // 스냅효과
                ESoundManager.Instance.Play("event_12");
            }
           
        }

        /// <summary>
        /// Clears a box from the box side. An empty box does nothing. A tribe-96 hero resets the
        /// count to 0; any other hero lowers it by one.
        /// </summary>
        public void UnSelect(InnMerSlot slot, MerBox box)
        {
            if (box.mer == null)
                return;
            if (box.mer.mForm.tribeType == 96)
            {
                consumeMerCnt = 0;
            }
            else
            {
                consumeMerCnt--;
            }

            Debug.Log(consumeMerCnt);

            slot.OnSelected(false);
            box.SetData(null, null);
            // 스냅효과
            ESoundManager.Instance.Play("event_12");
        }

  

        /// <summary>
        /// Runs as the result popup's popupClosed callback. RemoveMers deletes the materials and
        /// the source hero from the user data before main.RefreshByEvo.
        /// </summary>
        void PopupResultClose()
        {
            
            consumeMerCnt = 0;
            _gold = 0;
            txtGold.text = _gold.ToString();
            RemoveMers();
            popupResult.ClosePopupResult();
            popupResult.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            main.RefreshByEvo();

        }

        /// <summary>
        /// Registers with the popup stack every frame. Escape only closes this popup when it is on
        /// top and no other escape event is pending.
        /// </summary>
        void Update()
        {
            ScreenLock.PushPopupStack(this);
            if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this)
                && GameInfo.Instance.IsEscapeEventNone())
            {
                Exit(null);
            }
        }

        /// <summary>
        /// Checks run in order: level, then gold, then material count. A count of 10 (a tribe-96
        /// pick) skips the grade check. Otherwise, for example, grade 4 with 3 picks shows the
        /// not-enough message. OK on the confirmation calls MerEvolution.
        /// </summary>
        void OnEvo(GameObject go)
        {
            if(!CheckMerLv())
            {
                Popup.Show(DataString.Get("EVO_NO_LEVEL", "<>LV<>", _evo.needLevel));
                return;
            }
            if (GameInfo.Instance.mUserInfo.mGold < _evo.goldCost)
            {
                // OK on this popup opens the gold shop.
                Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;
                return;
            }

            if (consumeMerCnt == 10)
            {
                Popup.Show(DataString.Get("EVO_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerEvolution;
                return;
            }
            else if (consumeMerCnt < _mer.mForm.grade)
            {
                Popup.Show(DataString.Get("EVO_NOT_ENOUGH_MER"));
                return;
            }
            else
            {
                Popup.Show(DataString.Get("EVO_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerEvolution;
            }

            ATManager.getInstance().ShowSubContent();

        }

        /// <summary>
        /// Passes when the level equals or exceeds the requirement; for example, level 30 against
        /// needLevel 30 passes.
        /// </summary>
        bool CheckMerLv()
        {
            if(_mer.mLevel < _evo.needLevel)
                return false;

            return true;
        } 

        /// <summary>
        /// Collects the filled boxes in box order, then sends the request.
        /// </summary>
        void MerEvolution()
        {
       

            mers = new List<MercenaryInfo>();

            foreach (MerBox box in merBoxs)
            {
                if (box.mer != null)
                    mers.Add(box.mer);
            }

           


            MerEvolve();
            ATManager.getInstance().ShowSubContent();
        }



        #endregion
        #region Set Mer Evolve
        /// <summary>
        /// Sends the hero number and the numbers of the filled boxes, in box order. The screen
        /// stays locked until ResultMerEvolve unlocks it.
        /// </summary>
        void MerEvolve()
        {
            Debug.Log("private void MerEvolve()");
			LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(650);
			jw.WritePropertyName("mercenary_no");
			jw.Write(_mer.mMerNo);
			jw.WritePropertyName("mercenary_list");
			jw.WriteArrayStart();
            foreach (var box in merBoxs)
            {
                if (box.mer != null)
                    jw.Write(box.mer.mMerNo);
            }
            jw.WriteArrayEnd();
			jw.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
  
			
			// The handlers are given as method names in strings, so ResultMerEvolve must keep its
			// name.
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultMerEvolve", "ShowMessageRetryIgnore", true);
            Debug.Log("private void MerEvolve() end");
        }

        /// <summary>
        /// Unlocks first so that every path, including errors, releases the screen. NetErrorManager
        /// handles common error statuses; any other non-200 status shows its code.
        /// </summary>
        void ResultMerEvolve(Result res)
        {
			ScreenLock.Instance.UnLock();

            Debug.Log("ResultMerEvolve " + res.data);
            int status = (int)res.output["status"];

            if (status != 200)
            {

                if (NetErrorManager.CheckCommonError(status))
                    return;
                else
                    Popup.ShowUpFader("error ResultMerEvolution " + status.ToString(), Popup.Type.OK);

                return;
            }

            UserInfo user = GameInfo.Instance.mUserInfo;
            LitJson.JsonData data = res.output["data"];

            // 용병 제거
            user.RemoveMercenary((int)data["mercenary_no"]);

            // 용병 추가
            int mercNo = (int)data["result"]["mercenary_no"];
            int mercInfoNo = (int)data["result"]["mercenary_info_no"];
            MercenaryInfo newMer = user.AddMercenary(mercNo, mercInfoNo);

            // json으로부터 초기값 읽어오기
            newMer.mLevel = (int)data["result"]["level"];
            newMer.mLp = (int)data["result"]["lp"];
            newMer.mExp = (int)data["result"]["exp"];
            newMer.mAddHp = (int)data["result"]["hp"];
            newMer.mAddSp = (int)data["result"]["sp"];
            newMer.mAddStr = (int)data["result"]["str"];
            newMer.mAddDef = (int)data["result"]["def"];
            newMer.mAddInt = (int)data["result"]["intel"];
            newMer.mAddDex = (int)data["result"]["dex"];
            newMer.mAddSpd = (int)data["result"]["spd"];
            newMer.revivalTime = (int)data["result"]["revive_dt"];

            MercenaryUtil.ReadLBStat(newMer, data["result"]["limit_break"]);

            // 스킬 레벨
            newMer.SetSkillLevel(data["result"]);

            // Gold is replaced with the server's total rather than reduced locally.
            user.mGold = (int)data["gold"];
            // 합성 결과 창 열기
            popupResult.gameObject.SetActive(true);
   
   
            // The animation shows the _merEvo preview, not newMer built from the server data.
            popupResult.PopupResultStart(_merEvo, mers);
            popupResult.popupClosed = PopupResultClose;
            // 업적 달성을 위한 정보 수집
            user.mAchieve.merEvo++;

            // 스냅효과
            ESoundManager.Instance.Play("event_39");
        }
        #endregion



        /// <summary>
        /// With no evolution record it returns early and leaves _merEvo unchanged. Otherwise the
        /// preview takes its form and level from the record, starts with 0 exp, and copies the
        /// added stats, revival time and lp from _mer.
        /// </summary>
        void MakeEvoMer()
        {
            _evo = GameData.Instance.mMerEvo.Get(_mer.mMerInfoNo);

            if (_evo == null)
                return;

            DataFormMercenary form = GameData.Instance.mMercenaries.GetMercenary(_evo.evoMerInfoNo);

            
            _merEvo = new MercenaryInfo(-1, form);
         
            _merEvo.mLevel = _evo.evoMerLevel;
            _merEvo.mExp = 0;
            _merEvo.mAddHp = _mer.mAddHp;
            _merEvo.mAddSp = _mer.mAddSp;
            _merEvo.mAddStr = _mer.mAddStr;
            _merEvo.mAddDef = _mer.mAddDef;
            _merEvo.mAddInt = _mer.mAddInt;
            _merEvo.mAddDex = _mer.mAddDex;
            _merEvo.mAddSpd = _mer.mAddSpd;

            _merEvo.revivalTime = _mer.revivalTime;
            _merEvo.mLp= _mer.mLp;


        }

        #region Remove Mers

        /// <summary>
        /// For each filled box: remove the hero from the user data, drop and destroy its slot, and
        /// empty the box. Then the source hero is removed too. RestrictWithinBounds pulls the
        /// scroll panel back inside the smaller content.
        /// </summary>
        public void RemoveMers()
        {
            foreach (MerBox box in merBoxs)
            {
                if (box.mer == null)
                    continue;
                // 데이터 제거
                _userInfo.RemoveMercenary(box.mer.mMerNo);
                _slots.Remove(box.slot);
         
                // DestroyImmediate, so the Reposition below no longer counts this slot.
                DestroyImmediate(box.slot.gameObject);
                box.SetData(null, null);
              
            }

            _userInfo.RemoveMercenary(_mer.mMerNo);
          
            // 슬롯 재배치
            grid.Reposition();
            grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);
        }



        #endregion
        #region Gold

        /// <summary>
        /// Shows the cost from the evolution record, so _evo must already be set.
        /// </summary>
        void SetGold()
        {
            _gold = _evo.goldCost;
            txtGold.text = _gold.ToString();
        }

        /// <summary>
        /// Cost formula: maxLv × grade × 5. For example, maxLv 50 and grade 3 give 750.
        /// </summary>
        int CalGold(MercenaryInfo goldMer)
        {
            int gold = goldMer.mForm.maxLv * goldMer.mForm.grade * 5;
            return gold;
        }
        #endregion
        #region Remove Synthese
        /// <summary>
        /// Same removal as RemoveMers, but it keeps the source hero and sets the flag that makes
        /// Exit refresh main.
        /// </summary>
        public void RemoveSynthMers()
        {
            _needMerListRefresh = true;

            foreach (MerBox box in merBoxs)
            {
                if (box.mer == null)
                    continue;
                // 데이터 제거
                _userInfo.RemoveMercenary(box.mer.mMerNo);
                _slots.Remove(box.slot);
                DestroyImmediate(box.slot.gameObject);
                box.SetData(null, null);
            }

            // 슬롯 재배치
            grid.Reposition();
            grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);
        }
        #endregion

        /// <summary>
        /// Resets the material count, refreshes main if materials were removed, and hides the
        /// popup.
        /// </summary>
        void Exit(GameObject go)
        {
            
            if (_needMerListRefresh)
                main.RefreshBySynth();

            consumeMerCnt = 0;

            GameInfo.Instance.PressedEscapeKey();
            main.infoBox.Refresh();

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows one box per grade. For grade 3, boxes 0–2 are active with SetGrade(3), and boxes
        /// 3–4 are hidden.
        /// </summary>
        private void GridMerBox()
        {
            int count = merBoxs.Length;
            for (var i = 0; i < count; i++)
            {
                if (i < _mer.mForm.grade)
                {
                    merBoxs[i].gameObject.SetActive(true);
                    merBoxs[i].SetGrade(_mer.mForm.grade);
                }
                else
                {
                    merBoxs[i].gameObject.SetActive(false);
                }
                   
               
            }
            merSlotGrid.repositionNow = true;
        }


        void OnClickMer(GameObject go)
        {
          
           
            // Shows the current hero's info.
            PopupMerInfo.Show(_mer, false);
        }

        void OnClickMerEvo(GameObject go)
        {
     
            // Shows the preview's info, which was built with number -1.
            PopupMerInfo.Show(_merEvo, false);
        }


    }
}
