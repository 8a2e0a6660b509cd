/*
 * Collects the current password, a repeated new password and an optional email from NGUI input
 * fields, checks them locally, then sends one change request whose passwords are SHA-256 hashed.
 * OkClick validates the fields and calls SendChangePw, which locks the screen and queries the
 * server. The Connector reports back by method name to ResultChangePw, which unlocks the screen
 * and closes the popup on success.
 */
using UnityEngine;

public class PopupChangePw : PopupBase
{
	public UIInput txtPWCurrent;
	public UIInput txtPWNew1;
	public UIInput txtPWNew2;

	public UIInput txtPWMail;

	/// <summary>
	/// popup 생성기
	/// </summary>
	public static PopupChangePw Show()
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/popup_change_pw") as GameObject);
		PopupChangePw root = popup.GetComponent<PopupChangePw>();
		root.SetData();

		return root;
	}

	// 기본적인 셋팅작업
	public void SetData()
	{
		SetBase(this);
	}
	/// <summary>
	/// 패스워드 변경 요청
	/// </summary>
	/// <param name="current">Current.</param>
	/// <param name="newPw">New pw.</param>
	void SendChangePw(string current, string newPw, string mail)
	{
		// Both passwords go out as Base64 SHA-256 digests, while the email is written as plain
		// text, or as an empty string when left at its default.
		LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(COMMAND.M_MESSAGE_CHANGE_PW);//변경의 명령어는 317
		jw.WritePropertyName("old_pw");
		jw.Write(SetSha256(current));
		jw.WritePropertyName("new_pw");
		jw.Write(SetSha256(newPw));
		jw.WritePropertyName("email");//이메일 정보 //2016.06.14 // M_MESSAGE_CHANGE_PW 317에서 이메일 변경 커맨드가 있기에 추가처리 해주었가
		jw.Write(mail);
		jw.WriteObjectEnd();
		// The lock is lifted in ResultChangePw, the result method named in the query below.
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultChangePw", "ShowMessageRetryIgnore", true);
		
	}
	
	public static string SetSha256(string oring)
	{
		System.Security.Cryptography.SHA256Managed sha = new System.Security.Cryptography.SHA256Managed();
		// The text is encoded as UTF-8 and hashed to 32 bytes, so the result is always a
		// 44-character Base64 string ending in one '='.
		string result = System.Convert.ToBase64String(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(oring)));
		return result;
	}
	
	/// <summary>
	/// 패스워드 변경 완료
	/// </summary>
	/// <param name="res">Res.</param>
	void ResultChangePw(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output[ "status" ];
		
		// 403 means the server rejected the current password; other failures first go through the
		// shared error check, and only codes it does not handle show the raw status number.
		if (status == 403)
		{
			Popup.Show(DataString.Get("PASSWORD_OLD_INVILID"));
		}
		else if (status != NetError.GLOBAL_SUCCESS)
		{
			if (!NetErrorManager.CheckCommonError(status))
				Popup.Show(DataString.Get("NET_ERROR") + " ResultChangePw  " + status.ToString());
		}
		else
		{
			Popup.Show(DataString.Get("PASSWORD_CHANGED"));
			OnCancel();
		}
	}
	/// <summary>
	/// 취소
	/// </summary>
	void OnCancel()
	{
		ClosePopup();
	}
	/// <summary>
	/// 확인
	/// </summary>
	public void OkClick()
	{
		if (isClosed) return;
		string newpw1 = txtPWNew1.text;
		string newpw2 = txtPWNew2.text;
		string current = txtPWCurrent.text;
		
		// Each field needs at least four characters and must not still hold its placeholder text;
		// for example "abc" fails here before the two new passwords are compared.
		if (newpw1.Length < 4 || newpw1 == txtPWNew1.defaultText || 
		    newpw2.Length < 4 || newpw2 == txtPWNew2.defaultText ||
		    current.Length < 4 || current == txtPWCurrent.defaultText )
		{
			Popup.Show(DataString.Get("GUILD_PASSWORD_INPUT"));
			return;
		}
		
		if (newpw1 != newpw2)
		{
			Popup.Show(DataString.Get("PASSWORD_NOT_SAME"));
		}
		else
		{
			var modifedmail = txtPWMail.text;
			if (modifedmail == txtPWMail.defaultText)//기본 값이면
			{
				modifedmail = string.Empty;//아무 정보도 없는걸로 변경
			}			
			
			SendChangePw(current, newpw1,modifedmail);
		}
	}
}
