/*
 * Read-only popup describing an item form: its icon, name, description, type label and sell price.
 * Both Show overloads add popup_item_info under Camera and pass a DataFormItem to SetData, the
 * ItemInfo overload passing its mForm. The price appears only when sellYN is 1 and IsSellableItem
 * accepts the type; otherwise the CANT_SELL text is shown. OnClose, from the button or back key,
 * raises popupClosed before closing.
 */
using UnityEngine;

public class PopupItemInfo : PopupBase {
    public UISprite icon;
    public UILabel txtName;
    public UILabel txtDesc;
    public UILabel txtKind;
    public UILabel txtGold;

    [HideInInspector]
    public ResultHandler popupClosed;

    public static PopupItemInfo Show (ItemInfo item) {
		GameObject obj = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(obj, Resources.Load("UI/popup_item_info") as GameObject);
		
		PopupItemInfo script = go.GetComponent<PopupItemInfo>();
        script.SetData(item.mForm);
        return script;
	}
    
    public static PopupItemInfo Show (DataFormItem item) {
        GameObject obj = GameObject.Find("Camera");
        GameObject go = NGUITools.AddChild(obj, Resources.Load("UI/popup_item_info") as GameObject);
        
        PopupItemInfo script = go.GetComponent<PopupItemInfo>();
        script.SetData(item);
        return script;
	}

    public void SetData (DataFormItem item) {
        SetBase (this);

        thumbnailLoader.setIconAtlas(ref icon);
        icon.spriteName = item.icon;
        icon.MakePixelPerfect();
        txtName.text = item.name;
        txtDesc.text = item.desc;
        if (item.sellYN == 1 && IsSellableItem(item.itemType)) {
            // Shows the raw sellGold number with a GOLD suffix, without thousands grouping.
            txtGold.text = item.sellGold + " GOLD";
        } else {
            txtGold.text = DataString.Get ("CANT_SELL") ;
        }
        
        // The type label key is ITEM_TYPE_ followed by the type number, so type 3 looks up
        // ITEM_TYPE_3.
        txtKind.text = DataString.Get ("ITEM_TYPE_" + item.itemType);
    }

    /// <summary>
    /// Returns false for each of the eleven listed types and true for any other type, including
    /// unknown ones.
    /// </summary>
    bool IsSellableItem(int itemType) {
        if (itemType == (int)Item.Type.PIECE)           return false;   // 뽑기캐쉬 //
        if (itemType == (int)Item.Type.JEWEL)           return false;   // 보석 //
        if (itemType == (int)Item.Type.NFSKILL_UPGRADE) return false;   // NF스킬강화 캐쉬 //
        if (itemType == (int)Item.Type.NFSTAT_UPGRADE)  return false;   // NF능력치강화 캐쉬 //
        if (itemType == (int)Item.Type.FIXED_BOX)       return false;   // 고정상자  //
        if (itemType == (int)Item.Type.CAT_PROVISION)   return false;   // 고양이 식량  //
        if (itemType == (int)Item.Type.CAT_CANDY)       return false;   // 고양이 간식  //
        if (itemType == (int)Item.Type.CAT_CAT_LEVELUP) return false;   // 고양이 성장킷  //
        if (itemType == (int)Item.Type.CAT_VITALITY)    return false;   // 고양이 활력제  //
        if (itemType == (int)Item.Type.CASH_NFSKILL_UPGRADE) return false;  // *NF스킬강화 캐쉬 //
        if (itemType == (int)Item.Type.CASH_NFSTAT_UPGRADE)  return false;  // *NF능력치강화 캐쉬 //
        return true;
    }

    void OnClose () {
        // The isClosed guard stops popupClosed being raised a second time after the popup has
        // closed.
        if (isClosed) return;
        
        if (popupClosed != null) popupClosed();
        
        ClosePopup();
    }

    void Update() {
        // for Android device //
        ScreenLock.PushPopupStack(this);
        // Escape closes through OnClose, so popupClosed also fires on the back key.
        if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
        {
            ScreenLock._isBackKeyObject = this;
            ScreenLock._isBackKey = true;

            OnClose();      
        }
    }

    void OnDisable()
    {
        ProcPopupStack(this);
    }
}
