/*
 * Confirms a guild deletion: OK asks the GuildMemberPage passed to Show to run DeleteG and then
 * closes, while cancel or Escape only closes.
 */
using UnityEngine;

public class PopupGuildDeleteInfo : PopupBase
{
	/// <summary>
	/// Can be null; in that case OK only closes the popup.
	/// </summary>
	GuildMemberPage _main;
	/// <summary>
	/// popup 생성기
	/// </summary>
	public static PopupGuildDeleteInfo Show(GuildMemberPage main)
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/popup_guild_deleteinfo") as GameObject);
		PopupGuildDeleteInfo root = popup.GetComponent<PopupGuildDeleteInfo> ();
		root.SetData(main);
		
		return root;
	}

	public void SetData(GuildMemberPage main)
	{
		SetBase(this);
		_main = main;
	}
	
	void OnCancel()
	{
		ClosePopup();
	}
	
	public void OkClick()
	{
		if ( isClosed )
			return;

		if(_main!=null)
			_main.DeleteG ();

		ClosePopup();
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);	
		// Escape cancels only while this popup tops the shared stack and the block image is
		// hidden.
		if ( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this))
		{
			if (ScreenLock.Instance.isLockedImg())//blocking 일때는 block 이미지가 닫혀야 한다.
				return;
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
