/*
 * Single-button text popup loaded from popup_choco; Exit runs clickOk before closing and does
 * nothing once isClosed is set.
 */
using UnityEngine;

public class PopupChoco : PopupBase {
	
	public UILabel		txt;

	public static PopupChoco Show(string msg) {
		GameObject camera = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_choco") as GameObject);
		PopupChoco popup = go.GetComponent<PopupChoco>();
		popup.SetData(msg);
		return popup;
	}

	public void SetData(string msg) {
		SetBase(this);
		
		txt.text = msg;
	}
	
	private void Exit() {
		if(isClosed) {
			return;
		}
		if(clickOk != null)
			clickOk();
		ClosePopup();
	}
}
