/*
 * Confirms the purchase of one shop item. Show adds popup_item_buy under Camera, and SetData
 * resolves the item form from targetNo and picks the cost icon by moneyType. OnBuyClick checks the
 * user's balance for star, gold and point prices, offering the star or gold shop when the user is
 * short. It then routes to OnBuyPoint, to OnBuyGold for a star-priced productType 2, or to
 * OnBuyNormal. Each request locks the screen, and its Result handler unlocks it, updates cached
 * balances and inventory, raises PopupComplete where coded, logs the currency change and closes
 * the popup.
 */
using UnityEngine;
using LitJson;
using AssemblyCSharp;

public class PopupItemBuy : PopupBase {
    public UISprite icon;
    public UILabel txtName;
    public UILabel txtDesc;
    public UILabel txtPrice;
    public UILabel txtMent;
    public UISprite costIcon;

    /// <summary>
    /// _info is the shop entry being bought, and _item is the item form looked up from its
    /// targetNo.
    /// </summary>
    ShopItemData _info;       //아이템 정보
    DataFormItem _item;       //전체 아이템 정보
    /// <summary>
    /// Receives the bought ItemInfo, or null when the reply's item_no is 0.
    /// </summary>
    [HideInInspector]
    public ResultHandler PopupComplete;

    public delegate void ResultHandler(ItemInfo item);

    /// <summary>
    /// Adds the popup_item_buy prefab under the Camera object and fills it from the shop entry.
    /// </summary>
    public static PopupItemBuy Show (ShopItemData item) {
		GameObject obj = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(obj, Resources.Load("UI/popup_item_buy") as GameObject);
		
		PopupItemBuy script = go.GetComponent<PopupItemBuy>();
        script.SetData(item);
        return script;
	}

    void SetData (ShopItemData item) {
        SetBase (this);
        _info = item;
        _item = GameData.Instance.mItems.Get(_info.targetNo);
        
        thumbnailLoader.setIconAtlas(ref icon);
        icon.spriteName = _item.icon;
        icon.MakePixelPerfect();
        txtName.text = _item.name;
        
        // moneyType is read as 1 cash, 2 star, 3 gold and 4 mileage. Any other value leaves the
        // icon as set in the prefab.
        if (_info.moneyType == 1) {			//cash
            costIcon.spriteName = "ui_popup_cash_bg";
        } else if (_info.moneyType == 2) {	//star
            costIcon.spriteName = "ui_popup_star_bg";
        } else if (_info.moneyType == 3) {	//gold
            costIcon.spriteName = "ui_popup_gold_bg";
        } else if (_info.moneyType == 4) {
            costIcon.spriteName = "ui_popup_mileage_bg";
        }
        
        
        // The ###,##0 format groups thousands and always prints at least one digit, so 12500
        // becomes 12,500 with a comma separator and 0 stays 0.
        txtPrice.text = _info.saleCost.ToString ("###,##0");
        
        // The <>NAME<> token is filled from the shop entry's name, not from the item form's name.
        txtMent.text = DataString.Get ("BUY_ITEM", "<>NAME<>", _info.name);
    }
    
    /// <summary>
    /// Reached from the insufficient-stars dialog; it opens the star cash shop and closes this
    /// popup.
    /// </summary>
    void ShowStarShop () {
        PopupCashShop.ShowStarCashShop();
        ClosePopup();
    }
    
    void ShowGoldShop () {
        PopupCashShop.ShowGoldShop();
        ClosePopup();
    }

    
    void OnExitClick (GameObject go) {
        ClosePopup ();
    }

