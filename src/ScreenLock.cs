/*
 * Singleton kept across scene loads that blocks input with a box collider, enabled while either of
 * two lock counters is positive. Only the Lock counter shows the lock image, which OnGUI updates
 * after a change sets _changeLock. It also holds the static popup stack that popups push onto and
 * erase from, and an escape-key timestamp used to space out back-key handling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenLock : MonoBehaviour {
	private static ScreenLock _instance;
	public static ScreenLock Instance {
		get{
			// Created lazily on first access; Awake then makes the new object survive scene loads.
			if( _instance == null){
				GameObject g = new GameObject( "ScreenLock");
				_instance = g.AddComponent<ScreenLock>();
				_instance.col = g.AddComponent<BoxCollider>();
				_instance.col.transform.localScale = new Vector3( 5, 3, 1);
				_instance.col.enabled = false;
				_instance.col.center = new Vector3( 0, 0, -1.4f);
			}
			return _instance;
		}
	}

	public static ArrayList _popupStack = new ArrayList();

	BoxCollider col;	
	GameObject img;

	int _lockCount2 = 0;
	int _lockCount = 0;
	bool _changeLock = false;
	
	private static int _savedEscapeKeyTime = 0;
	public static bool _isBackKey {get; set;}
	public static Object _isBackKeyObject;
	public static int _gamePaugeDelayFrame;

	void Awake(){
		DontDestroyOnLoad( gameObject);
	}

	public void LockWithoutImg() {
		// This counter drives only the collider, never the image, so this lock is invisible.
		_lockCount2++;
		changeLock();
	}


	/** 화면에 가려진 collider region 을 해제한다. */
	public void UnLockWithoutImg() {
		_lockCount2--;
		// Clamped at zero, so extra unlocks cannot push the count negative.
		if( _lockCount2 < 0 ) _lockCount2 = 0;
		changeLock();
	}


	public bool isLocked() {
		if(_lockCount == 0 && _lockCount2 == 0) return false;
		return true;
	}

	public bool isLockedImg( ) {
		return img.activeSelf;
	}

	/** lock 을 모두 해제한다 */
	public void UnLockAll() {
		_lockCount = 0;
		_lockCount2 = 0;
		changeLock();
	}


	/** 화면에 가려진 collider region 을 만든다. 가려진 물체는 조작할 수 없다. */
	public void Lock() {
		_lockCount++;
		changeLock();
	}


	/** 화면에 가려진 collider region 을 해제한다. */
	public bool UnLock() {
		bool ret = false;
		// Reports whether a Lock was still outstanding before this call.
		if( _lockCount > 0) ret = true;
		_lockCount--;
		if( _lockCount < 0 ) _lockCount = 0;
		changeLock();
		return ret;
	}

	private void changeLock() {
		// On the first lock change the image is built from the UI_LV1 bundle, placed under the
		// Camera object, and kept hidden until OnGUI shows it.
		if( img == null){
			GameObject 	lock_img = ABManager.Instans.Get<GameObject>("UI_LV1", "ScreenLock" );
			img = Object.Instantiate(lock_img) as GameObject;
			img.transform.parent = GameObject.Find("Camera").transform;
			img.transform.localScale = Vector3.one;
			img.transform.localPosition = new Vector3( 0, 0, -700);
			img.SetActive( false);
		}
		_changeLock = true;
		if(_lockCount == 0 && _lockCount2 == 0) {
			col.enabled = false;
		} else {
			col.enabled = true;
		}
	}
	void OnGUI(){
		if( !_changeLock) return;
		_changeLock = false;
		if( _lockCount == 0){
			img.SetActive( false);
		}else{
			// Only a hidden image gets the fade-in, so repeated locks do not restart the tween.
			if( !img.activeSelf){
				img.SetActive( true);
				TweenAlpha t = TweenAlpha.Begin( img.gameObject, 0.1f, 1);
				t.from = 0.1f;
			}
		}
	}

	public static void PushPopupStack( Object obj ) {
		foreach ( Object item in _popupStack ) {
			if ( item == obj ) {
				return;
			}
		}
		_popupStack.Add( obj );
	}

	public static bool IsTopPopup( Object obj )
	{
		// Outside the register scene, tutorial mode makes every popup report that it is not on
		// top.
		if(!Application.loadedLevelName.Equals("register") && ATManager.getInstance().IsTutorialMode()) return false;
		if ( _popupStack[ _popupStack.Count-1 ] == obj ) {
			return true;
		}
		return false;
	}

	public static int GetStackIndex( Object obj )
	{
		int max = _popupStack.Count;
		for ( int i = 0; i < max; ++i ) {
			if ( _popupStack[ i ] == obj ) {
				return i;
			}
		}
		return -1;
	}

	public static int GetStackMax()
	{
		Debug.Log("DiCE PopupStackMax >>"+ _popupStack.Count);
		return _popupStack.Count;
	}
	
	public static void ErasePopupStack( Object obj ) {
		_popupStack.Remove( obj );
	}

	public static bool InputEscape(){
		int time = GameInfo.Instance.GetCurrentUnixTime();
		// Unix time counts whole seconds. If MarkingEscape ran at 100, a call at 100 returns false
		// and a call at 101 returns true.
		if( Mathf.Abs(_savedEscapeKeyTime - time ) >= 1) return true;
		return false;
	}
	public static void MarkingEscape() {
		_savedEscapeKeyTime = GameInfo.Instance.GetCurrentUnixTime();
	}

	public static void ErasePopupStackAll() {
		_popupStack.Clear();	
	}
}
