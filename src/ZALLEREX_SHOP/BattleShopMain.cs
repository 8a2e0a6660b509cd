/*
 * Runs the battle preparation scene: it loads the shop list, shows the player's item bag and a row
 * of battle item slots, and saves which item sits in each slot in PlayerPrefs. Start fades out and
 * requests shop type 5. The scene is built only in InitBattleShop, which runs when BattleShopList
 * reports the list loaded. Slot contents are stored by item info number under a boss raid key or a
 * normal key for each index, so the two modes keep separate loadouts. GoBattle copies the slots
 * into GlobalItemSetting and loads the battle scene.
 */
using UnityEngine;

namespace ZALLEREX_SHOP
{
    public class BattleShopMain : SceneManager
    {
        public ItemSlot[] battleItems = new ItemSlot[5];
        public ItemBag bag;
        public BattleShopList shop;

        public UILabel txtAp;

        /// <summary>
        /// Set in InitBattleShop. The slot methods read it, so they rely on the shop list having
        /// loaded first.
        /// </summary>
        private UserInfo _userInfo;
        
        // Use this for initialization
        void Start()
        {
            InitScene();

            FadeOutImmediate();

            LoadShopItems();

            ESoundManager.Instance.PlayBgm("bgm_4");
        }

        private void ShowTutorial()
        {
            TutorialBase.Show("battleItemShop");
        }

        private void LoadShopItems()
        {
            shop.GetShopList(5);
            shop.onShopListLoaded = new BattleShopList.OnShopListLoaded(InitBattleShop);
        }

        private void InitBattleShop()
        {
            txtAp.text = "X" + GlobalPlacement.Instance().needAp.ToString();

            _userInfo = GameInfo.Instance.mUserInfo;

            for (int i = 0; i < battleItems.Length; i++)
            {
                // Each slot sends clicks to this object's OnBattleItemClick and carries its index,
                // so a click can clear the right saved key.
                battleItems[i].slotIndex = i;
                battleItems[i].eventReciver = gameObject;
                battleItems[i].ClickFunctionName = "OnBattleItemClick";
            }

            // The bag shows only items accepted by the same filter that SetBattleItems uses to
            // drop stored items.
            bag.itemFillter = new ItemBag.ItemFillter(GlobalItemSetting.Instance().itemFilter);
            bag.eventReciver = gameObject;
            bag.SlotClickFunctionName = "OnItemSlotClick";

            bag.SetBag();

            SetBattleItems();

            FadeIn();

            ChatManager.Instance.Init();
            ATManager.getInstance().Show("battleItemShop", this);
        }

        private void SetBattleItems()
        {
            int itemSlotCnt = _userInfo.mBattleItemSlotCount;
            for (int i = 0, iend = battleItems.Length; i < iend; i++)
            {
                // Indices at or past mBattleItemSlotCount become purchasable extension slots. With
                // a count of 3, slots 0 to 2 hold items and slots 3 and 4 are in extend mode.
                if (itemSlotCnt <= i)
                {
                    battleItems[i].SetExtendMode();
                    continue;
                }

                int itemInfoNo = PlayerPrefs.GetInt(GlobalPlacement.Instance().isBossRaid ? string.Format("BOSSRAID_ITEM_SLOT_{0}", i) : PlayerPrefsString.GetBattleItem(i));

                // A stored 0 means the slot is empty.
                if (itemInfoNo == 0)
                {
                    battleItems[i].SetData(null);
                    continue;
                }

                // ItemInfo.mItemInfoNo
                ItemInfo item = _userInfo.GetItemByItemInfoNo(itemInfoNo);

                // 배틀에서 사용하지 못하는 아이템이 이미 슬롯에 있다면
                if (GlobalItemSetting.Instance().itemFilter(item) == false)
                {
                    // An item rejected by the filter is cleared both from the slot and from its
                    // stored key, so it does not come back next time.
                    PlayerPrefs.SetInt(GlobalPlacement.Instance().isBossRaid ? string.Format("BOSSRAID_ITEM_SLOT_{0}", i) : PlayerPrefsString.GetBattleItem(i), 0);
                    battleItems[i].SetData(null);
                    continue;
                }

                battleItems[i].SetData(item);
            }
            // One Save covers all keys written in the loop.
            PlayerPrefs.Save();
        }

