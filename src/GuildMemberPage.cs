/*
 * Shows one guild's detail page, with a header, an experience bar, the gift button state and a
 * member grid filled from a server reply. SetGuild stores the guild and draws the header through
 * updateGuildInfo. It then requests the member list with the sort type chosen by the three sort
 * flags; that reply rebuilds the grid slots and then requests the guild message. Most server calls
 * lock the screen, send a JSON command carrying the user's id, number and session, and name a
 * result method on this object that unlocks the screen and checks the status. Popups opened from
 * here call back into updateGuildInfo or Refresh so the page redraws after they change the guild.
 */
using UnityEngine;
using LitJson;
using System;

public class GuildMemberPage : MonoBehaviour {
    public GuildManager mgrGuild;
    public GameObject guild_01;
    /// <summary>
    /// After each Get*List handler runs, exactly one of these flags is true. sortLevel starts true,
    /// so the first request uses list type 1.
    /// </summary>
    bool sortLevel = true;
    bool sortGold = false;
    bool sortGp = false;
    public UISprite sortLevelBg;
    public UISprite sortGoldBg;
	public UISprite sortGpBg;
	
    public UILabel guildName;
    public GuildMark guildMark;
    public UILabel guildLevel;
    public GameObject btnOut;
    public UIButton btnDelete;
    public GuildInfo guild;
    public UIGrid memberList;
    public GameObject prefMemberSlot;
	public GuildBuff guildBuff;
	
	public GameObject masterMenu;
	
	public bool ismastermenu;
	public WaitButton waitButton;
	
	public PopupUpgradeGuildBuff buffLevelup;
	
	public UIButton btnGuildGift;			//길드선물 발송 버튼
	public UILabel txtGuildGiftButton;		//길드선물 발송 버튼 문구
	public UILabel txtGiftSendRemainTime;	//길드선물 남은시간 문구
	
	public UILabel txtGuildMessage;
	public UILabel txtGuildMember;	
	public UILabel txtGuildExp;
	public UILabel txtRaidPoint;
	public UILabel txtGuildLeague;
	public UILabel txtGuildPoint;
	
	public UILabel txtGuildExpValue;
	public UILabel txtGuildLevel;
	public UILabel txtGuildMaxLevel;
	public UISlider sliGuildExp;
	
	/// <summary>
	/// Colors are written in the 0–255 range and divided by 255 to get Unity's 0–1 range, so 214
	/// becomes about 0.84. defaultMyColor marks the user's own chat lines.
	/// </summary>
	private readonly Color defaultColor = new Color(214, 233, 238, 255) / 255.0f;
	private readonly Color defaultMyColor = new Color(53, 255, 199, 255) / 255.0f;
	
	void Start () 
	{
		EAvatar.ResetAvatarData();
	}
	
	/// <summary>
	/// Maps the sort flags to the list type sent to the server, checked in order: level gives 1,
	/// gold 2 and gp 4. When no flag is set it falls back to 1.
	/// </summary>
	private int CheckBoxCheck()
	{
		if (sortLevel)
			return 1;
		if (sortGold)
			return 2;
		if (sortGp)
			return 4;
		
		return 1;
	}
	
	/// <summary>
	/// Hides the guild list view (guild_01), draws this guild and requests its members. The fade
	/// started here is ended by resultGuildMemberList. It also routes the chat system's top-message
	/// callback to this page's label.
	/// </summary>
	public void SetGuild(GuildInfo g)
	{
		mgrGuild.FadeOutImmediate ();
		guild_01.SetActive(false);
		guild = g;
		updateGuildInfo();
		getGuildMemberList(guild, CheckBoxCheck());
		Debug.Log("setMer>>>>>>>>>>>>");
		ChatManager.Instance.chat.OnTopMessage = SetTopMessage;
	}
	
