/*
 * Lets the player type or paste a coupon code and redeem it with the server (cmd 30000) for an
 * item. OnReceive rejects an empty code or a locked screen and calls exchangeCoupon, which locks
 * the screen and sends the code with the user's id, number and session. resultExchangeCoupon
 * unlocks the screen, maps error statuses to messages, and adds the granted item to the inventory.
 */
using UnityEngine;
using System.Collections;

public class PopupCoupon : PopupBase
{
	public UIInput mInput;
	public BoxCollider mBtnReceive;

	/// <summary>
	/// popup 생성기
	/// </summary>
	public static PopupCoupon Show()
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/popup_coupon") as GameObject);
		PopupCoupon root = popup.GetComponent<PopupCoupon> ();
		root.SetData();
		
		return root;
	}

	// 기본적인 셋팅작업
	void SetData()
	{
		SetBase(this);
	}
	
	public void OnPaste()
	{
		// Reads the clipboard through a static method on the Android side and replaces whatever
		// was typed.
		mInput.text = Villiage.AndroidObject.CallStatic<string>("GetStringFromClipboard");
	}
	
	/// <summary>
	/// 쿠폰 코드 등록
	/// </summary>
	public void OnReceive()
	{
		if ( isClosed )
			return;
		
		// An empty code is rejected here, before the lock check, so it never reaches the server.
		if ( mInput.text == null || mInput.text.Length <= 0)
		{
			Popup.Show(DataString.Get("INVALID_COUPON"), Popup.Type.OK);
			return;
		}

		if (ScreenLock.Instance.isLocked()) return;
		
		exchangeCoupon( mInput.text );
	}
	/// <summary>
	/// 닫기
	/// </summary>
	public void OnClose()
	{
		ClosePopup();
	}

	void exchangeCoupon( string couponCode )
	{
		UserInfo myInfo = GameInfo.Instance.mUserInfo;
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(30000);
		jw.WritePropertyName("kakao_id");
		jw.Write(myInfo.mKakaoId);
		jw.WritePropertyName("user_no");
		jw.Write(myInfo.mUserNo);
		jw.WritePropertyName("session");
		jw.Write(myInfo.mSession);
		jw.WritePropertyName("coupon_code");
		jw.Write(couponCode);
		jw.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query( jw.ToString(), gameObject, "resultExchangeCoupon", "ShowMessageRetry", true ); 
	}
	
	void resultExchangeCoupon( Result res )
	{
		ScreenLock.Instance.UnLock();
		
		try
		{
			int status = (int)res.output[ "status" ];
			if (status != NetError.GLOBAL_SUCCESS)
			{
				// Each known status has its own message; for 409 and for unknown codes the popup
				// also closes when that message's OK is pressed.
				switch (status)
				{
				case 402:
					Popup.Show(DataString.Get("INVALID_COUPON"), Popup.Type.OK);
					break;
				case 403:
					Popup.Show(DataString.Get("USED_COUPON"), Popup.Type.OK);
					break;
				case 405:
					Popup.Show(DataString.Get("LIMIT_COUPON"), Popup.Type.OK);
					break;
				case 407:
					Popup.Show(DataString.Get("EXPIRED_COUPON"), Popup.Type.OK);
					break;
				case 409:
					Popup.Show(DataString.Get("COUPON_ERROR_409"), Popup.Type.OK).clickOk = OnClose;
					break;
				default:
					Popup.Show(DataString.Get("NET_ERROR") + " ResultEventMessage  " + status.ToString()).clickOk = OnClose;
					break;
				}

				// 잘못된 쿠폰인 경우 입력창내 값을 지우지 않는다.
				if (status != 402)
					mInput.text = string.Empty;
			}
			else
			{
				// On success the field is cleared only when the reply carries an item.
				if ( ((IDictionary)res.output[ "data" ]).Contains("item") )
				{
					int 	itemNo 		= (int)res.output[ "data" ][ "item" ][ "item_no" ];
					int 	itemInfoNo 	= (int)res.output[ "data" ][ "item" ][ "item_info_no" ];
					int 	count 		= (int)res.output[ "data" ][ "item" ][ "add_cnt" ];
					
					ItemInfo itemInfo 	= new ItemInfo( itemNo, itemInfoNo );
					itemInfo.mCount = count;
					
					GameInfo.Instance.mUserInfo.AddItem(itemInfo);
					
					Popup.Show(DataString.Get("RECIVE_ITEM", "<>ITEM<>",itemInfo.mForm.name,"<>EA<>",count));

					mInput.text = string.Empty;
				}
			}
		}
		catch (System.Exception e)
		{
			// A reply that cannot be read closes the popup once the error message is acknowledged.
			Popup.Show(e.Message, Popup.Type.OK).clickOk = OnClose;
		}
	}	
	
	void Update()
	{
		// Escape closes this popup only while it is the top entry of the shared popup stack.
		ScreenLock.PushPopupStack(this);	
		if ( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this))
		{
			if (ScreenLock.Instance.isLockedImg())//blocking 일때는 block 이미지가 닫혀야 한다.
				return;
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			OnClose() ;
		}
	}
	void OnDisable()
	{
		ProcPopupStack(this);
	}	
}
