/*
 * Shows a confirmation popup for using an item to raise a mercenary's or hero's limit-break count,
 * with a gold charge based on the current count. Show instantiates the prefab under the Camera
 * object and calls SetData. Done checks gold and the cap, then sends the request. ResultLimitBreak
 * updates gold, item count and stats, then plays the effect, whose completion closes the popup. A
 * non-null mercenary takes priority, so the hero must be set whenever the mercenary is null.
 */
using UnityEngine;
using LitJson;
using BELLETO;

public class PopupLimitBreak : PopupBase {
  public UISprite icon;
  public UILabel txtItemName;
  public UILabel txtItemDesc;
  public UILabel txtGold;
  public UILabel txtMent;
  public UILabel txtLimitCntMent;
  public ETweenBox eff;
  
  private MercenaryInfo _mer;
  private HeroInfo _hero;
  private ItemInfo _item;
  
  /// <summary>
  /// Returns the instance so the caller can set clickOk, which runs after a successful break.
  /// </summary>
  public static PopupLimitBreak Show(MercenaryInfo mer, HeroInfo hero, ItemInfo item)
  {
    GameObject cam = GameObject.Find("Camera");
    GameObject go = NGUITools.AddChild(cam, Resources.Load("UI/popup_limitBreak") as GameObject);
    PopupLimitBreak ins = go.GetComponent<PopupLimitBreak>();
    ins.SetData(mer, hero, item);
    return ins;
  }
  
  public void SetData(MercenaryInfo mer, HeroInfo hero, ItemInfo item)
  {
    _item = item;
    _mer = mer;
    _hero = hero;
    thumbnailLoader.setIconAtlas(ref icon);
    icon.spriteName = item.mForm.icon;
    icon.MakePixelPerfect();
    txtItemName.text = item.mForm.name;
    txtItemDesc.text = item.mForm.desc;
    txtGold.text = GetGoldCost().ToString("###,##0");
    txtMent.text = DataString.Get("LB_USE_MENT", "<>ITEM<>", _item.mForm.name);
    if (_mer != null)
    {
      // Remaining count is the maximum minus the current count, e.g. a maximum of 5 and a count of
      // 2 show 3.
      txtLimitCntMent.text = DataString.Get("LB_REMIND_CNT", "<>CNT<>", _mer.mForm.limitBreakMaxCnt - _mer.limitBreakCount);
    }
    else
    {
      txtLimitCntMent.text = DataString.Get("LB_REMIND_CNT", "<>CNT<>", _hero.mForm.limitBreakMaxCnt - _hero.limitBreakCount);
    }
    SetBase(this);
  }
  
  private int GetLimitBreakCnt()
  {
    if (_mer != null)
    {
      return _mer.limitBreakCount;
    }
    else
    {
      return _hero.limitBreakCount;
    }
  }
  
  /// <summary>
  /// Cost grows with the current count, e.g. count 3 costs 35,000; any count outside 0 to 9 falls
  /// to 999,999,999.
  /// </summary>
  private int GetGoldCost()
  {
    int lvCnt = GetLimitBreakCnt();
    switch (lvCnt)
    {
    case 0: return 5000;
    case 1: return 10000;
    case 2: return 20000;
    case 3: return 35000;
    case 4: return 55000;
    case 5: return 80000;
    case 6: return 110000;
    case 7: return 145000;
    case 8: return 185000;
    case 9: return 230000;
    default: return 999999999;
    }
  }
  
  void ResultLimitBreak(Result res)
  {
    ScreenLock.Instance.UnLock();
    int result = (int)res.output["status"];
    if (200 != result)
    {
      if (NetErrorManager.CheckCommonError(result))
      {
        return;
      }
      else
      {
        Popup.Show(DataString.Get("NET_ERROR") + " ResultLimitBreak  " + result.ToString());
        return;
      }
    }
    
    // Server values replace the local gold and item count before stats are re-read from
    // limit_break.
    GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
    _item.mCount = (int)res.output["data"]["item_cnt"];
    GameInfo.Instance.mUserInfo.RefreshInvenItem(_item);
    
    if (_mer != null)
    {
      MercenaryUtil.ReadLBStat(_mer, res.output["data"]["limit_break"]);
    }
    else
    {
      MercenaryUtil.ReadLBStat(_hero, res.output["data"]["limit_break"]);
    }

    // This lock has no image and covers the effect; EffComplete releases it.
    ScreenLock.Instance.LockWithoutImg();
    eff.Run();
    eff.onComplete = this.EffComplete;
  }
  
  void EffComplete(ETweenBox box)
  {
    // clickOk runs before the popup closes.
    if (null != clickOk)
    {
      clickOk();
    }

    ScreenLock.Instance.UnLockWithoutImg();
    ClosePopup();
    Popup.Show(DataString.Get("LB_COMPLETE"));
  }
  
  void Exit()
  {
    ClosePopup();
  }
  
  void Done()
  {
    // Gold is checked before the cap, and a shortfall offers the gold shop instead.
    if (GameInfo.Instance.mUserInfo.mGold < GetGoldCost())
    {
      Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;
      return;
    }
    if ((_mer != null && _mer.limitBreakCount >= _mer.mForm.limitBreakMaxCnt) || (_hero != null && _hero.limitBreakCount >= _hero.mForm.limitBreakMaxCnt))
    {
      if (_mer != null)
      {
        Popup.Show(DataString.Get("LB_CNT_LIMIT", "<>CNT<>", _mer.mForm.limitBreakMaxCnt));
      }
      else
      {
        Popup.Show(DataString.Get("LB_CNT_LIMIT", "<>CNT<>", _hero.mForm.limitBreakMaxCnt));
      }
      return;
    }
    
    JsonWriter json;
    
    // Mercenary and hero use different command numbers and ID fields; item_info_no is sent for
    // both.
    if (_mer != null)
    {
      json = NetUtil.GetDefaultJsonWriter( 725 );
      json.WritePropertyName("mercenary_no"); json.Write(_mer.mMerNo);
    }
    else
    {
      json = NetUtil.GetDefaultJsonWriter( 585 );
      json.WritePropertyName("hero_no"); json.Write(_hero.mHeroNo);
    }
    
    json.WritePropertyName("item_info_no"); json.Write(_item.mItemInfoNo);
    json.WriteObjectEnd();
    
    ScreenLock.Instance.Lock();
    Connector.Instance.Query(json.ToString(), this.gameObject, "ResultLimitBreak", "ShowMessageRetry", true);
  }
  
  void Update()
  {
    // Pushed every frame while active; OnDisable passes this popup to ProcPopupStack.
    ScreenLock.PushPopupStack(this);
    if (Input.GetKeyUp(KeyCode.Escape))
    {
      // The back key closes the popup only when it is the top popup and no image lock is showing.
      if (ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
      {
        ScreenLock._isBackKeyObject = this;
        ScreenLock._isBackKey = true;
        Exit();
      }
    }
  }
  
  void OnDisable()
  {
    ProcPopupStack(this);
  }
}
