using UnityEngine;
using System;
using System.Collections;
using System.Text;
using LitJson;

/// <summary>
/// Chat-server client. Query is run by the caller's StartCoroutine: it posts the JSON text to Url
/// and always answers by SendMessage(method, result); a failed request gives a Result with a
/// negative responseTime and the error text in data.
/// </summary>
public class ChatConnector {
	private static ChatConnector _instance;
	public static ChatConnector Instance {
		get {
			if( _instance == null ) _instance = new ChatConnector();
			return _instance;
		}
	}

	public string Url = string.Empty;

	public IEnumerator Query( string input, GameObject reciver, string method ) {
		long sendTime = DateTime.Now.Ticks;
		WWW www = new WWW( Url, Encoding.UTF8.GetBytes( input ) );
		yield return www;

		Result res = new Result();
		res.responseTime = DateTime.Now.Ticks - sendTime;

		string error = www.error;
		if( error == null ) {
			res.data = www.text;
			try {
				res.output = JsonMapper.ToObject( res.data );
			} catch( Exception e ) {
				error = "invalid reply: " + e.Message;
			}
		}
		if( error != null ) {
			Debug.Log( "ChatConnector error [" + Url + "]: " + error );
			res.output = null;
			res.data = error;
			res.responseTime = -1;
		}

		if( reciver == null ) yield break;
		reciver.SendMessage( method, res );
	}
}
