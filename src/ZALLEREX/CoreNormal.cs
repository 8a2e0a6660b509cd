/*
 * Runs a normal stage battle's server round trips from start to finish. A helper is picked from
 * the placement locations, and its stats are fetched if one exists. The battle start is then
 * requested, the monster avatars are preloaded, and the base class is told that the start is
 * complete. Between waves, GetNextWave reports progress, and ResultNextWave folds gold, experience
 * and level changes into main._reward and stores the next wave block for NextWaveParse to turn
 * into NPCs. The battle result then fills the same reward, which OutBattle hands to the result
 * scene. Replies arrive through callback methods named by string on this gameObject, and the
 * battle timer is paused while start and wave requests are pending.
 */
using System.Collections;
using UnityEngine;
using WELDAREL;
using LitJson;
using System.Collections.Generic;

namespace ZALLEREX{
public class CoreNormal : BattleCore {
	const int _ghostStageNo						= 10109;	// 유령전
	int _savedStageNo;
	
	/// <summary>
	/// Holds the "next" block from the latest start or wave reply; HasNextWave and NextWaveParse
	/// read it, and a block without "wave_no" means no further wave.
	/// </summary>
	JsonData _nextWaveData;
	
	public CoreNormal(){}
	
	/// <summary>
	/// Takes the first location that has a hero friend; only when none has one does it clear
	/// merfriend and search for a mercenary friend, so an early return leaves merfriend as it was.
	/// </summary>
	public override void MakeFriend()
	{
		base.friend = null;
		foreach(BattleLocationInfo info in GlobalPlacement.Instance().GetLocations())
		{
			if (info.dataFriend != null)
			{
				base.friend = info.dataFriend;
				return;
			}
		}

		merfriend = null;
		foreach(BattleLocationInfo info in GlobalPlacement.Instance().GetLocations())
		{
			if (info.dataMerFriend != null)
			{
				merfriend = info.dataMerFriend;
				return;
			}
		}
	}
	
	public override void GetStageData(){
		_stageData				= GlobalStageSetting.Instance().GetStage();
	}
	
	public override int GetStageType(){
		return _stageData.type;
	}
	
	public override string GetMapName(){
		return _stageData.map;
	}
	
	public override void StartBattle() {
		Debug.Log("StartBattle");
		
		if(main.fieldData != null)
		{
			if(main.fieldData.fieldType == 4)
			{
				main.chapterManager.itemButtons.SetActive(false);
			}
		}
		
		main._reward.limitTime = _stageData.limitTime;
		
		main.goBossInfo.SetActive(false);
		main.goTimeInfo.SetActive(true);
		
		// 동료 없으면 바로 시작
		if((base.friend != null) || (merfriend != null)) {
			LoadFriendInfo();
		} else {
			SendStartBattle();
		}
	}
	
	/// <summary>
	/// Assumes friend or merfriend is set, as StartBattle guarantees; the user number falls back to
	/// merfriend without a null check. A hero friend yields its user and hero numbers with
	/// mercenary number 0; a mercenary friend yields its own three numbers.
	/// </summary>
	void LoadFriendInfo()
	{
		JsonWriter writer		= NetUtil.GetDefaultJsonWriter( 5020 );
		writer.WritePropertyName("friend_user_no");
		if(base.friend != null) 
		{
			writer.Write(base.friend.mUserNo);
		}
		else
		{
			writer.Write(merfriend.mUserNo);
		}
		writer.WritePropertyName("friend_hero_no");
		if(base.friend != null) 
		{
			writer.Write(base.friend.mHeroNo);
		}
		else if(merfriend != null)
		{
			writer.Write(merfriend.mHeroNo); 
		}
		else
		{
			writer.Write(0); 
		}
		writer.WritePropertyName("friend_mercenary_no");
		if(merfriend != null) 
		{
			writer.Write(merfriend.mMerNo); 
		}
		else
		{
			writer.Write(0);
		}
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		// The reply is delivered to the method named "ResultFriendInfo" on this gameObject, so the
		// string and the method name must stay in step.
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultFriendInfo", "ShowMessageRetry", true);
	}
	
