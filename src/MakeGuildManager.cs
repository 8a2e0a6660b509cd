/*
 * Validates a typed guild name, asks the server to create the guild, and on success stores the new
 * guild and gold on the shared user info before returning to the guild scene. OnMakeGuild checks
 * the text, then makeGuild locks the screen and sends a JSON request. resultMakeGuild unlocks the
 * screen, turns error statuses into popups and only changes user state on status 200. ClosePopup
 * and the Destroy coroutine fade the object out and remove it.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;

public class MakeGuildManager : SceneManager
{
	public GameObject mg_01;
	public UIInput txtGuildName;
	
	/// <summary>
	/// Makes ClosePopup act once, so repeated calls neither press escape again nor start a second
	/// fade and destroy.
	/// </summary>
	bool isClosed = false;
	
	// Use this for initialization
	void Start ()
	{
		InitScene();
	}
	
	void OnClose()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "guild"));
	}
	
	void OnMakeGuild()
	{
		Debug.Log("OnMakeGuild in MakeGuildManager");
		// 욕이 들어간거면 
		if(DataBadWord.hasBadWord(txtGuildName.text))
		{
			Popup.Show(DataString.Get("BAD_WORD"), Popup.Type.OK);
			return;
		}
			
		// Empty text and the field's placeholder text both count as no name; a one-character name
		// such as "A" falls to the next branch and gets the same message.
		if( txtGuildName.text.Length == 0 || txtGuildName.text == txtGuildName.defaultText)
		{
			Popup.Show(DataString.Get("E_MAKE_GUILD_NO_NAME"), Popup.Type.OK);
			return;
		}
		else if(txtGuildName.text.Length < 2)
		{
			Popup.Show(DataString.Get( "E_MAKE_GUILD_NO_NAME"), Popup.Type.OK);
			return;
		}
		makeGuild();
	}
	
	void makeGuild()
	{
		UserInfo info = GameInfo.Instance.mUserInfo;
		
		Debug.Log("makeGuild");
		// The lock is released at the start of resultMakeGuild.
		ScreenLock.Instance.Lock();
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd"); jw.Write(50040);
		jw.WritePropertyName("kakao_id"); jw.Write(info.mKakaoId);
		jw.WritePropertyName("user_no"); jw.Write(info.mUserNo);
		jw.WritePropertyName("session"); jw.Write(info.mSession);
		
		jw.WritePropertyName("name"); jw.Write(txtGuildName.text);
		jw.WritePropertyName("location"); jw.Write(LGExtension.countryCode);
		
		jw.WriteObjectEnd();
		
		// Names resultMakeGuild as the reply handler and ShowMessageRetry as the failure handler
		// on this object.
		Connector.Instance.Query( jw.ToString(), gameObject, "resultMakeGuild", "ShowMessageRetry", true);
	}
	
	void resultMakeGuild(Result res)
	{
		Debug.Log("resultMakeGuild : " + res.data);
		
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		switch(status)
		{
		case 200:
			break;
		case 402:
			Popup.Show(DataString.Get("E_MAKEGUILD_EXIST_ALREADY"));
			break;
		
		case 403:
			Popup.Show(DataString.Get("E_MAKE_GUILD_HAS_GUILD"));
			break;
		
		case 405:
			Popup.Show(DataString.Get("E_MAKE_GUILD_NO_NAME"));
			break;
		
		case 406:
			Popup.Show(DataString.Get("E_MAKE_GUILD_LEVEL"));
			break;
		
		case 407:
			Popup.Show(DataString.Get("E_MAKE_GUILD_GOLD"));
			break;
		
		case 408:
			Popup.Show(DataString.Get("E_MAKE_GUILD_PWD"));
			break;
		
		default:
			// Errors NetErrorManager recognises return here without the generic popup.
			if( NetErrorManager.CheckCommonError( status ))
				return;
			Popup.Show(DataString.Get("NET_ERROR") + " resultGuildInfo  " + status.ToString());
			break;
		}
		// Every non-200 status has already been reported above, so only success goes on.
		if (status != 200) return;
		
		try
		{
			UserInfo info = GameInfo.Instance.mUserInfo;
			
			Debug.Log(res.output.ToJson());
			JsonData jd = res.output["data"];
			
			info.mGuild = new GuildInfo();
			info.mGuild.No = (int)jd["guild_no"];
			// The guild name comes from the input field at reply time, not from the server data.
			info.mGuild.mName = txtGuildName.text;
			info.mGuild.MasterNo = info.mUserNo;
			info.mGuild.mMasterName = info.mNick;
			info.mGuild.status = 1;
			
			int gold = (int) jd["gold"];
			info.mGold = gold;

			OnClose();
		}
		catch(Exception e)
		{
			// A missing or badly typed field in data ends here after logging, so OnClose is not
			// reached.
			Debug.LogError(e.Message);
		}
	}
	
	IEnumerator Destroy()
	{
		ESoundManager.Instance.Play("event_11");
		float duration = 0.2f;
		TweenAlpha.Begin(gameObject, duration, 0);
		// Waits as long as the fade, so the object is destroyed once it is transparent.
		yield return new WaitForSeconds(duration);
		Destroy(gameObject);
	}
	
	void ClosePopup()
	{
		if(isClosed) return;
		isClosed = true;
		
		GameInfo.Instance.PressedEscapeKey();
		StartCoroutine( Destroy() );
	}
}