    public void OnBuyClick (GameObject go) {
        // Balance checks use the cached user info. Only a price strictly above the balance blocks,
        // so a cost of 100 with exactly 100 stars passes.
        if (isClosed) return;

        // 재화 보유 체크 //
        if (_info.moneyType == 2) {						//재화가 star
            if (_info.saleCost > GameInfo.Instance.mUserInfo.mStar) {
                Popup pop = Popup.Show(DataString.Get ("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
                pop.clickOk = new PopupBase.ResultHandler(ShowStarShop);
                return;
            }
        } else if (_info.moneyType == 3) { 				//재화가 gold
            if (_info.saleCost > GameInfo.Instance.mUserInfo.mGold) {
                Popup pop = Popup.Show(DataString.Get ("SHOP_NOGOLD"), Popup.Type.OKCANCEL);
                pop.clickOk = new PopupBase.ResultHandler(ShowGoldShop);
                return;
            }
        } else if (_info.moneyType == 4) { //재화 체크
            // A point shortage only shows a message; unlike stars and gold, no shop is offered.
            if (_info.saleCost > GameInfo.Instance.mUserInfo.point) {
                Popup.Show (DataString.Get ("SHOP_NOPOINT") );
                return;
            }
        }
        /// 구매 처리 
        if (_info.moneyType == 4)
            OnBuyPoint();
        else if (_info.moneyType == 2 && _info.productType == 2) //실버 상품
            OnBuyGold();
        else 
            OnBuyNormal();
    }
    
    /// <summary>
    /// Sends request 3550 for one unit and stores tracking args under the key BuyGold, which
    /// ResultGoldBuy reads back and removes.
    /// </summary>
    void OnBuyGold () {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter ( 3550 );
        writer.WritePropertyName("product_code"); 		writer.Write(_info.productCode);
        writer.WritePropertyName("count"); 				writer.Write(1);
        writer.WritePropertyName("market");  			writer.Write("GOOGLE");
        writer.WritePropertyName("location");			writer.Write(LGExtension.countryCode);
        writer.WriteObjectEnd();
        
        ScreenLock.Instance.Lock();
        Connector.Instance.Query ( writer.ToString(), gameObject, "ResultGoldBuy", "ShowMessageItemBuy", true );
        GrowthyController.SetArg("BuyGold", "2", "U001", _info.productCode, _info.primeCost);
    }
    
    void ResultGoldBuy (Result res) {
        ScreenLock.Instance.UnLock();
        
        int status = (int)res.output["status"];
        if (status != 200) {
            string param = " status=" + status;
            // The failure is logged with its status before the common-error check, so common
            // errors are recorded too.
            LGExtension.Instance.SendNeloLogWithLogLevel("BuyGold", "PopupItemBuy->ResultGoldBuy(Server)", 3, param, string.Empty);
            if (NetErrorManager.CheckCommonError(status)) return;
            
            Popup.Show("error ResultGoldBuy " + status.ToString(), Popup.Type.OK);
            OnExitClick(null);
            return;
        }
        
        // Gold gained is the server's new gold minus the cached value taken here. For example,
        // 1,000 before and 6,000 returned reports 5,000.
        int beforeGold = GameInfo.Instance.mUserInfo.mGold;
        GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
        GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
        
        ESoundManager.Instance.Play("event_22");
        Popup.Show( DataString.Get ("GOLD_BUY_CMPT", "<>GOLD<>", GameInfo.Instance.mUserInfo.mGold - beforeGold) );
        ProductData data = GrowthyController.GetArg("BuyGold");
        if (data != null)
        {
            GrowthyController.SendGrowthyMoneyLog(data.tag, data.mrsl, data.pCode, "BuyGold", GameInfo.Instance.mUserInfo.mGold - beforeGold);
            GrowthyController.RemoveArg("BuyGold");
        }
        
        OnExitClick(null);
    }
    
    void OnBuyPoint() {

    }
    
    /// <summary>
    /// Follows the ResultItemBuy pattern but leaves balances and the achievement counter untouched.
    /// </summary>
    void ResultItemPointBuy (Result res) {
        ScreenLock.Instance.UnLock();
        
        int status = (int)res.output["status"];
        if (status != 200) {
            if (NetErrorManager.CheckCommonError(status)) return;
            
            Popup.Show("error ResultItemPointBuy " + status.ToString(), Popup.Type.OK);
            OnExitClick(null);
            return;
        }
        
        Popup.Show(DataString.Get ("ITEM_BUY_COMPLET", "<>NAME<>", _item.name, "<>EA<>", _info.amount), Popup.Type.OK);
        
        ItemInfo item = null;
        // An item_no of 0 means no inventory change. Otherwise the reply's count replaces the
        // cached count, and a new entry is added when the user lacked the item.
        int itemNo = (int)res.output["data"]["item_no"];		//있을 때만..
        if (itemNo != 0) {
            int count = (int)res.output["data"]["count"];
            
            item = GameInfo.Instance.mUserInfo.GetItem(itemNo);
            if (item == null) {
                item = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)res.output["data"]["item_info_no"]);
            }
            item.mCount = count;
        }
        
        ESoundManager.Instance.Play("event_22");
        if (PopupComplete != null) PopupComplete(item);
        
        OnExitClick(null);
    }
    
