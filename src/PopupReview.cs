/*
 * Shows a message with OK and cancel buttons. Each button closes the popup and then runs the
 * caller's clickOk or clickCancel, if one is set.
 */
using UnityEngine;

/// <summary>
/// Asks for a store review. OK runs clickOk (the caller opens the store), cancel just closes.
/// </summary>
public class PopupReview : PopupBase
{
	public UILabel txt;

	public static PopupReview Show(string msg)
	{
		GameObject camera = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_review") as GameObject);
		PopupReview popup = go.GetComponent<PopupReview>();
		popup.SetData(msg);

		return popup;
	}

	public void SetData(string msg)
	{
		SetBase(this);
		txt.text = msg;
	}

	public void OkClick()
	{
		if (isClosed)
			return;

		GameInfo.Instance.PressedEscapeKey();
		ClosePopup();

		// The callback runs only after ClosePopup has been called.
		if (clickOk != null)
			clickOk();
	}

	public void CancelClick()
	{
		if (isClosed)
			return;

		GameInfo.Instance.PressedEscapeKey();
		ClosePopup();

		if (clickCancel != null)
			clickCancel();
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);
		// Escape goes through CancelClick, so it also runs clickCancel and does nothing once the
		// popup is closed.
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
		{
			CancelClick();
		}
	}

	void OnDisable()
	{
		ProcPopupStack(this);
	}
}
