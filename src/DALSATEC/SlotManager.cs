/*
 * Creates and shows the selectable unit slots on the placement screen: one list for the player's
 * mercenaries and one for friends. MakeMerSLot and MakeFriendSLot create slot objects under the
 * screen's slot grid, and the count label shows the size of the matching collection. The Show
 * methods switch which list is active and reposition the grid. ShowGameFriendList pages through
 * the friend slots twenty at a time. OnChangePage resets every slot and marks again the ones
 * placed in the group the location manager reports as current.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace DALSATEC
{
    public class SlotManager
    {
        BattlePlacement _main;

        List<PlacementSlot> _merSlots = new List<PlacementSlot>();
        public List<PlacementSlot> merSlots { get { return _merSlots; } }

        List<PlacementSlot> _friendSlots = new List<PlacementSlot>();
        public List<PlacementSlot> friendSlots { get { return _friendSlots; } }

        /// <summary>
        /// Picks the list that matches the current friend mode.
        /// </summary>
        public List<PlacementSlot> slots
        {
            get { return BattlePlacement.isFriendMode ? _friendSlots : _merSlots; }
        }

        public void SetMain(BattlePlacement main)
        {
            _main = main;
        }
        public SlotManager()
        {
        }
        /// <summary>
        /// Skips mercenaries whose bossType is 3. The name suffix counts only the slots that were
        /// created, but the label shows the full mercenary count against the maximum.
        /// </summary>
        public void MakeMerSLot()
        {
            Debug.Log("MakeMerSLot");
            int i = 0;
            foreach (KeyValuePair<int, MercenaryInfo> pair in GameInfo.Instance.mUserInfo.mMercenaries)
            {
                if (pair.Value.mForm.bossType == 3)
                    continue;

                GameObject obj = _main.AddChild(ABManager.Instans.Get<GameObject>("UI_LV1", "PlacementSlotMer"));
                obj.transform.parent = _main.slotGrid.transform;
                obj.transform.localScale = Vector3.one;
                obj.name = "AT_mer_slot" + i;
                i++;
                PlacementSlot slot = obj.GetComponent<PlacementSlot>();
                slot.SetMerceanry(pair.Value, _main);
                _merSlots.Add(slot);
            }

            _main.slotCountViewer.text = GameInfo.Instance.mUserInfo.mMercenaries.Count + " / " + GameInfo.Instance.mUserInfo.mMaxMercenary;
        }

        public void MakeFriendSLot()
        {
            // Clearing the list first means only the slots made by this call are tracked. Slots
            // are added in this order: recommended mercenary friends, recommended hero friends,
            // then the player's own mercenary friends and hero friends whose remainUseDt is 0.
            if (_friendSlots != null) _friendSlots.Clear();

            foreach (MercenaryInfo recommendMer in _main.recommendMerFriends)
            {
                if (recommendMer != null)
                {
                    AddFriendSlot(recommendMer);
                }
            }
            foreach (HeroInfo recommendFriend in _main.recommendFriends)
            {
                if (recommendFriend != null)
                {
                    AddFriendSlot(recommendFriend);
                }
            }

            foreach (MercenaryInfo friend in GameInfo.Instance.mUserInfo.merfriends)
            {
                if (friend != null && friend.remainUseDt == 0)
                {
                    AddFriendSlot(friend);
                }
            }
            foreach (HeroInfo friend in GameInfo.Instance.mUserInfo.friends)
            {
                if (friend != null && friend.remainUseDt == 0)
                {
                    AddFriendSlot(friend);
                }
            }

            //친구창 팝업시 친구수
            _main.slotCountViewer.text = GameInfo.Instance.mUserInfo.friends.Count + " / " + GameInfo.Instance.mUserInfo.mFriendMaxSlot;
        }

        /// <summary>
        /// New friend slots start hidden. Each name is "a" for a recommended friend or "b"
        /// otherwise, followed by 999 minus the level as three digits. For example, a recommended
        /// friend at level 45 becomes "a954", so ascending name order puts recommended friends
        /// first and higher levels first.
        /// </summary>
        void AddFriendSlot(HeroInfo friend)
        {
            GameObject obj;
            obj = _main.AddChild(ABManager.Instans.Get<GameObject>("UI_LV1", "PlacementSlotFriend"));
            obj.transform.parent = _main.slotGrid.transform;
            obj.transform.localScale = Vector3.one;

            PlacementSlot slot = obj.GetComponent<PlacementSlot>();
            slot.SetFriend(friend, _main);
            _friendSlots.Add(slot);
            slot.gameObject.SetActive(false);
            if (slot.heroData.isRecommendFriend == 1)
            {
                slot.gameObject.name = "a" + (999 - slot.heroData.mLevel).ToString("000");
            }
            else
            {
                slot.gameObject.name = "b" + (999 - slot.heroData.mLevel).ToString("000");
            }
        }

        /// <summary>
        /// Same setup as the hero overload, but it fills the slot with mercenary data and takes the
        /// level and recommendation flag from merData.
        /// </summary>
        void AddFriendSlot(MercenaryInfo friend)
        {
            GameObject obj;
            obj = _main.AddChild(ABManager.Instans.Get<GameObject>("UI_LV1", "PlacementSlotFriend"));
            obj.transform.parent = _main.slotGrid.transform;
            obj.transform.localScale = Vector3.one;

            PlacementSlot slot = obj.GetComponent<PlacementSlot>();
            slot.SetMerFriend(friend, _main);
            _friendSlots.Add(slot);
            slot.gameObject.SetActive(false);
            if (slot.merData.isRecommendFriend == 1)
            {
                slot.gameObject.name = "a" + (999 - slot.merData.mLevel).ToString("000");
            }
            else
            {
                slot.gameObject.name = "b" + (999 - slot.merData.mLevel).ToString("000");
            }
        }

        public void ShowMerList()
        {
            foreach (var slot in _merSlots)
            {
                slot.gameObject.SetActive(true);
            }
            foreach (var slot in _friendSlots)
            {
                slot.gameObject.SetActive(false);
            }
            _main.slotGrid.Reposition();
        }
        /// <summary>
        /// Mercenary and friend slots are always shown as opposite sets; the grid is repositioned
        /// afterwards to lay out the active slots.
        /// </summary>
        public void ShowList(bool showFriend)
        {
            foreach (var slot in _merSlots)
            {
                slot.gameObject.SetActive(!showFriend);
            }
            foreach (var slot in _friendSlots)
            {
                slot.gameObject.SetActive(showFriend);
            }
            _main.slotGrid.Reposition();
        }

        /// <summary>
        /// The selector is cleared and every slot in both lists is rolled back first. Then each
        /// slot placed in the current group is marked as placed again and linked back to its
        /// location, so a slot used only in another group becomes selectable.
        /// </summary>
        public void OnChangePage()
        {
            ClickManager.Instance().SetSelector(null, true);
            foreach (var slot in _merSlots)
            {
                slot.RollBack();
            }
            foreach (var slot in _friendSlots)
            {
                slot.RollBack();
            }
            foreach (LocationForm form in _main.locManager.GetCurrentGroup().childs)
            {
                if (form.slot != null)
                {
                    form.slot.OnClicked2Target();
                    form.slot.block = form;
                }
            }
        }

        /// <summary>
        /// 게임중 친구창에서 쓰는 함수
        /// </summary>
        public void ShowGameFriendList(int page)
        {
            // Page n shows friend indices from n*20 up to n*20+19; for example, page 2 shows 40 to
            // 59.
            int min = (page) * 20;
            int max = ((page) * 20) + 20;
            foreach (var slot in _merSlots)
            {
                slot.gameObject.SetActive(false);
            }
            // With no friend slots the page count is set to 1 and the grid is not repositioned.
            if (_friendSlots.Count <= 0)
            {
                _main.gameViewMaxPage = 1;
                return;
            }
            for (int i = 0; i < _friendSlots.Count; i++)
            {
                PlacementSlot slot = _friendSlots[i];
                if (slot == null) continue;
                if (i >= min && i < max)
                {
                    slot.gameObject.SetActive(true);
                }
                else
                {
                    slot.gameObject.SetActive(false);
                }
            }
            // The view centers on the first slot of the page. The page count rounds up, so 45
            // friends give Math.Ceiling(2.25) = 3 pages.
            _main.centerOn.targetObject = _friendSlots[min].gameObject;
            _main.gameViewMaxPage = (int)Math.Ceiling(_friendSlots.Count / 20f);
            _main.centerOn.Recenter();
            _main.slotGrid.Reposition();
        }
    }
}
