/*
 * Asks for a guild password and gives the caller's clickOk callback its SHA-256 Base64 digest
 * instead of the typed text, while the OK button stays disabled as long as the field is empty.
 */
using UnityEngine;

public class PopupGetGuildPw : PopupBase
{
	public UIInput txtPW;
	public UIImageButton btnOk;
	[HideInInspector]public ResultStringHandler clickOk;
	
	/// <summary>
	/// popup 생성기
	/// </summary>
	public static PopupGetGuildPw Show()
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/popup_get_guildpw") as GameObject);
		PopupGetGuildPw root = popup.GetComponent<PopupGetGuildPw> ();
		root.SetData();
		
		return root;
	}
	
	// 기본적인 셋팅작업
	public void SetData()
	{
		SetBase(this);
	}

	public static string SetSha256(string oring)
	{
		System.Security.Cryptography.SHA256Managed sha = new System.Security.Cryptography.SHA256Managed();
		string result = System.Convert.ToBase64String(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(oring)));
		return result;
	}

	
	void Update()
	{
		// Checked again every frame, so the button follows the field as the player types.
		btnOk.isEnabled = checkGuildValidation ();
	}
	
	bool checkGuildValidation ()
	{
		if ( txtPW.text.Length == 0)
		{
			return false;
		}
		
		return true;
	}
	
	void OnCancel()
	{
		ClosePopup();
	}
	
	public void OkClick()
	{
		if ( isClosed )
			return;

		// The popup closes before the callback runs; with no callback set, OK only closes it.
		ClosePopup();
		
		if ( clickOk != null )
			clickOk( SetSha256(txtPW.text));
	}

	
	public delegate void ResultStringHandler( string pw );
}
