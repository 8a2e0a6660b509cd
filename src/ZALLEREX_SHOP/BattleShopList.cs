/*
 * Loads the battle item shop list from the server, shows the products in slots, and lets the
 * player buy the selected one with stars or gold. GetShopList sends the request and locks the
 * screen. The reply arrives in ResultShopList, which fills the slots through SetData and then
 * calls onShopListLoaded. Selecting a slot goes through OnSelectedSlot, which keeps _currentSlot
 * and the detail labels in step. OnBuy checks the purchase and asks for confirmation, BuyItem
 * sends the order, and ResultItemBuy applies the server's new balance and item count before
 * refreshing the selected slot.
 */
using UnityEngine;

namespace ZALLEREX_SHOP
{
    public class BattleShopList : MonoBehaviour
    {
        public delegate void OnShopListLoaded();

        public ItemSlot4BattleShop[] slots = new ItemSlot4BattleShop[6];
        public BattleShopMain main;
        public UILabel txtName;
        public UILabel txtDesc;
        public UILabel txtGold;
        public UISprite btnBuy;
        public UISprite moneyTypeIcon;
        /// <summary>
        /// Called at the end of ResultShopList without a null check, so it must be assigned before
        /// the reply is handled. BattleShopMain assigns it right after calling GetShopList.
        /// </summary>
        public OnShopListLoaded onShopListLoaded;
        /// <summary>
        /// The slot whose details are shown and which OnBuy and the purchase result act on. It is
        /// null until the first selection.
        /// </summary>
        private ItemSlot4BattleShop _currentSlot;

        public void GetShopList(int shopType)
        {
            UserInfo user = GameInfo.Instance.mUserInfo;

            var jw = new LitJson.JsonWriter();
            jw.WriteObjectStart();
            jw.WritePropertyName("cmd");
            jw.Write(51030);
            jw.WritePropertyName("shop_type");
            jw.Write(shopType);
            jw.WritePropertyName("market");
            jw.Write("GOOGLE");
            jw.WritePropertyName("location");
            jw.Write(LGExtension.countryCode);
            jw.WritePropertyName("session");
            jw.Write(user.mSession);
            jw.WritePropertyName("kakao_id");
            jw.Write(user.mKakaoId);
            jw.WritePropertyName("user_no");
            jw.Write(user.mUserNo);
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            // The reply is handled by ResultShopList, named here as a string. The screen stays
            // locked until that method unlocks it.
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultShopList", "ShowMessageRetry", true);
        }

        private void ResultShopList(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];
            if (status != 200)
            {
                // When the common handler takes the status, this returns before onShopListLoaded,
                // so the callback is not called for that reply. Other errors show a popup and
                // still call it.
                if (NetErrorManager.CheckCommonError(status))
                {
                    return;
                }
                Popup.ShowUpFader("error ResultShopList " + status.ToString(), Popup.Type.OK);
            }
            else
            {
                LitJson.JsonData data = res.output["data"]["products"];
                int count = data.Count;
                var items = new ShopItemData[count];
                for (int i = 0; i < count; i++)
                {
                    var item = new ShopItemData();
                    item.sortNo = (int)data[i]["sort_no"];
                    item.productCode = (string)data[i]["product_code"];
                    item.name = (string)data[i]["name"];
                    item.productType = (int)data[i]["product_type"];
                    item.targetNo = (int)data[i]["target_no"];
                    item.amount = (int)data[i]["amount"];
                    item.moneyType = (int)data[i]["money_type"];
                    item.primeCost = (int)data[i]["prime_cost"];
                    item.saleCost = (int)data[i]["sale_cost"];
                    item.bonus = (int)data[i]["bonus"];
                    items[i] = item;
                }
                SetData(items);
            }

            onShopListLoaded();
        }

