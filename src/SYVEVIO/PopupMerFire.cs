/*
 * Runs the popup where the player picks up to 20 mercenaries to discharge for gold. Clicking a
 * slot or ticking a 1/2/3-star checkbox moves mercenaries into the fixed MerFireBox array, and
 * _addGold keeps the running gold total shown in txtCost. OnFire asks for confirmation if any pick
 * is above 3 stars, then FireMercenary sends the chosen numbers to the server under a screen lock.
 * ResultFireMercenary removes them locally, syncs gold, and chains popups that refresh main and
 * close the window. Locked mercenaries get a hidden slot and are kept out of _slots, so sorting,
 * filtering and auto-selection never reach them.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace SYVEVIO
{
    public class PopupMerFire : PopupMerBase
    {
        private UserInfo _userInfo;

        /// <summary>
        /// Discharge boxes, filled from the front. The 20 here is also the selection cap checked by
        /// OnClickSlot, CheckboxFull and SetAutoFire.
        /// </summary>
        public MerFireBox[] mers = new MerFireBox[20];
        public UIGrid grid;

        public UISprite imgbtnLv;
        public UISprite imgbtnRank;
        public UISprite imgbtnType;

        /// <summary>
        /// When true, slots of grade 4 and up are hidden by SetFilter. When false, they are shown.
        /// </summary>
        private bool fourStarFilter = true;

        public UILabel txtCost;

        /// <summary>
        /// Messages shown one per popup by ShowMent, newest first because this is a stack.
        /// </summary>
        private Stack<string> _recievedMent = new Stack<string>();

        public UICheckbox checkBoxOneStar;
        public UICheckbox checkBoxTwoStar;
        public UICheckbox checkBoxThreeStar;
        public UISprite btnFSFilterBg;

        public UIScrollBar slotScroll;

        public ETweenBox ani;
        private InnMerSlot _slot;
        private bool runningAni;

        /// <summary>
        /// Visible, unlocked slots only. Sort, filter and auto-select loops iterate this list.
        /// </summary>
        private List<InnMerSlot> _slots;

        private bool _needMerListRefresh;

        /// <summary>
        /// Gold the current selection would yield, summed from discharge_gold. After a discharge it
        /// holds the server-reported gold gain instead.
        /// </summary>
        private int _addGold;

        private int _addCnt;

        private bool _isFired;

        internal void SetData(InnMerSlot slot)
        {
            // Selects a single inn slot: remembers it, rewinds the tween, and hands its mercenary
            // to the base popup.
            this._slot = slot;
            this.ani.ResetTween();
            base.SetBase(slot.mer);
        }

        public void SetData()
        {
            // Must be set before SetMerSlot, which reads mMercenaries from it.
            this._userInfo = GameInfo.Instance.mUserInfo;

            // Full reset: the slot list is rebuilt, all boxes are emptied, the star checkboxes are
            // unticked, 4-star hiding is back on, the total is zeroed and the scroll is at the
            // top.
            this.SetMerSlot();

            foreach (MerFireBox box in this.mers)
            {
                if (box.mer == null)
                    continue;

                box.SetData(null, null);
            }

            checkBoxOneStar.isChecked = false;
            checkBoxTwoStar.isChecked = false;
            checkBoxThreeStar.isChecked = false;
            btnFSFilterBg.spriteName = "mer_ui_checkbox_up";
            this.fourStarFilter = true;
            this._addGold = 0;
            this.SetFilter();
            this.RefreshExpNGold();
            this.slotScroll.scrollValue = 0;
        }

        private void Exit()
        {
            // Ignored while an animation sequence is running; ShowMent clears the flag before
            // calling here.
            if (this.runningAni)
            {
                return;
            }

            checkBoxOneStar.isChecked = false;
            checkBoxTwoStar.isChecked = false;
            checkBoxThreeStar.isChecked = false;
            this._addGold = 0;
            this.RefreshExpNGold();
            GameInfo.Instance.PressedEscapeKey();
            this.gameObject.SetActive(false);
        }

        private void OnFire()
        {
            if (this.runningAni)
            {
                return;
            }

            // Any selected mercenary above 3 stars triggers a confirmation popup whose OK runs the
            // discharge. Otherwise it runs at once.
            if (CheckFireMerStarGrade() == true)
            {
                PopupBase popup = Popup.Show(DataString.Get("MERCENARY_DISCHARGE_SUGGESTION"), Popup.Type.OKCANCEL);
                popup.clickOk = FireMercenary;
            }
            else
            {
                FireMercenary();
            }
        }

        private void FireMercenary()
        {
            bool mersSelected = false;

            // Only checks whether at least one box is filled; an empty selection shows a prompt
            // and sends nothing.
            foreach (MerFireBox box in this.mers)
            {
                if (box.mer == null)
                    continue;

                mersSelected = true;
            }

            if (!mersSelected)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            JsonWriter writer = NetUtil.GetDefaultJsonWriter(610);
            writer.WritePropertyName("location");
            writer.Write(LGExtension.countryCode);
            writer.WritePropertyName("mercenary_no");
            // Sends the selected mercenary numbers as a JSON array in box order.
            writer.WriteArrayStart();
            {
                foreach (MerFireBox box in this.mers)
                {
                    if (box.mer == null)
                        continue;
                    writer.Write(box.mer.mMerNo);
                }
            }
            writer.WriteArrayEnd();
            // Closes the object the default writer holds open, since no object was started here.
            writer.WriteObjectEnd();

            // The screen stays locked until ResultFireMercenary unlocks it.
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultFireMercenary", "ShowMessageRetryIgnore", true);
        }

        private void ResultFireMercenary(Result res)
        {
            Debug.Log("fire: " + res.data.ToString());

            // Unlocks before checking status so error paths also release the screen.
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;

                Popup.Show("error ResultFireMercenary " + status, Popup.Type.OK);
                return;
            }

            // Uses the server's list, not the local boxes, to decide which mercenaries to remove.
            // Each removed one also adds one to the merFire achievement counter.
            JsonData output = res.output["data"]["mercenary_no"];
            for (int i = 0, count = output.Count; i < count; i++)
            {
                GameInfo.Instance.mUserInfo.RemoveMercenary((int)output[i]["no"]);
                GameInfo.Instance.mUserInfo.mAchieve.merFire++;
            }
            int goldOld = (int)res.output["data"]["gold"];
            // Despite its name, goldOld is the server's new gold. For example, server 1500 and
            // local 1000 gives _addGold 500, then local gold becomes 1500.
            this._addGold = goldOld - this._userInfo.mGold;
            this._userInfo.mGold = goldOld;

            if (this.main != null)
            {
                this.main.Slotrefresh();
            }

            // The result popup's OK calls ShowFireMent, which refreshes main and closes this
            // window.
            Popup.Show(DataString.Get("MERCENARY_DISCHARGE_RESULT_GOLD", "<>GOLD<>", this._addGold)).clickOk = ShowFireMent;

            ESoundManager.Instance.Play("event_19");
        }

        private void FireCompete(ETweenBox chapter)
        {
            // Marks that a discharge finished, so Escape in Update drains pending messages through
            // ShowMent instead of calling Exit directly.
            this._isFired = true; 

            ShowMent();
        }

        private void ShowMent()
        {
            // Each popup's OK re-enters here, so queued messages show one after another until the
            // stack is empty.
            if (this._recievedMent.Count > 0)
            {
                PopupBase box = Popup.Show(this._recievedMent.Pop());
                box.clickOk = ShowMent;
            }
            else
            {
                // Cleared before Exit, because Exit returns early while runningAni is true.
                this.runningAni = false;
                this.main.RefreshByFire(this._mer);
                this.Exit();
            }
        }

        private void ShowFireMent()
        {
            this.main.RefreshByFire();
            this.Exit();
        }

        public void RemoveLevelUpMers()
        {
            // Each filled box's mercenary is removed from user data and its slot is destroyed.
            this._needMerListRefresh = true;

            foreach (MerFireBox box in this.mers)
            {
                if (box.mer == null)
                    continue;

                this._userInfo.RemoveMercenary(box.mer.mMerNo);
                this._slots.Remove(box.slot);
                // DestroyImmediate ensures the grid Reposition below no longer lays out the
                // removed slots.
                DestroyImmediate(box.slot.gameObject);
                box.SetData(null, null);
            }

            this.grid.Reposition();

            this.grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);
        }

        public void SetMerSlot()
        {
            //--------------clear existing inn mer_slots
            foreach (Transform child in this.grid.transform)
            {
                // Destroy is deferred to the end of the frame. DetachChildren right after
                // unparents the old slots now, so the repositioned grid only contains the new
                // ones.
                Destroy(child.gameObject);
            }
            this.grid.transform.DetachChildren();
            Dictionary<int, MercenaryInfo> mers = this._userInfo.mMercenaries;
            this._slots = new List<InnMerSlot>();
            // Pairs of (row, column), giving six battle positions per chapter.
            int[] locs = {
                            0, 0,
                            0, 1,
                            1, 0,
                            1, 1,
                            2, 0,
                            2, 1
                        };

            int chapters = 5;
            List<int> battleMers = new List<int>();
            // Collects every mercenary placed in any of the 5 chapters' positions from
            // PlayerPrefs, where 0 means an empty position. These slots are flagged as in use.
            for (int chapter = 0; chapter < chapters; chapter++)
            {
                for (int loc = 0; loc < locs.Length; loc += 2)
                {
                    int merNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(chapter, locs[loc], locs[loc + 1]));
                    if (merNo == 0)
                        continue;
                    battleMers.Add(merNo);
                }
            }

            int merCount = 0;

            foreach (KeyValuePair<int, MercenaryInfo> t in mers)
            {
                MercenaryInfo info = t.Value;
                int type = info.mForm.tribeType;

                bool isUsed = false;
                foreach (int merNo in battleMers)
                {
                    if (merNo == t.Key)
                    {
                        isUsed = true;
                        break;
                    }
                }

                bool locked = false;

                InnMerSlot slot = this.InsertMerSlot(info, "AT_merSlot" + info.mForm.merInfoNo, isUsed);

                List<int> lockList = this.main.lockMerList;
                foreach (int lockedMerNo in lockList)
                {
                    if (slot.mer.mMerNo == lockedMerNo)
                    {
                        locked = true;
                        break;
                    }
                }

                // Locked mercenaries still get a slot object (hidden by InsertMerSlot) but are
                // left out of _slots.
                if (!locked)
                {
                    this._slots.Add(slot);
                    merCount++;
                }
            }
            // Fades the grid in from transparent over 0.2 seconds.
            TweenAlpha.Begin(this.grid.gameObject, 0.2f, 1f).from = 0f;
            this.grid.repositionNow = true;
        }


        private InnMerSlot InsertMerSlot(MercenaryInfo mer, string name, bool isUsed)
        {
            // Creates a slot under the grid at its origin with unit scale, and routes its clicks
            // to OnClickSlot.
            GameObject mSlot = Instantiate(main.prefabMerSlot) as GameObject;
            mSlot.name = name;
            InnMerSlot InnMerSlot = mSlot.GetComponent<InnMerSlot>();

            mSlot.transform.parent = grid.transform;
            mSlot.transform.localPosition = Vector3.zero;
            mSlot.transform.localScale = Vector3.one;

            InnMerSlot.SetData(mer, isUsed);
            InnMerSlot.main = main;
            InnMerSlot.onClickHanddler = OnClickSlot;
            List<int> lockList = this.main.lockMerList;
            // The lock mark is always hidden here. Locked mercenaries get their whole slot
            // deactivated instead.
            InnMerSlot.lockMark.gameObject.SetActive(false);
            foreach (int lockedMerNo in lockList)
            {
                if (mer.mMerNo == lockedMerNo)
                {
                    InnMerSlot.gameObject.SetActive(false);
                    break;
                }
            }
            return InnMerSlot;
        }

        public void UnSelect(InnMerSlot slot, MerFireBox box)
        {
            // Does nothing for an empty box. Otherwise it reverses what OnClickSlot did when
            // selecting.
            if (box.mer == null)
                return;
            this._addGold -= box.mer.mForm.discharge_gold;
            this._addCnt--;
            slot.OnSelected(false);
            box.SetData(null, null);
            this.RefreshExpNGold();
        }

        public void SortLv()
        {
            // Each sort highlights its own button and greys the other two, then renames every slot
            // with a sort key. The grid's reposition then orders the slots by those names.
            this.imgbtnLv.spriteName = "uil_btn_level_up";
            this.imgbtnRank.spriteName = "uil_btn_rank_dis";
            this.imgbtnType.spriteName = "uil_btn_type_dis";

            foreach (InnMerSlot slot in this._slots)
            {
                slot.name = AvatarUtil.GetSortNameLevel(slot.mer);
            }

            this.grid.repositionNow = true;
        }

        public void SortGrade()
        {
            this.imgbtnLv.spriteName = "uil_btn_level_dis";
            this.imgbtnRank.spriteName = "uil_btn_rank_up";
            this.imgbtnType.spriteName = "uil_btn_type_dis";

            foreach (InnMerSlot slot in this._slots)
            {
                slot.name = AvatarUtil.GetSortNameRare(slot.mer);
            }

            this.grid.repositionNow = true;
        }

        public void SortType()
        {
            this.imgbtnLv.spriteName = "uil_btn_level_dis";
            this.imgbtnRank.spriteName = "uil_btn_rank_dis";
            this.imgbtnType.spriteName = "uil_btn_type_up";

            foreach (InnMerSlot slot in this._slots)
            {
                slot.name = AvatarUtil.GetSortNameType(slot.mer);
            }
            grid.repositionNow = true;
        }

        private void OnClickSlot(InnMerSlot slot)
        {
            int mercount = 0;
            // Selecting: refuses when all 20 boxes are filled, otherwise puts the mercenary into
            // the first empty box and adds its discharge gold. Deselecting: clears the box holding
            // the same mercenary and subtracts its gold.
            if (slot.isSelected == false)
            {
                foreach (MerFireBox box in this.mers)
                {
                    if (box.mer != null)
                    {
                        mercount++;
                    }
                }
                if (mercount >= 20)
                {
                    Popup.Show(DataString.Get("MERCENARY_LVUP_CHOICE_LIMIT"));
                    // Returns before the toggle below, so the slot stays unselected.
                    return;
                }
                for (int i = 0; i < this.mers.Length; i++)
                {
                    MerFireBox box = this.mers[i];
                    if (box.mer == null)
                    {
                        box.SetData(slot.mer, slot);
                        this._addGold += box.mer.mForm.discharge_gold;
                        this._addCnt++;
                        break;
                    }
                }
            }
            else
            {
                foreach (MerFireBox box in this.mers)
                {
                    if (box.mer == slot.mer)
                    {
                        this._addGold -= box.mer.mForm.discharge_gold;
                        box.SetData(null, null);
                        this._addCnt--;
                        break;
                    }
                }
            }

            // Runs for both branches. It flips the slot's highlight to match the box change made
            // above.
            slot.OnSelected(!slot.isSelected);

            this.RefreshExpNGold();
        }

        private void RefreshExpNGold()
        {
            // Formats with thousands separators and at least one digit: 0 shows "0", 12345 shows
            // "12,345".
            this.txtCost.text = this.GetCost().ToString("###,##0");
        }

        private int GetCost()
        {
            return this._addGold;
        }

        public void CheckFilter()
        {
            // Toggles 4-star hiding. The checked sprite means 4-star mercenaries are visible.
            this.fourStarFilter = !this.fourStarFilter;
            if (this.fourStarFilter == false)
            {
                this.btnFSFilterBg.spriteName = "mer_ui_checkbox_check";
            }
            else
            {
                this.btnFSFilterBg.spriteName = "mer_ui_checkbox_up";
            }

            this.SetFilter();
            // Scrolls to the top, since the set of visible slots changed.
            this.slotScroll.scrollValue = 0;
        }

        public void SetFilter()
        {
            List<int> lockList = this.main.lockMerList;
            foreach (InnMerSlot slot in _slots)
            {
                // Only slots of grade 4 and up change visibility; lower grades keep whatever state
                // they had.
                if (this.fourStarFilter == false)
                {
                    if (slot.mer.mForm.grade >= 4)
                    {
                        slot.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (slot.mer.mForm.grade >= 4)
                    {
                        slot.gameObject.SetActive(false);
                    }
                }
                // Re-hides locked mercenaries in case a grade rule above re-activated them.
                foreach (int lockedMerNo in lockList)
                {
                    if (slot.mer.mMerNo == lockedMerNo)
                    {
                        slot.gameObject.SetActive(false);
                        break;
                    }
                }
            }

            this.grid.repositionNow = true;
        }

        public void InitBox()
        {
            // Empties the boxes and zeroes the total but leaves slot highlights; InitSlotList
            // clears those.
            foreach (MerFireBox box in this.mers)
            {
                if (box.mer == null)
                    continue;

                box.SetData(null, null);
            }

            this._addGold = 0;
            this.RefreshExpNGold();
        }

        public void InitSlotList()
        {
            foreach (InnMerSlot slot in this._slots)
            {
                slot.OnSelected(false);
            }
        }

        public void CheckOneStar()
        {
            // On tick, the checkbox is undone if the boxes are already full, otherwise every
            // unselected 1-star mercenary is auto-selected. On untick, every boxed 1-star
            // mercenary is released. CheckTwoStar and CheckThreeStar follow the same pattern.
            if (checkBoxOneStar.isChecked == true)
            {
                if (CheckboxFull() == true)
                {
                    checkBoxOneStar.isChecked = false;
                }
                else
                {
                    this.SetAutoFire(1);
                }
            }
            else
            {
                this.SetClearAutoFire(1);
            }
            RefreshExpNGold();
        }
        public void CheckTwoStar()
        {
            if (checkBoxTwoStar.isChecked == true)
            {
                if (CheckboxFull() == true)
                {
                    checkBoxTwoStar.isChecked = false;
                }
                else
                {
                    this.SetAutoFire(2);
                }
            }
            else
            {
                this.SetClearAutoFire(2);
            }
            RefreshExpNGold();
        }
        public void CheckThreeStar()
        {
            if (checkBoxThreeStar.isChecked == true)
            {
                if (CheckboxFull() == true)
                {
                    checkBoxThreeStar.isChecked = false;
                }
                else
                {
                    this.SetAutoFire(3);
                }
            }
            else
            {
                this.SetClearAutoFire(3);
            }
            RefreshExpNGold();
        }

        public bool CheckboxFull()
        {
            int mercount = 0;
            foreach (MerFireBox box in this.mers)
            {
                if (box.mer != null)
                {
                    mercount++;
                }
            }
            // Shows the auto-select overflow message when it reports the boxes full.
            if (mercount >= 20)
            {
                Popup.Show(DataString.Get("MERCENARY_AUTO_SELECT_OVER"));
                return true;
            }
            return false;
        }

        public void SetAutoFire(int _star)
        {
            int mercount = 0;
            // Walks _slots in order, boxing each unselected mercenary of exactly this grade into
            // the first empty box. Once all 20 are filled, later matches find no empty box and
            // stay unselected.
            foreach (InnMerSlot slot in this._slots)
            {
                List<int> lockList = this.main.lockMerList;
                foreach (int lockedMerNo in lockList)
                {
                    if (slot.mer.mMerNo == lockedMerNo)
                    {
                        continue;
                    }
                }
                if (slot.isSelected == false)
                {
                    if (slot.mer.mForm.grade == _star)
                    {
                        for (int i = 0; i < this.mers.Length; i++)
                        {
                            MerFireBox box = this.mers[i];
                            if (box.mer == null)
                            {
                                slot.OnSelected(true);
                                box.SetData(slot.mer, slot);
                                this._addGold += box.mer.mForm.discharge_gold;
                                this._addCnt++;

                                break;
                            }
                        }
                    }
                }               
            }
            
            foreach (MerFireBox box in this.mers)
            {
                if (box.mer != null)
                {
                    mercount++;
                }
            }
            // Re-counts after filling, so hitting the cap during this pass shows the overflow
            // message.
            if (mercount >= 20)
            {
                Popup.Show(DataString.Get("MERCENARY_AUTO_SELECT_OVER"));
            }
            RefreshExpNGold();
        }

        public void SetClearAutoFire(int _star)
        {
            // Releases every boxed mercenary of this grade, whether it was picked by hand or by
            // auto-select. Callers refresh the cost label afterwards.
            foreach (MerFireBox box in this.mers)
            {
                if (box.mer != null)
                {
                    if (box.mer.mForm.grade == _star)
                    {
                        box.slot.OnSelected(false);
                        this._addGold -= box.mer.mForm.discharge_gold;
                        box.SetData(null, null);
                        this._addCnt--;
                    }
                }
            }
        }

        private bool CheckFireMerStarGrade()
        {
            foreach (MerFireBox box in this.mers)
            {
                if (box.mer == null)
                    continue;

                // Above 3 stars is what OnFire treats as needing confirmation.
                if (box.mer.mForm.grade > 3)
                {
                    return true;
                }
            }
            return false;
        }

        private void Update()
        {
            // Re-registers this popup every frame, so IsTopPopup can tell whether it is frontmost.
            ScreenLock.PushPopupStack(this);
            // Exit from escape key
            if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) == true && GameInfo.Instance.IsEscapeEventNone())
            {
                // After a discharge, Escape goes through ShowMent so queued messages still show
                // before the window closes.
                if (this._isFired == true)
                {
                    this.ShowMent();
                }
                else
                {
                    this.Exit();
                }
            }
        }
    }
}
