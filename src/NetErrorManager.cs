/*
 * Reacts to a failed network request by the mode name in NetErrorResult.errorMethod. It clears
 * screen locks, stores the failed request and its caller, and shows a popup whose OK either
 * resends the request or restarts the game; RETRY_AUTO instead resends after a delay. Each
 * instance holds one pending failure in _res, so a newer call replaces the older one. Callers run
 * the static CheckCommonError on a reply status.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class NetErrorManager
{
    public const string RETRY_DESTORY = "ShowMessageRetryDestroy";
    public const string RETRY = "ShowMessageRetry";
    public const string RETRY_IGNORE = "ShowMessageRetryIgnore";
    public const string RETRY_AUTO = "RetryAuto";
    public const string IGNORE = "ShowMessageIgnore";
    public const string IGNORE_WITHOUT_LOCK = "ShowMessageIgnoreWithoutLock";
    public const string ITEM_BUY = "ShowMessageItemBuy";

    private NetErrorResult _res;

    private Popup popup;
	private MonoBehaviour _mono;

    /// <summary>
    /// Set in ShowMessage; Retry takes the screen lock again only when this is true.
    /// </summary>
    private bool _isScreenLocked;
    public void ShowMessage(NetErrorResult res, MonoBehaviour mono)
    {
        switch (res.errorMethod)
        {
            case RETRY_DESTORY:
                ScreenLock.Instance.UnLockAll(); 
                _isScreenLocked = false;
                ShowMessageRetryDestroy(res, mono); break;
            case RETRY:
                ScreenLock.Instance.UnLockAll();
                _isScreenLocked = false;
                ShowMessageRetry(res, mono); break;
            case RETRY_IGNORE:
                ScreenLock.Instance.UnLockAll(); 
                _isScreenLocked = false;
                ShowMessageRetryIgnore(res, mono); break;
            case ITEM_BUY:
                // Unlike the retry modes, only one lock is released here, and UnLock's result is
                // kept in _isScreenLocked.
                _isScreenLocked = ScreenLock.Instance.UnLock(); 
                ShowMessageItemBuy(res, mono); break;
            case RETRY_AUTO: mono.StartCoroutine(RetryAuto(res, mono)); break;
            // IGNORE releases one lock and shows nothing; IGNORE_WITHOUT_LOCK and unknown names
            // reach default and do nothing.
            case IGNORE: ScreenLock.Instance.UnLock(); break;
            default: break;
        }
    }

    public void ShowMessageRetry(NetErrorResult res, MonoBehaviour mono)
    {
        _res = res;
		_mono = mono;
		
		popup = Popup.ShowUpFader(LabelTextConvert.GetString("CONNECT_ERROR2"), Popup.Type.OK);
        popup.clickOk = Retry;

    }

    public void ShowMessageRetryDestroy(NetErrorResult res, MonoBehaviour mono)
    {
        _res = res;
        _mono = mono;

		popup = Popup.ShowUpFader(LabelTextConvert.GetString("CONNECT_ERROR3"), Popup.Type.OK);
        popup.clickOk = DestoryApplication;
    }

    public void ShowMessageRetryIgnore(NetErrorResult res, MonoBehaviour mono)
    {
        _res = res;
        _mono = mono;
		
		popup = Popup.ShowUpFader(LabelTextConvert.GetString("CONNECT_ERROR3"), Popup.Type.OK);
        popup.clickOk = Retry;
    }

    public void ShowMessageItemBuy(NetErrorResult res, MonoBehaviour mono)
    {
        _res = res;
        _mono = mono;

		popup = Popup.ShowUpFader(LabelTextConvert.GetString("CONNECT_ERROR_ITEMBUY"), Popup.Type.OK);
        popup.clickOk = DestoryApplication;
    }


    IEnumerator RetryAuto(NetErrorResult res, MonoBehaviour mono)
    {
        _res = res;
        _mono = mono;

        // The stored request is resent unchanged after 3 seconds, with no popup.
        yield return new WaitForSeconds(3f);
        Connector.Instance.QueryByError(_res.input, _res.reciver, _res.method, _res.errorMethod, _res.autoError, _res.url);

    }

    void Ignore()
    {
    }

    void Retry()
    {
        if (_isScreenLocked == true)
        {
            ScreenLock.Instance.Lock();
        }

        // In the Friend scene a retry restarts the game instead of resending the request.
        if( SceneChanger.currentScene == "Friend")
        {
            GameInfo.Instance.RestartGame();
        }else{
            Connector.Instance.QueryByError(_res.input, _res.reciver, _res.method, _res.errorMethod, _res.autoError, _res.url);
        }
    }

    static void DestoryApplication()
    {
        Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate");
        GameInfo.Instance.RestartGame();
    }
	
	public static bool CheckCommonError(int status)
	{
		// Status 700 marks a closed session: all locks are cleared, the Android session is ended,
		// and the popup's OK restarts the game. Returning true tells the caller to stop its own
		// handling.
		if(status == 700)
		{
			ScreenLock.Instance.UnLockAll();	// UnLock All To Single Tone
			Villiage.AndroidCPIObject.CallStatic("EndSession");
			Popup popup = Popup.ShowUpFader(DataString.Get("CONNECT_CLOSEDSESSION"), Popup.Type.OK);
			popup.clickOk = (() => { 
				GameInfo.Instance.RestartGame();});
			return true;
		}
		
		return false;
	}
}
