/*
 * Sets the account password, with an optional email. OkClick checks the inputs, and SendSetPw
 * sends the password through PopupChangePw.SetSha256. ResultSetPw marks the user as having a
 * password and closes. When opened with canClose false, both the cancel button and Escape do
 * nothing, so the only way out is a successful set.
 */
using UnityEngine;
using System.Security.Cryptography;
using LitJson;

public class PopupSetPw : PopupBase 
{
	public	UIInput txtPWNew1;
	public	UIInput txtPWNew2;
	public	UIInput txtPWMail;
	public	UISprite btnCancel;
	
	/// <summary>
	/// Set once in SetData. OnCancel reads it, and so does the Escape path through OnCancel.
	/// </summary>
	bool _canClose = false;
	
	public static PopupSetPw Show(bool canClose)
	{
		GameObject camera = GameObject.Find ("Camera");
		
		GameObject popup = NGUITools.AddChild (camera, Resources.Load ("UI/popup_set_password") as GameObject); //!< 최상단에 등록
		
		PopupSetPw popupSetPw		= popup.GetComponent<PopupSetPw>();
		popupSetPw.SetData(canClose);
		
		return popupSetPw;
	}

	public void SetData(bool canClose)
	{
		_canClose = canClose;

		if (!canClose)
		{
			// Only the cancel sprite is greyed out. The block on closing is in OnCancel.
			btnCancel.spriteName = "ui_popup_btn_cancel_dis";
		}

		SetBase (this);
	}
	//!< 서버와 Connector 하면서 처리할 사항
	void SendSetPw(string newPw, string mail)
	{				
		JsonWriter req = NetUtil.GetDefaultJsonWriter(315);
		req.WritePropertyName ("user_pw");
		// Only the result of SetSha256 is put in the request, not the typed text.
		req.Write (PopupChangePw.SetSha256(newPw));
		req.WritePropertyName ("email");
		req.Write (mail);
		req.WriteObjectEnd ();
		
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (req.ToString (), this.gameObject, "ResultSetPw", "ShowMessageRetryIgnore", true);
	}

	void ResultSetPw(Result res)
	{
		ScreenLock.Instance.UnLock ();
		int status = (int)res.output["status"]; 
		if (status != 200) { //!< error 
			if(NetErrorManager.CheckCommonError(status)) {
				return ;
			}
			
			Popup.Show (DataString.Get ("NET_ERROR") + " ResultSetPw  " + status.ToString ());
			return ;
		}
		
		GameInfo.Instance.mUserInfo.hasPassWord = true;
		// This popup's clickOk handler is handed to the confirmation dialog, so it runs when the
		// user acknowledges.
		Popup.Show (DataString.Get ("PASSWORD_CHANGED")).clickOk = clickOk;
		ClosePopup ();
	}

	void OnCancel()
	{
		if (!_canClose)
		{
			return;
		}
		
		ClosePopup ();
	}

	public void OkClick()
	{
		if (isClosed)
			return ;

		string newPw1 = txtPWNew1.text;
		string newPw2 = txtPWNew2.text;
		// Each field needs at least 4 characters and must not equal its placeholder. For example,
		// "abc" or an untouched field is rejected.
		if (newPw1.Length < 4 || newPw1 == txtPWNew1.defaultText || newPw2.Length < 4 || newPw2 == txtPWNew2.defaultText)
		{
			Popup.Show(DataString.Get("PASSWORD_INPUT2"));
			return;
		}
		if (newPw1 != newPw2)
		{
			Popup.Show(DataString.Get("PASSWORD_NOT_SAME"));
			return;
		}
		
		string mail = txtPWMail.text;
		// A placeholder email is sent as an empty string.
		if (mail == txtPWMail.defaultText)
			mail = string.Empty;
			
		SendSetPw(newPw1, mail);
	}
	
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		if(Input.GetKeyUp(KeyCode.Escape)&& ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())	{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			OnCancel();
		}
	}
	
	void OnDisable()
	{
		ProcPopupStack(this);
	}
}
