/*
 * Automatically fills the current location group when the button is clicked: one pass places at
 * most one friend unit, then a second pass fills the remaining spots with mercenaries. Both passes
 * go through AutoPlace, which builds the _slotList of eligible candidates, works out how many may
 * still be added into _canCnt, and then places them using the strategy chosen by _palceCnt. The
 * static BattlePlacement.isFriendMode flag is set for each pass and read by PlaceByGradeLevel, so
 * it is saved first and restored at the end.
 */
namespace DALSATEC
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    public class ButtonAutoPlacement : MonoBehaviour {
        public BattlePlacement main;
        /// <summary>
        /// Strategy selector read by AutoPlace: 0 places in random order, 1 places by descending
        /// level, 2 places by grade and then level; SetMerFriend always sets it to 2.
        /// </summary>
        private int _palceCnt = 0;
        /// <summary>
        /// Number of units still allowed in the current AutoPlace pass; CheckInsertLoc lowers it by
        /// one on each successful placement.
        /// </summary>
        private int _canCnt = 0;
        private List<PlacementSlot> _slotList;
        
        public void OnClick() {
            SetMerFriend();
        }
        
        private void SetMerFriend() {
            
            _palceCnt = 2;
            // Keeps the caller's friend flag so it can be put back after the friend and mercenary
            // passes have both changed it.
            bool temFirend = BattlePlacement.isFriendMode;
            Debug.Log("BattlePlacement.isFriendMode1" + BattlePlacement.isFriendMode);
            BattlePlacement.isFriendMode = true;

            // The friend pass runs only if at least one friend list has entries; when both have
            // entries, one of them is picked at random.
            if (main.linefriendSlots.Count != 0 || main.slotManager.friendSlots.Count != 0)
            {
                if (main.linefriendSlots.Count == 0)
                {
                    AutoPlace(main.slotManager.friendSlots, 1, true);
                }
                else if (main.slotManager.friendSlots.Count == 0)
                {
                    AutoPlace(main.linefriendSlots, 1, true);
                }
                else
                {
                    // The integer Random.Range excludes its upper bound, so this yields only 0 or
                    // 1.
                    int randomNumber = Random.Range(0, 2);
                    if (randomNumber == 0)
                    {
                        AutoPlace(main.linefriendSlots, 1, true);
                    }
                    else if (randomNumber == 1)
                    {
                        AutoPlace(main.slotManager.friendSlots, 1, true);
                    }
                }

                
            }

            
                // The mercenary pass runs with the flag false, so PlaceByGradeLevel uses the grade
                // path and GetAddCount is asked for the non-friend count.
                BattlePlacement.isFriendMode = false;
            Debug.Log("BattlePlacement.isFriendMode2" + BattlePlacement.isFriendMode);
            AutoPlace(main.slotManager.merSlots, LocationManager.MER_MAX_COUNT, false);
            BattlePlacement.isFriendMode = temFirend;

            // Placement counts are refreshed only once, after both passes have finished.
            main.locManager.RefreshCount();

            Debug.Log("BattlePlacement.isFriendMode3" + BattlePlacement.isFriendMode);
        }
        
        private void ReleasePlace(List<PlacementSlot> list) {
            foreach(PlacementSlot slot in list) {
                if(slot.isAutoPlaced == true) {
                    slot.OnDoubleClick();
                }
            }
        }
        
        /// <summary>
        /// Rejects a candidate whose mMerNo or mHeroNo already sits somewhere in the current group;
        /// a candidate that matches nothing is accepted.
        /// </summary>
        private bool CheckMer(PlacementSlot _slot) {
            foreach(LocationForm locForm in main.locManager.GetCurrentGroup().childs) {
                if(locForm.slot != null) {
                    if(locForm.slot.merData != null && _slot.merData != null && locForm.slot.merData.mMerNo == _slot.merData.mMerNo) {
                        return false;
                    }
                    
                    if(locForm.slot.heroData != null && _slot.heroData != null && locForm.slot.heroData.mHeroNo == _slot.heroData.mHeroNo) {
                        return false;
                    }
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Colosseum rule, stricter than CheckMer: it also rejects a mercenary that has the same
        /// mMerInfoNo as one already placed, even when the mMerNo differs.
        /// </summary>
        private bool CheckColMer(PlacementSlot _slot) {
            foreach(LocationForm locForm in main.locManager.GetCurrentGroup().childs) {
                if(locForm.slot != null) {
                    if(locForm.slot.merData != null && _slot.merData != null) {
                        if(locForm.slot.merData.mMerNo == _slot.merData.mMerNo) {
                            return false;
                        }
                        if (locForm.slot.merData.mMerInfoNo == _slot.merData.mMerInfoNo)
                        {
                            return false;
                        }
                    }
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Rejects a candidate whose mMerInfoNo is already in _slotList, so among candidates with
        /// the same info number only the first one in list order is kept.
        /// </summary>
        private bool CheckSlot(PlacementSlot _slot) {
            foreach(PlacementSlot slot in _slotList) {
                if(slot.merData != null && _slot.merData != null && slot.merData.mMerInfoNo == _slot.merData.mMerInfoNo) {
                    return false;
                }
            }
            return true;
        }
        
        private void AutoPlace(List<PlacementSlot> list, int maxCount, bool checkFriend) {
            
            // Each pass resets the shared fields, so candidates from the friend pass do not carry
            // over into the mercenary pass.
            _canCnt = 0;
            _slotList = new List<PlacementSlot>();
            foreach(PlacementSlot slot in list) {
                if(slot == null) {
                    continue ;
                }
                if(GlobalPlacement.Instance().isColosseum == true) {
                    if(CheckColMer(slot) && CheckSlot(slot)) {
                        _slotList.Add(slot);
                    }
                } else {
                    if(CheckMer(slot)) {
                        _slotList.Add(slot);
                    }
                }
            }
            if(_slotList.Count == 0) {
                return ;
            }
            
            // Example: maxCount 5 with 3 units already added gives 2; if 10 candidates passed the
            // filters, the next step keeps it at 2.
            _canCnt = maxCount - main.locManager.GetAddCount(checkFriend);
            if(_canCnt == 0) {
                return ;
            }
            // The count is capped at the number of candidates, so the index loops in the placement
            // strategies stay within _slotList.
            _canCnt = Mathf.Min(_canCnt, _slotList.Count);
            
            switch(_palceCnt) {
            case 0:
                PlaceByRandom();
                break;
            case 1:
                PlaceByLevel();
                break;
            case 2:
                PlaceByGradeLevel();
                break;
            }
        }
        private void PlaceByRandom() {
            // The comparer answers each comparison with a coin flip and never returns 0, which
            // makes the sort act as a shuffle.
            CompareSlotRandom comp = new CompareSlotRandom();
            _slotList.Sort(comp);
            
            for(int i = 0 ; i < _canCnt ; i++) {
                PlacementSlot slot = _slotList[i];
                
                int batltType = slot.battleType;
                if(batltType == 1 || batltType == 2 || batltType == 6) {
                    if(InsertLoc(0, slot) == true) {
                        continue;
                    }
                }
                
                if(InsertLoc(1, slot) == false) {
                    InsertLoc(0, slot);
                }
            }
        }
        
        private void PlaceByLevel() {
            CompareSlot comp = new CompareSlot();
            _slotList.Sort(comp);
            
            for(int i = 0 ; i < _canCnt ; i++) {
                PlacementSlot slot = _slotList[i];
                
                int batltType = slot.battleType;
                if(batltType == 1 || batltType == 2 || batltType == 6) {
                    if(InsertLoc(0, slot) == true) {
                        continue;
                    }
                }
                
                if(InsertLoc(1, slot) == false) {
                    InsertLoc(0, slot);
                }
            }
        }
        
        private void PlaceByGradeLevel() {
            
            // In friend mode, one random candidate is taken and put in the first empty location,
            // whatever the value of _canCnt.
            if (BattlePlacement.isFriendMode == true)
            {
                PlacementSlot slot = GetFriendSlot(_slotList);
                if (slot != null)
                {
                    CheckInsertLoc(slot);
                }
                return;
            }

            if (_canCnt == 0) {
                return ;
            }
            
            // The loop runs once for each location that was empty at the start; each pass removes
            // its pick from _slotList, so no slot is placed twice.
            int count = main.locManager.GetNullLocCount();
            for(int i = 0 ; i < count ; i++) {
                PlacementSlot slot = GetGradeLevelSlot(_slotList);
                if(slot != null) {
                    CheckInsertLoc(slot);
                }
            }
        }
        
        private bool InsertLoc(int line, PlacementSlot slot) {
            LocationForm loc = main.locManager.GetNullLocByRandom(line);
            if(loc != null) {
                slot.AutoPlace(loc);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Unlike InsertLoc, this takes the first empty location rather than a random one on a
        /// given line, and it counts down _canCnt.
        /// </summary>
        private bool CheckInsertLoc(PlacementSlot slot) {
            LocationForm loc = main.locManager.GetNullLoc();
            if(loc != null) {
                slot.AutoPlace(loc);
                _canCnt--; 
                return true;
            }
            return false;
        }
        
        private PlacementSlot GetFriendSlot(List<PlacementSlot> _list)
        {
            if (_list.Count == 0)
            {
                return null;
            }
            int i = Random.Range(0, _list.Count);

            return _list[i];
        }

        /// <summary>
        /// Picks the highest grade and breaks ties by higher level; because the comparisons are
        /// strict, the earliest slot wins a full tie. Example: (grade, level) pairs (3,10), (5,2),
        /// (5,7) select (5,7), and it is removed from the list.
        /// </summary>
        private PlacementSlot GetGradeLevelSlot(List<PlacementSlot> _list) {
            if(_list.Count <= 0) {
                return null;
            }
            PlacementSlot retSlot;
            retSlot = _list[0];
            for(int i = 0 ; i < _list.Count ; i++) {
                if(_list[i] != null) {
                    if(retSlot.grade < _list[i].grade) {
                        retSlot = _list[i];
                    }
                    if(retSlot.grade == _list[i].grade && retSlot.level < _list[i].level) {
                        retSlot = _list[i];
                    }
                }
            }
            _list.Remove(retSlot);
            return retSlot;
        }
    }
    
    class CompareSlot : IComparer<PlacementSlot>
    {
        /// <summary>
        /// Orders by level from high to low, so PlaceByLevel places the highest-level slots first.
        /// </summary>
        public int Compare(PlacementSlot s1, PlacementSlot s2)
        {
            if(s1.level == s2.level) {
                return 0;
            }
            if(s1.level > s2.level) {
                return -1;
            }
            return 1;
        }
    }
    class CompareSlotRandom : IComparer<PlacementSlot>
    {
        public int Compare(PlacementSlot s1, PlacementSlot s2)
        {
            if(Random.value < 0.5f)
                return -1;
            return 1;
        }
    }
}
