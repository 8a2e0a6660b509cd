/*
 * Builds and runs the guild creation popup. Show loads a prefab under the scene object named
 * Camera and calls SetData; OnMakeGuild checks the typed name; makeGuild sends the create request,
 * whose reply goes to resultMakeGuild. On success the user's guild becomes a new GuildInfo built
 * from the returned number, the typed name and the user's own number and nickname. Gold is set to
 * the returned value, and GuildManager.Refresh runs. Update closes the popup on Escape when it is
 * the top popup and the lock image is not showing.
 */
using System;
using UnityEngine;
using LitJson;

public class PopupGuildCreate : PopupBase
{
	GuildManager main;
	public UILabel createlabel;
	public UIInput txtGuildName;

	public static PopupGuildCreate Show(GuildManager _main)
	{
		GameObject _camera = GameObject.Find("Camera");
		GameObject _popup = NGUITools.AddChild(_camera, Resources.Load("UI/popup_create_guild") as GameObject);
		PopupGuildCreate popup = _popup.GetComponent<PopupGuildCreate>();
		popup.SetData( _main);
		
		return popup;
	}

	public void SetData(GuildManager _main)
	{
		SetBase(this);
		main = _main;

		// The label shows the creation cost in gold after a text prefix.
		createlabel.text = DataString.Get("LABEL309") + GameInfo.Instance.makeGuildGold.ToString();

	}

	private void OnCancel()
	{
		ClosePopup();
	}

	private void OnMakeGuild()
	{
		Debug.Log("OnMakeGuild in MakeGuildManager");

		// Checks stop at the first failure: more than 7 characters, empty or default text, fewer
		// than 2 characters, a bad word, then VerifyNickName. Only names of 2 to 7 characters
		// reach the server.
		if (txtGuildName.text.Length > 7)
		{
			Popup.Show(DataString.Get("GUILD_NAME_CHECK_MENT"), Popup.Type.OK);
			return;
		}
		if (txtGuildName.text.Length == 0 || txtGuildName.text == txtGuildName.defaultText)
		{
			Popup.Show(DataString.Get("E_MAKE_GUILD_NO_NAME"), Popup.Type.OK);
			return;
		}

		if (txtGuildName.text.Length < 2)
		{
			Popup.Show(DataString.Get("E_MAKE_GUILD_NO_NAME"), Popup.Type.OK);
			return;
		}

		if (DataBadWord.hasBadWord(txtGuildName.text))
		{
			Debug.Log("Check Bad Word:" + txtGuildName.text);
			Popup.Show(DataString.Get("BAD_WORD"), Popup.Type.OK);
			return;
		}

		if(!RegisterManager.VerifyNickName(txtGuildName.text))
		{	
			Popup.Show(LabelTextConvert.GetString("LG_REGIST_INVALID_WORD"), Popup.Type.OK);
			return;
		}

		makeGuild();
	}
	
	private void makeGuild()
	{
		UserInfo _userInfo = GameInfo.Instance.mUserInfo;

		// The screen stays locked until resultMakeGuild unlocks it, on both success and error.
		ScreenLock.Instance.Lock();

		// The object is written by hand: command, account id, user number, session, guild name and
		// country code.
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");		jw.Write(50040);
		jw.WritePropertyName("kakao_id");	jw.Write(_userInfo.mKakaoId);		
		jw.WritePropertyName("user_no");	jw.Write(_userInfo.mUserNo);
		jw.WritePropertyName("session");	jw.Write(_userInfo.mSession);
		jw.WritePropertyName("name");		jw.Write(txtGuildName.text);
		jw.WritePropertyName("location");	jw.Write(LGExtension.countryCode);
		jw.WriteObjectEnd();	

		Connector.Instance.Query(jw.ToString(), gameObject, "resultMakeGuild", "ShowMessageRetry", true );
	}

	private void resultMakeGuild(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		// 예외처리
		int status = (int)res.output["status"];
		// Every error ends with a return, so the popup stays open for another try. Code 407 reads
		// the needed gold from data and puts it into the message.
		if ( status != 200)
		{
			switch (status)
			{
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
					Popup.Show(DataString.Get("E_MAKEGUILD_LEVEL"));
					break;					
				case 407:// 골드부족
					JsonData		_data = res.output["data"];
					int				_gold = (int)_data["gold"];
					Popup.Show(DataString.Get("E_MAKEGUILD_GOLD", "<>GOLD<>", _gold));
					break;
				// Code 408 shows nothing.
				case 408:
					break;
				default:
					if (NetErrorManager.CheckCommonError(status) == true)
					{
						return;
					}

					Popup.Show(DataString.Get("NET_ERROR") + " resultGuildInfo  " + status.ToString());
					break;
			}
			
			return;
		}
		
		// If a field is missing, the exception is only logged and the popup stays open.
		try
		{
			UserInfo		_userInfo = GameInfo.Instance.mUserInfo;

			Debug.Log(res.output.ToJson());
			JsonData		_data = res.output["data"];
			
			_userInfo.mGuild			= new GuildInfo();
			_userInfo.mGuild.No			= (int)_data["guild_no"];
			// The name comes from the input field, not from the reply, so it is read before
			// ClosePopup.
			_userInfo.mGuild.mName		= txtGuildName.text;
			_userInfo.mGuild.MasterNo	= _userInfo.mUserNo;
			_userInfo.mGuild.mMasterName= _userInfo.mNick;
			_userInfo.mGuild.status     = 1;
			
			int				_gold		= (int)_data["gold"];
			_userInfo.mGold				= _gold;

			ClosePopup();
			main.Refresh(true);			
		}
		catch (Exception _e)
		{
			Debug.LogError(_e.Message);
		}
	}

	void Update()
	{
		ScreenLock.PushPopupStack( this );
		if ( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
		{	
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey		= true;

			OnCancel();
		}
	}
	
	/// <summary>
	/// Disabling passes the popup to ProcPopupStack, the counterpart of the push in Update.
	/// </summary>
	void OnDisable()
	{
		ProcPopupStack( this );
	}
}
