/*
 * Item screen for raising one mercenary's stats with items from the inventory. SetData fills the
 * stat widgets through RefreshStat and links the inventory bag. Selecting an item previews what it
 * would add to each stat; UseItem asks for confirmation, and OnUseItem sends the request while the
 * screen is locked. ResultStatUpgradeHero checks the status, copies the returned added stats into
 * the mercenary, uses up one item and redraws. Update closes the screen on Escape only when it is
 * the top popup.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

namespace SYVEVIO {
    public class SceneMerItem : MonoBehaviour
    {
        public Inn			main;
        public UISprite[]	faces		= new UISprite[2];
        public UISprite[]	nosLv		= new UISprite[3];

        public UISprite		battleTypeIcon;
        public UISprite		battleTypeLabel;
        public UISprite		statNameBg;

        public UILabel		txtName;
        public UISprite		gradeIcon;
        private UISprite	faceIcon;

        public UILabel		txtExp;
        public UISlider		expGage;

        public StatNumber4	statHp;
        public StatNumber4	statSp;
        public StatNumber4	statDef;
        public StatNumber4	statDex;
        public StatNumber4	statInt;
        public StatNumber4	statStr;
        public StatNumber4	statTp;

        /// <summary>
        /// Per-stat preview widgets filled by OnClickSlot and hidden again by closeAddStat.
        /// </summary>
        public HeroPlusStat addDef;
        public HeroPlusStat addDex;
        public HeroPlusStat addInt;
        public HeroPlusStat addStr;
        public HeroPlusStat addTp;

        public HeroPlusStat addHp;
        public HeroPlusStat addSp;

        public UILabel txtDesc;
        public MerInven		inven;
        /// <summary>
        /// Optional object shown when no usable item is left; every use is null-checked.
        /// </summary>
        public GameObject   no_item_yuna;

        private MercenaryInfo	_mer ;
        
        private void closeAddStat()
        {
            addDef.gameObject.SetActive(false);
            addDex.gameObject.SetActive(false);
            addInt.gameObject.SetActive(false);
            addStr.gameObject.SetActive(false);
            addTp.gameObject.SetActive(false);
            addHp.gameObject.SetActive(false);
            addSp.gameObject.SetActive(false);
            txtDesc.text = string.Empty;
        }

        public void SetData(MercenaryInfo mer)
        {
            closeAddStat();
            _mer = mer;

            statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
            gradeIcon.spriteName = "mer_star_" + _mer.mForm.grade;
            gradeIcon.MakePixelPerfect();
            RefreshStat();
            inven.SetBag(3);

            // The selection callback is linked after the bag is loaded; if the bag has no slots,
            // the empty-state object is shown.
            inven.onSelect = OnClickSlot;
            if (inven.SlotCount() == 0)
            {
                if (no_item_yuna != null)
                    no_item_yuna.SetActive(true);
            }
        }

        private void RefreshStat()
        {
            // Each stat widget takes the base, added and LB parts; the statTp widget shows the
            // speed values.
            statStr.SetValue(_mer.mStr, _mer.mAddStr, _mer.mLBStr);
            statInt.SetValue(_mer.mInt, _mer.mAddInt, _mer.mLBInt);
            statDef.SetValue(_mer.mDef, _mer.mAddDef, _mer.mLBDef);
            statDex.SetValue(_mer.mDex, _mer.mAddDex, _mer.mLBDex);
            statTp.SetValue(_mer.mSpd, _mer.mAddSpd, _mer.mLBSpd);

            battleTypeIcon.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
            battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
            txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);

            txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
            // setFaceIcon picks one of the faces sprites by atlas index and writes it into
            // faceIcon through ref, so faceIcon is only usable after this call.
            thumbnailLoader.setFaceIcon(faces, ref faceIcon, _mer.mForm.atlas_index);
            faceIcon.gameObject.SetActive(true);
            faceIcon.spriteName = _mer.mForm.avaid;
            faceIcon.gameObject.transform.localPosition = new Vector3(faceIcon.gameObject.transform.localPosition.x,
                faceIcon.gameObject.transform.localPosition.y, faceIcon.gameObject.transform.localPosition.z - 3f);
            UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");

            int exp = MercenaryUtil.GetExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate, _mer.mExp);
            int maxExp = MercenaryUtil.GetMaxExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate);

            // At or above the maximum level, the gauge is emptied and a max-level text replaces
            // the numbers.
            if (_mer.mLevel >= _mer.mForm.maxLv)
            {
                txtExp.text = DataString.Get("LINE_MERC_LV_MAX");
                expGage.sliderValue = 0;
            }
            else
            {
                // The shown maximum is maxExp + 1 while the gauge divides by maxExp: with exp 40
                // and maxExp 99, it shows "40/100" with a gauge of about 0.404.
                txtExp.text = exp + "/" + (maxExp + 1);
                expGage.sliderValue = (float)exp / maxExp;
            }

            statHp.SetValue(_mer.mHp, _mer.mAddHp, _mer.mLBHp);
            statSp.SetValue(_mer.mSp, _mer.mAddSp, _mer.mLBSp);
        }

        private void Exit(GameObject go)
        {
            GameInfo.Instance.PressedEscapeKey();
            gameObject.SetActive(false);
        }

        private void UseItem(GameObject go)
        {
            // Without a selected slot, the player is asked to pick one and no confirmation
            // appears.
            if (inven.currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
                return;
            }

            // The item name is passed for the <>NAME<> token in the confirmation text; OK leads to
            // OnUseItem.
            Popup pop = Popup.Show(DataString.Get("USE_ITEM", "<>NAME<>", inven.currentSlot.item.mForm.name), Popup.Type.OKCANCEL);

            pop.clickOk = OnUseItem;
        }

        private void OnClickSlot(HeroItemSlot slot)
        {
            // Reads inven.currentSlot rather than the slot argument to fill in the description and
            // the seven stat previews.
            txtDesc.text = inven.currentSlot.item.mForm.desc;
            DataFormItem dataItem = inven.currentSlot.item.mForm;

            addHp.SetData(dataItem.hp, statHp);
            addSp.SetData(dataItem.sp, statSp);
            addStr.SetData(dataItem.str, statStr);
            addDef.SetData(dataItem.def, statDef);
            addTp.SetData(dataItem.spd, statTp);
            addInt.SetData(dataItem.intel, statInt);
            addDex.SetData(dataItem.dex, statDex);
        }

        private void OnUseItem()
        {
            // The request names the mercenary and the item and always uses a count of 1;
            // WriteObjectEnd closes the object begun by GetDefaultJsonWriter.
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(640);

            jsonWriter.WritePropertyName("mercenary_no");
            jsonWriter.Write(_mer.mMerNo);
            jsonWriter.WritePropertyName("item_no");
            jsonWriter.Write(inven.currentSlot.item.mItemNo);
            jsonWriter.WritePropertyName("item_cnt");
            jsonWriter.Write(1);
            jsonWriter.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            // The screen stays locked until the reply reaches ResultStatUpgradeHero, which Query
            // calls by name on this gameObject.
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultStatUpgradeHero", "ShowMessageRetryIgnore", true);
        }

        private void ResultStatUpgradeHero(Result res)
        {
            // Unlocking comes first so that every return path below leaves the screen usable.
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];

            // Status 407 gets its own message. Any other non-200 status first goes through the
            // common error check, then a generic error popup.
            if (status == 407)
            {
                Popup.Show(DataString.Get("NO_MORE_STAT_UP"));
                return;
            }

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;

                Popup.Show("error ResultStatUpgradeHero " + status, Popup.Type.OK);
                return;
            }

            // The server's added stats replace the local values instead of being added to them.
            _mer.mAddHp = (int)res.output["data"]["stat"]["hp"];
            _mer.mAddSp = (int)res.output["data"]["stat"]["sp"];
            _mer.mAddStr = (int)res.output["data"]["stat"]["str"];
            _mer.mAddDef = (int)res.output["data"]["stat"]["def"];
            _mer.mAddInt = (int)res.output["data"]["stat"]["intel"];
            _mer.mAddDex = (int)res.output["data"]["stat"]["dex"];
            _mer.mAddSpd = (int)res.output["data"]["stat"]["spd"];

            // The used item is shown before its count drops. At zero the slot is removed and
            // CheckItem scans the whole inventory again.
            PopupItemUsed.Show(inven.currentSlot.item);

            inven.currentSlot.item.mCount--;
            GameInfo.Instance.mUserInfo.RefreshInvenItem(inven.currentSlot.item);

            if (inven.currentSlot.item.mCount > 0)
            {
                inven.currentSlot.Refresh();
            }
            else
            {
                inven.RemoveSlot(inven.currentSlot);

                CheckItem();
            }
			// Only on success: the achievement counter rises, the stats are redrawn and the
			// previews are cleared.
			GameInfo.Instance.mUserInfo.mAchieve.statUp++;
            ESoundManager.Instance.Play("event_14");
            RefreshStat();
            closeAddStat();
        }

        /// <summary>
        /// Counts non-null inventory entries with item type 3 and shows the empty-state object when
        /// there are none.
        /// </summary>
        private void CheckItem()
        {

            UserInfo userInfo = GameInfo.Instance.mUserInfo;

            int slot = 0;

            foreach (KeyValuePair<int, ItemInfo> p in userInfo.GetInventory())
            {
                if (p.Value == null)
                {
                    continue;
                }

                if (p.Value.mForm.itemType != 3)
                {
                    continue;
                }
                slot++;
            }
            if (slot == 0)
            {
                if (no_item_yuna != null)
                    no_item_yuna.SetActive(true);
            }

        }
        

        private void Update()
        {


            // Registers this popup on the popup stack every frame. Exit then runs only when Escape
            // was released this frame, this popup is on top, and no other escape event is in
            // progress.
            ScreenLock.PushPopupStack(this);

            if (Input.GetKeyUp(KeyCode.Escape) == false)
                return;

            if (ScreenLock.IsTopPopup(this) == false)
                return;

            if (GameInfo.Instance.IsEscapeEventNone() == false)
                return;

            Exit(null);
        }
    }
}