    /// <summary>
    /// Chooses protocol and tracking tag by currency: star uses PRODUCT_BUY_2 with tag 1, and gold
    /// uses PRODUCT_BUY with tag 2. Both send one unit with package_type 0.
    /// </summary>
    void OnBuyNormal() {
        JsonWriter writer = null;

        if (_info.moneyType == 2) {					//star
            GrowthyController.SetArg("OnBuyNormal", "1", "U006", _info.productCode, _info.primeCost);
            writer = NetUtil.GetDefaultJsonWriter ( (int)Protocol.PRODUCT_BUY_2 );
        } else if (_info.moneyType == 3) {			//gold
            GrowthyController.SetArg("OnBuyNormal", "2", "U006", _info.productCode, _info.primeCost);
            writer = NetUtil.GetDefaultJsonWriter ( (int)Protocol.PRODUCT_BUY );
        }
        
        writer.WritePropertyName("product_code"); 		writer.Write(_info.productCode);
        writer.WritePropertyName("count"); 				writer.Write(1);
        writer.WritePropertyName("market");
        writer.Write("GOOGLE");
        writer.WritePropertyName("package_type");
        writer.Write(0);
        writer.WritePropertyName("location");			writer.Write(LGExtension.countryCode);
        writer.WriteObjectEnd();
        
        ScreenLock.Instance.Lock();
        Connector.Instance.Query ( writer.ToString(), gameObject, "ResultItemBuy", "ShowMessageItemBuy", true );
    }
    
    void ResultItemBuy (Result res) {
        ScreenLock.Instance.UnLock();
        
        int status = (int)res.output["status"];
        if (status != 200) {
            if (NetErrorManager.CheckCommonError(status)) return;
            
            Popup.Show("error ResultItemBuy " + status.ToString(), Popup.Type.OK);
            OnExitClick(null);
            return;
        }
        
        // before holds the old balance of the currency spent, so the logged amount is the change
        // in that currency.
        int before = 0;
        if (_info.moneyType == 2) {			//star
            before = GameInfo.Instance.mUserInfo.mStar;
            GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
        } else if (_info.moneyType == 3) {	//gold
            before = GameInfo.Instance.mUserInfo.mGold;
            GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
        }
        
        Popup.Show(DataString.Get ("ITEM_BUY_COMPLET", "<>NAME<>", _item.name, "<>EA<>", _info.amount), Popup.Type.OK);
        
        ItemInfo item = null;
        // Same inventory rule as the point purchase: the count from the reply overwrites the
        // cached count rather than being added to it.
        int itemNo = (int)res.output["data"]["item_no"];		//있을 때만..
        if (itemNo != 0) {
            int count = (int)res.output["data"]["count"];
            
            item = GameInfo.Instance.mUserInfo.GetItem(itemNo);
            
            if (item == null) {
                item = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)res.output["data"]["item_info_no"]);
            }
            
            item.mCount = count;
        }
        
        // Counts one purchase per successful reply, whatever the amount bought.
        GameInfo.Instance.mUserInfo.mAchieve.itemBuy++;
        
        ESoundManager.Instance.Play("event_22");
        ProductData data = GrowthyController.GetArg("OnBuyNormal");
        if (data != null)
        {
            // Tag 1 was stored for star purchases, so the star change is logged; any other tag
            // logs the gold change. The change is new minus old, which is negative after spending.
            if (data.tag.Equals("1"))
            {
                GrowthyController.SendGrowthyMoneyLog(data.tag, data.mrsl, data.pCode, "BuyItem", GameInfo.Instance.mUserInfo.mStar - before);
            }
            else
            {
                GrowthyController.SendGrowthyMoneyLog(data.tag, data.mrsl, data.pCode, "BuyItem", GameInfo.Instance.mUserInfo.mGold - before);
            }
            GrowthyController.RemoveArg("OnBuyNormal");
        }
        
        if (PopupComplete != null) PopupComplete(item);
        OnExitClick(null);
    }

    void Update() {
        // for Android device //
        ScreenLock.PushPopupStack(this);
        // Back key handling mirrors the other popups but closes directly, without raising
        // PopupComplete.
        if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
        {
            ScreenLock._isBackKeyObject = this;
            ScreenLock._isBackKey = true;

            ClosePopup();
        }
    }

    void OnDisable()
    {
        // Processes the shared popup stack for this popup when it is disabled.
        ProcPopupStack(this);
    }
}