        private void SetData(ShopItemData[] items)
        {
            int idx = 0;
            foreach (var item in items)
            {
                // Products fill the slots in server order from slot 0, so the list has to fit
                // within slots.Length.
                ItemSlot4BattleShop slot = slots[idx++];
                slot.onSelected = new ItemSlot4BattleShop.OnSelected(OnSelectedSlot);
                slot.SetData(item);

                // 이미 보유하고 있는지 확인
                foreach (var kv in GameInfo.Instance.mUserInfo.GetInventoryBattlePassive())
                {
                    // targetNo = itemInfoNo
                    if (item.targetNo == kv.Value.mItemInfoNo)
                    {
                        // A product counts as owned when its targetNo matches the mItemInfoNo of
                        // any battle passive item in the inventory.
                        slot.isHaveItem = true;
                        break;
                    }
                }
            }

            // In a boss raid, slots 3 and 4 are greyed and made untouchable whatever they hold.
            if (GlobalPlacement.Instance().isBossRaid)
            {
                slots[3].UnFocus();
                slots[4].UnFocus();
            }

            // The first product is selected only when at least one was loaded.
            if (idx > 0)
            {
                OnSelectedSlot(slots[0]);
            }

            // Slots past the last product are cleared. With four products, slots 4 and 5 get
            // SetData(null).
            for ( ;idx < slots.Length ;idx++ )
            {
                slots[idx].SetData(null);
            }
        }

        private void OnSelectedSlot(ItemSlot4BattleShop slot)
        {
            // Only one slot is selected at a time: the previous one is deselected before the new
            // one is stored.
            if (_currentSlot != null)
            {
                _currentSlot.SetSelect(false);
            }

            _currentSlot = slot;

            _currentSlot.SetSelect(true);

            txtName.text = slot.item.name;
            txtDesc.text = slot.itemForm.desc;
            // The format groups thousands and always keeps one digit, so 1234 shows as "1,234" and
            // 0 as "0".
            txtGold.text = slot.item.saleCost.ToString("###,##0");

            // 1 is cash, 2 is stars and 3 is gold. For any other value the icon keeps its previous
            // sprite.
            switch (slot.item.moneyType)
            {
                case 1:
                    moneyTypeIcon.spriteName = "common_global_info_mark_cash";
                    break;
                case 2:
                    moneyTypeIcon.spriteName = "common_global_info_mark_star";
                    break;
                case 3:
                    moneyTypeIcon.spriteName = "common_global_info_mark_gold";
                    break;
            }
            moneyTypeIcon.MakePixelPerfect();

            // Owned items get the disabled buy-button sprite. OnBuy still enforces the rule
            // separately.
            if (slot.isHaveItem)
            {
                btnBuy.spriteName = "battleshop_btn_use_dis";
            }
            else
            {
                btnBuy.spriteName = "battleshop_btn_use_up";
            }

            ATManager.getInstance().ShowSubContent();
        }

        private void OnBuy(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
                return;
            }

            // During a tutorial an owned item may be bought again.
            if (_currentSlot.isHaveItem && !ATManager.getInstance().IsTutorialPlaying())
            {
                Popup.Show(DataString.Get("BATTLESHOP_ALREADYHAVE"));
                return;
            }

            // Item number 10114 cannot be bought during a boss raid.
            if (GlobalPlacement.Instance().isBossRaid && _currentSlot.itemForm.itemNo == 10114)
            {
                Popup.Show(DataString.Get("BOSSRAID_CANT_ITEM"));
                return;
            }

