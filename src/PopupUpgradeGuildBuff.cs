/*
 * Runs a popup where the player spends gold on one guild buff, choosing one of three price tiers
 * per click, and then sends the total to the server. Show places the prefab under the scene object
 * named Camera and calls SetData. SetData records the starting gold and asks the server for the
 * tier prices, and ResultBuffGoldInfo stores those prices before SetBuffpageInfo draws the page.
 * Each tier click subtracts its price from the user's gold at once and adds to amount and
 * expamount, while orgGold keeps the gold from before the clicks so a cancel can restore it.
 * UpgradeBuff sends amount, and resultUpgradeBuff replaces the gold and buff level data with the
 * server's values.
 */
using UnityEngine;

public class PopupUpgradeGuildBuff : PopupBase
{
	[HideInInspector]
	public PopupBase.ResultHandler needUpdate;
	GuildMemberPage main;
	
	public UISprite battleTypeIcon;
	public UISprite battleTypeLabel;
	public UILabel txtName;
	public UISprite statNameBg;
	public UILabel txtLv;
	public UILabel txtMaxLv;
	public UILabel txtAmount;
	public UILabel txtGuildExp;
	public UILabel txtAddExp;
	public UISlider scrExp;
	public UISlider scrAddExp;
	public UILabel txtbtnGold1;
	public UILabel txtbtnGold2;
	public UILabel txtbtnGold3;
		
	GuildInfo _guild;
    /// <summary>
    /// Gold the user held before any tier click. RollbackGold and showGoldShop restore it, and
    /// updateGold takes a new value for it.
    /// </summary>
    SecInt _orgGold = (SecInt)0; 
	/// <summary>
	/// One-based buff type: every buff array lookup uses _battleType - 1, so type 1 reads index 0.
	/// </summary>
	int _battleType;
    /// <summary>
    /// Total gold spent by tier clicks that has not been sent yet. UpgradeBuff sends this value,
    /// and Update enables OK only while it is above zero.
    /// </summary>
    SecInt _amount = (SecInt)0;
	/// <summary>
	/// Total buff experience those clicks would add. It is used only for the preview bar and its
	/// label.
	/// </summary>
	SecInt _expamount = (SecInt)0;
    int _exp;
    int _expMax;
	public UIImageButton btnOk;
	
	public static PopupUpgradeGuildBuff Show(GuildInfo guild, int battleType)
	{
		GameObject cam = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(cam, Resources.Load("UI/Popup_upgrade_guild_Buff") as GameObject);
		PopupUpgradeGuildBuff popup = go.GetComponent<PopupUpgradeGuildBuff>();
		popup.SetData(guild, battleType);
		
		return popup;
	}
	
	int orgGold
	{
		get{ return (int)_orgGold; }
		set{ _orgGold = (SecInt)value; }
	}
	
	int amount
	{
		get{ return (int)_amount; }
		set{ _amount = (SecInt)value; }
	}
	
	int expamount
	{
		get{ return (int)_expamount; }
		set{ _expamount = (SecInt)value; }
	}
	
	void Start()
	{
	}
	
	public void SetData(GuildInfo guild, int battleType)
	{
		SetBase(this);
		
		_guild = guild;
		_battleType = battleType;
		// Snapshot taken before any tier click, so that a later cancel can put the gold back.
		orgGold = GameInfo.Instance.mUserInfo.mGold;
		GetBuffGoldInfo();
	}
	
