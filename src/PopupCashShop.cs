/*
 * Runs a shop popup that lists products from the server and starts purchases. A static Show call
 * instantiates the popup prefab under the Camera object and calls SetData, which stores the shop
 * type, locks the screen and requests that shop's product list. ResultShopList parses the reply
 * through ShopItemListPaser and passes the items to SetShopData, which fills the slot array. A
 * slot click starts in-app billing through IABManager when the type equals MetaData.MARKET, and
 * opens PopupItemBuy otherwise. OnIABDone sends the purchase record to the server, and
 * ResultStarBuy stores the returned star total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using ZALVAZO;

public class PopupCashShop : PopupBase
{
	/// <summary>
	/// Signature of the callback that ItemBuyComplete raises after a non-market purchase finishes
	/// in PopupItemBuy.
	/// </summary>
	public delegate void OnBuyComplete(ItemInfo item);

	public UISprite starShopBtn;
	public UISprite cashShopBtn;
	public GameObject objLinePolicy;
	public UISprite shopIcon;
	public UISprite shopTxt;
	/// <summary>
	/// Defaults to six entries. SetShopData fills at most this many slots and hides the rest.
	/// </summary>
	public PopupItemListSlot[] slots = new PopupItemListSlot[6];

	public GameObject goTitlePoint;
	public UILabel txtGold;
	public UILabel txtStar;

	public WELDARELGrid grid;
	public UISprite goldMark;
	/// <summary>
	/// Stays true until the first list reply arrives. Until then SetData hides the panel by alpha,
	/// so the popup shows only after SetBase runs in ResultShopList.
	/// </summary>
	private bool isFirstRun = true;
    /// <summary>
    /// Static flag that SetData sets and Exit clears, so other code can read it without a reference
    /// to the popup.
    /// </summary>
    public static  bool isOpend = false;

	public OnBuyComplete onBuyComplete;

    public UILabel stateLabel;

	/// <summary>
	/// Set when a purchase starts in AIBBuy and cleared by onClosedAIB, both IABError overloads and
	/// OnIABDone.
	/// </summary>
	private bool _backKeyBlock;
	private int _backKeyMBlockDelay;

	public static void ShowStar()
	{
        PopupCashShop.Show(MetaData.MARKET);
	}

	public static void ShowGold()
	{
		PopupCashShop.Show(3);
	}

	/// <summary>
	/// The type last passed to SetData. It picks the tab sprites in SetShopData, the currency that
	/// OnGUI shows and the buy path in OnClickSlot.
	/// </summary>
	private int _shopType;
	public static PopupCashShop ShowLp()
	{
		return PopupCashShop.Show( 2 );
	}

	public static void ShowPoint ()
	{
		 Show( 6 );
	}

	/// <summary>
	/// Creates a new popup on every call and does not look for one that is already open.
	/// </summary>
	public static PopupCashShop Show(int shopType)
	{
		GameObject go = GameObject.Find( "Camera" );
		GameObject popup = NGUITools.AddChild( go, Resources.Load( "UI/popup_cash_shop" ) as GameObject );
		PopupCashShop p = popup.GetComponent<PopupCashShop>();
		p.SetData( shopType );
		return p;
	}
	
	public static void ShowStarCashShop(){
		// Looks up an open popup by its instantiated clone name and only switches its tab. It
		// creates a new popup when no clone or component is found.
		GameObject go = GameObject.Find("popup_cash_shop(Clone)");
		if(go != null){
			PopupCashShop p = go.GetComponent<PopupCashShop>();
			if(p != null){
			p.ShopStarItemList(null);
			}else{
			PopupCashShop.ShowStar();
			}
		}else{
			PopupCashShop.ShowStar();
		}
	}
	
	public static void ShowGoldShop(){
		GameObject go = GameObject.Find("popup_cash_shop(Clone)");
		if(go != null){
			PopupCashShop p = go.GetComponent<PopupCashShop>();
			if(p != null){
			p.ShowGoldItemList(null);
			}else{
			PopupCashShop.ShowGold();
			}
		}else{
			PopupCashShop.ShowGold();
		}
	}

	/// <summary>
	/// Number of slots filled by the last SetShopData, min(slots.Length, items.Length). AIBBuy uses
	/// it to collect product codes.
	/// </summary>
	int _maxSlot;
	void SetData(int shopType)
	{
        isOpend = true;

        // Only the first load hides the panel. Later tab switches requery while the popup stays
        // visible.
        if (isFirstRun)
            panel.alpha = 0;

        _shopType = shopType;

		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName( "cmd" );		jw.Write( 51030 );
		jw.WritePropertyName( "shop_type" );	jw.Write( shopType );
		jw.WritePropertyName( "market" );		jw.Write( "GOOGLE" );
		jw.WritePropertyName( "location" );	jw.Write( LGExtension.countryCode );
		jw.WritePropertyName( "session" );		jw.Write( userInfo.mSession );
		jw.WritePropertyName( "kakao_id" );	jw.Write( userInfo.mKakaoId );
		jw.WritePropertyName( "user_no" );		jw.Write( userInfo.mUserNo );
		jw.WriteObjectEnd();

		// ResultShopList releases this lock.
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query( jw.ToString(), gameObject, "ResultShopList", "ShowMessageRetry", true );
	}

	
	private void ResultShopList(Result res)
	{

        // SetBase runs once, on the first reply, before the items are checked. The popup is
        // therefore set up even when parsing fails.
        if (isFirstRun) {

            SetBase(this);
            isFirstRun = false;
        }

        Debug.Log("private void ResultShopList(Result res)");
		ScreenLock.Instance.UnLock ();

		ShopItemListPaser paser = new ShopItemListPaser();
		ShopItemData[] items = paser.Parse( res );
		// Parse returns null after a non-200 status, and the slots keep their previous contents.
		if (items == null)
			return;

		SetShopData( items );
    }

   
    void SetShopData(ShopItemData[] items)
    {

        // An oversized list only produces a warning popup. Sorting happens first, so the items
        // with the largest sortNo are dropped when _maxSlot cuts the list.
        if (items.Length > slots.Length)
        {
            Popup.Show("item list count overed..items.Length:" + items.Length);
        }

		string countryType = LGExtension.countryCode;
		if( "JP".Equals(countryType) )
			objLinePolicy.SetActive( true ); // For LINECASH policy set
		else
		{
			objLinePolicy.SetActive( false );
			Debug.Log("Disalble LineMoneyPolicy...only JP");
		}

        // Hidden by default and shown again only for shop type 6.
        goTitlePoint.SetActive(false);

        // Type 2 leaves the tab sprites as they are.
        if (_shopType == 2)
        {
        }
        else if (_shopType == 3)
        {
            starShopBtn.spriteName = "shop_btn_icon_cash_dis";
            cashShopBtn.spriteName = "shop_btn_icon_gold";
        }
        else if (_shopType == MetaData.MARKET)
        {
            starShopBtn.spriteName = "shop_btn_icon_cash";
            cashShopBtn.spriteName = "shop_btn_icon_gold_dis";
        }
        else if (_shopType == 6)
        {
            goTitlePoint.SetActive(true);
            goldMark.spriteName = "common_info_mark_mileage";
        }

        goldMark.MakePixelPerfect();

        _maxSlot = Mathf.Min(slots.Length, items.Length);

		// Sorts ascending by sortNo. For example, sortNo values 3, 1, 2 fill slots 0, 1, 2 with 1,
		// 2, 3.
		Array.Sort<ShopItemData>( items, ( user1, user2 ) => { return user1.sortNo.CompareTo(user2.sortNo);});
		int i = 0;
		for (i = 0; i < _maxSlot; i++) {
            slots [i].gameObject.SetActive(true);
			slots[i].SetData( items[i] );
		}
		
		// Leftover slots receive null, and their SetData hides them.
		for(; i < slots.Length; i++){
			slots[i].SetData(null);
		}

        grid.Reposition(false); 
	}

	/// <summary>
	/// Runs on every GUI event, so the labels follow the user info without refresh calls. For shop
	/// type 6 the gold label shows points. The format gives 1234567 as "1,234,567" and 0 as "0".
	/// </summary>
	void OnGUI()
	{
		if( _shopType == 6 )
			txtGold.text = GameInfo.Instance.mUserInfo.point.ToString( "###,##0" );	
		else
			txtGold.text = GameInfo.Instance.mUserInfo.mGold.ToString( "###,##0" );
		txtStar.text = GameInfo.Instance.mUserInfo.mStar.ToString( "###,##0" );
	}
	
	ShopItemData cashItem; 
	/// <summary>
	/// Collects the product code of every filled slot and registers this popup as IABManager's
	/// cashShop before calling Init with those codes and the chosen one. cashItem is kept so that
	/// OnIABDone can read its saleCost.
	/// </summary>
	void AIBBuy( ShopItemData data ){
		string[] cods = new string[ _maxSlot ];
		cashItem = data;
		
		for( int i = 0; i < _maxSlot ; ++i ){
			cods[ i ] = slots[i].info.productCode;
		}
		ScreenLock.Instance.Lock();
		IABManager.Instance.cashShop = this;
		Debug.Log( "DiCE Buy productCode: " + data.productCode +" data:"+data.ToString() );
		IABManager.Instance.Init( cods, data.productCode );

        _backKeyBlock = true;
	}
	
	// 구매창이 닫히면
	public void onClosedAIB(){
		Debug.Log(  "DiCE onClosedAIB()"  );
		ScreenLock.Instance.UnLock();
		_backKeyBlock = false;
	}
	
	// 일반    :1
	// olleh   : B007 B009 B010 
	// mkt core: I001 I002
	public void IABError(int code){
		Debug.Log(  "DiCE public void IABError(int code)"+code  );
		
		Popup.Show(  DataString.Get( "IAB_ERROR" )  );
		ScreenLock.Instance.UnLock();
		_backKeyBlock = false;
	}
	// olleh   : B007 B009 B010 
	// mkt core: I001 I002
	public void IABError(string code){
		Debug.Log(  "DiCE public void IABError(int code)"+code  );
		switch(code){
			case "B007":
				Popup.Show(  DataString.Get( "OLLEH_ERROR_B007" )  );
				break;
			case "B009":
				Popup.Show(  DataString.Get( "OLLEH_ERROR_B009" )  );
				break;
			case "B010":
				Popup.Show(  DataString.Get( "OLLEH_ERROR_B010" )  );
				break;
			case "I001":
				Popup.Show(  DataString.Get( "OLLEH_ERROR_I001" )  );
				break;
			case "I002":
				Popup.Show(  DataString.Get( "OLLEH_ERROR_I002" )  );
				break;
			default :
				Popup.Show(  DataString.Get( "IAB_ERROR" )  );
				break;
		}
		
		ScreenLock.Instance.UnLock();
		_backKeyBlock = false;
	}
	
	public void OnIABDone(JsonData json){
		Debug.Log(  "DiCE public void OnIABDone(JsonData json)"  );
		// Releases the lock taken in AIBBuy. A new lock is taken before the server query and lasts
		// until ResultStarBuy.
		ScreenLock.Instance.UnLock();
		_backKeyBlock = false;

        #region 실제 결제 로그
        
        // Uses cashItem from AIBBuy. For example, a saleCost of 1200 sends "starBuy1200".
        Villiage.AndroidCPIObject.CallStatic("Buy", "starBuy" + cashItem.saleCost);
        
        #endregion

		JsonWriter jw = NetUtil.GetDefaultJsonWriter( 3540 ); // 구글 별 구매
		jw.WritePropertyName( "device" ); jw.Write( 0 );							// 0. google 1. IOS 2. naver
		jw.WritePropertyName( "market" ); jw.Write( MetaData.MARKET );				// 0. google 1. ios 2. olleh
		// OriginalJson and Signature from the purchase result are forwarded unchanged.
		jw.WritePropertyName( "billing_code" ); jw.Write( (string)json["OriginalJson"] );
		jw.WritePropertyName( "signature" ); jw.Write( (string)json["Signature"] );
		jw.WriteObjectEnd();
		
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query( jw.ToString(), gameObject, "ResultStarBuy", "ShowMessageRetry", true );
	}
	
	void ResultStarBuy( Result res ){
		ScreenLock.Instance.UnLock();

		int status = (int)res.output[ "status" ];
		if ( status != 200 ) {
			// When CheckCommonError returns true, no second error popup is shown.
			if(NetErrorManager.CheckCommonError(status))
				return;
			

			Popup.Show( "error ResultStarBuy " + status.ToString(), Popup.Type.OK );
			return;
		}

		// 트랜잭션 제대로 받았음 

		int star = (int)res.output[ "data" ][ "star" ];
		int choco = (int)res.output[ "data" ][ "choco" ];
        int point = (int)res.output["data"]["add_point"];

		Popup pop = Popup.Show(  DataString.Get( "STAR_BUY_CMPT", "<>STAR<>", star - GameInfo.Instance.mUserInfo.mStar, "<>POINT<>", point )  );
        // The choco popup opens only after OK on the completion popup, and only when choco is
        // positive and the user check passes.
        if (GameInfo.Instance.mUserInfo.isAfreeca() && choco>0){
            pop.clickOk = ()=>{
                    PopupChoco.Show(DataString.Get("RECEIVED_CHOGO","<>EA<>", choco));
            };
        }
		GameInfo.Instance.mUserInfo.mStar = star;
		ESoundManager.Instance.Play("event_22");

		GameInfo.Instance.mUserInfo.mAchieve.starBuy++;
		return;
	}
	
	public void OnClickSlot( PopupItemListSlot slot ){
		// isClosed comes from PopupBase. Clicks on a closing popup are ignored.
		if( isClosed )
            return;

		// Only the market shop type goes through in-app billing. Every other type opens
		// PopupItemBuy, whose completion reaches onBuyComplete through ItemBuyComplete.
		if( _shopType == MetaData.MARKET )
		{
			AIBBuy( slot.info );
		}
		else
		{
			PopupItemBuy.Show( slot.info ).PopupComplete = ItemBuyComplete;
		}
	}

	/// <summary>
	/// Clears selvoniaDelay two seconds after a link opens, which allows the next open.
	/// </summary>
	IEnumerator selvoniaDelayOff(){
		yield return new WaitForSeconds( 2.0f );
		selvoniaDelay = false;
	}

	bool selvoniaDelay = false;

	void GoMileageLink1()
	{
		// Ignores repeat taps within two seconds, so only one web view opens.
		if( selvoniaDelay )
            return;

		selvoniaDelay = true;
		Villiage.OpenWebView( "https://mileage.example/help/clause/" );
		StartCoroutine( selvoniaDelayOff() );
	}
	
	void GoMileageLink2(){
	}
	
	
	void Exit( GameObject go )
	{
		// clickOk comes from PopupBase and runs before the popup closes.
		if( clickOk != null )
            clickOk();
		ClosePopup();
        isOpend = false;
	}
	
	void ItemBuyComplete( ItemInfo item )
	{
		if( onBuyComplete != null ){
			onBuyComplete( item );
		}
    }

    void ShowLpItemList(GameObject go) {
        if (isClosed) return;

        // Tab handlers requery through SetData on the same popup, which refills the slots in
        // place.
        this.SetData(2);
    }
	
	void ShowGoldItemList( GameObject go )
	{
		if( isClosed )
            return;

        // Sets the tab sprites straight away, before the reply arrives. SetShopData sets them
        // again for this type.
        starShopBtn.spriteName = "shop_btn_icon_cash_dis";
        cashShopBtn.spriteName = "shop_btn_icon_gold";

        this.SetData( 3 );
	}
	
	public void ShopStarItemList(GameObject go)
	{
        if (isClosed)
            return;

        starShopBtn.spriteName = "shop_btn_icon_cash";
        cashShopBtn.spriteName = "shop_btn_icon_gold_dis";

        this.SetData(MetaData.MARKET);
	}
	
	void ShowPointItemList(GameObject go)
	{
        if (isClosed)
            return;
		
		SetData( 6 );
	}

	// 전자 상거래 관련 고지
	void OnShowBusinessTerms( GameObject go )
	{
		Debug.Log("click:" + go.name);
		LGExtension.Instance.GetShowBusinessTerms();
	}
	
	void OnShowMoneyTerms( GameObject go )
	{
		Debug.Log("click:" + go.name);
		LGExtension.Instance.GetShowMoneyTerms();
	}

	void Update() {
		// Pushes itself onto the popup stack every frame. The back key closes the popup only when
		// it is on top and no lock image is showing.
		ScreenLock.PushPopupStack(this);
		if(Input.GetKey(KeyCode.Escape)){
			if(ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg()) {
				// OnDisable releases this lock when the popup closes.
				ScreenLock.Instance.Lock();
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				Debug.Log("\n DiCE BackKey");
				Exit( null );
			}
		}

	}

	void OnDisable() {
		ProcPopupStack(this);
		ScreenLock.Instance.UnLock();
    }
}
