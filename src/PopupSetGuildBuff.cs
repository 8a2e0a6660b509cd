/*
 * Shows a guild's five buffs and its buff point balance, and lets the user raise one buff's
 * maximum level or reset them all. Both actions first ask for confirmation, then open
 * PopupGetGuildPw. Its clickOk callback sends the password to doBuffMaxLevelup or
 * initBuffMaxLevel. The chosen buff row is kept in selectedBuff between the click and the server
 * reply. Result handlers copy the server values back into guild.mBuff and refresh the labels.
 */
using UnityEngine;
using System;

using LitJson;

public class PopupSetGuildBuff : PopupBase 
{
	private GuildInfo guild;

	public UILabel			buffPoint;		
	public BuffLevel		selectedBuff;
	/// <summary>
	/// Buff rows for types 1 to 5. Row index is type minus 1, and the result handlers rely on that.
	/// </summary>
	public BuffLevel[]	buffList = new BuffLevel[5];

	public static PopupSetGuildBuff Show(GuildInfo _guild)
	{
		GameObject camera = GameObject.Find ("Camera");
		
		GameObject popup = NGUITools.AddChild (camera, Resources.Load ("UI/popup_set_guild_buff") as GameObject); //!< 최상단에 등록
		
		PopupSetGuildBuff popupSetGuildBuff = popup.GetComponent<PopupSetGuildBuff>();
		popupSetGuildBuff.SetData(_guild);
		
		return popupSetGuildBuff;
	}
	
	private void SetData(GuildInfo _guild)
	{
		SetBase (this);
		
		guild = _guild;
		
		// Each row gets its type number with the matching level and maximum level from the same
		// array index.
		buffList[0].SetData(1, guild.mBuff.bufLevel[0], guild.mBuff.bufMaxLevel[0]);
		buffList[1].SetData(2, guild.mBuff.bufLevel[1], guild.mBuff.bufMaxLevel[1]);
		buffList[2].SetData(3, guild.mBuff.bufLevel[2], guild.mBuff.bufMaxLevel[2]);
		buffList[3].SetData(4, guild.mBuff.bufLevel[3], guild.mBuff.bufMaxLevel[3]);
		buffList[4].SetData(5, guild.mBuff.bufLevel[4], guild.mBuff.bufMaxLevel[4]);

		// For example, "#,#0" formats 12345 as "12,345" and 0 as "0".
		buffPoint.text = guild.mBuff.point.ToString("#,#0");
	}
	
	private void OnSetBuff (GameObject go)
	{

		// The clicked object is a child of the row, so the BuffLevel is read from its parent.
		// Clicks from elsewhere return here.
		BuffLevel BoB = go.transform.parent.gameObject.GetComponent<BuffLevel>();
		if (BoB == null)
			return;
		
		// A row at maximum level 99 cannot go higher, and no request is sent.
		if (BoB.maxLevel == 99)
		{
			Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_MAXLEVEL"));
			return;
		}
		
		// The cost is for the next maximum level. For example, a row at maximum level 3 is checked
		// against GetNeedBuffPoint(4).
		int nNeedPoint = GameData.Instance.mGuildBuff.GetNeedBuffPoint(BoB.maxLevel + 1);
		
		if (guild.mBuff.point < nNeedPoint)
		{
			Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_POINT"));
			return;
		}

		// Stored before confirmation, because doBuffMaxLevelup and ResultBuffMaxLevelup both read
		// it later.
		selectedBuff = BoB;
		
		Popup.Show (DataString.Get ("ASK_GUILD_BUFFMAXLEVEL_UP", "<>POINT<>", nNeedPoint ), Popup.Type.OKCANCEL).clickOk = () => {

			PopupGetGuildPw popup = PopupGetGuildPw.Show();

			Vector3 pos = popup.transform.localPosition;
			// Moves the password popup 50 units along negative z from its spawned position.
			pos.z -= 50;
			popup.transform.localPosition = pos;

			popup.clickOk = doBuffMaxLevelup;
		};
	}
	
	private void OnClose()
	{
		ClosePopup ();
	}
	
