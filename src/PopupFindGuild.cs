/*
 * Asks for a guild name and hands it to the clickOk callback, which the caller assigns on the
 * instance that Show returns.
 */
using UnityEngine;

public class PopupFindGuild : PopupBase
{
	public UIInput txtName;
	[HideInInspector]public ResultStringHandler clickOk;
	
	/// <summary>
	/// popup 생성기
	/// </summary>
	public static PopupFindGuild Show()
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/popup_find_guild") as GameObject);
		PopupFindGuild root = popup.GetComponent<PopupFindGuild> ();
		root.SetData();
		
		return root;
	}
	
	// 기본적인 셋팅작업
	public void SetData()
	{
		SetBase(this);
	}
	
	void OnCancel()
	{
		ClosePopup();
	}
	
	public void OkClick()
	{
		if ( isClosed )
			return;
		
		// An empty name keeps the popup open and shows a prompt; otherwise the popup closes first
		// and then the callback receives the raw text.
		if ( txtName.text.Length == 0 )
		{
			Popup.Show(DataString.Get("PLZ_INPUT_GUILD_NAME"));
			return;
		}
		
		ClosePopup();
		
		if ( clickOk != null )
			clickOk( txtName.text );
	}
	
	public delegate void ResultStringHandler( string pw );
	
	void Update()
	{
		// Escape acts as cancel only while this popup is on top of the shared stack.
		ScreenLock.PushPopupStack(this);	
		if ( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this))
		{
			if (ScreenLock.Instance.isLockedImg())//blocking 일때는 block 이미지가 닫혀야 한다.
				return;
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			Debug.Log("\n DiCE BackKey");
			OnCancel();
		}
	}
	void OnDisable()
	{
		ProcPopupStack(this);
	}
}