	/// <summary>
	/// Redraws the header from the guild field, so it must be set first. The master sees the delete
	/// button and everyone else the leave button; the master or submaster also sees the wait button
	/// with the awaiting count.
	/// </summary>
	public void updateGuildInfo()
	{
		guildName.text = guild.mName;
		guildMark.SetMark(guild.Level);
		// The level is zero-padded to three digits after the localized prefix, so level 7 shows
		// the prefix followed by "007".
		guildLevel.text = string.Format("{0}{1:000}", DataString.Get("GUILD_SLOT_LEVEL"), guild.Level);
		btnOut.SetActive(guild.MasterNo != GameInfo.Instance.mUserInfo.mUserNo);
		btnDelete.gameObject.SetActive(guild.MasterNo == GameInfo.Instance.mUserInfo.mUserNo);
		
		guildBuff.Set(guild);

		if(guild.MasterNo == GameInfo.Instance.mUserInfo.mUserNo || guild.SubMasterNo == GameInfo.Instance.mUserInfo.mUserNo)
		{
			waitButton.gameObject.SetActive(true);
			waitButton.UpdateWaitCount(guild.awaitCount);
		}
		else
		{
			waitButton.gameObject.SetActive(false);
		}
		
		txtGuildMessage.text = guild.mMessage;
		
		txtGuildMember.text =  DataString.Get("GUILD_COLON") + guild.ToMemberCountString();
		
		// "#,#0" groups thousands, so 12345 gives "12,345", and zero still prints "0".
		txtGuildExp.text = DataString.Get("GUILD_COLON") + guild.Exp.ToString("#,#0");
		
		txtGuildLevel.text = guild.Level.ToString();
		txtGuildMaxLevel.text = guild.mGuild_max_level.ToString();
		
		// The bar uses the view values from GuildInfo rather than the raw Exp.
		int _currentExp = guild.GetGuildExpView(guild.Level, guild.Exp);
		int _maxExp = guild.GetGuildMaxExpView(guild.Level, guild.mGuild_max_level);
		
		float _currentExpFloat = _currentExp;
		float _maxExpFloat = _maxExp;
		
		
		txtGuildExpValue.text = _currentExp.ToString() + "/" + _maxExp.ToString();
		
		
		// A zero max would divide by zero, and a zero current gives 0 anyway. Otherwise current
		// 250 with max 1000 sets the slider to 0.25.
		if ( _maxExpFloat == 0 || _currentExpFloat == 0 )
		{
			sliGuildExp.sliderValue = 0.0f;
		}
		else
		{
			sliGuildExp.sliderValue = _currentExpFloat / _maxExpFloat;
		}
		
		// The gift button is redrawn here too because its cooldown, giftSendRemainSec, lives on
		// the same guild object.
		updateGuildGiftButton();
	}
	
	
	//길드 선물 발송 버튼 갱신
	private void updateGuildGiftButton()
	{
		//선물 발송 후 남은 시간이 없는 경우
		if (guild.giftSendRemainSec <= 0)
		{
			btnGuildGift.isEnabled = true;
			txtGiftSendRemainTime.gameObject.SetActive (false);
		}
		//선물 발송 후 일정시간이 지나지 않은 경우
		else
		{
			// While the cooldown runs, the button is disabled. This method writes the countdown
			// text once and does not update it as time passes.
			btnGuildGift.isEnabled = false;
			txtGiftSendRemainTime.gameObject.SetActive (true);
			txtGiftSendRemainTime.text =  UIUtil.GetTimeStringShort (guild.giftSendRemainSec);
		}
	}
	
	
	//채팅 메세지 출력
	void SetTopMessage(string name, string msg)
	{
		// Lines whose name matches the user's nickname get defaultMyColor and all others get
		// defaultColor. An empty name prints the message alone, without the "name:" prefix.
		if (name == GameInfo.Instance.mUserInfo.mNick) {
			chatOutput.color = defaultMyColor ;
		} else {
			chatOutput.color = defaultColor;
		}
		
		if (name != string.Empty)
			chatOutput.text = name + ":" + msg;
		else
			chatOutput.text = msg;
	}

	/// <summary>
	/// Each frame this page is pushed onto the popup stack. Escape acts only when this page is the
	/// top popup and the screen is not locked. With the master menu open it closes just the menu;
	/// otherwise it records this page as the back-key object and closes the page.
	/// </summary>
	void Update()
    {
		 ScreenLock.PushPopupStack(this);
        if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg() && ismastermenu == false)
        {

			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
            OnClose();

        }
		