	void OnInitBuff()
	{
		// Too few stars for the reset offers the cash shop instead of the password prompt.
		if (GameInfo.Instance.mUserInfo.mStar < MetaData.initGuildBuffSale) {
			Popup.Show (DataString.Get ("ASK_INIT_GUILDBUFF_BUYSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
			return ;
		}

		Popup.Show (DataString.Get ("ASK_INIT_GUILDBUFF", "<>STAR<>", MetaData.initGuildBuffSale), Popup.Type.OKCANCEL).clickOk = () => {
			PopupGetGuildPw popup = PopupGetGuildPw.Show();
			popup.clickOk = initBuffMaxLevel;

			Vector3 pos = popup.transform.localPosition;
			pos.z -= 50;
			popup.transform.localPosition = pos;
		};

	}
	
	private void doBuffMaxLevelup(string pw)
	{
		JsonWriter req = NetUtil.GetDefaultJsonWriter(50190);
		
		req.WritePropertyName("pwd");
		req.Write(pw);
		req.WritePropertyName("guild_no");
		req.Write(guild.No);
		req.WritePropertyName("type");
		req.Write(selectedBuff.buffType);

		req.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(req.ToString(), this.gameObject, "ResultBuffMaxLevelup", "ShowMessageRetryIgnore", true);
	}
	
	void ResultBuffMaxLevelup(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		
		if (status != 200) 
		{ //!< error 
			// Statuses 402, 405 and 406 have their own messages. Others go to the common error
			// check and, if it declines them, to a generic message.
			switch (status) {
			case 402:
				Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_MAXLEVEL"));
				break;
			case 405:
				Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_PWD"));
				break;
			case 406:
				Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_POINT"));
				break;
			default:
				if(NetErrorManager.CheckCommonError(status)) {
					return ;
				}
				
				Popup.Show (DataString.Get ("NET_ERROR") + " ResultBuffMaxLevelup  " + status.ToString ());
				break;
			}
			
			return ;
		}
		
		// The server says which type changed. For example, type 2 updates bufMaxLevel[1] and the
		// selected row.
		int type = (int)res.output["data"]["type"];
		
		guild.mBuff.bufMaxLevel[type-1] = (int)res.output["data"]["buff_maxlevel"];
		guild.mBuff.point = (int)res.output["data"]["buff_point"];
		
		buffPoint.text = guild.mBuff.point.ToString ("#,#0");
		selectedBuff.SetData(type, guild.mBuff.bufLevel[type-1], guild.mBuff.bufMaxLevel[type-1] );
		
		Popup.Show(DataString.Get("OK_GUILD_BUFFMAXLEVEL_UP", "<>NAME<>", DataString.Get("GUILD_BUFF_" + type.ToString()), "<>LEVEL<>", guild.mBuff.bufMaxLevel[type-1]));
	}

	private void initBuffMaxLevel(string pw)
	{
		JsonWriter req = NetUtil.GetDefaultJsonWriter(50180);
		
		req.WritePropertyName("guild_no");
		req.Write(guild.No);
		req.WritePropertyName("pwd");
		req.Write(pw);
		
		req.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(req.ToString(), this.gameObject, "ResultInitBuffMaxLevel", "ShowMessageRetryIgnore", true);
	}
	
	void ResultInitBuffMaxLevel(Result res)
	{
		ScreenLock.Instance.UnLock();
		Debug.Log(res.output.ToJson());
		int status = (int)res.output["status"];
		
		if (status != 200) 
		{ //!< error 
			switch (status) {
			case 402:
				Popup.Show(DataString.Get("E_INIT_GUILDBUFF_ZERO"));
				break;
			case 403:
				Popup.Show(DataString.Get("E_INIT_GUILDBUFF_PWD"));
				break;
			case 406:
				Popup.Show (DataString.Get ("ASK_INIT_GUILDBUFF_BUYSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
				break;				
			default:
				if(NetErrorManager.CheckCommonError(status)) {
					return ;
				}
				
				Popup.Show (DataString.Get ("NET_ERROR") + " ResultInitBuffMaxLevel  " + status.ToString ());
				break;
			}
			
			return ;
		}
		
		// 성공
		
		GameInfo.Instance.mUserInfo.mStar		= (int)res.output["data"]["star"];
		// After the local buff data is reset and the new point total stored, SetData redraws all
		// five rows and the point label. It also calls SetBase again.
		guild.mBuff.Init();
		guild.mBuff.point = (int)res.output["data"]["buff_point"];
		
		SetData (guild);
		
		Popup.Show(DataString.Get("OK_INIT_GUILDBUFF"));
	}
	
	void Update()
	{
		ScreenLock.PushPopupStack (this);
		if(Input.GetKeyUp(KeyCode.Escape)&& ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())	{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			
			OnClose ();
		}		
	}
	
	void OnDisable()
	{
		ProcPopupStack (this);
	}
}
