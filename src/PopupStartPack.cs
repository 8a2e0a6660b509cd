/*
 * A confirm popup: Show instantiates the popup_set_sale prefab under the Camera object, Start
 * fades it in, OkClick passes control back to the caller through OnConfirm, and holding Escape
 * destroys it.
 */
using UnityEngine;
using System.Collections;

public class PopupStartPack : MonoBehaviour {
	[HideInInspector]public SceneManager main;
	[HideInInspector]public ResultHandler OnConfirm;

	public delegate void ResultHandler();
	public UIPanel mPanel;

	void Start(){
		transform.localPosition = new Vector3( 0, 0, -30);
		transform.localScale = Vector3.one;
		
		TweenAlpha t = TweenAlpha.Begin( gameObject, 0.2f, 1 );
		t.from = 0.1f;
	}

	IEnumerator Destroy(){
		float duration = 0.2f;
		
		TweenAlpha.Begin( gameObject, duration, 0 );
		
		yield return new WaitForSeconds( duration );
		
		Destroy( gameObject);
	}

	public static PopupStartPack Show(){
		GameObject camera = GameObject.Find("Camera");
		GameObject popup_go = NGUITools.AddChild( camera, Resources.Load("UI/popup_set_sale") as GameObject );
		// Starting at 0.1 matches the from value of the tween in Start, so the popup is not drawn
		// at full alpha before that tween runs.
		popup_go.GetComponent<PopupStartPack>().mPanel.alpha = 0.1f;
		return popup_go.GetComponent<PopupStartPack>();
	}

	public void OkClick(){
		Debug.Log("PopupStartPack Onclick@@@@@");
		OnConfirm();
	}

	void clickClose(){
		Destroy(gameObject);
	}

	void Update () {
		if ( Input.GetKey (KeyCode.Escape)){
			ScreenLock._isBackKey = true;
			Debug.Log ("\n DiCE BackKey");
			clickClose();
		}
	}
	void OnDisable()
	{
		// The popup is added to the stack, with duplicates ignored, and is erased only when
		// IsTopPopup reports it as the top entry; otherwise it stays listed.
		ScreenLock.PushPopupStack( this );
		if ( ScreenLock.IsTopPopup( this ) ) {
			ScreenLock.ErasePopupStack( this );
			ScreenLock._isBackKeyObject = null;
		}
	}
}
