/*
 * Drives the post-login loading scene as a state machine. OnGUI reads mState, sets it to WAIT and
 * sends one server request. The matching result callback, named by string in
 * Connector.Instance.Query, writes the reply into GameInfo's user data or GameData and sets the
 * next state. The chain runs through user info, heroes, the selected hero's skills, mercenaries,
 * items, friends, achievement counts and completions, the monster book and the guild, then shows
 * the banner and waits for a touch. Leaving for the village first runs the daily event query and
 * then the tutorial checks; most failed replies set ERROR with text in mError, which halts the
 * chain.
 */
using UnityEngine;
using System;
using LitJson;

public class LoadingManager : SceneManager {
	
	/// <summary>
	/// Steps of the loading chain. Declaration order is not the order the callbacks follow: the
	/// guild is fetched after the monster book, and both the guild and package replies jump to
	/// SHOW_BANNER.
	/// </summary>
	enum State {
		ERROR = -1,
		WAIT = 0,

		GET_USERINFO,
		GET_HEROLIST,
		GET_HEROSKILL,
		GET_MERCENARIES,
		GET_ITEMS,
		GET_FRIENDS,
		GET_ACHIEVE,
		GET_MONBOOK,

		SHOW_BANNER,

		GET_GUILD,
		GET_PACKAGE_HISTORY,

		GO_VILLAGE,
	}
	/// <summary>
	/// Written by the result callbacks and OnTouchScreen, read by OnGUI. WAIT means either a
	/// request is in flight or the chain has stopped.
	/// </summary>
	State mState = State.WAIT;

	/// <summary>
	/// Text shown in red by the ERROR case: a bare status code, a method name with a status, or a
	/// method name with exception message and stack trace.
	/// </summary>
	string mError = null;

	public UILabel labelVer;

	UILabel mMessage;
	/// <summary>
	/// True only between ShowBanner and the first touch that OnTouchScreen accepts.
	/// </summary>
	bool isWaiting;

	// Use this for initialization
	void Start () {
		InitScene();
		Init();
		// Progress and error label. The request steps below rewrite its text, and the ERROR case
		// recolours it.
		mMessage = makeLabel( string.Empty, 24f, new Vector3(0, -261f, -2), UIWidget.Pivot.Center );
		labelVer.text = "Ver" + UIUtil.GetVersionName() + " " + Version.resVersion;
		// Arms the chain; the next OnGUI pass sends the first request.
		mState = State.GET_USERINFO;
		
	}

	void OnGUI() {
		// OnGUI can run several times per frame, so each case sets WAIT before calling its step;
		// the request goes out once and the state only moves again when a callback sets it.
		switch( mState ) {
		// Shows the error once and drops to WAIT. Nothing here leaves WAIT afterwards unless a
		// callback or an accepted touch changes mState.
		case State.ERROR: {
			mState = State.WAIT;
			mMessage.text = mError;
			mMessage.color = new Color(1,0,0);
		} break;
		case State.WAIT:
			break;
		case State.GET_USERINFO: {
			mState = State.WAIT;
			getUserInfo();
		} break;
		case State.GET_HEROLIST: {
			mState = State.WAIT;
			getHeroList();
		} break;
		case State.GET_HEROSKILL: {
			mState = State.WAIT;
			getHeroSkill();
		} break;
		case State.GET_MERCENARIES: {
			mState = State.WAIT;
			getMercenaries();
		} break;
		case State.GET_ITEMS: {
			mState = State.WAIT;
			getItems();
		} break;
		case State.GET_FRIENDS: {
			mState = State.WAIT;
			GetFriends();
		}break;
		case State.GET_ACHIEVE: {
			mState = State.WAIT;
			getAchieveList();
		} break;
		case State.GET_MONBOOK: {
			mState = State.WAIT;
			GetMonBookList();
		} break;
		case State.SHOW_BANNER: {
			mState = State.WAIT;
			ShowBanner();
		} break;
		case State.GET_PACKAGE_HISTORY: {
			mState = State.WAIT;
			GetPackageHistory();
		} break;
		case State.GET_GUILD: {
			mState = State.WAIT;
			getMyGuild();
		} break;
		// Final step: unlocks the screen and starts the daily event query, which leads to the
		// tutorial checks and the scene change.
		case State.GO_VILLAGE: {
			mState = State.WAIT;
			ScreenLock.Instance.UnLock();

			CheckDailyEvent();

			Growthy.Growthy.start();
			// The balance inquiry runs only while GameInfo.isFirstLogin is false; setting it true
			// keeps later entries into this scene from repeating it.
			if(!GameInfo.isFirstLogin){
				GameInfo.Instance.OnLineBalanceInquiry(GameInfo.Instance.gameObject, "callBackConnectLog");
				GameInfo.isFirstLogin = true;
			}
			
		} break;
		}
	}