	/// <summary>
	/// On a failing status the battle start is not sent; the common error handler or a popup takes
	/// over. On success the reply's extra stats (and skills for a hero friend) are read into the
	/// helper before the start request goes out.
	/// </summary>
	void ResultFriendInfo(Result res) {
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200) {
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultFriendInfo  " + status);
			
			return;
		}

		if(base.friend != null)
		{
			HeroUtil.ReadHeroAddStat(base.friend, res.output["data"]["hero"]);
			JsonData skillList					= res.output["data"]["skills"];
			HeroUtil.ReadHeroSkill(base.friend, skillList);
		}
		else if(merfriend != null)
		{
			MercenaryUtil.ReadMerAddStat(merfriend, res.output["data"]["mercenary"]);
		}

		SendStartBattle();
	}
	
	/// <summary>
	/// Builds the start request: stage, current hero, the required item when the stage needs one,
	/// the party and items written by the base helpers, then a nested friend object.
	/// </summary>
	void SendStartBattle() {
		_savedStageNo								= _stageData.stageNo;				// 저장
		
		JsonWriter writer							= NetUtil.GetDefaultJsonWriter( 3040 );
		writer.WritePropertyName("stage_info_no");			writer.Write(_stageData.stageNo);
		writer.WritePropertyName("hero_no");				writer.Write(_userInfo.GetCurrentHero().mHeroNo);
		
		if(_stageData.needItemInfoNo > 0){
			// The item number is read back from the user's inventory, so the user must hold an
			// item with that info number.
			writer.WritePropertyName("need_item_info_no");	writer.Write(_userInfo.GetItemByItemInfoNo(_stageData.needItemInfoNo).mItemInfoNo);
			writer.WritePropertyName("need_item_cnt");		writer.Write(_stageData.needItemCnt);
		}
		
		WritePartyInfo(writer);		// 20110718 유령전때문에 동료 부분을 나중에 적용할 수 있도록 변경
		
		WriteItemInfo(writer);

		writer.WritePropertyName("friend");
		writer.WriteObjectStart();
		// With no helper only user_no 0 and recommand 0 are written; for a helper, line_friend is
		// 1 when linefriend is set and 2 otherwise.
		if(base.friend == null && merfriend == null)
		{
			writer.WritePropertyName("user_no");  	writer.Write(0);
			writer.WritePropertyName("recommand");	writer.Write(0);
		}else if(base.friend != null)
		{
			writer.WritePropertyName("user_no");  	writer.Write(base.friend.mUserNo);
			writer.WritePropertyName("recommand");	writer.Write(base.friend.isRecommendFriend);
			writer.WritePropertyName("line_friend");
			if(base.friend.linefriend == null) {
				writer.Write(2);
			} else {
				writer.Write(1);
			}
		}
		else if(merfriend != null)
		{
			writer.WritePropertyName("user_no");  	writer.Write(merfriend.mUserNo);
			writer.WritePropertyName("recommand");	writer.Write(merfriend.isRecommendFriend);
			writer.WritePropertyName("line_friend");
			if(merfriend.linefriend == null) {
				writer.Write(2);
			} else {
				writer.Write(1);
			}
		}
		// Closes the friend object; the next call closes the request body itself.
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		// The timer stays paused until PreloadMonster or BeginDialogueEnd resumes it.
		main.battleTime.PauseTimeCountByNet();			// 핑생김
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultStartBattle", "ShowMessageRetry", true);
	}
	
