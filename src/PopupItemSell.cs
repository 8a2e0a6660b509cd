/*
 * Sells an owned item for gold. Show adds popup_item_sell under Camera, and SetData keeps the
 * ItemInfo and shows its name, prompt and unit sell price. OnSell sells one and OnAllSell the
 * whole cached stack through SellItem, which locks the screen and posts ITEM_SELL. ResultItemSell
 * unlocks, takes the new gold and item count from the reply, refreshes the inventory, reports the
 * amount sold and raises onSelledItem. It then bumps the sell achievement, logs the change and
 * closes.
 */
using UnityEngine;
using LitJson;
using AssemblyCSharp;

public class PopupItemSell : PopupBase {
    public UISprite icon;
    public UILabel txtName;
    public UILabel txtDesc;
    public UILabel sellMemt;
    public UILabel txtGold;

    /// <summary>
    /// ResultItemSell invokes this without a null check, so the caller must assign it before a sale
    /// completes.
    /// </summary>
    [HideInInspector]
    public OnSelledItem onSelledItem;

    public delegate void OnSelledItem(ItemInfo item);

    ItemInfo _item;

    public static PopupItemSell Show (ItemInfo item) {
		GameObject obj = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(obj, Resources.Load("UI/popup_item_sell") as GameObject);
		
		PopupItemSell script = go.GetComponent<PopupItemSell>();
        script.SetData(item);
        return script;
	}

    public void SetData (ItemInfo item) {
        SetBase (this);
        _item = item;

        thumbnailLoader.setIconAtlas(ref icon);
        icon.spriteName = item.mForm.icon;
        icon.MakePixelPerfect();
        txtName.text = item.mForm.name;
        sellMemt.text = DataString.Get ("SELL_ITEM","<>NAME<>", item.mForm.name);
        // Shows the per-unit sell price with thousands grouping, not the total for the whole
        // stack.
        txtGold.text = item.mForm.sellGold.ToString("###,##0");
    }
    
    void OnCancel () {
        ClosePopup();
    }

    void OnSell () {
        if (isClosed) return;

        SellItem (1);
    }
    
    void OnAllSell () {
        if (isClosed) return;

        // Sells the whole stack, using the count cached at the time of the click.
        SellItem (_item.mCount);
    }

    void SellItem (int cnt) {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter ( (int)Protocol.ITEM_SELL );
        // The server identifies the owned item by mItemInfoNo, not by its form id.
        writer.WritePropertyName("item_info_no"); 	writer.Write(_item.mItemInfoNo);
        writer.WritePropertyName("item_cnt"); 	writer.Write(cnt);
        writer.WritePropertyName("location");		writer.Write(LGExtension.countryCode);
        writer.WriteObjectEnd();
        
        ScreenLock.Instance.Lock();
        Connector.Instance.Query ( writer.ToString(), gameObject, "ResultItemSell", "ShowMessageItemBuy", true );
    }
    
    void ResultItemSell (Result res) {
        ScreenLock.Instance.UnLock();
        
        int status = (int)res.output["status"];
        // Non-common failures show the status and close the popup without touching gold or counts.
        if (status != 200) {
            if (NetErrorManager.CheckCommonError(status)) return;
            
            Popup.Show("error ResultItemSell " + status.ToString(), Popup.Type.OK);
            ClosePopup ();
            return;
        }
        
        int beforeGold = GameInfo.Instance.mUserInfo.mGold;
        GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
        
        // The amount sold is beforeCnt minus the returned count, so 5 before and 2 after reports
        // 3. The item log passes the negative difference, -3.
        int beforeCnt = _item.mCount;
        _item.mCount = (int)res.output["data"]["item_cnt"];
        // Refreshes the inventory entry after mCount has been updated from the reply.
        GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);
        
        Popup.Show(DataString.Get ("SHOP_SELL_COMPLETE", "<>NAME<>", _item.mForm.name, "<>EA<>", beforeCnt - _item.mCount), Popup.Type.OK);
        
        onSelledItem (_item);
        
        GameInfo.Instance.mUserInfo.mAchieve.itemSell++;
        ESoundManager.Instance.Play("event_23");

        // Logs the gold gained as the new gold minus the gold cached before the update.
        GrowthyController.SendGrowthyMoneyLog("2", "G007", string.Empty, "SellItem", GameInfo.Instance.mUserInfo.mGold - beforeGold);
        GrowthyController.SendGrowthyItemlLog("1", _item.mItemInfoNo.ToString(), string.Empty, (_item.mCount - beforeCnt), "ItemSell");
        
        ClosePopup ();
    }

    void Update() {
        // for Android device //
        ScreenLock.PushPopupStack(this);
        // Escape cancels through OnCancel only when this is the top popup and the lock image is
        // not showing.
        if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
        {
            ScreenLock._isBackKeyObject = this;
            ScreenLock._isBackKey = true;

            OnCancel();         
        }
    }

    void OnDisable()
    {
        // Processes the shared popup stack for this popup when it is disabled.
        ProcPopupStack(this);
    }
}
