using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupEffect : MonoBehaviour
{
	public enum EFFECT { COOL, GREATE, EXCELLENT, FANTASTIC, CONGRATULATION}
	/// <summary>
	/// The last slot is the CONGRATULATION overlay, which is toggled by showCong independently. The
	/// other slots are mutually exclusive and follow the EFFECT order.
	/// </summary>
	public GameObject[] effects = new GameObject[5];
	
	/// <summary>
	/// popup 생성기
	/// </summary>
	public static PopupEffect Show( EFFECT eff, bool showCong )
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/Popup_Effect") as GameObject);
		PopupEffect root = popup.GetComponent<PopupEffect> ();
		root.SetData(eff,showCong);
		
		return root;
	}
	// 기본적인 셋팅작업
	void SetData( EFFECT eff, bool showCong )
	{
		// z = -200 places the effect in front of the other UI children of the camera.
		transform.localPosition = new Vector3(0f,0f, -200f);
		transform.localScale = Vector3.one;
		
		for(int i=0;i<effects.Length-1;++i)
		{
			effects[i].SetActive(i == (int) eff);
		}
		effects[effects.Length-1].SetActive(showCong);
	}

	IEnumerator Destroy()
	{
		// 팝업 이펙트 텍스트 사운드
		ESoundManager.Instance.Play("event_11");

		float duration = 0.2f;
		TweenAlpha.Begin(gameObject, duration, 0f);
		// The object is destroyed only after the 0.2 s fade-out has finished.
		yield return new WaitForSeconds( duration );

		Destroy(gameObject);
	}
	public void ClosePopup()
	{
		// 닫힐때 키 입력 처리가 돌아버림(컨트롤키 눌리고 나서 또 입력처리로 들어옴 무한 반복)
		// 이유는 닫히고 난 후 001에서도 처리하기 때문에
		GameInfo.Instance.PressedEscapeKey();
		StartCoroutine( Destroy() );
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);	
		if ( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this))
		{
			if (ScreenLock.Instance.isLockedImg())//blocking 일때는 block 이미지가 닫혀야 한다.
				return;
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			ClosePopup();
		}
	}
	void OnDisable()
	{
		// Pushes before checking, so the erase step below only runs when this effect really is at
		// the top of the stack.
		ScreenLock.PushPopupStack(this);
		if (ScreenLock.IsTopPopup(this))
		{
			ScreenLock.ErasePopupStack(this);
			ScreenLock._isBackKeyObject = null;
		}
	}
}