            // Only star (2) and gold (3) prices are handled here. For any other money type nothing
            // happens.
            switch (_currentSlot.item.moneyType)
            {
                case 2:
                    // The price is compared with the cached balance. A short balance offers the
                    // star shop instead of buying.
                    if (_currentSlot.item.saleCost > GameInfo.Instance.mUserInfo.mStar)
                    {
                        Popup p = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
                        p.clickOk = new PopupBase.ResultHandler(PopupCashShop.ShowStar);
                    }
                    else
                    {
                        Popup.Show(DataString.Get("BATTLE_SHOP_BUY_STAR",
                            "<>NAME<>", _currentSlot.item.name,
                            "<>GOLD<>", _currentSlot.item.saleCost.ToString("###,###")),
                            Popup.Type.OKCANCEL).clickOk = new PopupBase.ResultHandler(BuyItem);
                    }
                    break;
                case 3:
                    if (_currentSlot.item.saleCost > GameInfo.Instance.mUserInfo.mGold)
                    {
                        Popup p = Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL);
                        p.clickOk = new PopupBase.ResultHandler(PopupCashShop.ShowGold);
                    }
                    else
                    {
                        Popup.Show(DataString.Get("BATTLE_SHOP_BUY_GOLD",
                            "<>NAME<>", _currentSlot.item.name,
                            "<>GOLD<>", _currentSlot.item.saleCost.ToString("###,###")),
                            Popup.Type.OKCANCEL).clickOk = new PopupBase.ResultHandler(BuyItem);
                        ATManager.getInstance().ShowSubContent();
                    }
                    break;
            }
        }

        private void BuyItem()
        {
            LitJson.JsonWriter jw = null;
            // The tag "1" or "2" stored with the BuyItem argument later tells ResultItemBuy
            // whether to log a star or a gold change.
            if (_currentSlot.item.moneyType == 2) // star
            {
                GrowthyController.SetArg("BuyItem", "1", "G003", _currentSlot.item.productCode, _currentSlot.item.primeCost);	
                // Command 3520 buys with stars and 3510 with gold. The writer from
                // GetDefaultJsonWriter gets the product fields below and is closed with
                // WriteObjectEnd.
                jw = NetUtil.GetDefaultJsonWriter(3520);
            }
            else if (_currentSlot.item.moneyType == 3) //gold
            {
                GrowthyController.SetArg("BuyItem", "2", "G003", _currentSlot.item.productCode, _currentSlot.item.primeCost);
                jw = NetUtil.GetDefaultJsonWriter(3510);
            }
            jw.WritePropertyName("product_code");
            jw.Write(_currentSlot.item.productCode);
            jw.WritePropertyName("count");
            jw.Write(1);
            jw.WritePropertyName("market");
            jw.Write("GOOGLE");
            jw.WritePropertyName("package_type");
            jw.Write(0);
            jw.WritePropertyName("location");
            jw.Write(LGExtension.countryCode);
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            // The reply goes to ResultItemBuy by name, and the screen stays locked until that
            // method unlocks it.
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultItemBuy", "ShowMessageItemBuy", true);
            ATManager.getInstance().ShowSubContent();
        }

        private void ResultItemBuy(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                {
                    return;
                }
                Popup.ShowUpFader("error ResultItemBuy " + status.ToString(), Popup.Type.OK);
            }
            else
            {
                // The old balance is kept so the log below can record the change. The new balance
                // comes from the server, not from subtracting the price.
                int beforeMoney = 0;

                if (_currentSlot.item.moneyType == 2) // star
                {
                    beforeMoney = GameInfo.Instance.mUserInfo.mStar;
                    GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
                }
                else if (_currentSlot.item.moneyType == 3) // gold
                {
                    beforeMoney = GameInfo.Instance.mUserInfo.mGold;
                    GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
                }

                ItemInfo item = null;
                int itemNo = (int)res.output["data"]["item_no"];
                // With item_no 0 no item is updated, and ownership is left as it was.
                if (itemNo != 0)
                {
                    int count = (int)res.output["data"]["count"];
                    item = GameInfo.Instance.mUserInfo.GetItem(itemNo);
                    if (item == null)
                    {
                        item = GameInfo.Instance.mUserInfo.AddNewItem(itemNo,
                           (int)res.output["data"]["item_info_no"]);
                    }
                    // The server's count replaces the local count rather than adding to it.
                    item.mCount = count;
                }

                if (item != null && item.mCount > 0)
                    _currentSlot.isHaveItem = true;

                ESoundManager.Instance.Play("event_22");
                GameInfo.Instance.mUserInfo.mAchieve.itemBuy++;

                // Re-selecting the same slot refreshes the labels and switches the buy button to
                // the disabled sprite if the item is now owned.
                OnSelectedSlot(_currentSlot);

                // The completion popup and the money log run only when ShowSubContent returns
                // false. Otherwise the BuyItem argument stays stored.
                if (!ATManager.getInstance().ShowSubContent())
                {
                    Popup.Show(DataString.Get("ITEM_BUY_COMPLET",
                        "<>NAME<>", _currentSlot.item.name,
                        "<>EA<>", _currentSlot.item.amount), Popup.Type.OK);

                    ProductData p = GrowthyController.GetArg("BuyItem");

                    if (p != null)
                    {
                        int money = 0;
                        if (p.tag.Equals("1"))
                        {
                            // The difference is negative for a purchase: a star balance going from
                            // 500 to 300 logs -200.
                            money = GameInfo.Instance.mUserInfo.mStar - beforeMoney;
                        }
                        else
                        {
                            money = GameInfo.Instance.mUserInfo.mGold - beforeMoney;
                        }

                        GrowthyController.SendGrowthyMoneyLog(p.tag, p.mrsl, p.pCode, "BuyItem", money);
                        GrowthyController.RemoveArg("BuyItem");
                    }
                }
            }
        }
    }
}