	void GetBuffGoldInfo()
	{
		Debug.Log("GetBuffGoldInfo");
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write((int)CMD.GUILD_BUFF_INFO);
		jw.WritePropertyName("kakao_id"); jw.Write(user.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(user.mUserNo);
        jw.WritePropertyName("session"); jw.Write(user.mSession);
	    jw.WriteObjectEnd();
		
		// Locked here and unlocked first thing in ResultBuffGoldInfo.
		ScreenLock.Instance.Lock();
        Connector.Instance.Query(jw.ToString(), this.gameObject, "ResultBuffGoldInfo", "ShowMessageRetryDestroy", true);
		  
	}
	
	void ResultBuffGoldInfo(Result res)
	{  
		
		ScreenLock.Instance.UnLock();
		Debug.Log("ResultBuffGoldInfo : " + res.data );
		
		var status 			= (int)res.output["status"];

		
		if( status != (int)NET_STATUS.SUCCEED)
		{
			// NetErrorManager handles the common errors. Any other status gets a generic popup,
			// and the page is not drawn.
			if(NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			
			Popup.Show("error ResultBuffGoldInfo " + status.ToString() , Popup.Type.OK );
			return ;
		}
		
		GuildInfo info = GameInfo.Instance.mUserInfo.mGuild;
		LitJson.JsonData list = res.output["data"]["list"];
		
		// Exactly three tiers are read, so list must hold at least three entries. Index i matches
		// txtbtnGold(i+1) and, in order, On1000, On10000 and On100000.
		for(int i = 0 ; i < 3 ; i++)
		{
			info.mBuff.bufGold[i] = (int)list[i]["gold"];
			info.mBuff.bufGoldExp[i] = (int)list[i]["exp"];
		}
		
		SetBuffpageInfo();
	}	
	
	public void SetBuffpageInfo()
	{
		battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_",_battleType);
		battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _battleType);
		
		txtName.text = UIUtil.GetBuffName(_battleType);
		txtName.color = MercenaryUtil.GetMerColorByBattleType(_battleType);
		statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_battleType);
		
		orgGold = GameInfo.Instance.mUserInfo.mGold;		
		UpdatebuffInfo();		
	}
	
	void UpdatebuffInfo()
	{
		txtbtnGold1.text = "+" + _guild.mBuff.bufGold[0].ToString();
		txtbtnGold2.text = "+" + _guild.mBuff.bufGold[1].ToString();
		txtbtnGold3.text = "+" + _guild.mBuff.bufGold[2].ToString();
		
		txtLv.text = _guild.mBuff.bufLevel[_battleType - 1].ToString();
		txtMaxLv.text = _guild.mBuff.bufMaxLevel[_battleType-1].ToString();	
		
		// At or above max level there is nothing left to fill, so both bars are zeroed and the
		// experience text shows 0/0.
		if(_guild.mBuff.bufLevel[_battleType - 1] >= _guild.mBuff.bufMaxLevel[_battleType-1])
		{
			txtGuildExp.text = "0/0";
			txtAddExp.text = "0";
			txtAmount.text = amount.ToString("###,##0");
			scrExp.sliderValue = 0.0f;
			scrAddExp.sliderValue = 0.0f;
		}
		else
		{
			// Progress is measured within the current level. For example, with GetExp(level) =
			// 300, GetExp(level - 1) = 100 and bufExp = 150, _exp is 50 and _expMax is 200, so the
			// bar shows 0.25.
			int exp = GameData.Instance.mGuildBuff.GetExp(_guild.mBuff.bufLevel[_battleType - 1]);
			int prevexp = GameData.Instance.mGuildBuff.GetExp(_guild.mBuff.bufLevel[_battleType - 1] - 1); 
			_exp = _guild.mBuff.bufExp[_battleType -1] - prevexp;
            _expMax = exp - prevexp;
            txtGuildExp.text = _exp + "/" + _expMax;
			// Avoids dividing by zero when two consecutive thresholds are equal.
			if(_expMax == 0)
			{
				scrExp.sliderValue = 0.0f;	
			}
			else
			{
				scrExp.sliderValue = (float)_exp / (float)_expMax;	
			}

            // The preview bar adds pending experience on top of current progress. With the numbers
            // above and expamount 100, it shows (50 + 100) / 200 = 0.75.
            if (amount != 0)
            {
                scrAddExp.sliderValue = (float)(_exp + expamount) / (float)_expMax;   
				txtAddExp.text = "(+" + expamount.ToString("#,0") + ")";
            }
			else
			{
				txtAddExp.text = "(+0)";
				scrAddExp.sliderValue = 0.0f;
			}		
			txtAmount.text = amount.ToString("###,##0");
		}
	}
	
	void RollbackGold()
	{
		// Acts only when tier clicks have changed the gold. It restores the snapshot and clears
		// the pending gold total before redrawing.
		if(orgGold != GameInfo.Instance.mUserInfo.mGold)
		{
			GameInfo.Instance.mUserInfo.mGold = orgGold;
			amount = 0;
			UpdatebuffInfo();
		}
	}
	void OnCancel()
	{
		RollbackGold();
		ClosePopup();
	}
	
