/*
 * Shows the player's inventory items of type 23 as slots in a grid, lets one be picked as an
 * optional extra ingredient, and sends a mercenary synthesis request to the server. The request
 * lists the mercenaries in the parent popup's synthesis boxes plus the chosen item. The reply
 * updates gold and inventory, shows what was received, and on OK clears the parent's mercenaries
 * and hides this panel.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;

namespace SYVEVIO
{
    public class PopupMerSynthItem : MonoBehaviour
    {
        public UIGrid itemGrid;
        public GameObject prefabItemSlot;
        public UISprite btnScroll;

        public PopupMerSynth main;
        private HeroItemSlot _currentSlot;

        public void SetData()
        {
            // Rebuilds the grid before resetting the button sprite, so the panel always opens with
            // no slot selected.
            SetBag(23);
            btnScroll.spriteName = "btn_synthesis_notuse_up";
        }

        private void SetBag(int type)
        {
            var user = GameInfo.Instance.mUserInfo;
            foreach (Transform n in itemGrid.transform)
            {
                Destroy(n.gameObject);
            }
            // Destroy only takes effect at the end of the frame, so the children are detached now
            // to keep Reposition from laying out slots that are about to disappear.
            itemGrid.transform.DetachChildren();
            int i = 0;
            foreach (KeyValuePair<int, ItemInfo> info in user.GetInventory())
            {
                if (info.Value != null)
                {
                    if (info.Value.mForm.itemType == type)
                    {
                        var Slot = (Instantiate(prefabItemSlot) as GameObject);
                        // Each matching item gets its own slot, and the slot's main is set to this
                        // object so it can refer back to this panel.
                        Slot.transform.parent = itemGrid.gameObject.transform;
                        Slot.transform.localScale = new Vector3(1, 1, 1);
                        Slot.transform.localPosition = new Vector3(0, 0, -2);
                        HeroItemSlot t = Slot.GetComponent<HeroItemSlot>();
                        t.main = this.gameObject;
                        info.Value.mCount4Battle = info.Value.mCount;
                        t.useBattleCount = false;
                        t.SetData(info.Value);
                        i++;
                    }
                }
            }
            itemGrid.Reposition();
        }

        private void OnClickSlot(HeroItemSlot slot)
        {
            // Clicking the selected slot again clears the selection. Clicking a different slot
            // deselects the old one and selects the new one, so at most one slot is ever selected.
            if (_currentSlot == slot)
            {
                _currentSlot.SetSelect(false);
                _currentSlot = null;
                btnScroll.spriteName = "btn_synthesis_notuse_up";
                return;
            }

            if (_currentSlot != null)
                _currentSlot.SetSelect(false);

            _currentSlot = slot;
            _currentSlot.SetSelect(true);
            btnScroll.spriteName = "btn_synthesis_use_up";
        }

        private void Exit()
        {
            this.gameObject.SetActive(false);
        }

        private void ExitWidthRefresh()
        {
            main.RemoveSynthMers();
            Exit();
        }

        void OnSynth()
        {
            JsonWriter jw = NetUtil.GetDefaultJsonWriter(735);
            jw.WritePropertyName("mercenary_list");
            jw.WriteArrayStart();
            // Empty boxes are skipped, so with three boxes and one empty, the array holds two
            // mercenary numbers.
            foreach (MerSynthBox box in main.synthBoxs)
            {
                if (box.mer == null) continue;
                jw.Write(box.mer.mMerNo);
            }
            jw.WriteArrayEnd();
            jw.WritePropertyName("item_info_no");
            // With no slot selected, 0 is sent as the item number.
            if (_currentSlot == null)
                jw.Write(0);
            else
                jw.Write(_currentSlot.item.mItemInfoNo);
            jw.WriteObjectEnd();
            // The screen stays locked until ResultSynth unlocks it. The callback names are passed
            // as strings, so renaming those methods breaks the reply handling.
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), this.gameObject, "ResultSynth", "ShowMessageRetry", true);
        }

        void ResultSynth(Result res)
        {
            // Unlocking comes first so that every status path releases the lock.
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            if (status == 200)
            {
                GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
                // item_no is optional. When present, the existing item's stored count is replaced
                // with the server's count, not adjusted.
                if (((IDictionary)res.output["data"]).Contains("item_no"))
                {
                    int item_no = (int)res.output["data"]["item_no"];
                    int item_cnt = (int)res.output["data"]["item_cnt"];
                    ItemInfo item = GameInfo.Instance.mUserInfo.GetItem(item_no);
                    item.mCount = item_cnt;
                    GameInfo.Instance.mUserInfo.RefreshInvenItem(item);
                }
                // On status 200, add_limit_item is read without checking that it exists.
                int add_item_no = (int)res.output["data"]["add_limit_item"]["item_no"];
                int add_item_info_no = (int)res.output["data"]["add_limit_item"]["item_info_no"];
                int add_item_cnt = (int)res.output["data"]["add_limit_item"]["add_cnt"];
                ItemInfo add_item = new ItemInfo(add_item_no, add_item_info_no);
                add_item.mCount = add_item_cnt;
                GameInfo.Instance.mUserInfo.AddItem(add_item);
                // The ITEM and EA placeholders in the text are filled with the new item's name and
                // its added count.
                var p = Popup.Show(DataString.Get("RECIVE_ITEM", "<>ITEM<>", add_item.mForm.name, "<>EA<>", add_item_cnt));
                p.clickOk = ExitWidthRefresh;
            }
            else if (NetErrorManager.CheckCommonError(status))
            {
            }
            else
            {
                // Any other status that is not a common error shows a generic error with the
                // status code appended.
                Popup.Show(DataString.Get("NET_ERROR") + " ResultSynth  " + status.ToString());
            }
        }

    }
}