	/// <summary>
	/// Any failure releases every screen lock and shows a popup whose OK leaves the battle through
	/// main.OutBattleByError.
	/// </summary>
	void ResultStartBattle(Result res) {
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		Debug.Log("ResultStartBattle[" + status + "]");
		if (status != 200) {
			ScreenLock.Instance.UnLockAll();
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			if(status == 407){
				Popup.ShowUpFader(DataString.Get("BATTLESTART_ERROR_407"), Popup.Type.OK).clickOk	= main.OutBattleByError;
			}else if(status == 401){
				Popup.ShowUpFader(DataString.Get("BATTLESTART_ERROR_401"), Popup.Type.OK).clickOk	= main.OutBattleByError;
			}else{
				Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultStartBattle  " + status).clickOk	= main.OutBattleByError;
			}
			
			return;
		}
		
		_userInfo.mAchieve.battleCnt++;
		if (base.friend != null) {
			// Only a hero friend counts here; a mercenary friend does not.
			_userInfo.mAchieve.friendMerUse++;
		}
		
		main.battleNo						= (int)res.output["data"]["battle_no"];
		main.isFistBattle					= (int)res.output["data"]["first"];
		_userInfo.mAp						= (int)res.output["data"]["ap"];
		main.waveMaxCnt						= (int)res.output["data"]["wave_cnt"];
		// The charge time arrives as a string and is parsed to int, so a non-numeric value throws.
		_userInfo.mApUpdateTime					= int.Parse((string)res.output["data"]["ap_charge_dt"]);		// 처리후 다음 시간 셋팅
		
		// Present only when the stage consumed an item; the local count is replaced by the
		// server's remaining count and the inventory view refreshed.
		if(((IDictionary)res.output["data"]).Contains("need_item_no")){
			int itemInfoNo					= (int)res.output["data"]["need_item_no"];
			ItemInfo item					= _userInfo.GetItem(itemInfoNo);
			item.mCount						= (int)res.output["data"]["need_item_cnt"];							// 갱신
			_userInfo.RefreshInvenItem(item);
		}
		
		_nextWaveData						= res.output["data"]["next"];
		
		// 부스터
		main.ShowBooster(res.output["data"]["boost"]);
		
		// 길드버프
		GuildInfo guild					= GameInfo.Instance.mUserInfo.mGuild; 
		int guildNo						= (int)res.output["data"]["guild"]["guild_no"];				// 자기 길드가 있는지는 시작하면서 원서버에서 읽어옴
		
		// 혹시 길드버프 받던 도중 길드에서 쫒겨나는 셈??
		if(guild != null && guildNo != 0)
		{
			guild.mBuff.bufLevel[0]					= (int)res.output["data"]["guild"]["buff_1_level"];
			guild.mBuff.bufLevel[1]					= (int)res.output["data"]["guild"]["buff_2_level"];
			guild.mBuff.bufLevel[2]					= (int)res.output["data"]["guild"]["buff_3_level"];
			guild.mBuff.bufLevel[3]					= (int)res.output["data"]["guild"]["buff_4_level"];
			guild.mBuff.bufLevel[4]					= (int)res.output["data"]["guild"]["buff_5_level"];
		}
		main.ShowGuildBuff();
		
		// The preload runs as a coroutine, so the lines below execute before the monsters finish
		// loading.
		StartCoroutine(PreloadMonster(res.output["data"]["monsters"]));
		
		main._reward.isFirst	= main.isFistBattle;
		
		if(ATManager.getInstance().IsTutorialMode())		// AI 버튼 없앰
		{
			main.uiButtons.aiBtn.SetActive(false);
		}else{
			// On a first battle, AI mode is turned off both in memory and in the stored
			// preference, and the AI button is hidden.
			if((main.isFistBattle == 1) && (main.uiButtons.aiBtn != null))		// 첫 전투에서는 나옴
			{
				main.gMain.isAiMode = false;
				PlayerPrefs.SetInt(PlayerPrefsString.GetBattleAI(), 0);			// 초기화 AI false
				main.uiButtons.aiBtn.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Maps each mercenary info number in mons to its avatar id, builds an atlas from the list,
	/// then polls once per frame until every avatar reports loaded. An empty list skips loading.
	/// Either path resumes the timer and calls completeStartBattle once.
	/// </summary>
	IEnumerator PreloadMonster(LitJson.JsonData mons)
	{
		int len = mons.Count;
		if(len == 0)
		{
			main.battleTime.ResumeTimeCountByNet(); 		// 핑 끝
			completeStartBattle();
			yield break;
		}
		
		List<string> merlist = new List<string>();

		for(int i = 0; i < len; i++)
		{
			int merInfoNo = (int)mons[i];
			DataFormMercenary merInfo = GameData.Instance.mMercenaries.GetMercenary(merInfoNo);
			merlist.Add(merInfo.avaid);
		}
		
		Debug.Log("Start Preloading");
		yield return StartCoroutine(EAvatar.makeAtlasFromList(this, merlist));
		while(!EAvatar.checkCompleteLoad(merlist)) 
		{
			yield return 0;
		}
		Debug.Log("Complete Preloading");
		
		main.battleTime.ResumeTimeCountByNet(); 		// 핑 끝
		
		completeStartBattle();
	}

	/// <summary>
	/// Ends the start sequence like PreloadMonster does, but first re-enables the UI camera and the
	/// start camera tween.
	/// </summary>
	void BeginDialogueEnd() {
		UnityEngine.Camera cam	= main.uiButtons.GetComponentInChildren<UnityEngine.Camera>();
		cam.enabled				= true;
		
		main.startCamTween.enabled	= true;
		
		main.battleTime.ResumeTimeCountByNet(); 		// 핑 끝
		
		completeStartBattle();
	}

	/// <summary>
	/// True while the stored next block still carries a wave number.
	/// </summary>
	public bool HasNextWave()
	{
		return ((IDictionary)_nextWaveData).Contains("wave_no"); 
	}

	/// <summary>
	/// Returns false without changes when no wave is left. Otherwise it sets main.currentWave,
	/// builds one NpcLocationForm per monster entry with its mercenary form looked up, and places
	/// them. Only wave 0 raises enterCnt by 2 and passes true to SetNpc. Click events are bound
	/// after placement so the new NPCs receive them.
	/// </summary>
	public override bool NextWaveParse()
	{
		Debug.Log("NextWaveParse");
		if(!((IDictionary)_nextWaveData).Contains("wave_no")) {
			Debug.Log("NextWaveParse - return false");
			return false;
		}
		else
		{
			main.currentWave = (int)_nextWaveData["wave_no"];
		}
		
		JsonData json = _nextWaveData["monsters"];
		
		int npccount = json.Count;
		List<NpcLocationForm> npclist = new List<NpcLocationForm>();
		
		for(int i = 0; i < npccount; i++)
		{
			NpcLocationForm npc = new NpcLocationForm();
			npc.monstsrNo = (int)json[i]["monster_no"];
			npc.merInfoNo = (int)json[i]["mercenary_info_no"];
			npc.level = (int)json[i]["level"];
			npc.slot = (int)json[i]["slot"];
			
			DataFormMercenary merForm = GameData.Instance.mMercenaries.GetMercenary(npc.merInfoNo);
			npc.mForm = merForm;
			npclist.Add(npc);
		}

		if (main.currentWave == 0)
		{
			main.preset.enterCnt += 2; // 시작시 두명을 소환하기 땜시
			main.preset.SetNpc(main.actorListManager, npclist, true);
		}
		else
		{
			main.preset.SetNpc(main.actorListManager, npclist, false);
		}
		
		BattleActorClickManager.Instance().SetNpcClickEvent(main.actorListManager);
		
		return true;
	}

	public override void RunNpcPassive()
	{
		// 우선 evade를 먼저 읽어오자!!!!
		main.preset.RunPassiveSkill(main.actorListManager.npcList);

		// Stage attributes are applied after the passive skills, on the same NPC list.
		main.preset.SetStageAttribute(main.actorListManager.npcList, stageData);
	}
	
	/// <summary>
	/// Returns true as soon as the request is sent; the result arrives later in ResultNextWave.
	/// Play time is truncated, so 12.9 seconds is sent as 12.
	/// </summary>
	public override bool GetNextWave() {
		
		JsonWriter writer		= NetUtil.GetDefaultJsonWriter( 3050 );
		writer.WritePropertyName("battle_no");  writer.Write(main.battleNo);
		writer.WritePropertyName("wave_no");  writer.Write(main.currentWave);
		writer.WritePropertyName("play_time");  writer.Write((int)(main.battleTime.time));
		writer.WritePropertyName("hero_no");  writer.Write(_userInfo.GetCurrentHero().mHeroNo);
		writer.WritePropertyName("burning_count"); writer.Write(main.gMain.burrningCnt);
		writer.WritePropertyName("location"); writer.Write(LGExtension.countryCode);
		writer.WriteObjectEnd();
		
		main.battleTime.PauseTimeCountByNet(); 			// 핑 생김
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultNextWave", "ShowMessageRetry", true);
		
		return true;
	}
	
	void ResultNextWave(Result res) {
		
		// The timer resumes before the status check, so a failed reply still restarts it.
		main.battleTime.ResumeTimeCountByNet(); 		// 핑 끝
		
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		
		// The time error popup restarts the whole game on OK instead of returning to the battle.
		if(status == 407)			// Time Error
		{
			Popup.Show(DataString.Get("BATTLE_TIME_ERROR")).clickOk = delegate(){
				GameInfo.Instance.RestartGame();
			};
			
			return;
		}
		
		JsonData js;
		int gold;
		int exp;

		// Both 200 and 201 are treated as success.
		if (status != 200
		    &&
		    status != 201)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultNextWave  " + status);
			return;
		}

		// 통계 시작
		_userInfo.mAchieve.monKill += main.actorListManager.npcList.Count;
		_userInfo.mAchieve.burningCnt += main.gMain.burrningCnt;
		// 통계 끝

		js						= res.output["data"];
		gold					= (int)js["gold"];
		exp						= (int)js["exp"];
		// The server sends totals, so gains are new minus local. Gold 1500 against a local 1200
		// gives 300. This must run before the local values are overwritten below.
		int gain_gold			= gold - _userInfo.mGold;
		int gain_exp			= exp - _userInfo.GetCurrentHero().mExp;

		// 적용
		main._reward.addGold		+= gain_gold;
		main._reward.addExp		+= gain_exp;
		
		// 레벨업
		int hero_level			= (int)js["level"];
		
		// A level change flags the level up, stores the new level, sends retention events only at
		// levels 5, 6, 10 and 11, and takes the new AP values.
		if(_userInfo.GetCurrentHero().mLevel != hero_level)
		{
			main._isHeroLvUp = true;
			
			main._reward.herolLvUp = true;
			
			_userInfo.GetCurrentHero().mLevel	= hero_level;
			
			if(hero_level == 5 || hero_level == 6 || hero_level == 10 || hero_level == 11)
			{
				Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv"+hero_level); 
				
				if(_userInfo.isAfreeca())
				{
					Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv" + hero_level + "_Afreeca"); 
				}
				else if(_userInfo.isGoogle())
				{
					Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv" + hero_level + "_Google"); 
				}
			}
			
			_userInfo.mApMax			= (int)js["ap_max"];
			_userInfo.mAp				= (int)js["ap"];
			
			// 길드버프는 레벨업 시간에 연산됨
			IActor tempHero = main.actorListManager.GetHero();
			
			// 길드 가입 상태이고, 길드가입 승인 상태인 경우
			if(_userInfo.mGuild != null && _userInfo.mGuild.status == 1)
			{
				// The live hero's stats are rebuilt from the new level, including the guild buff
				// only when the guild status is 1; HP is then refilled to the new maximum.
				ActorStatCalculator.MakeBaseStat(_userInfo.GetCurrentHero(), tempHero, _userInfo.mGuild.mBuff);
			}
			else
			{
				ActorStatCalculator.MakeBaseStat(_userInfo.GetCurrentHero(), tempHero, null);
			}
			
			tempHero.HP = tempHero.HP_MAX;
		}
		
		_userInfo.GetCurrentHero().mExp		= exp;
		_userInfo.mGold						= gold;
		
		// 다음 파 데이터를 파싱함
		_nextWaveData							= js["next"];
		
		// 리턴
		completeGetNextWave();
		
		// clear 연출 하라고 메세지 보냄
		main.chapterManager.RunWaveClear(null, gain_exp, gain_gold);
		
		// 성장성 인터페이스
		GrowthyController.SendGrowthyMoneyLog("2", "G007", string.Empty, "NormalBattle", gain_gold);
		
		if(main._isHeroLvUp)
		{
			// Uses the AP value just updated from the reply.
			GrowthyController.SendGrowthyMoneyLog("4", "G013", hero_level.ToString(), "NormalBattle", _userInfo.mAp);
		}
		
		GrowthyController.SendGrowthyPlayEndLog("1", GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel.ToString(), "3", 0, 0, gain_gold, gain_exp , 0 ,GlobalStageSetting.Instance().GetStage().fieldNo	.ToString(), "3");
	}

	/// <summary>
	/// Re-enables the UI camera and finishes the wave step without the clear presentation that
	/// ResultNextWave runs.
	/// </summary>
	void BeginDialogueWaveEnd() {
		UnityEngine.Camera cam	= main.uiButtons.GetComponentInChildren<UnityEngine.Camera>();
		cam.enabled				= true;
		
		completeGetNextWave();
		Debug.LogWarning("BeginDialogueWaveEnd:");
	}

	/// <summary>
	/// Play time is the floored clear time; type carries battleCompleteType, which OutBattle also
	/// reads to choose a dialogue.
	/// </summary>
	public override void SendBattleComplete()
	{
		JsonWriter writer		= NetUtil.GetDefaultJsonWriter( 3060 );
		writer.WritePropertyName("battle_no");	writer.Write(main.battleNo);
		writer.WritePropertyName("hero_no");	writer.Write(_userInfo.GetCurrentHero().mHeroNo);
		writer.WritePropertyName("play_time");	writer.Write((int)Mathf.Floor(main._reward.clearTime));
		writer.WritePropertyName("type");		writer.Write(battleCompleteType);
		writer.WritePropertyName("mercenary_dead");		writer.Write(main._reward.deadMer);
		writer.WritePropertyName("market");		writer.Write("GOOGLE");
		writer.WritePropertyName("location");		writer.Write(LGExtension.countryCode); // 국가코드, "KR", "JP", "US"
		writer.WritePropertyName("language");		writer.Write(LGExtension.languageCode); // 언어 "ko", "en", "ja"
		writer.WritePropertyName("line_rank_check");		writer.Write( 1 ); //랭킹, 라인프렌즈 체크값
		writer.WriteObjectEnd();

		Connector.Instance.Query(writer.ToString(), gameObject, "ResultBattleComplete", "ShowMessageRetry", true);
	}

	/// <summary>
	/// A time error restarts the game, as in ResultNextWave. A type 0 result counts a loss. A type
	/// 1 result fills the reward with rank, stars, items, gold and mercenaries. Every successful
	/// reply ends in completeBattleComplete with the server's type.
	/// </summary>
	void ResultBattleComplete(Result res)
	{
		ScreenLock.Instance.UnLock();

		int status = (int)res.output["status"];
		if(status == 407) // Time Error
		{
			Popup.Show(DataString.Get("BATTLE_TIME_ERROR")).clickOk = delegate()
			{
				GameInfo.Instance.RestartGame();
			};
			return;
		}

		if(status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;

			Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultBattleComplete  " + status);
			
			return;
		}
		int type = (int)res.output["data"]["type"];

		
		if(type == 0)
		{
			_userInfo.mAchieve.battleLose++;
		}
		
		if(type == 1)
		{
			main._reward.clearRank = (int)res.output["data"]["clear_rank"];
			main._reward.star = (int)res.output["data"]["star"];
			main._reward.SetReceiveStar();

			// 아이템
			if(((IDictionary)res.output["data"]).Contains("clear_item")) {
				Debug.Log(res.data);
				JsonData itemArr			= res.output["data"]["clear_item"];
				int count					= itemArr.Count;
				int reward_index			= (int)res.output["data"]["clear_item_reward_idx"];
				
				int main_reward_itemNo		= 0;
				
				// Only the entry at reward_index gets the server's item number; every other entry
				// gets -1. With three items and index 1 this gives -1, reward_item_no, -1.
				for(int i=0; i<count; i++) {
					if(i == reward_index) {
						main_reward_itemNo	= (int)res.output["data"]["reward_item_no"];
					}
					else {
						main_reward_itemNo	= -1;
					}
					ItemInfo item			= new ItemInfo(main_reward_itemNo, (int)itemArr[i]["item_info_no"]);		// 원서버의 item no는 유효할 대만 보냄
					item.mCount				= (int)itemArr[i]["item_cnt"];
					
					main._reward.AddItem(item);
					
					// 성장성 인터페이스 로그
					GrowthyController.SendGrowthyItemlLog("1", item.mItemInfoNo.ToString(), string.Empty, item.mCount, string.Empty );
				}
				main._reward.clearItemIndex	= (int)res.output["data"]["clear_item_reward_idx"];		// Save 되는 데이터가 아니기 때문에 가능한 방법
				
				main._reward.RewardItem();
			}
			_userInfo.mGold						= (int)res.output["data"]["gold"];
			
			// 성장성 인터페이스
			string fieldNo = GlobalStageSetting.Instance().GetStage().fieldNo.ToString();
			string mainType = "2";
			
			if(type == 1)
			{
				fieldNo = FieldData.lastFieldNo.ToString();
				mainType = "1";
			}
			GrowthyController.SendGrowthyPlayEndLog("1", GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel.ToString(), "3", 0, 0, 0, 0 , 0 , fieldNo, mainType);
			
			
			// 용병 처리
			if(((IDictionary)res.output["data"]).Contains("clear_mercenary")) {
				JsonData mercData	= res.output["data"]["clear_mercenary"];
				if(((IDictionary)mercData).Contains("mercenary_info_no")) {
					DataFormMercenary mercInfo	= GameData.Instance.mMercenaries.GetMercenary((int)mercData["mercenary_info_no"]);
					MercenaryInfo mercenary	= new MercenaryInfo((SecInt)(int)mercData["mercenary_no"], mercInfo);
					mercenary.mLevel			= (int)mercData["level"];
					mercenary.mLp				= (int)mercData["lp"];
					mercenary.mExp				= (int)mercData["exp"];
					
					main._reward.clearMer = mercenary;
				}
			}
			
			// 포획 처리
			if(((IDictionary)res.output["data"]).Contains("capture_mercenary")) {
				JsonData capData	= res.output["data"]["capture_mercenary"];
				if(((IDictionary)capData).Contains("mercenary_info_no")) {
					DataFormMercenary mercInfo	= GameData.Instance.mMercenaries.GetMercenary((int)capData["mercenary_info_no"]);
					MercenaryInfo mercenary	= new MercenaryInfo((SecInt)(int)capData["mercenary_no"], mercInfo);
					mercenary.mLevel			= (int)capData["level"];
					mercenary.mLp				= (int)capData["lp"];
					mercenary.mExp				= (int)capData["exp"];
					
					main._reward.AddMer(mercenary);
					main._reward.captureMer	= mercenary;
					
					_userInfo.mAchieve.monCapture++;
				}
			}
		}
		
		completeBattleComplete(type);
	}

	// 전투 마감 결과 받은담에 자동으로 나감, 
	public override void OutBattle()
	{
		BattleResultMain.battleReward = main._reward;
		if(ATManager.getInstance().IsTutorialMode())
		{
			ATManager.getInstance().CheckCompleteSubContent();
			StartCoroutine(SceneChanger.LoadLevelTip(main, "battleResult"));			// 튜토리얼에서는 바로 이동
		}
		else
		{
			if(DialogueManager.isRunStageDialogue(DataFormStageDialogue.PointType.Battle_Win) && battleCompleteType == 1)
			{
				StartCoroutine(SceneChanger.LoadLevelStageDialogue(main, "battleResult", DataFormStageDialogue.PointType.Battle_Win));
			}
			else if(DialogueManager.isRunStageDialogue(DataFormStageDialogue.PointType.Battle_lose) && battleCompleteType == 0)
			{
				StartCoroutine(SceneChanger.LoadLevelStageDialogue(main, "battleResult", DataFormStageDialogue.PointType.Battle_lose));
			}
			else if(DialogueManager.isRunStageDialogue(DataFormStageDialogue.PointType.Battle_Exit))
			{
				StartCoroutine(SceneChanger.LoadLevelStageDialogue(main, "battleResult", DataFormStageDialogue.PointType.Battle_Exit));
			}
			else
			{
				StartCoroutine(SceneChanger.LoadLevelTip(main, "battleResult"));
			}
		}
	}

	/// <summary>
	/// Loads the village scene through the tip loader.
	/// </summary>
	void OutBattleDialogueEnd() {
		Debug.Log("OutBattleDialogueEnd");
		StartCoroutine(SceneChanger.LoadLevelTip(main, "village"));
	}
	
}
}