        private void AddBttleItem(int idx, ItemInfo item, bool prefsSave)
        {
            battleItems[idx].SetData(item);
            string key = GlobalPlacement.Instance().isBossRaid ? string.Format("BOSSRAID_ITEM_SLOT_{0}", idx) : PlayerPrefsString.GetBattleItem(idx);
            if (item == null)
            {
                PlayerPrefs.SetInt(key, 0);
            }
            else
            {
                PlayerPrefs.SetInt(key, item.mItemInfoNo);
            }

            // Every call in this scene passes true, so each change is written at once.
            if (prefsSave)
            {
                PlayerPrefs.Save();
            }
        }

        private void OnItemSlotClick(ItemSlot slot)
        {
            int sldCnt = battleItems.Length;
            for (int i = 0; i < sldCnt; i++)
            {
                // Items are compared by reference, so the same ItemInfo cannot fill two slots.
                if (battleItems[i].item == slot.item)
                {
                    Popup.Show(DataString.Get("BATTLEITEM_ALREADY_HAS"), Popup.Type.OK);
                    return;
                }
            }

            // Item type 24 is refused outside a boss raid.
            if (!GlobalPlacement.Instance().isBossRaid && slot.item.mForm.itemType == 24)
            {
                Popup.Show(DataString.Get("BOSSRAID_ONLY_USE_ITEM"));
                return;
            }

            // The item goes into the lowest empty slot that is not in extend mode.
            for (int i = 0; i < sldCnt; i++)
            {
                if (battleItems[i].item == null && !battleItems[i].isExtndMode)
                {
                    AddBttleItem(i, slot.item, true);
                    ATManager.getInstance().ShowSubContent();
                    return;
                }
            }

            Popup.Show(DataString.Get("BATTLEITEM_SLOT_FULL"));
        }

        private void OnBattleItemClick(ItemSlot slot)
        {
            if (slot.isExtndMode == true)
            {
                Popup.Show(DataString.Get("BATTLEITEM_EXTEND_MENT",
                    "<>STAR<>", MetaData.starBattleItemSlotExtendSale), Popup.Type.OKCANCEL).clickOk =
                    new PopupBase.ResultHandler(OnExtendItemSlot);
                return;
            }

            // Clicking an empty slot does nothing. A filled slot is cleared and its stored key set
            // to 0.
            if (slot.item == null)
            {
                return;
            }

            AddBttleItem(slot.slotIndex, null, true);
        }

        private void OnExtendItemSlot()
        {
            // The price is checked against the cached star balance before any request is sent.
            if (_userInfo.mStar < MetaData.starBattleItemSlotExtendSale)
            {
                Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
                popup.clickOk = new PopupBase.ResultHandler(PopupCashShop.ShowStar);
                return;
            }

            LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(440);
            jw.WritePropertyName("market");
            jw.Write("GOOGLE");
            jw.WritePropertyName("location");
            jw.Write(LGExtension.countryCode);
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            // The reply goes to ResultSlotExtend by name, and the screen stays locked until that
            // method unlocks it.
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultSlotExtend", "ShowMessageRetryIgnore", true);
        }

        private void ResultSlotExtend(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                {
                    return;
                }
                Popup.Show("error ResultSlotExtend(item) " + status.ToString(), Popup.Type.OK);
                return;
            }

            int beforeStar = _userInfo.mStar;

            // The slot count and the star balance are both taken from the server reply.
            _userInfo.mBattleItemSlotCount = (int)res.output["data"]["slot_cnt"];
            _userInfo.mStar = (int)res.output["data"]["star"];

            // Only the first slot in extend mode is reset, since the loop stops after it.
            foreach (var itemSlot in battleItems)
            {
                if (itemSlot.isExtndMode)
                {
                    itemSlot.SetData(null);
                    break;
                }
            }

            Popup.Show(DataString.Get("BATTLEITEM_EXTEND_CMPT", "<>EA<>", _userInfo.mBattleItemSlotCount.ToString()),
                Popup.Type.OK);

            // The logged amount is the new balance minus the old one, so a spend is negative.
            GrowthyController.SendGrowthyMoneyLog("1", "U004", string.Empty, string.Empty, _userInfo.mStar - beforeStar);
        }

        private void GoBattle(GameObject go)
        {
            // The setting is formatted first, then every slot index is added, with empty slots
            // passed as null.
            GlobalItemSetting.Instance().Format();

            int len = battleItems.Length;
            for (int i = 0; i < len; i++)
            {
                GlobalItemSetting.Instance().AddItem(i, battleItems[i].item);
            }

            ATManager.getInstance().ShowSubContent();

            StartCoroutine(SceneChanger.LoadLevelPPL(this, "battleMain"));
        }
    }
}