        if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg() && ismastermenu == true)
        {
			OnCloseMenu();
        }
    }

    /// <summary>
    /// Clears the popup stack and the back-key markers, so a hidden page is not left as the top
    /// popup.
    /// </summary>
    void OnDisable()
    {
		 ScreenLock.PushPopupStack(this);
		ScreenLock.ErasePopupStackAll();
			ScreenLock._isBackKeyObject = null;
		ScreenLock._isBackKey = false;
    }
	
	/// <summary>
	/// Returns to the guild list: hides this page, shows guild_01, asks the manager to refresh with
	/// false and reports the Escape press.
	/// </summary>
	void OnClose()
	{
		gameObject.SetActive(false);
		guild_01.SetActive(true);
		mgrGuild.Refresh(false);
		GameInfo.Instance.PressedEscapeKey();
	}
	
	void OnGuildUpgrade()
	{
		Debug.Log ("OnGuildUpgrade");
		// The upgrade popup calls updateGuildInfo through needUpdate so the header shows the new
		// level.
		PopupUpgradeGuild.Show ().needUpdate = updateGuildInfo;
	}
	
	/// <summary>
	/// The key becomes the slot's object name, and the grid's sorted mode orders children by name.
	/// Padding to three digits keeps the order numeric: rank 7 gives "007", which comes before
	/// "012".
	/// </summary>
	public string GetSortNamePoint(GuildMemberInfo member)
	{
		return  member.rank.ToString("000");
	}
	
	public string GetSortNamePoint(GuildMemberMerInfo member)
	{
		return  member.rank.ToString("000");
	}
	
	public string GetSortNameLevel(GuildMemberMerInfo member)
	{
		
		// Subtracting the level from 999 makes higher levels sort first, with rank breaking ties;
		// level 30 at rank 5 gives "s969_005".
		return  "s" + (999 - member.mLevel).ToString("000") + "_" + member.rank.ToString("000");
	}
	
	public string GetSortNameLevel(GuildMemberInfo member)
	{
		 
		  
		return "s" + (999 - member.mLevel).ToString("000") + "_" + member.rank.ToString("000");
	}
	
    /// <summary>
    /// When level sort is active, renames every slot with the rank key and has the grid sort and
    /// reposition. Mercenary rows have a null member and keep the name they were given when
    /// created.
    /// </summary>
    void OnSortByLevel()
    {
        if (sortLevel)
		{
			Debug.Log ("Change Sort Level");
			foreach(Transform child in memberList.transform)
			{
				GuildMemberSlot slot = child.GetComponent<GuildMemberSlot>();
				if (slot.member != null)
					child.name = GetSortNamePoint(slot.member);
				
			}
			memberList.sorted = true;
			memberList.repositionNow = true;
			
		}
    }

    /// <summary>
    /// Does the same renaming and re-sorting while the gold or gp sort is active.
    /// </summary>
    void OnSortByPoint()
    {
        if (sortGold || sortGp)
		{
			Debug.Log ("Change Sort Rank");
			foreach(Transform child in memberList.transform)
			{
				GuildMemberSlot slot = child.GetComponent<GuildMemberSlot>();
				if (slot.member != null)
					child.name = GetSortNamePoint(slot.member);
			}
			memberList.sorted = true;
			memberList.repositionNow = true;
		}
    }

	void OnChangeInfo()
	{
		Debug.Log ("OnChangeInfo");
	}
	
	/// <summary>
	/// Setting ismastermenu makes Escape close this menu instead of the page.
	/// </summary>
	void OnMasterMenu()
	{
		Debug.Log ("OnMasterMenu");
		ismastermenu = true;
		masterMenu.SetActive(true);
	}
	
	void OnCloseMenu()
	{
		Debug.Log ("OnCloseMenu");
		masterMenu.SetActive(false);
		ismastermenu = false;
	}
	
	/// <summary>
	/// The cooldown is checked locally before asking. Confirming the popup calls sendGuildGift, and
	/// the menu closes once the popup is open.
	/// </summary>
	void OnSendGiftAll()
	{
		Debug.Log ("OnSendGiftAll");
		
		//길드 선물 발송 사라일이 지나지 않은 경우
		if (guild.giftSendRemainSec > 0)
		{
			Popup.Show ( DataString.Get ("E_GUILD_GIFT_TIME" ) );
			return;
		}
		
		Popup.Show(DataString.Get("ASK_GUILD_GIFT"), Popup.Type.OKCANCEL).clickOk = sendGuildGift;
		OnCloseMenu ();
	}
	
	
	void OnChangeMessage()
	{
		Debug.Log ("OnChangeMessage");
		OnCloseMenu();
		// When the message popup closes, the label is re-read from guild.mMessage on the guild
		// object passed to the popup.
		PopupChangeGuildMsg.Show(guild).closed = () =>
		{
			txtGuildMessage.text = guild.mMessage;
		};
		 
	}
	
	/// <summary>
	/// Only the guild master may continue. Anyone else gets an error popup, and the menu stays
	/// open.
	/// </summary>
	void OnChangePwd()
	{
		Debug.Log ("OnChangePwd");
		if (!GameInfo.Instance.mUserInfo.IsGuildMaster())
		{
			Popup.Show (DataString.Get("E_CHANGE_GUILDPW_MASTER_NOT"));
			return;
		}
		PopupChangeGuildPw.Show(guild);
		OnCloseMenu();
	}
	
	/// <summary>
	/// Non-masters return silently. DeleteG is the public entry that starts the delete request.
	/// </summary>
	void OnGuildDelete()
	{
		
		if (guild.MasterNo != GameInfo.Instance.mUserInfo.mUserNo)
			return;
		
		PopupGuildDeleteInfo.Show(this);
		OnCloseMenu();
	}
	
	void OnWithdraw()
	{
		// Confirming the popup runs withdrawGuild.
		Popup.Show(DataString.Get("ASK_WITHDRAW_GULID"), Popup.Type.OKCANCEL).clickOk = withdrawGuild;
	}
	
	void OnGetWaitList()
	{
		 // When the waiting-member popup closes, Refresh reloads the header and the member list.
		 PopupWaitMember.Show(guild).closed = Refresh;
	}
	
	void OnGuildChat()
	{
		Debug.Log("OnGuildChat");
		
		ChatManager.Instance.EnableChat();
	}
	
	/// <summary>
	/// This is the label SetTopMessage writes chat lines into.
	/// </summary>
	public UILabel chatOutput;
	
	void OnSetBuff()
	{
		Debug.Log ("OnSetBuff");
		
		PopupSetGuildBuff.Show (guild).closed = updateGuildInfo;
		OnCloseMenu();
	}
	
	/// <summary>
	/// Redraws the header and re-requests the member list with the current sort type.
	/// </summary>
	public void Refresh()
	{
		Debug.Log ("refresh");
		updateGuildInfo();
		getGuildMemberList(guild, CheckBoxCheck());
	}
 	
	/// <summary>
	/// battleType is 1-based, so type 1 reads index 0 of the buff arrays. The levels are read from
	/// the user's own guild in GameInfo. At or above the max level an error shows and no upgrade
	/// popup opens.
	/// </summary>
	void OnBuffLevelUp(GameObject go)
	{
		BuffButton bt = go.GetComponent<BuffButton>();
		if (bt == null)
			return;
		
		Debug.Log("OnbuffLevelUp : " + bt.battleType);
			
		if (GameInfo.Instance.mUserInfo.mGuild.mBuff.bufLevel[bt.battleType - 1] >= 
				GameInfo.Instance.mUserInfo.mGuild.mBuff.bufMaxLevel[bt.battleType - 1])
		{
			Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_MAXLEVEL"), Popup.Type.OK);
			return;
		}
		
		PopupUpgradeGuildBuff.Show (guild, bt.battleType ).needUpdate = updateGuildInfo;
	}
    

    /// <summary>
    /// Clears the other two flags. Only when gp sort was off does it set the flag, mark the button
    /// active with sprites and request list type 4, so tapping the active button again sends
    /// nothing.
    /// </summary>
    void GetGpList()
    {
        
        sortLevel = false;
        sortGold = false;
        Debug.Log("GEM LIST>>>>>>");
        if (!sortGp)
        {
            sortGp = true;
            sortLevelBg.spriteName = "uil_btn_level_dis";
            sortGoldBg.spriteName = "uil_btn_gold_dis";
            sortGpBg.spriteName = "uil_btn_gp_up";
            getGuildMemberList(guild, 4);
        }
 
    }

    /// <summary>
    /// Same pattern for gold, which requests list type 2.
    /// </summary>
    void GetGoldList()
    {
        
        Debug.Log("GOLD LIST>>>>>>");
            sortLevel = false;
            sortGp = false;
            if (!sortGold)
            {
                sortGold = true;
                sortLevelBg.spriteName = "uil_btn_level_dis";
                sortGoldBg.spriteName = "uil_btn_gold_up";
				sortGpBg.spriteName = "uil_btn_gp_dis";
                getGuildMemberList(guild,2);
            }
        
    }

    /// <summary>
    /// Same pattern for level, which requests list type 1.
    /// </summary>
    void GetLevelList()
    {
        
        sortGold = false;
        sortGp = false;
        Debug.Log("LEVEL LIST>>>>>>");
            if (!sortLevel)
            {
                sortLevel = true;
                sortLevelBg.spriteName = "uil_btn_level_up";
                sortGoldBg.spriteName = "uil_btn_gold_dis";
				sortGpBg.spriteName = "uil_btn_gp_dis";
                getGuildMemberList(guild,1);
            }
        
    }


    /// <summary>
    /// Sends command 50020 for the given guild and list type; this guild parameter shadows the
    /// field. The screen stays locked until Connector invokes resultGuildMemberList by name on this
    /// gameObject, or ShowMessageRetry on failure.
    /// </summary>
    void getGuildMemberList( GuildInfo guild, int listType)
    {
        UserInfo u = GameInfo.Instance.mUserInfo;

        Debug.Log("getGuildMemberList");

        ScreenLock.Instance.Lock();

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write(50020);
        jw.WritePropertyName("kakao_id"); jw.Write(u.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(u.mUserNo);
        jw.WritePropertyName("session"); jw.Write(u.mSession);
        
        jw.WritePropertyName("type"); jw.Write(listType);
        jw.WritePropertyName("guild_no"); jw.Write(guild.No);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), this.gameObject, "resultGuildMemberList", "ShowMessageRetry", true); 
    }

    /// <summary>
    /// Fades in and unlocks first, so the page shows even when the reply is an error. Common errors
    /// are left to NetErrorManager; any other non-200 status hides the page, and the popup's OK
    /// calls OnClose.
    /// </summary>
    void resultGuildMemberList(Result res)
    {
		mgrGuild.FadeIn ();
        ScreenLock.Instance.UnLock();
        Debug.Log("resultGuildMemberList: " + res.data);

        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;
			
			gameObject.SetActive(false);
			
            Popup.Show(DataString.Get("NET_ERROR") + " resultGuildMemberList  " + status.ToString()).clickOk = OnClose;
            return;
        }

        // Destroy only takes effect at the end of the frame, so the children are also detached to
        // keep the grid from laying out slots that are about to go.
        foreach (Transform child in memberList.transform)
        {
            Destroy(child.gameObject);
        }
        memberList.transform.DetachChildren();

        // A parse error logs its message and stops the loop. Slots already added stay, and the
        // message request is skipped.
        try
        {
			Debug.Log (res.output.ToJson ());
			
            JsonData list = res.output["data"]["guild_member_list"];

            for (int i = 0; i < list.Count; ++i)
            {
                int hero_no = (int)list[i]["hero_no"];
                int hero_info_no = (int)list[i]["hero_info_no"];
                int mNo = (int)list[i]["mercenary_no"];
                int mInfo_no = (int)list[i]["mercenary_info_no"];
                #region 용병
                // A non-zero mercenary number marks a mercenary entry, built from the mercenary
                // form and level; otherwise the hero form and hero level are used. Both kinds of
                // slot are named with the rank key.
                if (mNo != 0)
                {
                    // 용병
                    DataFormMercenary form = GameData.Instance.mMercenaries.GetMercenary(mInfo_no);
                    GuildMemberMerInfo m = new GuildMemberMerInfo(mNo, form);
                    m.mHeroNo = hero_no;
                    m.rank = (int)list[i]["rank"];
                    m.mUserNo = (int)list[i]["user_no"];
                    m.name = (string)list[i]["nick_name"];
                    m.mLevel = (int)list[i]["mercenary_level"];
                    m.exp = (int)list[i]["point"];
                    m.isGuildMaster = (m.mUserNo == guild.MasterNo);
                    m.isGuildSubMaster = (m.mUserNo == guild.SubMasterNo);
                    GameObject slot = NGUITools.AddChild(memberList.gameObject, prefMemberSlot);
                    GuildMemberSlot item = slot.GetComponent<GuildMemberSlot>();
                    item.main = this;
                    item.SetData(m);
					slot.name = GetSortNamePoint(m);
                }
                #endregion
                else
                {
                    // 유저
				    DataFormHero form = GameData.Instance.mHeros.GetHero(hero_info_no);
                    GuildMemberInfo m = new GuildMemberInfo(hero_no, form);
                    m.rank = (int)list[i]["rank"];
                    m.mUserNo = (int)list[i]["user_no"];
                    m.name = (string)list[i]["nick_name"];
                    m.mLevel = (int)list[i]["hero_level"];
                    m.exp = (int)list[i]["point"];		
				
                    m.isGuildMaster = (m.mUserNo == guild.MasterNo);
                    m.isGuildSubMaster = (m.mUserNo == guild.SubMasterNo);
				
                    GameObject slot = NGUITools.AddChild(memberList.gameObject, prefMemberSlot);
				
                    GuildMemberSlot item = slot.GetComponent<GuildMemberSlot>();
                    item.main = this;
                    item.SetData(m);
				
					slot.name = GetSortNamePoint(m);
				
                }


            }
            // The message request is chained here, so it runs only after the member list was built
            // without error.
            memberList.repositionNow = true;
			
			getGuildMessage ();
        }
        catch (System.Exception e){
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// Sends command 50060 for this guild, handled by resultDeleteGuild.
    /// </summary>
    void deleteGuild()
    {
        Debug.Log("deleteGuild");

        UserInfo u = GameInfo.Instance.mUserInfo;

        ScreenLock.Instance.Lock();

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write(50060);
        jw.WritePropertyName("kakao_id"); jw.Write(u.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(u.mUserNo);
        jw.WritePropertyName("session"); jw.Write(u.mSession);

        jw.WritePropertyName("guild_no"); jw.Write(guild.No);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), this.gameObject, "resultDeleteGuild", "ShowMessageRetry", true); 
    }

    /// <summary>
    /// On 200 it clears the user's guild, hides the page and refreshes the manager with true.
    /// Statuses 402–405 show their own messages. Anything else goes to the common handler, or to a
    /// generic popup whose OK closes the page.
    /// </summary>
    void resultDeleteGuild(Result res)
    {
        ScreenLock.Instance.UnLock();
        Debug.Log("resultDeleteGuild: " + res.output.ToJson());

        int status = (int)res.output["status"];
        switch (status)
        {
            case 200:
                {
                    UserInfo user = GameInfo.Instance.mUserInfo;
                    user.mGuild = null;
                    gameObject.SetActive(false);
				
                    mgrGuild.Refresh (true);
                }
                break;
			case 402:
				Popup.Show ( DataString.Get("E_DELETE_GUILD_MEMBER" ) );
                break;
			case 403:
				Popup.Show ( DataString.Get("E_DELETE_GUILD_TIME" ) );
                break;
			case 404:
				Popup.Show ( DataString.Get("E_DELETE_GUILD_MASTER" ) );
                break;
			case 405:
				Popup.Show ( DataString.Get("E_DELETE_GUILD_PW" ) );
                break;
            default:
                if (NetErrorManager.CheckCommonError(status))
                    return;
                Popup.Show(DataString.Get("NET_ERROR") + " resultGuild  " + status.ToString()).clickOk = OnClose;
                break;
        }
    }

    /// <summary>
    /// Sends command 50110 for this guild, handled by resultWithdrawGuild.
    /// </summary>
    void withdrawGuild()
    {
        Debug.Log("withdrawGuild");

        UserInfo u = GameInfo.Instance.mUserInfo;

        ScreenLock.Instance.Lock(); 

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write(50110);
        jw.WritePropertyName("kakao_id"); jw.Write(u.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(u.mUserNo);
        jw.WritePropertyName("session"); jw.Write(u.mSession);

        jw.WritePropertyName("guild_no"); jw.Write(guild.No);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), this.gameObject, "resultWithdrawGuild", "ShowMessageRetry", true); 
    }

    /// <summary>
    /// On 200 it leaves the guild the same way as a delete; 402–404 show their own messages.
    /// </summary>
    void resultWithdrawGuild(Result res)
    {
        ScreenLock.Instance.UnLock(); 
        Debug.Log("resultWithdrawGuild: " + res.output.ToJson());

        int status = (int)res.output["status"];
		
        switch (status)
        {
            case 200:
                {
                    UserInfo user = GameInfo.Instance.mUserInfo;
                    user.mGuild = null;
                    gameObject.SetActive(false);
				
                    mgrGuild.Refresh (true);
                }
                break;
            
			case 402:
				Popup.Show ( DataString.Get("E_WITHDRAW_GUILD_MASTER" ) );
                break;
			case 403:
				Popup.Show ( DataString.Get("E_WITHDRAW_GUILD_NO" ) );
                break;
			case 404:
				Popup.Show ( DataString.Get("E_WITHDRAW_GUILD_NOT_MEMBER" ) );
                break;
			default:
                if (NetErrorManager.CheckCommonError(status))
                    return;
                Popup.Show(DataString.Get("NET_ERROR") + " resultWithdrawGuild  " + status.ToString()).clickOk = OnClose;
				break;
        }
    }

	/// <summary>
	/// Unlike the other requests, this one does not lock the screen, and its result does not unlock
	/// it.
	/// </summary>
	void getGuildMessage()
	{
		Debug.Log("getGuildMessage");
        UserInfo u = GameInfo.Instance.mUserInfo;
        

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write(50025);
        jw.WritePropertyName("kakao_id"); jw.Write(u.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(u.mUserNo);
        jw.WritePropertyName("session"); jw.Write(u.mSession);

        jw.WritePropertyName("guild_no"); jw.Write(guild.No);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), this.gameObject, "resultGetGuildMessage", "ShowMessageRetry", true);
	}
	
	void resultGetGuildMessage(Result res)
	{
		Debug.Log("resultGetGuildMessage: " + res.output.ToJson());

        int status = (int)res.output["status"];
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;
			
			Popup.Show(DataString.Get("NET_ERROR") + " resultGetGuildMessage  " + status.ToString());
            return;
        }
        
		
		// The message is stored on the guild so later redraws and popups see it.
		guild.mMessage = (string)res.output["data"]["message"];
		txtGuildMessage.text = guild.mMessage;
	}
	
	/// <summary>
	/// Sends command 50210 for this guild, handled by ResultSendGuildGift.
	/// </summary>
	void sendGuildGift()
	{
		Debug.Log("sendGuildGift");
		
		ScreenLock.Instance.Lock ();

        UserInfo u = GameInfo.Instance.mUserInfo;
        
		 

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write(50210);
        jw.WritePropertyName("kakao_id"); jw.Write(u.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(u.mUserNo);
        jw.WritePropertyName("session"); jw.Write(u.mSession);

        jw.WritePropertyName("guild_no"); jw.Write(guild.No);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), this.gameObject, "ResultSendGuildGift", "ShowMessageRetry", true); 
	}
	
	void ResultSendGuildGift(Result res)
	{
		ScreenLock.Instance.UnLock ();
        Debug.Log("ResultSendGuildGift: " + res.output.ToJson());

        int status = (int)res.output["status"];
		
		// Status 402 is shown as the gift cooldown message and is checked before the generic
		// non-200 branch.
		if (status == 402)
		{
			Popup.Show ( DataString.Get("E_GUILD_GIFT_TIME" ) );
			return ;
		}
		
		
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;
			
			Popup.Show(DataString.Get("NET_ERROR") + " resultSendGuildGift  " + status.ToString());
            return;
        }
        // The server's last_send_dt value is stored as giftSendRemainSec, which then drives the
        // button state.
        guild.giftSendRemainSec = (int)res.output["data"]["last_send_dt"];
		updateGuildGiftButton ();
    }
	
	/// <summary>
	/// Public entry for the guild delete request.
	/// </summary>
	public void DeleteG()
	{
		Debug.Log ("DeleteG");
		deleteGuild ();
	}
    
}