	public void OkClick()
	{
		// Ignores clicks that arrive after the popup has started closing.
		if(isClosed)
			return;

		UpgradeBuff();
	}
	
	void On1000()
	{
		// Compares the tier price with the gold left after earlier clicks. If that gold is short,
		// it offers the gold shop instead. Otherwise it charges locally at once, and the server's
		// reply to the upgrade later sets the real gold.
		int price = _guild.mBuff.bufGold[0];
		
		if(GameInfo.Instance.mUserInfo.mGold < price)
		{
			Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = new ResultHandler(showGoldShop);
			return;
		}
		
		GameInfo.Instance.mUserInfo.mGold -= price;
		
		expamount += _guild.mBuff.bufGoldExp[0];
		amount += _guild.mBuff.bufGold[0];
		
		UpdatebuffInfo();
	}
	
	void On10000()
	{
		// Same as On1000, using the second tier.
		int price = _guild.mBuff.bufGold[1];	
		if(GameInfo.Instance.mUserInfo.mGold < price)
		{
			Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = new ResultHandler(showGoldShop);
			return;
		}
		
		GameInfo.Instance.mUserInfo.mGold -= price;
		expamount += _guild.mBuff.bufGoldExp[1];
		amount += _guild.mBuff.bufGold[1];
		
		UpdatebuffInfo();
	}
	
	void On100000()
	{
		// Same as On1000, using the third tier.
		int price = _guild.mBuff.bufGold[2];
		if(GameInfo.Instance.mUserInfo.mGold < price)
		{
					
			Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = new ResultHandler(showGoldShop);
			return;
		}
		
		GameInfo.Instance.mUserInfo.mGold -= price;
		expamount += _guild.mBuff.bufGoldExp[2];
		amount += _guild.mBuff.bufGold[2];
		
		UpdatebuffInfo();
	}
	
	
	void showGoldShop()
	{
		// Restores the pre-click gold before opening the shop. When the shop reports OK,
		// updateGold applies the pending amount again.
		GameInfo.Instance.mUserInfo.mGold = orgGold;
		PopupCashShop.Show(3).clickOk = new ResultHandler(updateGold);
	}
		
