/*
 * Lists the player's limit-break items for one mercenary or hero and lets the player pick one. The
 * pick is then handed to the limit-break popup, or the player can instead reset earlier limit
 * breaks for stars. A reset runs in stages: ResetLimitBreak loads shop data, ShowResetMent asks
 * for confirmation with the price, OnReset checks stars and sends the request, and ResultReset
 * clears the stats. OnReset and ResultReset use the mercenary whenever _mer is set. Both paths
 * pass clickOk along.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using ETM;

public class PopupLimitBreakItem : PopupBase
{
	
	public UIGrid itemGrid;
	public GameObject prefabItemSlot;
	public UISprite btnReset;
	
	MercenaryInfo 	_mer;
	HeroInfo 		_hero;
	HeroItemSlot 	_currentSlot;
	
	
	public static PopupLimitBreakItem Show(MercenaryInfo mer, HeroInfo hero)
	{	
		
		GameObject oCamera = GameObject.Find("Camera");
		
		GameObject oPopup = NGUITools.AddChild(oCamera, Resources.Load("UI/popup_limitBreakItem") as GameObject);
		PopupLimitBreakItem popup = oPopup.GetComponent<PopupLimitBreakItem>();
		

		
		popup.SetData(mer, hero);
		
		return popup;
	}
	
	public void SetData(MercenaryInfo mer, HeroInfo hero)
	{
		this.SetBase(this);			
		
		_mer 	= mer;
		_hero 	= hero;
		
		
		// The reset button only changes its look when no limit breaks have been applied.
		// ResetLimitBreak repeats the same check before doing anything.
		if((_mer != null && _mer.limitBreakCount <= 0) || (_hero != null && hero.limitBreakCount <= 0))
		{
			btnReset.spriteName = "btn_limit_reset_dis";
		}
		
		SetBag((int)ItemInfo.Type.LIMITBREAK);		
	}
	
	void SetBag(int type)
	{
        UserInfo mUserInfo = GameInfo.Instance.mUserInfo;
        // Destroy takes effect at the end of the frame, so the children are also detached at once;
        // otherwise Reposition would still lay out the old slots.
        foreach(Transform item in itemGrid.transform) 
        {
            GameObject.Destroy(item.gameObject);
        }
        itemGrid.transform.DetachChildren(); 
        
        int cnt = 0;
        // Only items of the given type get a slot, and null entries are skipped.
        foreach(KeyValuePair<int, ItemInfo> itemPair in mUserInfo.GetInventory())
        {
        	if(itemPair.Value == null)
        		continue;
        	
        	if(itemPair.Value.mForm.itemType != type)
        		continue;
        	
			GameObject oItem = Instantiate(prefabItemSlot) as GameObject;
			oItem.transform.parent = itemGrid.gameObject.transform;
			oItem.transform.localScale = new Vector3(1, 1, 1);
			oItem.transform.localPosition = new Vector3(0, 0, -2);
			
            HeroItemSlot slot = oItem.GetComponent<HeroItemSlot>();

            slot.main = gameObject;
            itemPair.Value.mCount4Battle = itemPair.Value.mCount;
            slot.useBattleCount = false;
            slot.SetData(itemPair.Value);
            ++cnt;
        }
        
		itemGrid.Reposition();
	}

	/// <summary>
	/// Keeps at most one slot selected: the previous one is cleared before the new one is marked.
	/// </summary>
	void OnClickSlot(HeroItemSlot slot)
	{
		if(_currentSlot != null)
			_currentSlot.SetSelect(false);
			
		_currentSlot = slot;
		_currentSlot.SetSelect(true);
	}

    void ShowResetMent()
    {
        // Releases the lock taken in ResetLimitBreak once the shop data has loaded.
        ScreenLock.Instance.UnLock();

		// MetaData.limitBreakResetSale is both the price shown here and the star amount that
		// OnReset checks.
		Popup.Show(DataString.Get("LB_RESET", "<>STAR<>", MetaData.limitBreakResetSale), Popup.Type.OKCANCEL).clickOk = OnReset;
    }

    void OnReset()
    {
        // With too few stars, the star shop is offered instead of sending the request.
        if (GameInfo.Instance.mUserInfo.mStar < MetaData.limitBreakResetSale)
        {
            Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
            return;
        }

        JsonWriter writer;
        
        // A mercenary reset uses one request code with mercenary_no; a hero reset uses another
        // with hero_no.
        if(_mer != null)
        {
        	writer = NetUtil.GetDefaultJsonWriter(730);
        	writer.WritePropertyName("mercenary_no"); writer.Write(_mer.mMerNo);
        }
        else
        {
        	writer = NetUtil.GetDefaultJsonWriter(590);
        	writer.WritePropertyName("hero_no"); writer.Write(_hero.mHeroNo);
        }
        
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultReset", "ShowMessageRetry", true);
    }

    void ResultReset(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show(DataString.Get("NET_ERROR") + " ResultReset  " + status);
            return;
        }

        // The star total comes from the response. All seven limit-break stats of the target are
        // then zeroed, and clickOk, if set, is called before closing.
        GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];

        if(_mer != null)
        {
            _mer.mLBHp    = 0;
            _mer.mLBInt   = 0;
            _mer.mLBSp    = 0;
            _mer.mLBSpd   = 0;
            _mer.mLBStr   = 0;
            _mer.mLBDef   = 0;
            _mer.mLBDex   = 0;
        }
        else
        {
            _hero.mLBHp    = 0;
            _hero.mLBInt   = 0;
            _hero.mLBSp    = 0;
            _hero.mLBSpd   = 0;
            _hero.mLBStr   = 0;
            _hero.mLBDef   = 0;
            _hero.mLBDex   = 0;
        }
        
        if(clickOk != null)
			clickOk();

        ClosePopup();
    }

    void OnUseLimitBreak()
    {
        // Passes the selected item and the same clickOk to the limit-break popup, then closes this
        // one with ClosePopupImmediate.
        PopupLimitBreak popup = PopupLimitBreak.Show(_mer, _hero, _currentSlot.item);
        popup.clickOk = clickOk;

        ClosePopupImmediate();
    }
	
    void Exit()
    {
        ClosePopup();
    }
	
    void ResetLimitBreak()
    {
        if((_mer != null && _mer.limitBreakCount <= 0) || (_hero != null && _hero.limitBreakCount <= 0))
        {
            return;
        }
        
        ScreenLock.Instance.Lock();

        // Registers 111 with the shop manager. When loading completes it calls ShowResetMent,
        // which releases the screen lock taken here.
        GameInfo.Instance.netShopManager.Add(111);

        GameInfo.Instance.netShopManager.loadComplete = ShowResetMent;
        GameInfo.Instance.netShopManager.Load();
    }

    void Use()
    {
        // Refuses once the target's limit-break count reaches its form's maximum and shows that
        // maximum. Only after that check does it require a selected slot.
        if((_mer != null && _mer.limitBreakCount >= _mer.mForm.limitBreakMaxCnt)
        	|| (_hero != null && _hero.limitBreakCount >= _hero.mForm.limitBreakMaxCnt))
        {
        	if(_mer != null)
            	Popup.Show(DataString.Get("LB_CNT_LIMIT", "<>CNT<>", _mer.mForm.limitBreakMaxCnt));
           	else
            	Popup.Show(DataString.Get("LB_CNT_LIMIT", "<>CNT<>", _hero.mForm.limitBreakMaxCnt));
            return;            
        }
        
        if(_currentSlot == null)
        {
            Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
            return;
        }

        OnUseLimitBreak();
    }
	
	/// <summary>
	/// Escape closes the popup through Exit under the same top-popup and lock-image conditions as
	/// the other popups.
	/// </summary>
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		
		if(Input.GetKeyUp(KeyCode.Escape))	
		{
			if(ScreenLock.IsTopPopup(this))
			{
				if(!ScreenLock.Instance.isLockedImg())
				{
					ScreenLock._isBackKeyObject = (Object)this;
					ScreenLock._isBackKey = true;
					Exit();
				}
			}
		}
	}
	
	void OnDisable()
	{
		ProcPopupStack(this);
	}	
}
