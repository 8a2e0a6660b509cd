/*
 * Manages referral codes. On open, SetData requests the user's own code and referral counts, and
 * ResultMyCode fills the labels. SendRecommandCode submits a code typed by the user, and
 * ResultRecomandCode maps each error status to a message. The other handlers share the user's
 * code, copy it, or paste into the input, using static calls on the Android plugin object. The
 * network callbacks are named by string and find their methods on this object.
 */
using UnityEngine;
using LitJson;

public class PopupRecommandCode : PopupBase 
{
	public UILabel			txtMyCode;
	public UILabel			txtRcmdCnt;
	
	public UIInput			inputCode;
	public UISprite			okBtn;
	public BoxCollider		okBtnCol;
	public UILabel			txtCodeRecieveMent;
	
	public GameObject		_invateGroup;
	public GameObject		_btnCancle;
	public GameObject		_decoBG;
	
	const string			InstallURLText		= "https://play.google.com/store/apps/details?id=com.alrivex.tplay.ETM";
	const string			ExcuteURLText		= "https://play.google.com/store/apps/details?id=com.alrivex.tplay.ETM";
		
	public static PopupRecommandCode Show()
	{
		GameObject camera = GameObject.Find ("Camera");
		
		GameObject popup = NGUITools.AddChild (camera, Resources.Load ("UI/popup_recommand_code") as GameObject); //!< 최상단에 등록
		
		PopupRecommandCode popupRecommandCode   = popup.GetComponent<PopupRecommandCode>();
		popupRecommandCode.SetData();
		
		return popupRecommandCode;
	}
	
	void Start()
	{
		
	}

	public void SetData()
	{
		// The request carries no fields beyond the defaults.
		JsonWriter req = NetUtil.GetDefaultJsonWriter(380);
		req.WriteObjectEnd ();
		
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (req.ToString(), this.gameObject, "ResultMyCode", "ShowMessageRetryIgnore", true);
		SetBase (this);
	}

	void ResultMyCode(Result res)
	{
		ScreenLock.Instance.UnLock ();
		int status = (int)res.output["status"]; 
		// A 403 shows a message whose OK button closes this popup.
		if (status == 403) { //!< 이미 받았음
			Popup.Show (DataString.Get ("REMD_CODE_FAIL")).clickOk = OnCancel;
			
			return ;
		}
		
		if (status != 200) { //!< error
			if(NetErrorManager.CheckCommonError(status)) {
				return ;
			}

			Popup.Show (DataString.Get ("NET_ERROR") + " ResultChangePw  " + status.ToString ());
			return ;
		}

		txtMyCode.text    = (string)res.output["data"]["recommand_code"];
		txtRcmdCnt.text   = DataString.Get ("REMD_MY_CNT", "<>CNT<>",  ((int)res.output["data"]["recommand_cnt"]).ToString (), "<>LV10<>", ((int)res.output["data"]["level10_cnt"]).ToString ());
		// An is_did value of 1 disables the OK button's collider and sprite, and shows the
		// already-received notice in red.
		if ((int)res.output["data"]["is_did"] == 1) //!< 이미 받은 추천장의 주인
		{
			okBtnCol.enabled = false;
			okBtn.spriteName = "ui_popup_btn_confirm_dis";
			txtCodeRecieveMent.text = DataString.Get ("REMD_CODE_ALREADY_RECV");
			txtCodeRecieveMent.color = Color.red;
		}
	}

	private void SendRecommandCode()
	{
		string myChangeCode = inputCode.text;
		// An empty input, or input still equal to the placeholder, is rejected before any request
		// is sent.
		if (myChangeCode.Length == 0 || myChangeCode == inputCode.defaultText)
		{
			Popup.Show (DataString.Get ("INPUT_REMD_CODE"));
			return;
		}

		JsonWriter req = NetUtil.GetDefaultJsonWriter(370);
		req.WritePropertyName("recommand_code");
		req.Write(myChangeCode);
		req.WritePropertyName("device_uuid");
		string androidId = string.Empty;
		// The device ID comes from the Android plugin and is sent with the code.
		androidId = Villiage.AndroidObject.CallStatic<string>("GetAndroidID");
		req.Write(androidId);
		req.WriteObjectEnd ();
		
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (req.ToString(), this.gameObject, "ResultRecomandCode", "ShowMessageRetryIgnore", true);
	}

	void ResultRecomandCode(Result res)
	{
		ScreenLock.Instance.UnLock ();
		int status = (int)res.output["status"]; 
		
		if (status == 403) { //!< 이미 받았음
			Popup.Show (DataString.Get ("REMD_CODE_ALREADY_RECV"));
			return ;
		}
		
		// Status 405 and status 406 get their own messages. Other non-200 codes go to the common
		// error check first.
		if (status == 405) { //!< 코드가 잘못됨
			Popup.Show (DataString.Get ("RECMD_CODE_INVALID"));
			return ;
		}
		
		if (status == 406) {
			Popup.Show (DataString.Get ("RECMD_CODE_MY_CODE"));
			return ;
		}
		
		if (status != 200) { //!< error 
			if(NetErrorManager.CheckCommonError(status)) {
				return ;
			}
			
			Popup.Show (DataString.Get ("NET_ERROR") + " ResultRecomandCode  " + status.ToString ());
			return ;
		}
		
		// On success the popup closes after the message is queued.
		Popup.Show (DataString.Get ("ON_RECIVED_REMD_CODE"));
		OnCancel ();		
	}

	void OnCancel()
	{
		ClosePopup ();
	}

	void OkClick()
	{
		// Ignores clicks once the popup is closed.
		if (isClosed)
			return;
		
		SendRecommandCode ();
	}

	void Send4Kakao ()
	{
		// Sends an app-link invite with the user's code through the plugin. It then reports the
		// send with request 490, with no callback object or result method.
		Villiage.AndroidObject.CallStatic ("SendAppLink_U", DataString.Get ("KAKAO_INVITE_MENT", "<>CODE<>", txtMyCode.text), InstallURLText, ExcuteURLText);
		
		JsonWriter req = NetUtil.GetDefaultJsonWriter(490);
		req.WritePropertyName ("type");
		req.Write (1000);
		req.WriteObjectEnd ();
		
		Connector.Instance.Query (req.ToString (), null, string.Empty, "ShowMessageIgnoreWithoutLock", true);
	}

	void CopyMyCode ()
	{
		Villiage.AndroidObject.CallStatic ("SetStringFromClipboard", txtMyCode.text);
	}

	void GetClipBoard ()
	{
		inputCode.text = Villiage.AndroidObject.CallStatic<string> ("GetStringFromClipboard");
	}

	void Update()
	{
		// Unlike the other popups here, Escape closes this popup with no top-popup or lock-image
		// check.
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			ScreenLock._isBackKey = true;
			Debug.Log("\n DiCE BackKey");
			OnCancel();
		}
	}
	
	void OnDisable()
	{
		ProcPopupStack (this);
	}
}