	/// <summary>
	/// Sends command 360 built on the default writer with no extra fields. The screen stays locked
	/// without the image until ResultDailyEvent unlocks it.
	/// </summary>
	void CheckDailyEvent(){
		Debug.Log("DiCE >> LoadingManager >> CheckDailyEvent");
		mMessage.text =  LabelTextConvert.GetString("LOAD_EVENT");
		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter( 360 );
		jsonWriter.WriteObjectEnd();
		ScreenLock.Instance.LockWithoutImg();
		Connector.Instance.Query(jsonWriter.ToString(), this.gameObject, "ResultDailyEvent", "ShowMessageRetryDestroy",true);

		Debug.Log("DiCE >> LoadingManager >> CheckDailyEvent >> end");
	}

	/// <summary>
	/// Status 200 shows the daily event popup, whose OK continues to CheckTuto. Status 402 or 403
	/// skips the popup and goes straight to CheckTuto. Statuses NetErrorManager recognises are left
	/// to it. Any other status ends the session and shows a popup whose OK restarts the game.
	/// </summary>
	void ResultDailyEvent(Result res){
		ScreenLock.Instance.UnLockWithoutImg();
		int status = (int)res.output["status"];

		Debug.Log("DiCE >> LoadingManager >> ResultDailyEvent >> " + status);

		if( status != 200 ) {
			if(status == 403 || status == 402){
				CheckTuto();
			}
			else if( NetErrorManager.CheckCommonError( status ))
				return;
			else{
				Villiage.AndroidCPIObject.CallStatic("EndSession");
				Popup.Show( DataString.Get("NET_ERROR")+" ResultDailyEvent  "+status.ToString()).clickOk = () => {
					GameInfo.Instance.RestartGame();
				};
			}

			return;
		}else{
			DailyEvent eventIns = DailyEvent.Show(res);
			eventIns.clickOk = CheckTuto;
		}

		Debug.Log("DiCE >> LoadingManager >> ResultDailyEvent >> end");
	}

	/// <summary>
	/// Hands control to GameInfo.CheckTutorial with this manager, so it can reach the public
	/// methods here.
	/// </summary>
	public void CheckTuto(){
		GameInfo.Instance.CheckTutorial(this);
	}


	/// <summary>
	/// Forwards to CheckActionTutorial.
	/// </summary>
	public void CheckNextTuto() {
		CheckActionTutorial();
	}

