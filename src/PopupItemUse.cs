/*
 * Shows a popup for one inventory item and, when the player confirms, sends a server request that
 * consumes it. Show builds the popup under the "Camera" object, and SetData fills the labels and
 * stores the item and hero that every later step reads. Use and use-all both go through UseItem,
 * which picks a request by item type. Each request locks the screen, and its result handler
 * unlocks it, writes the server's numbers into the shared user info, reports the changed items
 * through onUsedItem and closes the popup. Escape closes it the same way as cancel when it is the
 * top popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using ETM;
using ZALLEREX;

public class PopupItemUse : PopupBase
{
	
	[HideInInspector]
    public delegate void OnUsedItem(List<ItemInfo> items);

	public UISprite icon;
	public UILabel txtName;
	public UILabel txtDesc;
	public UILabel useMemt;
	public UISprite btnAllUse;


	/// <summary>
	/// Receives the items whose counts changed after a successful use. The result handlers call it
	/// with no null check, so it must be assigned before any request can succeed.
	/// </summary>
	[HideInInspector]
	public OnUsedItem onUsedItem;

	private ItemInfo _item;
	private HeroInfo _hero;
	/// <summary>
	/// Holds the hero from a hero-experience result. It is kept in a field because ShowHeroLvUp
	/// runs later, from the OK button of a message popup, after this popup has closed.
	/// </summary>
	private HeroInfo _heroLvUp;

	/// <summary>
	/// Loads the popup prefab from Resources, adds it as a child of the object named "Camera", and
	/// calls SetData before returning the component.
	/// </summary>
	public static PopupItemUse Show(ItemInfo item, HeroInfo hero)
	{	
		
		GameObject oCamera = GameObject.Find("Camera");
		
		GameObject oPopup = NGUITools.AddChild(oCamera, Resources.Load("UI/popup_item_use") as GameObject);
		PopupItemUse popup = oPopup.GetComponent<PopupItemUse>();
		
		popup.SetData(item, hero);
		
		return popup;
	}

	public void SetData(ItemInfo item, HeroInfo hero)
	{
		this.SetBase(this);	
		
		_hero = hero;
		
		_item = item;
		thumbnailLoader.setIconAtlas(ref icon);
		icon.spriteName = item.mForm.icon;
		icon.MakePixelPerfect();
		txtName.text = item.mForm.name;
		txtDesc.text = item.mForm.desc;
		
		useMemt.text = DataString.Get("USE_ITEM", "<>NAME<>", item.mForm.name);
		
		// Only the sprite changes here. OnAllUse repeats the IsAllUseable check, so pressing the
		// disabled-looking button does nothing.
		if(IsAllUseable())	btnAllUse.spriteName = "shop_btn_alluse_up";
		else				btnAllUse.spriteName = "shop_btn_alluse_dis";
	}

	/// <summary>
	/// Only point, star, AP and gold-box items can be used in bulk. BUNDLEBOX, RANDOMBOX, HEROEXP,
	/// MERBOX, STARBOX and any other type return false.
	/// </summary>
	bool IsAllUseable()
	{
		switch(_item.mForm.itemType)
		{
		case (int)ItemInfo.Type.POINT:
			return true;
		case (int)ItemInfo.Type.STAR:
			return true;
		case (int)ItemInfo.Type.AP:
			return true;
		case (int)ItemInfo.Type.GOLDBOX:
			return true;
		}
		
		return false;
	}

	void OnCancel()
	{
		if(isClosed)
			return;

		ClosePopup();
	}

	void OnUse()
	{
		if(isClosed)
			return;

		UseItem(1);
	}
	
	void OnAllUse()
	{
		if(isClosed)
			return;

		if(!IsAllUseable())
			return;
		
		// Passes the whole stack count. For AP items, OnUseApItem lowers it to what the missing AP
		// needs.
		UseItem(_item.mCount);

	}

	/// <summary>
	/// Only the point, star, AP and gold-box requests send cnt; the other requests carry no count
	/// field. A type that is not listed falls through, and nothing is sent.
	/// </summary>
	void UseItem(int cnt)
	{		
		switch(_item.mForm.itemType)
		{
		case (int)ItemInfo.Type.POINT:
			OnUsePointItem(cnt);
			break;
			
		case (int)ItemInfo.Type.STAR:
			OnUseStarItem(cnt);
			break;
			
		case (int)ItemInfo.Type.AP:			
			OnUseApItem(cnt);
			break;
			
		case (int)ItemInfo.Type.GOLDBOX:
			OnUseGoldBox(cnt);
			break;
			
		case (int)ItemInfo.Type.BUNDLEBOX:
			OnUseBundleBoxItem();
			break;
		
		case (int)ItemInfo.Type.RANDOMBOX:
			OnUseRandomBoxItem();
			break;
			
		case (int)ItemInfo.Type.HEROEXP:
			OnUseHeroExp();
			break;
			
		case (int)ItemInfo.Type.MERBOX:
			OnUseMerBox();
			break;
			
		case (int)ItemInfo.Type.STARBOX:
			OnUseStarBox();
			break;
		}
	}
	
	void OnUsePointItem(int cnt)
	{
		// Every request follows one pattern: a writer opened with a request code, its properties,
		// WriteObjectEnd, then Lock before Query. Query names the result handler on this game
		// object by string, so that string must stay in step with the handler's method name.
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(4010);
		writer.WritePropertyName("item_no");  writer.Write(_item.mItemNo);
		writer.WritePropertyName("item_cnt");  writer.Write(cnt);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultUsePointItem", "ShowMessageItemBuy", true);
	}

	/// <summary>
	/// Every result handler unlocks the screen first, so the early returns on error paths do not
	/// leave it locked. Common errors are left to NetErrorManager, and any other status is shown
	/// raw. On success the item count is taken from the server's item_cnt rather than reduced
	/// locally.
	/// </summary>
	void ResultUsePointItem(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];

		if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultUsePointItem " + status, Popup.Type.OK);
        }
		else
		{
			_item.mCount = (int)res.output["data"]["item_cnt"];
			
			GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);
			
			onUsedItem(new List<ItemInfo>(new ItemInfo[] { _item }));
			
			ClosePopup();
		}
	}
	

    void OnUseStarItem(int cnt)
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(3560);
        writer.WritePropertyName("item_no"); writer.Write(_item.mItemNo);
        writer.WritePropertyName("item_cnt"); writer.Write(cnt);
        writer.WritePropertyName("market"); writer.Write("GOOGLE");
        writer.WritePropertyName("location"); writer.Write(LGExtension.countryCode);
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultUseStarItem", "ShowMessageItemBuy", true);
    }

    void ResultUseStarItem(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultUseStarItem " + status, Popup.Type.OK);
        }
        else
        {
			// The star total before the update is kept so the money log receives the difference.
			// For example, 300 before and 350 after logs 50.
			int star = GameInfo.Instance.mUserInfo.mStar;
            GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
			
			// 그로씨 머니 로그 
			string itemType = "1"; string itemID = "G016"; int itemSeq = _item.mItemInfoNo;
			GrowthyController.SendGrowthyMoneyLog(itemType, itemID, itemSeq.ToString(), string.Empty, GameInfo.Instance.mUserInfo.mStar - star);
			
            _item.mCount = (int)res.output["data"]["item_cnt"];
            GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);

            onUsedItem(new List<ItemInfo>(new ItemInfo[] { _item }));

            ClosePopup();
        }
    }
	
    void OnUseApItem(int cnt)
    {
		// Works out how much AP is missing; a max of 100 with 40 current gives 60. Nothing is sent
		// when the result is zero or less.
		int apMax = (int)(GameInfo.Instance.mUserInfo.mApMax - GameInfo.Instance.mUserInfo.mAp);
		
		if(apMax <= 0)
		{
			Popup.Show(DataString.Get("AP_FULL"));
			return;
		}
		
		
		// For a bulk use the count restarts at 1 and grows while the AP given so far is below the
		// missing amount and more items remain. With exchnageCnt 25, 60 missing and 5 items: 25 <
		// 60 gives 2, 50 < 60 gives 3, and 75 stops the loop, so 3 are sent. An exchnageCnt of -1
		// keeps the count at 1, and the mCount check caps it at the stack size.
		if(cnt != 1)
		{
			cnt = 1;
			
			if(_item.mForm.exchnageCnt != -1)
			{
				for(; cnt*_item.mForm.exchnageCnt < apMax && _item.mCount > cnt; cnt++);
			}
		}
		
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(450);
        writer.WritePropertyName("item_no"); writer.Write(_item.mItemNo);
        writer.WritePropertyName("item_cnt"); writer.Write(cnt);
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultApItem", "ShowMessageItemBuy", true);
    }


    void ResultApItem(Result res)
    {
		ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultApItem " + status, Popup.Type.OK);
        }
        else
        {
			GameInfo.Instance.mUserInfo.mAp = (int)res.output["data"]["ap"];
			
			_item.mCount = (int)res.output["data"]["item_cnt"];
			GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);
			
			onUsedItem(new List<ItemInfo>(new ItemInfo[] { _item }));
			
			ClosePopup();
			
            // Counts one recovery per successful request, however many items it consumed.
            GameInfo.Instance.mUserInfo.mAchieve.apRecovery += 1;
		}
    }
	
    void OnUseGoldBox(int cnt)
    {
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(3565);
		writer.WritePropertyName("item_info_no"); writer.Write(_item.mItemInfoNo);
		writer.WritePropertyName("item_cnt"); writer.Write(cnt);
		writer.WritePropertyName("location"); writer.Write(LGExtension.countryCode);
		writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultUseGoldBox", "ShowMessageItemBuy", true);
    }	

    void ResultUseGoldBox(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultUseGoldBox " + status, Popup.Type.OK);
        }
        else
        {
			// Gold before the update is kept so the money log receives the gained amount.
			int gold = GameInfo.Instance.mUserInfo.mGold;
            GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
			
			// 그로씨 머니 로그 
			GrowthyController.SendGrowthyMoneyLog("2", "G016", "GoldBox", string.Empty, GameInfo.Instance.mUserInfo.mGold - gold);

            _item.mCount =(int)res.output["data"]["item_cnt"];
            GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);

            onUsedItem(new List<ItemInfo>(new ItemInfo[] { _item }));

            ClosePopup();
        }
    }

    void OnUseBundleBoxItem()
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(3580);
        writer.WritePropertyName("item_no"); writer.Write(_item.mItemNo);
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultBundleBoxitem", "ShowMessageItemBuy", true);
    }

    void ResultBundleBoxitem(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultBundleBoxitem " + status, Popup.Type.OK);
        }
        else
        {
            _item.mCount = (int)res.output["data"]["item_cnt"];
            GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);

            // Collects every granted item with a nonzero item_no; entries with item_no 0 are
            // skipped. The opened box itself is appended last, after the loop.
            List<ItemInfo> list = new List<ItemInfo>();

            JsonData jsonItems = res.output["data"]["items"];
            int getCnt = jsonItems.Count;

            string itemName = string.Empty;

            for (int i = 0; i < getCnt; i++)
            {
                int itemNo = (int)jsonItems[i]["item_no"];

                if (itemNo != 0)
                {
                    ItemInfo item = null;
					int cnt = (int)jsonItems[i]["item_cnt"];

                    // A granted item already in the inventory is reused; otherwise AddNewItem
                    // creates it from item_no and item_info_no. Either way its count is
                    // overwritten with the server total, not increased by add_cnt.
                    item = GameInfo.Instance.mUserInfo.GetItem(itemNo);

                    if (item == null)
                    {
                        item = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)jsonItems[i]["item_info_no"]);
                    }

                    item.mCount = cnt;

                    // Each entry appends ", name(add_cnt)", and Substring(2) later drops the
                    // leading separator. Items A with add_cnt 3 and B with 1 give ", A(3), B(1)",
                    // which becomes "A(3), B(1)".
                    itemName += ", " + item.mForm.name + "(" + (int)jsonItems[i]["add_cnt"] + ")";
                    list.Add(item);
                }
            }

            Popup.Show(DataString.Get("RECIVE_ITEM2", "<>ITEM<>", itemName.Substring(2)));

            list.Add(_item);
            onUsedItem(list);

            ClosePopup();
        }
    }

    void OnUseRandomBoxItem()
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(3590);
        writer.WritePropertyName("item_no"); writer.Write(_item.mItemNo);
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultRandomBoxitem", "ShowMessageItemBuy", true);
    }

    void ResultRandomBoxitem(Result res)
    {
        ScreenLock.Instance.UnLock();
        List<ItemInfo> list = new List<ItemInfo>();

        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultRandomBoxitem " + status, Popup.Type.OK);
        }
        else
        {
            // 아이템 갱신
            _item.mCount = (int)res.output["data"]["item_cnt"];
            GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);

            ItemInfo item = null;

            // The random box result describes at most one item under data.result. An item_no of 0
            // means no item is reported, so no message or log is sent for it.
            int itemNo = (int)res.output["data"]["result"]["item_no"];

            if (itemNo != 0)
            {
                int cnt = (int)res.output["data"]["result"]["item_cnt"];

                item = GameInfo.Instance.mUserInfo.GetItem(itemNo);

                if (item == null)
                {
                    item = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)res.output["data"]["result"]["item_info_no"]);
                }

                item.mCount = cnt;

                int addCnt = (int)res.output["data"]["result"]["add_cnt"];
                Popup.Show(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", addCnt));
				
				
				// 그로씨 아이템 로그 
				GrowthyController.SendGrowthyItemlLog("1", item.mItemInfoNo.ToString(), string.Empty, addCnt, "RandomBox");
            }

            // The list holds the opened box first, then the granted item.
            list.Add(_item);
            list.Add(item);
            onUsedItem(list);

            ClosePopup();
        }
    }

    void OnUseHeroExp()
    {

        // The max-level check runs locally before sending. A server status of 402 in ResultHeroExp
        // leads to the same message.
        if (_hero.mLevel >= _hero.mForm.maxLv)
        {
            Popup.Show(DataString.Get("MER_LV_MAX"));
            return;
        }

        JsonWriter writer = NetUtil.GetDefaultJsonWriter(580);
        writer.WritePropertyName("hero_no"); writer.Write(_hero.mHeroNo);

        writer.WritePropertyName("item_info_no"); writer.Write(_item.mItemInfoNo);
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultHeroExp", "ShowMessageItemBuy", true);
    }

    void ResultHeroExp(Result res)
    {
        ScreenLock.Instance.UnLock();        
        int status = (int)res.output["status"];

        if (status == 402)
        {
            Popup.Show(DataString.Get("MER_LV_MAX"));
            return;
        }

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultHeroExp " + status, Popup.Type.OK);
            return;
        }
       

        // Unlike the other handlers, this one lowers the count by one locally instead of reading
        // it from the response.
        _item.mCount--;
        GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);
        
        
        // The hero is looked up by the hero_no in the response, not taken from _hero. Its old exp
        // and level are kept to compute the gain and to detect a level-up.
        _heroLvUp = GameInfo.Instance.mUserInfo.GetHero((int)res.output["data"]["hero_no"]);
        
        int before_exp = _heroLvUp.mExp;
        int before_lv = _heroLvUp.mLevel;

        _heroLvUp.mExp = (int)res.output["data"]["exp"];
        _heroLvUp.mLevel = (int)res.output["data"]["level"];

        // AP values change only when the response data contains an "ap" key; ap_max is then read
        // along with it.
        if(((IDictionary)res.output["data"]).Contains("ap"))
        {
        	GameInfo.Instance.mUserInfo.mApMax = (int)res.output["data"]["ap_max"];
        	GameInfo.Instance.mUserInfo.mAp = (int)res.output["data"]["ap"];
        }

        // The gain is new exp minus old exp; 120 before and 180 after shows 60.
        int getExp = _heroLvUp.mExp - before_exp;

        if (before_lv < _heroLvUp.mLevel)
        {
			// 레벨업 A.C.E 로깅
			if(_heroLvUp.mLevel == 5 || _heroLvUp.mLevel == 6 || _heroLvUp.mLevel == 10 || _heroLvUp.mLevel == 11)
			{
				Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv" + _heroLvUp.mLevel);
				if(GameInfo.Instance.mUserInfo.isAfreeca())
					Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv" + _heroLvUp.mLevel + "_Afreeca");
				else if(GameInfo.Instance.mUserInfo.isGoogle())
					Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv" + _heroLvUp.mLevel + "_Google");
			}
			
            // On a level-up, ShowHeroLvUp is attached to the OK button, so the level-up messages
            // follow the experience message.
            Popup.Show(DataString.Get("HERO_EXP_UP", "<>NAME<>", _heroLvUp.mForm.name, "<>EXP<>", getExp)).clickOk = ShowHeroLvUp;
        }
        else
        {
            Popup.Show(DataString.Get("HERO_EXP_UP", "<>NAME<>", _heroLvUp.mForm.name, "<>EXP<>", getExp));
        }


        onUsedItem(new List<ItemInfo>(new ItemInfo[] { _item }));
        
        ClosePopup();
    }

    void ShowHeroLvUp()
    {
		// When the new level extends the battle item slots, that message opens first, then the
		// level-up message opens right after it.
		if(ItemButtonManager.IsExtendedItemSlot(_heroLvUp.mLevel))
		{
			Popup.Show(DataString.Get("BATTLE_ITEMSLOT_EXTENDED", 	"<>HERO<>", _heroLvUp.mForm.name, 
																	"<>EA<>", ItemButtonManager.GetBattleItemCnt(_heroLvUp.mLevel)));
		}
		
		Popup.Show(DataString.Get("BT_REWARD_LEVELUP", "<>NAME<>", _heroLvUp.mForm.name, "<>LV<>", _heroLvUp.mLevel));
	}

    void OnUseMerBox()
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(3610);
        writer.WritePropertyName("item_info_no"); writer.Write(_item.mItemInfoNo);
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultMerBox", "ShowMessageItemBuy", true);
    }

    void ResultMerBox(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        // Status 406 is handled before the common error check and shows the slot-full message.
        if (status == 406)
        {
            Popup.Show(DataString.Get("MER_SLOT_FULL2"));
            return;
        }

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultMerBox " + status, Popup.Type.OK);
            return;
        }

        _item.mCount = (int)res.output["data"]["item_cnt"];
        GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);

        // The mercenary is added with the server's ids, then its level, lp, exp and revival time
        // are copied from the response. Both new-mercenary flags are set to true.
        MercenaryInfo mer = GameInfo.Instance.mUserInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);

        mer.mLevel = (int)res.output["data"]["level"];
        mer.mLp = (int)res.output["data"]["lp"];
        mer.mExp = (int)res.output["data"]["exp"];
		mer.revivalTime =(int)res.output["data"]["revive_dt"];
		
		GameInfo.Instance.hasNewMer = true;
		mer.isNewMer = true;
		
        PopupMerInfo.Show(mer, false);
        Popup.Show(DataString.Get("USE_MER_BOX", "<>NAME<>", mer.mForm.name));
		
        onUsedItem(new List<ItemInfo>(new ItemInfo[] { _item }));

        ClosePopup();
    }

    void OnUseStarBox()
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(3600);
        writer.WritePropertyName("item_info_no"); writer.Write(_item.mItemInfoNo);
        writer.WritePropertyName("market"); writer.Write("GOOGLE");
        writer.WritePropertyName("location"); writer.Write(LGExtension.countryCode);
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultStarBox", "ShowMessageItemBuy", true);
    }

    void ResultStarBox(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show("error ResultStarBox " + status, Popup.Type.OK);

        }
        else
        {
			// Stars before the update are kept so the money log receives the difference. The
			// message shows add_star from the response.
			int star = GameInfo.Instance.mUserInfo.mStar;
            GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
			
			// 그로씨 머니 로그 
			GrowthyController.SendGrowthyMoneyLog("1", "G016", "StarBox", string.Empty, GameInfo.Instance.mUserInfo.mStar - star);
			
            _item.mCount = (int)res.output["data"]["item_cnt"];
            GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);

            Popup.Show(DataString.Get("USE_STAR_BOX", "<>EA<>", (int)res.output["data"]["add_star"]));

            onUsedItem(new List<ItemInfo>(new ItemInfo[] { _item }));

            ClosePopup();

        }
    }

		
	void Update()
	{
		// Pushes this popup onto the popup stack every frame; OnDisable hands it to ProcPopupStack
		// when the popup goes away.
		ScreenLock.PushPopupStack(this);
		
		// Escape acts only when this is the top popup and the screen lock image is not shown. The
		// back-key flags are set before OnCancel runs.
		if(Input.GetKeyUp(KeyCode.Escape))	
		{
			if(ScreenLock.IsTopPopup(this))
			{
				if(!ScreenLock.Instance.isLockedImg())
				{
					ScreenLock._isBackKeyObject = (Object)this;
					ScreenLock._isBackKey = true;
					OnCancel();
				}
			}
		}
	}
	
	void OnDisable()
	{
		ProcPopupStack(this);
	}	
}