	void updateGold()
	{
		// Takes the gold after the shop as the new snapshot and deducts the pending amount again.
		// For example, 5000 gold with amount 1000 leaves 4000.
		orgGold = GameInfo.Instance.mUserInfo.mGold;
		GameInfo.Instance.mUserInfo.mGold -= amount;
	}
	void UpgradeBuff()
	{
		// Checks max level against the user's guild data before sending. The server can still
		// refuse with E_UPGRADE_GUILD_MAXLEVEL.
		if( GameInfo.Instance.mUserInfo.mGuild.mBuff.bufLevel[_battleType-1] >= GameInfo.Instance.mUserInfo.mGuild.mBuff.bufMaxLevel[_battleType-1])
        {
			Popup.Show(DataString.Get( "E_GUILD_BUFFMAXLEVEL_UP_MAXLEVEL" ), Popup.Type.OK );
            return;
        }
		
		Debug.Log("UpgradeBuff()");
		UserInfo user = GameInfo.Instance.mUserInfo;
				
		ScreenLock.Instance.Lock();	
		
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write((int)CMD.GUILD_BUFF_UP);
        jw.WritePropertyName("kakao_id"); jw.Write(user.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(user.mUserNo);
        jw.WritePropertyName("session"); jw.Write(user.mSession);
		jw.WritePropertyName("guild_no"); jw.Write(_guild.No);
		jw.WritePropertyName("type");jw.Write(_battleType);
		// Sends the pending gold total. expamount stays on the client and is used only for
		// display.
		jw.WritePropertyName("gold");jw.Write(amount);
		jw.WriteObjectEnd();
		
        Connector.Instance.Query(jw.ToString(), this.gameObject, "resultUpgradeBuff", "ShowMessageRetry", true); 
		
	}
	
	 void resultUpgradeBuff(Result res)
	{
		Debug.Log("resultUpgradeBuff" + res.data);
		ScreenLock.Instance.UnLock();
	
		var status 		= (int)res.output["status"];
		
		if( status != (int)NET_STATUS.SUCCEED)
		{
			// Known upgrade errors show their own message, and other statuses go to
			// NetErrorManager first. On every failure, the pending clicks and the deducted gold
			// are left as they were.
			switch( status)
			{
			case (int)NET_STATUS.E_UPGRADE_GUILD_MAXLEVEL:
				Popup.Show( DataString.Get("E_UPGRADE_GUILD_MAXLEVEL") );
				break;
			case (int)NET_STATUS.E_UPGRADE_GUILD_NOGUILD:
				Popup.Show( DataString.Get("E_UPGRADE_GUILD_NOGUILD") );
				break;
			case (int)NET_STATUS.E_UPGRADE_GUILD_GOLD:
				Popup.Show( DataString.Get("E_UPGRADE_GUILD_GOLD") );
				break;
			default:
				
				if(NetErrorManager.CheckCommonError(status))
				{
					return;
				}
				// 통신에러
				Popup.Show( DataString.Get( "NET_ERROR" ) + " resultUpgradeGulid  " + status.ToString() );
				break;
			}
			
			return ;
		}
		
		try{
			int result = (int)res.output["data"]["result"];
			int GetType =(int)res.output["data"]["type"];	
			
			// Level before the update. It is compared afterwards to choose between the
			// GUILDBUFF_GROW0 text (no level gained) and GUILDBUFF_GROW1.
			int tmpLv = _guild.mBuff.bufLevel[_battleType - 1];
			_guild.mBuff.bufExp[GetType - 1] =(int)res.output["data"]["buff_exp"];
			_guild.mBuff.bufLevel[GetType - 1] =(int)res.output["data"]["buff_level"];;
			_guild.mBuff.bufMaxLevel[GetType - 1] = (int)res.output["data"]["max_buff_level"];
	
			// The message key is built from the result code; for example, result 2 reads
			// GUILDBUFF_GROW_GRADE2.
			string s = DataString.Get("GUILDBUFF_GROW_GRADE" + result);
			
			// The server's gold replaces the local value, the pending totals are cleared and the
			// snapshot is rebased. After this, a cancel has nothing to restore.
			GameInfo.Instance.mUserInfo.mGold =(int)res.output["data"]["gold"];
			amount = 0;
			expamount = 0;
			orgGold = GameInfo.Instance.mUserInfo.mGold;
			if(tmpLv == _guild.mBuff.bufLevel[_battleType-1])
			{
				s += DataString.Get("GUILDBUFF_GROW0");
			}
			else
			{
				s += DataString.Get("GUILDBUFF_GROW1");				
			}
			UpdatebuffInfo();
			
			// Lets the opener refresh its own view after a successful upgrade.
			if(needUpdate != null)
			{
				needUpdate();
			}
			
			// Once the buff reaches max level, the popup closes when the player confirms the
			// message.
			if(_guild.mBuff.bufLevel[GetType -1] >= _guild.mBuff.bufMaxLevel[GetType - 1])
			{
				Popup.Show( s).clickOk = new ResultHandler(ClosePopup);
			}
			else
			{
				Popup.Show( s);
			}
		}catch(System.Exception e)
		{
			Debug.LogError(e.Message);
		}
	}	
	
	void Update()
	{
		// Checked every frame: OK is off at max level and, below it, on only while amount is above
		// zero.
		if(GameInfo.Instance.mUserInfo.mGuild.mBuff.bufLevel[_battleType - 1] >= GameInfo.Instance.mUserInfo.mGuild.mBuff.bufMaxLevel[_battleType - 1])
		{
			btnOk.isEnabled = false;
		}
		
		if(GameInfo.Instance.mUserInfo.mGuild.mBuff.bufLevel[_battleType - 1] < GameInfo.Instance.mUserInfo.mGuild.mBuff.bufMaxLevel[_battleType - 1])
		{
			btnOk.isEnabled = amount> 0;	
		}
		
		// Registers this popup every frame. Escape cancels only when this is the top popup and no
		// lock image is showing, and cancelling also rolls the gold back.
		ScreenLock.PushPopupStack( this );
		if (Input.GetKeyUp (KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg() )
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			OnCancel();
		}		
	}
	
    void OnDisable()
    {	// check popup stack
		ProcPopupStack( this );
    }
}