	/// <summary>
	/// If ATManager shows nothing for "loading", the village scene loads and the start event is
	/// tracked and flushed. Otherwise the action tutorial takes over and the player's state is
	/// stored in PlayerPrefs: last world and field reset to 1 and 101, the GetStep day count, the
	/// encrypted user id and the device value.
	/// </summary>
	void CheckActionTutorial() {
		if(!ATManager.getInstance().Show ("loading", this)) {
			StartCoroutine(SceneChanger.LoadLevel( this, "village" ));
			Growthy.Growthy.trackSequentialEvent("_gs_","_ini_");
			Growthy.Growthy.flushAllEvents();
		} else {
			int dayCount = GameInfo.Instance.GetStep();
			string kakaoId = GameInfo.Instance.mUserInfo.mKakaoId;
			// Read before the writes below and written back unchanged, so the final Save persists
			// it alongside the other keys.
			int pwStatus = PlayerPrefs.GetInt (PlayerPrefsString.GetDevicePw ());

			FieldData.lastWorldNo = 1;
			FieldData.lastFieldNo = 101;

			PlayerPrefs.SetInt (PlayerPrefsString.GetActionTutorial (), dayCount);
			string targetStr = Crypto.AES_encrypt (kakaoId, "AES_KEY_PLACEHOLDER_32_CHARS_XXX");
			PlayerPrefs.SetString (PlayerPrefsString.GetLastUserID (), targetStr);
			PlayerPrefs.SetInt (PlayerPrefsString.GetDevicePw (), pwStatus);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Puts an error string into the ERROR state so the next OnGUI pass shows it.
	/// </summary>
	void connectorError(string err) {
		mState = State.ERROR;
		mError = err;
	}

	/// <summary>
	/// Command 400 with the user's id, number and session and a fixed market. Each later request
	/// step appends one more dot to the same LOAD_USERINFO text, from one dot here up to nine in
	/// GetMonBookList.
	/// </summary>
	void getUserInfo() {
		UserInfo user = GameInfo.Instance.mUserInfo;

		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write( 400 );
		writer.WritePropertyName("kakao_id"); writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no"); writer.Write( user.mUserNo );
		writer.WritePropertyName("session"); writer.Write( user.mSession );
		writer.WritePropertyName("market"); writer.Write( "GOOGLE" );
		writer.WriteObjectEnd();

		Connector.Instance.Query( writer.ToString(), this.gameObject, "resultUserInfo", "ShowMessageRetryDestroy",true );

		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + ".";
		// Left pivot keeps the text's start fixed while the dots grow on later steps.
		mMessage.pivot = UIWidget.Pivot.Left;
	}
	void getHeroList() {

		UserInfo user = GameInfo.Instance.mUserInfo;
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write( 500 );
		writer.WritePropertyName("kakao_id"); writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no"); writer.Write( user.mUserNo );
		writer.WritePropertyName("session"); writer.Write( user.mSession );
		writer.WriteObjectEnd();

		Connector.Instance.Query( writer.ToString(), this.gameObject, "resultHeroList", "ShowMessageRetryDestroy",true );
		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + "..";
	}
	void getHeroSkill() {

		UserInfo user = GameInfo.Instance.mUserInfo;
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write( 540 );
		writer.WritePropertyName("kakao_id"); writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no"); writer.Write( user.mUserNo );
		writer.WritePropertyName("session"); writer.Write( user.mSession );
		writer.WritePropertyName("hero_no"); writer.Write( user.mSelectedHeroNo);
		writer.WriteObjectEnd();

		Connector.Instance.Query( writer.ToString(), this.gameObject, "resultHeroSkill", "ShowMessageRetryDestroy",true );
		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + "...";
	}
	void getMercenaries() {

		UserInfo user = GameInfo.Instance.mUserInfo;
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write( 600 );
		writer.WritePropertyName("kakao_id"); writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no"); writer.Write( user.mUserNo );
		writer.WritePropertyName("session"); writer.Write( user.mSession );
		writer.WriteObjectEnd();

		Connector.Instance.Query( writer.ToString(), this.gameObject, "resultMercenaries", "ShowMessageRetryDestroy",true );
		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + "....";
	}
	void getItems() {

		UserInfo user = GameInfo.Instance.mUserInfo;
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write( 800 );
		writer.WritePropertyName("kakao_id"); writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no"); writer.Write( user.mUserNo );
		writer.WritePropertyName("session"); writer.Write( user.mSession );
		writer.WriteObjectEnd();

		Connector.Instance.Query( writer.ToString(), this.gameObject, "resultItems", "ShowMessageRetryDestroy",true );
		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + ".....";
	}

	/// <summary>
	/// Any status other than 200 stops the chain with the bare code. Otherwise the profile fields
	/// are copied into the shared UserInfo before the hero list is requested.
	/// </summary>
	void resultUserInfo( Result res ) {
		UserInfo user = GameInfo.Instance.mUserInfo;
		int status = (int)res.output["status"];
		Debug.Log("resultUserInfo:["+status+"]");

		if( status != 200 ) {
			mState = State.ERROR;
			mError = status.ToString();
			return;
		}

		Debug.Log (res.data.ToString());
		user.mNick = (string)res.output["data"]["nick"];
		user.mStar = (int)res.output["data"]["star"];
		user.mGold = (int)res.output["data"]["gold"];
		user.mAp = (int)res.output["data"]["ap"];
		user.mApMax = (int)res.output["data"]["ap_max"];
		user.mBp = (int)res.output["data"]["bp"];
		// ap_charge_dt arrives as a JSON string, so it is parsed rather than cast.
		user.mApUpdateTime = int.Parse( (string)res.output["data"]["ap_charge_dt"] );
		user.mSelectedHeroNo = (int)res.output["data"]["selected_hero_no"];
		user.mSelectedMercenaryNo = (int)res.output["data"]["selected_mercenary_no"];
		user.mMaxMercenary = (int)res.output["data"]["mercenary_cnt"];
		user.mBattleItemSlotCount = (int)res.output["data"]["battle_itemslot_cnt"];
		user.mLastOpenField = (int)res.output["data"]["last_open_field_info_no"];
		user.mFriendMaxSlot = (int)res.output["data"]["friend_slot_cnt"];
		// Stored as a flag: only the value 1 gives true.
		user.marketReview = (int)res.output["data"]["review"] == 1;

		if(GameInfo.Instance.mUserInfo.login_type ==10001) {
		}

		mState = State.GET_HEROLIST;
	}
	/// <summary>
	/// Adds every hero in the reply to UserInfo and reads each one's extra stats. A missing,
	/// non-array or empty list is an error, as is any hero AddHero rejects by returning null. Any
	/// exception becomes error text with the method name and stack trace.
	/// </summary>
	void resultHeroList( Result res ) {
		UserInfo user = GameInfo.Instance.mUserInfo;
		Debug.Log( "HEROLIST : " +res.data.ToString() );
		try {
		int status = (int)res.output["status"];

		if( status != 200) {
			mState = State.ERROR;
			mError = status.ToString();
			return;
		}
		LitJson.JsonData list = res.output["data"]["heros"];
		if(list == null || list.IsArray == false || list.Count == 0) {
			mState = State.ERROR;
			mError = "Error - "+status.ToString();
			return;
		}

		int Cnt = list.Count;
		for( int i = 0; i < Cnt; i++) {
			HeroInfo hero = user.AddHero( (int)list[i]["hero_info_no"], (int)list[i]["hero_no"]);
			if( hero == null ) {
				mState = State.ERROR;
				mError = "invalid hero info";
				return;
			}
			HeroUtil.ReadHeroAddStat( hero, list[i] );
		}
		mState = State.GET_HEROSKILL;
		}
		catch(System.Exception e){
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+e.Message+"\n"+e.StackTrace;
		}
	}
	/// <summary>
	/// Rebuilds the skill list of the hero returned by GetCurrentHero, which this request selected
	/// through mSelectedHeroNo from resultUserInfo; that is why this step must follow the user info
	/// step.
	/// </summary>
	void resultHeroSkill( Result res ) {
		UserInfo user = GameInfo.Instance.mUserInfo;
		Debug.Log(res.data.ToString());
		try{
		int status = (int)res.output["status"];

		if( status != 200) {
			mState = State.ERROR;
			mError = "Error - "+status.ToString();
			return;
		}

		LitJson.JsonData skills = res.output["data"]["skills"];
		if( skills.IsArray == false) {
			mState = State.ERROR;
			mError = "Error - [resultHeroSkill] skills is not array";
			return;
		}

		int count = skills.Count;
		HeroInfo hero = user.GetCurrentHero();
		if( hero == null) {
			mState = State.ERROR;
			mError = "Error - [resultHeroSkill] invalid hero";
			return;
		}

		// One entry per reply element. Entry i is added on pass i, so the index used for mLevel
		// below matches; for example, three skills give slots 0, 1 and 2.
		hero.mSkills = new System.Collections.Generic.List<SkillInfo>( count );
		for( int i = 0; i < count; i++ ) {
			hero.mSkills.Add( new SkillInfo( (int)skills[i]["hero_skill_no"], i, (int)skills[i]["skill_info_no"],hero.mHeroInfoNo,
				hero.mHeroNo
			                                 ) );
			hero.mSkills[ i ].mLevel = (int)skills[i]["level"];
		}

		mState = State.GET_MERCENARIES;
		}
		catch(System.Exception e){
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+e.Message+"\n"+e.StackTrace;
		}
	}
	/// <summary>
	/// Unlike the hero list, an empty mercenary list is accepted; only a missing or non-array list
	/// is an error. Each entry's level, exp, stats and revive time are copied, then its limit-break
	/// data is read by MercenaryUtil.
	/// </summary>
	void resultMercenaries( Result res ) {
		UserInfo user = GameInfo.Instance.mUserInfo;
		try{
		int status = (int)res.output["status"];

		if( status != 200) {
			mState = State.ERROR;
			mError = status.ToString();
			return;
		}

		LitJson.JsonData list = res.output["data"]["list"];
		if( list == null || list.IsArray == false) {
			mState = State.ERROR;
			mError = "Error - "+status.ToString();
			return;
		}
		int Cnt = list.Count;
		for( int i = 0; i < Cnt; i++ ) {
			MercenaryInfo mercenary = user.AddMercenary( (int)list[i]["mercenary_no"],(int)list[i]["mercenary_info_no"] );
			if( mercenary == null) {
				mState = State.ERROR;
				Debug.Log((int)list[i]["mercenary_info_no"]);
				mError = "invalid mer info";
				return;
			}
			mercenary.mLevel = (int)list[i]["level"];
			mercenary.mExp = (int)list[i]["exp"];
			mercenary.mLp = (int)list[i]["lp"];
			mercenary.mAddHp = (int)list[i]["hp"];
			mercenary.mAddSp = (int)list[i]["sp"];
			mercenary.mAddStr = (int)list[i]["str"];
			mercenary.mAddDef = (int)list[i]["def"];
			mercenary.mAddInt = (int)list[i]["intel"];
			mercenary.mAddDex = (int)list[i]["dex"];
			mercenary.mAddSpd = (int)list[i]["spd"];
			mercenary.revivalTime = (int)list[i]["revive_dt"];

			// Limit-break data is parsed from its own sub-object of the same entry.
			MercenaryUtil.ReadLBStat( mercenary, list[i]["limit_break"] );
		}
		mState = State.GET_ITEMS;
		}
		catch(System.Exception e){
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+e.Message+"\n"+e.StackTrace;
		}
	}

	/// <summary>
	/// Adds each owned item with its count and sends an item log per item. A missing or non-array
	/// list or a rejected item stops the chain.
	/// </summary>
	void resultItems( Result res ) {
		UserInfo user = GameInfo.Instance.mUserInfo;
		try{
		int status = (int)res.output["status"];

		if( status != 200) {
			mState = State.ERROR;
			mError = status.ToString();
			return;
		}

		LitJson.JsonData list = res.output["data"]["list"];
		if( list == null || list.IsArray == false ) {
			mState = State.ERROR;
			mError = "Error - No Data [resultItemInfo]";
			return;
		}
		int count = list.Count;
		for( int i = 0; i < count; i++ ) {

			ItemInfo item = user.AddNewItem( (int)list[i]["item_no"],
			                                 (int)list[i]["item_info_no"]);
			if( item == null ) {
				mState = State.ERROR;
				mError = "invalid item info";
				return;
			}
			item.mCount = (int)list[i]["item_cnt"];

			GrowthyController.SendGrowthyItemlLog("1" ,item.mItemInfoNo.ToString(), "", item.mCount,"");
		}

		mState = State.GET_FRIENDS;
		}
		catch(System.Exception e){
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+e.Message+"\n"+e.StackTrace;
		}
	}

	/// <summary>
	/// Command 5010 with the user's credentials; the reply goes to ResultFriend.
	/// </summary>
	void GetFriends()
	{
		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + "......";

		UserInfo user = GameInfo.Instance.mUserInfo;
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write( 5010 );
		writer.WritePropertyName("kakao_id"); writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no"); writer.Write( user.mUserNo );
		writer.WritePropertyName("session"); writer.Write( user.mSession );
		writer.WriteObjectEnd();

		Connector.Instance.Query( writer.ToString(), this.gameObject, "ResultFriend", "ShowMessageRetryDestroy",true );

	}
	/// <summary>
	/// Failures here do not use the ERROR state. Common errors go to NetErrorManager; any other
	/// status ends the session and shows a popup that restarts the game.
	/// </summary>
	void ResultFriend( Result res ) {
		int status = (int)res.output["status"];
		if( status != 200) {
			if( NetErrorManager.CheckCommonError( status )) return;
			else {
				Villiage.AndroidCPIObject.CallStatic("EndSession");
				Popup.Show( DataString.Get("NET_ERROR")+" ResultFriend  "+status.ToString()).clickOk = () => {
					GameInfo.Instance.RestartGame();
				};
			}
			return;
		}
		HeroUtil.ReadFriend( res );

		mState = State.GET_ACHIEVE;
	}

	/// <summary>
	/// Command 8000 on the default writer, which needs only the object closed.
	/// </summary>
	void getAchieveList() {
		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + ".......";

		JsonWriter writer = NetUtil.GetDefaultJsonWriter( 8000 );
		writer.WriteObjectEnd();
		Connector.Instance.Query( writer.ToString(), this.gameObject, "ResultAchieveList", "ShowMessageRetryDestroy",true );

	}

	/// <summary>
	/// Copies each counter from the reply into the user's AchieveManager, then calls
	/// getAchieveCmptList directly rather than through mState, so no OnGUI pass happens between the
	/// two requests.
	/// </summary>
	void ResultAchieveList(Result res) {
		int status = (int)res.output["status"];
		Debug.Log("ResultAchieveList:[" +status+ "]");
		if( status != 200 ) {
			if( NetErrorManager.CheckCommonError( status )) return;
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+status.ToString();
			return;
		}

		AchieveManager achieve = GameInfo.Instance.mUserInfo.mAchieve;
		LitJson.JsonData data = res.output["data"];
		achieve.statUp = (int)data["state_up"];
		achieve.rareMerBuyStar = (int)data["rare_mercenary_buy"];
		achieve.normalMerBuyGold = (int)data["normal_mercenary_buy"];
		achieve.monKill = (int)data["monster_kill"];
		achieve.monCapture = (int)data["monster_capture"];
		achieve.merRebirth = (int)data["mercenary_rebirth"];
		achieve.merFire = (int)data["mercenary_fire"];
		achieve.merEvo = (int)data["mercenary_evolution"];
		achieve.itemSell = (int)data["item_sell"];
		achieve.itemBuy = (int)data["item_buy"];
		achieve.giftSend = (int)data["gift_send"];
		achieve.friendMerUse = (int)data["friend_mercenary"];
		achieve.clsWin = (int)data["colosseum_win"];
		achieve.clsLose = (int)data["colosseum_lose"];
		achieve.clsCnt = (int)data["colosseum"];
		achieve.burningCnt = (int)data["burning_mode"];
		achieve.bossRaidBattle = (int)data["boss_battle"];
		achieve.battleLose = (int)data["battle_lose"];
		achieve.battleCnt = (int)data["battle"];
		achieve.apRecovery = (int)data["ap_recovery"];
		achieve.starBuy = (int)data["star_buy"];
        achieve.challengeBattle = (int)data["mid_boss_battle"];

		getAchieveCmptList();
	}

	void getAchieveCmptList() {
		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + "........";
		JsonWriter writer = NetUtil.GetDefaultJsonWriter( 8010 );
		writer.WriteObjectEnd();
		Connector.Instance.Query( writer.ToString(), this.gameObject, "ResultAchieveCmptList", "ShowMessageRetryDestroy",true );

	}

	/// <summary>
	/// Marks every listed achieve_info_no as complete in the shared GameData table, then moves on
	/// to the monster book.
	/// </summary>
	void ResultAchieveCmptList(Result res) {
		int status = (int)res.output["status"];
		if( status != 200 ) {
			if( NetErrorManager.CheckCommonError( status )) return;
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+status.ToString();
			return;
		}

		DataAchieve dataAch = GameData.Instance.mAchieve;
		LitJson.JsonData list = res.output["data"]["list"];

		for( int i = 0, count = list.Count; i < count; i++ ) {
			int infoNo = (int)list[i]["achieve_info_no"];

			DataFormAchieve ach = dataAch.Get(infoNo);
			ach.isComplete = true;
		}
		mState = State.GET_MONBOOK;
	}

	void GetMonBookList() {
		mMessage.text = LabelTextConvert.GetString( "LOAD_USERINFO" ) + ".........";
		JsonWriter writer = NetUtil.GetDefaultJsonWriter( 700 );
		writer.WriteObjectEnd();
		Connector.Instance.Query( writer.ToString(), this.gameObject, "ResultMonBook", "ShowMessageRetryDestroy",true );

	}

	/// <summary>
	/// Reads two lists. Each listed monster's mercenary entry is flagged isHave4MonBook; each
	/// listed group has isRecivedItem set, and group numbers that dataMon cannot find are skipped.
	/// </summary>
	void ResultMonBook(Result res) {
		int status = (int)res.output["status"];
		if( status != 200 ) {
			if( NetErrorManager.CheckCommonError( status )) return;
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+status.ToString();
			return;
		}

		DataMercenary mer = GameData.Instance.mMercenaries;
		LitJson.JsonData list = res.output["data"]["monsters"];

		int count = list.Count;
		for( int i = 0; i < count; i++ ) {
			int infoNo = (int)list[i]["mercenary_info_no"];

			DataFormMercenary ach = mer.GetMercenary(infoNo);
			ach.isHave4MonBook = true;
		}

		DataMonBook dataMon = GameData.Instance.mMonBook;
		list = res.output["data"]["groups"];

		count = list.Count;
		for( int i = 0; i < count; i++ ) {
			int infoNo = (int)list[i]["group_no"];

			DataFormMonBook monGroup =  dataMon.Get(infoNo);
			if(monGroup!=null){
				monGroup.isRecivedItem = true;
			}
		}

		mState = State.GET_GUILD;
	}

	/// <summary>
	/// Shown by ShowBanner and hidden by the first accepted touch.
	/// </summary>
	public GameObject touchMark;

	/// <summary>
	/// Shows the promotion, clears the progress text and releases every screen lock so the touch
	/// that continues the chain can reach the scene.
	/// </summary>
	void ShowBanner(){
		Villiage.ShowPromotion();
		mMessage.text = string.Empty;
		isWaiting = true;
		ScreenLock.Instance.UnLockAll();
		touchMark.SetActive(true);
	}

	/// <summary>
	/// Ignored unless the banner is waiting and closePopup is null; an accepted touch hides the
	/// mark and arms GO_VILLAGE.
	/// </summary>
	void OnTouchScreen(){
		if(isWaiting == false || closePopup != null)
			return;

		touchMark.SetActive(false);
		isWaiting = false;

		mState = State.GO_VILLAGE;
	}

	Popup closePopup;

	void Update () {
	}

	static PopupBase.ResultHandler mh;
	static PopupBase.ResultHandler mi;

	/// <summary>
	/// Command 100010 with type 1; the reply goes to resultPackageHistory.
	/// </summary>
	void GetPackageHistory() {
		UserInfo user = GameInfo.Instance.mUserInfo;
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write( 100010 );
		writer.WritePropertyName("kakao_id"); writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no"); writer.Write( user.mUserNo );
		writer.WritePropertyName("session"); writer.Write( user.mSession );
		writer.WritePropertyName("type"); writer.Write( 1 );
		writer.WriteObjectEnd();

		Connector.Instance.Query( writer.ToString(), this.gameObject, "resultPackageHistory", "ShowMessageRetryDestroy",true );
	}

	/// <summary>
	/// Sorts the listed packages into UserInfo by package_type, then moves to SHOW_BANNER. Any
	/// status other than 200, or any exception, sets ERROR instead.
	/// </summary>
	void resultPackageHistory( Result res ) {
		try{
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			int status = (int)res.output["status"];
			switch(status){
			case 200:
				LitJson.JsonData data = res.output["data"]["list"];
				int gCount = 0;
				for(int i=0; i < data.Count; i++){
					UserInfo.PackageHistory package = new UserInfo.PackageHistory();
					package._package_info_no = (int)data[i]["package_info_no"];
					package._package_type = (int)data[i]["package_type"];
					package._product_code = data[i]["product_code"].ToString();
					package._img_url = data[i]["img_url"].ToString();
					package.popup_url =data[i]["popup_url"].ToString();
					package._isBuy = (int)data[i]["isBuy"];
					Debug.Log("data._isBuy > "+ package._isBuy);

					switch(package._package_type){
					case 0:
						userInfo.startPackage = package;
						break;
					case 1:
						userInfo.boosterPackage = package;
						Debug.Break();
						break;	
					// Every other type fills the three gerrillaPackage slots in arrival order. For
					// example, with five such packages, the first three go to slots 4, 5 and 6,
					// while the fourth and fifth only raise gCount and are not stored.
					default:
						//게릴라 패키지
						if(gCount == 0)
							userInfo.gerrillaPackage4 = package;
						else if(gCount == 1)
							userInfo.gerrillaPackage5 = package;
						else if(gCount == 2)
							userInfo.gerrillaPackage6 = package;

						++gCount;
						break;
					}
				}
				Debug.Log("startPack " +userInfo.startPackage);
				Debug.Log("masterPack " +userInfo.masterPackage);

				mState = State.SHOW_BANNER;
				break;
			default:
				mError = "resultLogin  "+status.ToString();
				mState = State.ERROR;
				break;
			}
		}catch(Exception e){
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+e.Message+"\n"+e.StackTrace;
		}
	}

	/// <summary>
	/// Command 50005 with the user's credentials. Unlike the other steps, it names ShowMessageRetry
	/// rather than ShowMessageRetryDestroy as the failure handler.
	/// </summary>
	void getMyGuild() {
		UserInfo user = GameInfo.Instance.mUserInfo;
		Debug.Log("getMyGuild");
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write( 50005 );
		writer.WritePropertyName("kakao_id"); writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no"); writer.Write( user.mUserNo );
		writer.WritePropertyName("session"); writer.Write( user.mSession );
		writer.WriteObjectEnd();

		Connector.Instance.Query( writer.ToString(), this.gameObject, "resultMyGuild", "ShowMessageRetry",true );
	}
	/// <summary>
	/// A guildYN above zero builds a GuildInfo and then updates it from the same data; zero or
	/// below leaves mGuild as it was. A parse exception is reported with the status, not the
	/// exception text.
	/// </summary>
	void resultMyGuild( Result res ) {
		Debug.Log("resultMyGuild: " + res.data);
		int status = (int)res.output["status"];
		if( status != 200 ) {
			if( NetErrorManager.CheckCommonError( status )) return;
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+status.ToString();
			return;
		}

		try {
			Debug.Log(res.output.ToJson());
			int guildYN = (int)res.output["data"]["guildYN"];
			if(guildYN > 0) {
				GameInfo.Instance.mUserInfo.mGuild = new GuildInfo(res.output["data"]);
				GameInfo.Instance.mUserInfo.mGuild.Update(res.output["data"]);
			}
		} catch(System.Exception) {
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n"+status.ToString();
			return;
		}

		mState = State.SHOW_BANNER;
	}

}
