/*
 * Mercenary synthesis popup in which the player picks mercenaries to use as material. SetMerSlot
 * rebuilds the slot grid from the user's mercenaries: it skips some tribe types, marks any
 * mercenary placed in a troop position as used, and hides locked ones. Clicking a slot puts its
 * mercenary into the first empty MerSynthBox, or takes it back out. After every change,
 * RefreshPoint recomputes the points from grades and the gold cost from the count. OnSynth asks
 * for confirmation only once there are at least 100 points and enough gold, then opens popupItem.
 * RemoveSynthMers deletes the chosen mercenaries from the user and the grid, and sets a flag so
 * that Exit asks main to refresh.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SYVEVIO;

namespace SYVEVIO {
    public class PopupMerSynth : MonoBehaviour
    {
        public Inn			main;
        public UIGrid		grid;
        public UISprite[]	nosPoint	= new UISprite[3];
        public UILabel		txtGold;
        public UISlider		pointSlider;	
        public InnSortButton[]	sortBtns	= new InnSortButton[3];
        /// <summary>
        /// Material boxes: box.mer being null means the box is empty, and box.slot links back to
        /// the grid slot that filled it.
        /// </summary>
        public MerSynthBox[] 	synthBoxs	= new MerSynthBox[10];
        public PopupMerSynthItem popupItem;
        public GameObject	merListAtMain;

        UserInfo								_userInfo;
        List<InnMerSlot>						_slots;
        /// <summary>
        /// Set by RemoveSynthMers and read by Exit, so main refreshes its list only after
        /// mercenaries were actually removed.
        /// </summary>
        bool									_needMerListRefresh;
        /// <summary>
        /// Sum of grade points over the filled boxes, recomputed by RefreshPoint; 100 is both the
        /// selection cap and the synthesis minimum.
        /// </summary>
        int										_currentPoint ;
        int										_needGold ;

        public void SetData()
        {
            _userInfo = GameInfo.Instance.mUserInfo;
            // SetMerSlot reads _userInfo, so it has to run after the assignment above.
            SetMerSlot();
            //클리어합니다
            foreach( MerSynthBox box in synthBoxs )
            {
                if(box.mer == null )
                    continue;

                // SetData(null, null) empties the box; boxes that are already empty are skipped.
                box.SetData(null, null ) ;
            }

            RefreshPoint();

            foreach (InnSortButton btn in sortBtns)
            {
                btn.OnSelected(false);
            }
        }

        public void RemoveSynthMers()
        {
            _needMerListRefresh = true ;
            foreach( MerSynthBox box in synthBoxs )
            {
                if( box.mer == null )
                    continue;

                // The box is cleared last because box.slot is still needed here. DestroyImmediate
                // removes the slot now, so the Reposition below no longer counts it.
                _userInfo.RemoveMercenary(box.mer.mMerNo) ;
                _slots.Remove(box.slot) ;
                DestroyImmediate(box.slot.gameObject) ;
                box.SetData(null, null ) ;
            }

            grid.Reposition() ;
            // After items are removed, the draggable panel is pulled back inside its content
            // bounds so the list is not left scrolled past its end.
            GameObject go = grid.gameObject.GetComponent<UIDraggablePanel>().gameObject;
            go.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);

            RefreshPoint();
        }

        public void SetMerSlot()
        {
            //삭제
            foreach(Transform child in grid.transform)
                Destroy(child.gameObject);

            // Destroy only takes effect at the end of the frame, so the children are detached now
            // to keep old slots out of the new layout.
            grid.transform.DetachChildren();

            var merList = _userInfo.mMercenaries;

            _slots = new List<InnMerSlot>();

            // Read as pairs, giving six position arguments for GetBattleLoc. Five troops times six
            // positions means thirty PlayerPrefs lookups.
            int[] MER_POS = new int[]{0,0,0,1,1,0,1,1,2,0,2,1} ;
            int TROOP_LENGTH = 5;
            List<int> usedMer = new List<int>();

            //아무 관련없이 순서대로 넣는다
            //핵심 공격대 마다 ( 최대 5개)
            for(int i=0; i < TROOP_LENGTH; i++)
            {
                //현재 핵심공격대 마다 해당하는 용병의 id 를 가져온다.
                for(int j=0; j < MER_POS.Length; j+= 2)
                {
                    int merid = PlayerPrefs.GetInt (PlayerPrefsString.GetBattleLoc(i,MER_POS[j],MER_POS[j+1])) ;
                    // A stored id of 0 means the position is empty.
                    if (merid == 0) continue;

                    // The same mercenary may be added more than once; that does no harm because
                    // usedMer is only checked for membership.
                    usedMer.Add(merid) ;            
                }
            }

            int indexNum = 0;

            foreach (var item in merList)
            {

                // Mercenaries of these tribe types are left out of the grid entirely.
                if (item.Value.mForm.tribeType == 22
                    || item.Value.mForm.tribeType == 23
                    || item.Value.mForm.tribeType == 24

                    || item.Value.mForm.tribeType == 97 )  continue;

                bool isUsed = false;
                foreach (int b in usedMer)
                {
                    if (b == item.Key)
                    {
                        isUsed = true;
                        break;
                    }
                }

                // The slot name starts from the info number; Sort later overwrites slot names to
                // reorder the grid.
                _slots.Add( InsertMerSlot(item.Value, "AT_merSlot"+item.Value.mForm.merInfoNo,isUsed) );

                //슬롯의 수를 카운팅한다
                indexNum++;
            }
            // Fades the rebuilt grid in from alpha 0 to 1 over 0.2 seconds.
            TweenAlpha tweenAlpha = TweenAlpha.Begin (grid.gameObject, 0.2f, 1f);
            tweenAlpha.from = 0.0f;

            grid.repositionNow = true;
        }

        private  InnMerSlot InsertMerSlot(MercenaryInfo mer, string name, bool isUsed)
        {
            var instance = Instantiate(main.prefabMerSlot) as GameObject;
            instance.name = name;
            var inform   = instance.GetComponent<InnMerSlot>();
            instance.transform.parent = grid.transform;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale    = Vector3.one;
            inform.SetData(mer, isUsed);
            inform.main = main;
            inform.onClickHanddler = OnClickSlot;

            // Locked mercenaries still get a slot in _slots, but it is deactivated so it never
            // shows.
            List<int> lockMerList = main.lockMerList;

            foreach (var lockMer in lockMerList)
            {
                if (mer.mMerNo == lockMer)
                {
                    inform.gameObject.SetActive(false);
                    break;
                }
            }

            return inform;
        }

        /// <summary>
        /// Renames every slot with a sort key for the chosen order and flags the grid to
        /// reposition, so the new names decide the layout. Only the pressed button stays selected.
        /// </summary>
        private void Sort(InnSortButton btn)
        {
            foreach (InnSortButton item in sortBtns)
            {
                item.OnSelected(false);
            }

            if (btn.sortName == "lv")
            {
                foreach (InnMerSlot slot in _slots)
                {
                    slot.name = AvatarUtil.GetSortNameLevel(slot.mer);
                }
            }

            else if (btn.sortName == "grade")
            {
                foreach (InnMerSlot slot in _slots)
                {
                    slot.name = AvatarUtil.GetSortNameRare(slot.mer);
                }
            }
            //type
            else if (btn.sortName == "type")
            {
                foreach (InnMerSlot slot in _slots)
                {
                    slot.name = AvatarUtil.GetSortNameType(slot.mer);
                }
            }

            btn.OnSelected(true);
            grid.repositionNow = true;
        }

        private void OnClickSlot(InnMerSlot slot)
        {
            // Adding is refused once points reach 100, but removing is always allowed. At 96
            // points one more pick is still accepted, so the total can go past 100.
            if (slot.isSelected == false && _currentPoint >= 100)
            {
                Popup.Show(DataString.Get("LB_POINT_OVER"));
                return;
            }

            slot.OnSelected(!slot.isSelected);
            if (slot.isSelected)
            {
                // A newly selected mercenary goes into the first empty box.
                foreach (MerSynthBox box in synthBoxs)
                {
                    if (box.mer == null)
                    {
                        box.SetData(slot.mer, slot);
                        break;
                    }
                }
            }
            else
            {
                foreach (MerSynthBox box in synthBoxs)
                {
                    // Deselecting finds the box by mercenary reference and clears only the first
                    // match.
                    if (box.mer == slot.mer)
                    {
                        box.SetData(null, null);
                        break;
                    }
                }
            }

            RefreshPoint();
        }

        /// <summary>
        /// Each filled box costs 1000 gold and adds points by grade: 1, 3, 8, 18, 38 for grades 1
        /// to 5, and 58 for anything else. For example, two grade-3s and a grade-5 give 8+8+38 = 54
        /// points and 3000 gold.
        /// </summary>
        private void RefreshPoint()
        {
            _currentPoint = 0;
            _needGold     = 0;
            foreach (MerSynthBox box in synthBoxs)
            {
                if (box.mer == null)    continue;

                _needGold += 1000;

                switch (box.mer.mForm.grade)
                {
                    case 1:
                        _currentPoint += 1;
                        break;
                    case 2:
                        _currentPoint += 3;
                        break;
                    case 3:
                        _currentPoint += 8;
                        break;
                    case 4:
                        _currentPoint += 18;
                        break;
                    case 5:
                        _currentPoint += 38;
                        break;
                    default:
                        _currentPoint += 58;
                        break;
                }
            }

            // The format adds thousands separators and shows 0 when nothing is selected, for
            // example 3000 becomes 3,000.
            txtGold.text			 = _needGold.ToString("###,##0");
            UIUtil.SetNumber(nosPoint   , _currentPoint           , "ui_base_status_lv_"		);
            // The slider is full at 100 points and clamped there, so 140 points still shows as 1.
            pointSlider.sliderValue = Mathf.Min(1f, _currentPoint * 0.01f);
        }

        public void UnSelect(InnMerSlot slot, MerSynthBox box)
        {
            // An empty box means there is nothing to unselect.
            if (box.mer == null)
                return;
            slot.OnSelected(false);
            box.SetData(null, null);

            RefreshPoint();
        }

        private void Exit(GameObject go)
        {
            if (_needMerListRefresh)
            {
                main.RefreshBySynth();
            }

            gameObject.SetActive(false);
        }

        private void OnSynth()
        {
            // The point check runs before the gold check. A gold shortfall offers the gold shop,
            // and otherwise a confirmation leads to RunSynth.
            if (_currentPoint < 100)
            {
                Popup.Show(DataString.Get("LB_POINT_LOW"));

                return;
            }

            if (_userInfo.mGold < _needGold)
            {
                Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;

                return;
            }

            Popup.Show(DataString.Get("LB_EXECUTE"), Popup.Type.OKCANCEL).clickOk = RunSynth;
        }

        private void RunSynth()
        {
            popupItem.gameObject.SetActive(true);
            popupItem.SetData();
        }
    }
}
