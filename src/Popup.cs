/*
 * Message dialog with OK, OK/Cancel or no buttons, created under the Camera object by the static
 * Show variants, which differ only in prefab, raised position and auto-close time. Every close
 * path checks and sets isClosed so the popup closes only once, and the escape state in GameInfo is
 * reset along the way.
 */
using UnityEngine;
using System.Collections;

public class Popup : PopupBase {
	public enum Type{
		OK,
		OKCANCEL,
		NONE
	}
	
	private Type 	_type;
	
	public GameObject	typeOK;
	public GameObject	typeOKCANCEL;

	public UISprite		btnOk;
	public UISprite		btnCancel;
	public UILabel		txt;

	[HideInInspector]
	public bool			closeAtCancel = true;
	
	
	/// <summary>
	/// The only overload with a timer, and it always uses the OK layout.
	/// </summary>
	public static Popup Show(string msg, float destroyTime) {
		GameObject camera = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup") as GameObject);
		Popup popup = go.GetComponent<Popup>();
		popup.SetData(msg, Popup.Type.OK, false, destroyTime);
		
		return popup;
	}

	// 버튼은 ok만 있음
	public static Popup Show(string msg) {
		return Show(msg, Popup.Type.OK);
	}
	
	public static Popup Show(string msg, Popup.Type type) {

		GameObject camera = GameObject.Find("Camera");
		GameObject go 	= NGUITools.AddChild(camera, Resources.Load("UI/popup") as GameObject);
		Popup popup		= go.GetComponent<Popup>();
		popup.SetData(msg, type, false, 0); 
		
		return popup;
	}

	public static Popup ShowUpFader(string msg) {
		return ShowUpFader(msg, Popup.Type.OK);
	}
	
	public static Popup ShowUpFader(string msg, Popup.Type type) {
		GameObject camera = GameObject.Find("Camera");
		GameObject go 	= NGUITools.AddChild(camera, Resources.Load("UI/popup") as GameObject);
		Popup popup		= go.GetComponent<Popup>();
		popup.SetData(msg, type, true, 0);
		
		return popup;
	}
	
	public static Popup ShowBig(string msg) {
		return ShowBig(msg, Popup.Type.OK);
	}
	
	public static Popup ShowBig(string msg, Popup.Type type) {
		GameObject camera 	= GameObject.Find("Camera");
		GameObject go 		= NGUITools.AddChild(camera, Resources.Load("UI/popup_big") as GameObject);
		Popup popup 		= go.GetComponent<Popup>();
		popup.SetData(msg, type, true, 0);
		
		return popup;
	}
	
	/// <summary>
	/// DontDestroyOnLoad keeps the popup across scene loads, so it must be closed explicitly.
	/// Messages longer than 600 characters are cut to 600, and an autoDestroy of 0 or less starts
	/// no timer.
	/// </summary>
	public void SetData(string msg, Popup.Type type, bool upPosition, float autoDestroy) {
		DontDestroyOnLoad(this.gameObject);
		
		isUpPosition	= upPosition;
		
		SetBase(this);
	
		_type = type;
		if(type == Type.OK) {
			typeOK.SetActive(true);
			typeOKCANCEL.SetActive(false);
		}
		else if(type == Type.OKCANCEL) {
			typeOK.SetActive(false);
			typeOKCANCEL.SetActive(true);
		}
		else {
			typeOK.SetActive(false);
			typeOKCANCEL.SetActive(false);
		}
		
		if(msg.Length > 600) {
			msg			= msg.Substring(0, 600);
		}
		txt.text = msg;
		
		if(autoDestroy > 0) {
			StartCoroutine(DestroyAuto(autoDestroy));
		}
	}
	
	/// <summary>
	/// Skipped if a button already closed the popup; otherwise it closes the popup like OK, but
	/// without calling clickOk.
	/// </summary>
	IEnumerator DestroyAuto(float time)
	{
		yield return new WaitForSeconds(time);
		if(isClosed) {
			yield break;
		}
		
		GameInfo.Instance.PressedEscapeKey();
		ClosePopupDecreasDepths(this);
		isClosed = true;
	}
		
	/// <summary>
	/// Depths are lowered here only when no close path has already lowered them.
	/// </summary>
	private void OnDestroy() {
		if(!isClosed) {
			DecreaseDepths(this);
		}
		// 인트로에서 사라질 때 초기화
		if(GameInfo.HasInstance()) {
			GameInfo.Instance.PressedEscapeKey();
		}
	}
	
	public void OkClick() {
		if(isClosed) {
			return;
		}
		GameInfo.Instance.PressedEscapeKey();
		ClosePopupDecreasDepths(this);
		isClosed = true;
		
		if(clickOk != null)
			clickOk();
	}
	
	/// <summary>
	/// With closeAtCancel false, the popup stays open and only clickCancel runs.
	/// </summary>
	public void CancelClick() {
		if(isClosed) {
			return;
		}
		GameInfo.Instance.PressedEscapeKey();
		if(closeAtCancel) {
			ClosePopupDecreasDepths(this);
			isClosed = true;
		}
		
		if(clickCancel != null)
			clickCancel();
	}
	
	private void Update() {
		ScreenLock.PushPopupStack(this);
		if(Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) 
			&& GameInfo.Instance.IsEscapeEventNone()) {
			Debug.Log("_type >>"+_type);
			// Escape acts as Cancel for OK/Cancel and as OK for OK; the NONE type ignores it
			// unless _isSelfDestroy is set, which closes the popup immediately and sets a 10-frame
			// delay on ScreenLock.
			if(_type == Type.OKCANCEL) {
				CancelClick();
				
			}
			else if(_type == Type.OK) {
				OkClick();
				
			}
			
			// 강제로 종료, ok, cancel : 처리되지 않으면 ok 처리
			if(_isSelfDestroy) {
				ScreenLock._gamePaugeDelayFrame = 10;
				ClosePopupImmediate();
			}
		}
	}
} //Popup
