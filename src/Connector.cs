using UnityEngine;
using System;
using System.Collections;
using System.Text;
using LitJson;

/// <summary>
/// Game-server client. Each request posts its JSON text to Url (Query) or Url4BossRaid
/// (Query4BossRaid) from a coroutine on this persistent object, and the reply goes to the
/// receiver as a Result by SendMessage(method, result).
/// On failure (no answer, an error answer, or text that is not a JSON reply) the errorMethod
/// decides: with autoError it is the NetErrorManager mode that shows the popup or retries; without
/// autoError it is a method of the receiver that gets a Result with a negative responseTime.
/// A request without errorMethod reports failures to the receiver's connectorError(string), if it
/// has one. Status 700 (closed session) of an autoError request is handled by
/// NetErrorManager.CheckCommonError and not delivered.
/// While an autoError request is out, input is blocked by ScreenLock without the lock image,
/// except in the mode ShowMessageIgnoreWithoutLock; the caller's own Lock/UnLock pairs are left
/// to the caller.
/// </summary>
public class Connector : MonoBehaviour {
	private static Connector _instance;
	public static Connector Instance {
		get {
			if( _instance == null ) {
				GameObject g = new GameObject( "Connector" );
				_instance = g.AddComponent<Connector>();
			}
			return _instance;
		}
	}

	public string Url = string.Empty;
	public string Url4BossRaid = string.Empty;
	/// <summary>
	/// Request-signing key of the test tools (Resources/key); the requests are sent unsigned.
	/// </summary>
	public string Key = string.Empty;

	void Awake() {
		DontDestroyOnLoad( gameObject );
	}

	public void Query( string input, GameObject reciver, string method ) {
		Query( input, reciver, method, null, false );
	}

	public void Query( string input, GameObject reciver, string method, string errorMethod ) {
		Query( input, reciver, method, errorMethod, true );
	}

	public void Query( string input, GameObject reciver, string method, string errorMethod, bool autoError ) {
		StartCoroutine( Send( input, reciver, method, errorMethod, autoError, Url ) );
	}

	public void Query4BossRaid( string input, GameObject reciver, string method ) {
		Query4BossRaid( input, reciver, method, null, false );
	}

	public void Query4BossRaid( string input, GameObject reciver, string method, string errorMethod ) {
		Query4BossRaid( input, reciver, method, errorMethod, true );
	}

	public void Query4BossRaid( string input, GameObject reciver, string method, string errorMethod, bool autoError ) {
		StartCoroutine( Send( input, reciver, method, errorMethod, autoError, Url4BossRaid ) );
	}

	/// <summary>
	/// Sends a failed request again to the url it went to first (NetErrorManager's retries).
	/// </summary>
	public void QueryByError( string input, GameObject reciver, string method, string errorMethod, bool autoError, string url ) {
		StartCoroutine( Send( input, reciver, method, errorMethod, autoError, url ) );
	}

	IEnumerator Send( string input, GameObject reciver, string method, string errorMethod, bool autoError, string url ) {
		bool locked = autoError && errorMethod != NetErrorManager.IGNORE_WITHOUT_LOCK;
		if( locked ) ScreenLock.Instance.LockWithoutImg();

		long sendTime = DateTime.Now.Ticks;
		WWW www = new WWW( url, Encoding.UTF8.GetBytes( input ) );
		yield return www;
		long responseTime = DateTime.Now.Ticks - sendTime;

		if( locked ) ScreenLock.Instance.UnLockWithoutImg();

		Result res = new Result();
		res.responseTime = responseTime;
		res.errorMethod = errorMethod;

		string error = www.error;
		int status = 0;
		if( error == null ) {
			res.data = www.text;
			try {
				res.output = JsonMapper.ToObject( res.data );
				status = (int)res.output["status"];
			} catch( Exception e ) {
				error = "invalid reply: " + e.Message;
			}
		}

		if( error != null ) {
			Debug.Log( "Connector error [" + url + "]: " + error );
			OnError( error, input, reciver, method, errorMethod, autoError, url );
			yield break;
		}

		if( autoError && NetErrorManager.CheckCommonError( status ) ) yield break;

		// The receiver may have been destroyed while the request was out.
		if( reciver == null ) yield break;
		reciver.SendMessage( method, res );
	}

	void OnError( string error, string input, GameObject reciver, string method, string errorMethod, bool autoError, string url ) {
		if( errorMethod == null ) {
			if( reciver != null ) reciver.SendMessage( "connectorError", error, SendMessageOptions.DontRequireReceiver );
			return;
		}

		if( autoError ) {
			NetErrorResult err = new NetErrorResult();
			err.errorMethod = errorMethod;
			err.input = input;
			err.reciver = reciver;
			err.method = method;
			err.autoError = autoError;
			err.url = url;
			new NetErrorManager().ShowMessage( err, this );
			return;
		}

		if( reciver == null ) return;
		Result res = new Result();
		res.data = error;
		res.responseTime = -1;
		res.errorMethod = errorMethod;
		reciver.SendMessage( errorMethod, res );
	}
}
