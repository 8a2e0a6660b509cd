/*
 * Runs a single-boss raid battle against the server for either the TEST or the BOSS_CHALLENGE raid
 * type, and each type uses its own packet numbers and raid info. StartBattle sends a join request.
 * ResultJoin stores the returned log number, debuffs and guild buff levels, then MakeHugeBossAsync
 * spawns the boss and overwrites its stats with server values before calling completeStartBattle.
 * During play, AddHugeBossDamage accumulates damage and SendAddDamage reports it one request at a
 * time, with damageCnt and damageCnt4Recive acting as sent and answered counters.
 * SendBattleComplete waits until every damage report is answered before sending the completion
 * packet, whose reply fills the reward that OutBattle hands to the result scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QUANEREL;
using LitJson;



namespace ZALLEREX
{
	public class CoreBossRaid : BattleCore
	{

		/// <summary>
		/// Friend damage from the last answered damage report (friend_attack). It is held here
		/// until RefreshBossHp applies it to the boss and resets it to 0.
		/// </summary>
		private int _friendAttack;
		
		/// <summary>
		/// Set when SendBattleComplete finds a damage report still in flight, so that
		/// ResultAddDamage sends the completion packet once the counters match again.
		/// </summary>
		private bool _isBattleComplete;
		
		/// <summary>
		/// damageCnt counts damage reports sent and damageCnt4Recive counts replies received. They
		/// are equal only when no report is outstanding, and that equality gates both SendAddDamage
		/// and the completion packet. Example: after the third report is sent, damageCnt is 3 and
		/// damageCnt4Recive stays at 2 until that report's reply arrives.
		/// </summary>
		private int damageCnt;
		private int damageCnt4Recive;
		
		/// <summary>
		/// Starts true and becomes false only in RefreshBossHp, when friend damage kills the boss.
		/// Every damage report sends it as last_attack 1 or 0.
		/// </summary>
		private bool isLastAttack = true;		

		public CoreBossRaid() : base()
		{
		}

		public override int GetStageType()
		{
			// A fixed value, because GetStageData leaves _stageData null and there is no stage
			// data to read a type from.
			return 99;
		}

		public override string GetMapName()
		{
			// Picks the raid info by the current raid type: the static BossRaid info for TEST, or
			// the game-wide challenge info for BOSS_CHALLENGE.
			RaidInfo raidInfo = null;
			if( GameInfo.Instance.curRaidType == RaidInfo.eType.TEST) {
				raidInfo = BossRaid.raidInfo;
			}
			else if( GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE) {
				raidInfo = GameInfo.Instance.ChallengeInfo;
			}
			
			return raidInfo.mapName;
		}

		public override void GetStageData()
		{
			// Raids load no stage data; the boss and its stats come from the join response
			// instead.
			_stageData = null;
		}

		public override void StartBattle()
		{
			// Sets no time limit, shows the boss info panel, hides the timer panel, then sends the
			// join request.
			main._reward.limitTime = 0;
			main.goBossInfo.SetActive(true);
			main.goTimeInfo.SetActive(false);

			StartBossRaid();
		}
		
		/// <summary>
		/// Damage accumulated since the last report. AddHugeBossDamage adds to it, and
		/// SendAddDamage sends it and clears it.
		/// </summary>
		private SecInt damageTotal = 0;
		
		static PopupBase.ResultHandler jm;
		
		private void StartBossRaid()
		{
			// The packet number and the raid info both depend on the raid type; the TEST packet
			// number is the starting value.
			RaidInfo.eType raidType = GameInfo.Instance.curRaidType;
			
			int packetNo = 30050;
			RaidInfo raidInfo = null;
			
			if( raidType == RaidInfo.eType.TEST)
			{
				packetNo = 30050;
				raidInfo = BossRaid.raidInfo;
			}
			else if( raidType == RaidInfo.eType.BOSS_CHALLENGE)
			{
				packetNo = 40050;
				raidInfo = GameInfo.Instance.ChallengeInfo;
			}
			
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(packetNo);
			
			// group_id is written only for TEST; a challenge join carries raid_no, hero_no, party
			// and items.
			if( raidType == RaidInfo.eType.TEST)
			{
				jsonWriter.WritePropertyName("group_id");
				jsonWriter.Write(BossRaid.raidInfo.groupId);
			}
			jsonWriter.WritePropertyName("raid_no");
			jsonWriter.Write(raidInfo.raidNo);
			jsonWriter.WritePropertyName("hero_no");
			jsonWriter.Write(_userInfo.GetCurrentHero().mHeroNo);
			

			WritePartyInfo(jsonWriter);
			WriteItemInfo(jsonWriter);
			
			jsonWriter.WriteObjectEnd();
			
			// The screen stays locked until ResultJoin unlocks it. The reply is routed by method
			// name to ResultJoin on this game object, with ShowMessageRetryIgnore named as the
			// failure handler.
			ScreenLock.Instance.Lock ();
			Connector.Instance.Query4BossRaid(jsonWriter.ToString(), gameObject, "ResultJoin", "ShowMessageRetryIgnore", true);
			Debug.Log("time 1 : " + Time.realtimeSinceStartup);
		}
		
		private void ResultJoin(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int stateCode = (int)res.output["status"];

			Debug.Log("ResultJoin[" + stateCode + "]");
			
			// A 403 or 406 status shows the end-time message, and 407 shows the full message. Each
			// of these leaves the battle through OutBattleByError when OK is pressed.
			if (stateCode == 406
			    || stateCode == 403)
			{
				ScreenLock.Instance.UnLockAll();
				Popup.ShowUpFader(DataString.Get("BOSSRAID_END_TIME")).clickOk = main.OutBattleByError;

			}
			else if (stateCode == 407)
			{
				ScreenLock.Instance.UnLockAll();
				Popup.ShowUpFader(DataString.Get("BRAID_FULL")).clickOk = main.OutBattleByError;
			}
			else if (stateCode != 200)
			{
				ScreenLock.Instance.UnLockAll();
				// When CheckCommonError returns true, this handler stops without showing its own
				// popup.
				if( NetErrorManager.CheckCommonError(stateCode) == true)
				{
					return;
				}
				Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultJoin  " + stateCode).clickOk = main.OutBattleByError;
			}
			else
			{
				// A raid runs as one wave, with battle number -1.
				main.battleNo = -1;
				
				main.waveMaxCnt = 1;
				
				// AP and its charge time are refreshed from the join response.
				_userInfo.mAp = (int)res.output["data"]["ap"];
				_userInfo.mApUpdateTime = (int)res.output["data"]["ap_charge_dt"];
				
				
				RaidInfo.eType raidType = GameInfo.Instance.curRaidType;
				
				// For TEST this counts the achievement and stores log_no for the later damage and
				// completion packets. It then rebuilds the two debuff lists in parallel from
				// debuff_list; both lists are cleared first, so no entries carry over from an
				// earlier join.
				if( raidType == RaidInfo.eType.TEST)
				{
					++_userInfo.mAchieve.bossRaidBattle;
					
					
					BossRaid.raidInfo.logNo = (string)res.output["data"]["log_no"];
					BossRaid.raidInfo.debuffType.Clear ();
					BossRaid.raidInfo.debuffLevel.Clear ();
				
					JsonData debuffInfo = res.output["data"]["debuff_list"];
				
					if (debuffInfo != null) {
						for (int i = 0; i < debuffInfo.Count; ++i) {
							BossRaid.raidInfo.debuffType.Add ((RaidInfo.eBossDebuff)(int)debuffInfo [i]["debuff_type"]);
							BossRaid.raidInfo.debuffLevel.Add ((int)debuffInfo [i]["debuff_level"]);
						}
					}
					Debug.Log("----- debuff info -----");
					// The type and level lists are read pairwise, so a length mismatch is only
					// logged as an error.
					if( BossRaid.raidInfo.debuffType.Count != BossRaid.raidInfo.debuffLevel.Count)
					{
						Debug.LogError("debuff info error~~!!!!!!!!!!!!!!!");
					}
					for( int i = 0; i < BossRaid.raidInfo.debuffType.Count; i++)
					{
						Debug.Log("debuffType:[" + BossRaid.raidInfo.debuffType[i] + "]");
						Debug.Log("debuffLevel:[" + BossRaid.raidInfo.debuffLevel[i] + "]");
					}
				}
				else if( raidType == RaidInfo.eType.BOSS_CHALLENGE)
				{
					++_userInfo.mAchieve.challengeBattle;
					// The challenge log_no is kept on the challenge info so that damage and
					// completion packets can send it.
					GameInfo.Instance.ChallengeInfo.logNo = (string)res.output["data"]["log_no"];
				}
				
						
				//현재 길드의 번을 초기화 시킨다.
				#region 길드 버프 파싱 로직
				GuildInfo info = GameInfo.Instance.mUserInfo.mGuild;
				// Guild buff levels are copied only when the user has guild info and the server
				// returns a nonzero guild number. Buff levels 1 to 5 fill indexes 0 to 4.
				int guildNo =  (int)res.output["data"]["guild"]["guild_no"];

				if( info != null && guildNo != 0)
				{
					info.mBuff.bufLevel[0] = (int)res.output["data"]["guild"]["buff_1_level"];
					info.mBuff.bufLevel[1] = (int)res.output["data"]["guild"]["buff_2_level"];
					info.mBuff.bufLevel[2] = (int)res.output["data"]["guild"]["buff_3_level"];
					info.mBuff.bufLevel[3] = (int)res.output["data"]["guild"]["buff_4_level"];
					info.mBuff.bufLevel[4] = (int)res.output["data"]["guild"]["buff_5_level"];
				}
				#endregion
				
				// Boss creation continues in a coroutine because the spawned leader may not exist
				// until a later frame.
				StartCoroutine(MakeHugeBossAsync(res));
			}
		}
		
		
		/// <summary>
		/// Builds one NPC form for the boss from the raid info (monster number 1, slot -2, the boss
		/// info number and level), and spawns it. It then waits frame by frame for the NPC leader,
		/// overwrites the leader's combat stats and the raid's boss base stats with the join
		/// response, shows boosters and guild buffs, and finally calls completeStartBattle.
		/// </summary>
		IEnumerator MakeHugeBossAsync(Result res)
		{
			List<NpcLocationForm> list = new List<NpcLocationForm>();
			
			NpcLocationForm form = new NpcLocationForm();
			form.monstsrNo = 1;
			
			RaidInfo info = null;
			if( GameInfo.Instance.curRaidType == RaidInfo.eType.TEST)
			{
				info = BossRaid.raidInfo;
			}
			else if( GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE)
			{
				info = GameInfo.Instance.ChallengeInfo;
			}
			
			form.merInfoNo = info.bossInfoNo;
			form.level = info.bossLv;
			form.slot = -2;
			form.mForm = GameData.Instance.mMercenaries.GetMercenary(form.merInfoNo);
			
			list.Add(form);
			
			main.preset.SetNpc(main.actorListManager, list, true);
			
			// Yields one frame per check, so every stat overwrite and completeStartBattle run only
			// after a leader exists.
			while (main.actorListManager.GetNpcLeader() == null)
			{
				yield return null;
			}

			// boss 가지고 있어야 할 스텟은 서버에서 강제로 overwrite , it has to hit last data sent by server
			main.actorListManager.GetNpcLeader ().HP_MAX = (int)res.output ["data"] ["boss_max_hp"];
			main.actorListManager.GetNpcLeader ().HP = (int)res.output ["data"] ["boss_hp"];
			main.actorListManager.GetNpcLeader ().PHYSICS_ATTACK = (int)res.output ["data"] ["physics_attack"];
			main.actorListManager.GetNpcLeader ().SKILL_ATTACK = (int)res.output ["data"] ["skill_attack"];
			main.actorListManager.GetNpcLeader ().PHYSICS_DEF = (int)res.output ["data"] ["physics_def"];
			main.actorListManager.GetNpcLeader ().HEAL_POWER = (int)res.output ["data"] ["heal_power"];
			main.actorListManager.GetNpcLeader ().HIT_RATE = (int)res.output ["data"] ["hit_rate"];
			main.actorListManager.GetNpcLeader ().EVA_RATE = (int)res.output ["data"] ["eva_rate"];
			main.actorListManager.GetNpcLeader ().CRI_RATE = (int)res.output ["data"] ["cri_rate"];
			main.actorListManager.GetNpcLeader ().COUNT_RATE = (int)res.output ["data"] ["count_rate"];


			// Base stats are written through the MXxxBoss setters, and the log lines below read
			// them back through the mXxx fields.
			info.boss.isBoss = true;
			info.boss.MSpBoss = (int)res.output ["data"] ["sp"];
			info.boss.MStrBoss = (int)res.output ["data"] ["str"];
			info.boss.MDefBoss = (int)res.output ["data"] ["def"];
			info.boss.MIntBoss = (int)res.output ["data"] ["int"];
			info.boss.MDexBoss = (int)res.output ["data"] ["dex"];
			info.boss.MSpdBoss = (int)res.output ["data"] ["spd"];

			Debug.Log("##### overwrite stat for the boss!!!!! #####");
			Debug.Log("HP:" + main.actorListManager.GetNpcLeader().HP);
			Debug.Log("HP_MAX:" + main.actorListManager.GetNpcLeader().HP_MAX);
			Debug.Log("PHYSICS_ATTACK:" + main.actorListManager.GetNpcLeader().PHYSICS_ATTACK);
			Debug.Log("SKILL_ATTACK:" + main.actorListManager.GetNpcLeader().SKILL_ATTACK);
			Debug.Log("PHYSICS_DEF:" + main.actorListManager.GetNpcLeader().PHYSICS_DEF);
			Debug.Log("HEAL_POWER:" + main.actorListManager.GetNpcLeader().HEAL_POWER);
			Debug.Log("HIT_RATE:" + main.actorListManager.GetNpcLeader().HIT_RATE);
			Debug.Log("EVA_RATE:" + main.actorListManager.GetNpcLeader().EVA_RATE);
			Debug.Log("CRI_RATE:" + main.actorListManager.GetNpcLeader().CRI_RATE);
			Debug.Log("COUNT_RATE:" + main.actorListManager.GetNpcLeader().COUNT_RATE);
			Debug.Log("MSpBoss:" + info.boss.mSp);
			Debug.Log("MStrBoss:" + info.boss.mStr);
			Debug.Log("MDefBoss:" + info.boss.mDef);
			Debug.Log("MIntBoss:" + info.boss.mInt);
			Debug.Log("MDexBoss:" + info.boss.mDex);
			Debug.Log("MSpdBoss:" + info.boss.mSpd);




			// Booster data comes from the same join response.
			main.ShowBooster(res.output ["data"] ["boost"]);
			main.ShowGuildBuff ();

			completeStartBattle();
		}

		public override bool NextWaveParse()
		{
			// Nothing to parse here: the only NPC is the boss, which was spawned from the join
			// response.
			return true;
		}

		public override bool GetNextWave()
		{
			// A raid has one wave, so there is no next wave.
			return false;
		}

		public override void RunNpcPassive()
		{
			main.preset.RunPassiveSkill(main.actorListManager.npcList);
		}

		public override void SendBattleComplete()
		{
			// Flushes pending damage first. If no report is then in flight, the completion packet
			// goes out at once; otherwise the screen is locked and _isBattleComplete lets
			// ResultAddDamage send it. Example: with 500 pending and counters at 2/2,
			// SendAddDamage sends a report and the counters become 3/2, so completion is deferred.
			SendAddDamage();
			
			if (damageCnt == damageCnt4Recive)
			{
				SendBattleCompletePkt();
			}
			else
			{
				ScreenLock.Instance.Lock();
				_isBattleComplete = true;
			}
		}
		
		/// <summary>
		/// Chooses the packet number and raid info by type, as the join does. It sends the hero,
		/// group (TEST only), raid and log numbers, the completion type, the burning count and the
		/// play time.
		/// </summary>
		private void SendBattleCompletePkt()
		{
			RaidInfo.eType raidType = GameInfo.Instance.curRaidType;
			
			int packetNo = 30070;
			RaidInfo raidInfo = null;
			
			if( raidType == RaidInfo.eType.TEST)
			{
				packetNo = 30070;
				raidInfo = BossRaid.raidInfo;
			}
			else if( raidType == RaidInfo.eType.BOSS_CHALLENGE)
			{
				packetNo = 40070;
				raidInfo = GameInfo.Instance.ChallengeInfo;
			}
			
			
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(packetNo);

			jsonWriter.WritePropertyName("hero_no");
			jsonWriter.Write(_userInfo.GetCurrentHero().mHeroNo);
			if( raidType == RaidInfo.eType.TEST)
			{
				jsonWriter.WritePropertyName("group_id");
				jsonWriter.Write(BossRaid.raidInfo.groupId);
			}
			
			jsonWriter.WritePropertyName("raid_no");
			jsonWriter.Write(raidInfo.raidNo);
			
			jsonWriter.WritePropertyName("log_no");
			jsonWriter.Write(raidInfo.logNo);
			
			jsonWriter.WritePropertyName("type");
			jsonWriter.Write(battleCompleteType);
			
			jsonWriter.WritePropertyName("burning_count");
			jsonWriter.Write(main.gMain.burrningCnt);
			
			jsonWriter.WritePropertyName("play_time");
			// The cast drops fractions, so 93.7 seconds is sent as 93.
			jsonWriter.Write((int)(main.battleTime.time));

			jsonWriter.WriteObjectEnd();
			
			Connector.Instance.Query4BossRaid(jsonWriter.ToString(), gameObject, "ResultBattleComplete", "ShowMessageRetry", true);
		}
		
		private void ResultBattleComplete(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int stateCode = (int)res.output["status"];

			Debug.Log("ResultBattleComplete:[" + stateCode + "]");
			
			// Status 407 shows the battle time error and restarts the game on OK.
			if( stateCode == 407)
			{
				Popup.Show(DataString.Get("BATTLE_TIME_ERROR")).clickOk =
					delegate() {
						GameInfo.Instance.RestartGame();
					};
			}
			else if (stateCode != 200)
			{
				if( NetErrorManager.CheckCommonError(stateCode) == true)
				{
					return;
				}
				Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultBattleComplete  " + stateCode);
			}
			else
			{
				_userInfo.mAchieve.burningCnt += main.gMain.burrningCnt;
				
				// A type of -1 skips all reward handling but still reaches completeBattleComplete.
				int type = (int)res.output["data"]["type"];
				
				if (type != -1)
				{
					int gold = (int)res.output["data"]["gold"];
					int exp = (int)res.output["data"]["exp"];
					// The server returns new totals, so each gain is the difference from the local
					// value. Example: server gold 1500 and local gold 1200 give addGold 300, and
					// adding it brings local gold to 1500.
					int addGold = gold - _userInfo.mGold;
					int addExp = exp - _userInfo.GetCurrentHero().mExp;
					
					main._reward.addGold = addGold;
					main._reward.addExp = addExp;
					_userInfo.GetCurrentHero().mExp += main._reward.addExp;
					_userInfo.mGold += main._reward.addGold;
					
					// 작전레벨 업 체크

					int heroLevel = (int)res.output["data"]["level"];
					// Any difference from the server level counts as a level up. At levels 5, 6,
					// 10 and 11, retention events go to the Android plugin, plus one extra event
					// whose suffix depends on the user's store type. AP max and AP are reread only
					// on a level change.
					if(_userInfo.GetCurrentHero().mLevel != heroLevel)
					{
						main._isHeroLvUp = true;
						main._reward.herolLvUp = true;
						_userInfo.GetCurrentHero().mLevel = heroLevel;
												
						if(heroLevel == 5 || heroLevel == 6 || heroLevel == 10 || heroLevel == 11)
						{
							Villiage.AndroidCPIObject.CallStatic("Retention",new object[]{"heroLv"+heroLevel});
							if(_userInfo.isAfreeca())
							{
								Villiage.AndroidCPIObject.CallStatic("Retention",new object[]{"heroLv"+heroLevel+"_Afreeca"});
							}
							else if(_userInfo.isGoogle())
							{
								Villiage.AndroidCPIObject.CallStatic("Retention",new object[]{"heroLv"+heroLevel+"_Google"});
							}
						}
						_userInfo.mApMax = (int)res.output["data"]["ap_max"];
						_userInfo.mAp = (int)res.output["data"]["ap"];
					}
					
					// Logs the gold gain, and also the level and current AP on a level up. The
					// play-end log reports result "1" when type is 1 and "2" otherwise.
					GrowthyController.SendGrowthyMoneyLog("2", "G007", string.Empty, "BossRaid", addGold);
					if( main._isHeroLvUp)
					{
						GrowthyController.SendGrowthyMoneyLog("4", "G013", heroLevel.ToString(), "BossRaid",_userInfo.mAp);
					}
					
					GrowthyController.SendGrowthyPlayEndLog (  "1", GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel.ToString() ,  "4", 0, 0
						                                           , addGold, addExp, 0, "BossRaid", (type == 1) ? "1" : "2");
					//elapsedTimeMin, levelResult, addGold, addExp, addBp, alias, result
					
					if( GameInfo.Instance.curRaidType == RaidInfo.eType.TEST)
					{
						// join reward
						if( ((System.Collections.IDictionary)res.output["data"]).Contains("join_reward"))
						{
							// Item rewards apply only to TEST and only when their keys are
							// present. Each becomes an ItemInfo with add_cnt as its count and is
							// added to the battle reward.
							int itemNo = (int)res.output["data"]["join_reward"]["item_no"];
							int itemInfoNo = (int)res.output["data"]["join_reward"]["item_info_no"];
							int addCount = (int)res.output["data"]["join_reward"]["add_cnt"];
							ItemInfo info = new ItemInfo( itemNo, itemInfoNo);
							info.mCount = addCount;
							
							main._reward.AddItem (info);
						}

						// killer reward
						if( ((System.Collections.IDictionary)res.output["data"]).Contains("final_attack_reward"))
						{
							// The final-attack reward is read the same way as the join reward.
							int itemNo = (int)res.output["data"]["final_attack_reward"]["item_no"];
							int itemInfoNo = (int)res.output["data"]["final_attack_reward"]["item_info_no"];
							int addCount = (int)res.output["data"]["final_attack_reward"]["add_cnt"];
							ItemInfo info = new ItemInfo( itemNo, itemInfoNo);
							info.mCount = addCount;
							
							main._reward.AddItem (info);
						}
					}
				}
				
				completeBattleComplete(type);
			}
		}
		
		public override void GetRaidData()
		{
			// Reports pending damage; SendAddDamage itself skips when nothing is pending or a
			// report is in flight.
			SendAddDamage();
		}
		
		private void SendAddDamage()
		{
			// Only one report may be in flight. While a reply is outstanding, damage stays in
			// damageTotal for a later call, or for ResultAddDamage at completion. A total of zero
			// or less sends nothing.
			if (damageTotal <= 0 || damageCnt != damageCnt4Recive)
			{
				return;
			}
			
			// Boss HP is read at send time. damageCnt is incremented before writing, so attack_cnt
			// is the 1-based number of this report.
			int hp = main.actorListManager.GetNpcLeader().HP;
			int damage = damageTotal;
			++damageCnt;
			
			// The reward's total damage grows by each reported amount.
			main._reward.addDamage += damageTotal;
			
			RaidInfo.eType raidType = GameInfo.Instance.curRaidType;
			
			int packetNo = 30060;
			RaidInfo raidInfo = null;
			
			if( raidType == RaidInfo.eType.TEST)
			{
				packetNo = 30060;
				raidInfo = BossRaid.raidInfo;
			}
			else if( raidType == RaidInfo.eType.BOSS_CHALLENGE)
			{
				packetNo = 40060;
				raidInfo = GameInfo.Instance.ChallengeInfo;
			}
			
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(packetNo);
			
			if( raidType == RaidInfo.eType.TEST)
			{
				jsonWriter.WritePropertyName("group_id");
				jsonWriter.Write(BossRaid.raidInfo.groupId);
			}
			jsonWriter.WritePropertyName("raid_no");
			jsonWriter.Write(raidInfo.raidNo);
			jsonWriter.WritePropertyName("log_no");
			jsonWriter.Write(raidInfo.logNo);

			jsonWriter.WritePropertyName("boss_hp");
			jsonWriter.Write(hp);
			jsonWriter.WritePropertyName("damage");
			jsonWriter.Write(damage);
			jsonWriter.WritePropertyName("attack_cnt");
			jsonWriter.Write(damageCnt);
			jsonWriter.WritePropertyName("type");
			jsonWriter.Write(battleCompleteType);
			jsonWriter.WritePropertyName("play_time");
			jsonWriter.Write( (int)(main.battleTime.time));
			jsonWriter.WritePropertyName("last_attack");
			
			if( isLastAttack == true)
			{		
				jsonWriter.Write(1);
			}
			else
			{
				jsonWriter.Write(0);
			}
			
			jsonWriter.WriteObjectEnd();
			
			// RetryAuto is named as the failure handler. Clearing damageTotal after the query
			// starts the next report from zero.
			Connector.Instance.Query4BossRaid(jsonWriter.ToString(), gameObject, "ResultAddDamage", "RetryAuto", true);
			damageTotal = 0;
		}
		
		private void ResultAddDamage(Result res)
		{
			int stateCode = (int)res.output["status"];

			Debug.Log("ResultAddDamage:[" + stateCode + "]");
			
			// Every reply counts as received, whatever its status, so the counters match again
			// before the status is handled.
			++damageCnt4Recive;

			// Status 406 shows the closed message and is then treated as success. If completion
			// was not requested, the game switches to GAMEOVER and handling stops there.
			if (stateCode == 406)
			{
				stateCode = 200;
				PopupInfo.Show( DataString.Get("BRADE_CLOSED") );
				if (_isBattleComplete == false)
				{
					main.gMain.CURRENT_STATE = GameMain.STATE.GAMEOVER;
					return;
				}
			}
			
			// Status 403 shows no popup and falls through as if it succeeded.
			if (stateCode == 403)
			{
				
				// 방어적 코드이기에 기회만 주고 error popup은 출력 하지 않는다.
				
				// boss가 죽었거나 존재 하지 않으면
			}
			else if (stateCode != 200)
			{
				// Other failures end handling here, so neither friend damage nor the completion
				// chain advances.
				if( NetErrorManager.CheckCommonError(stateCode) == true)
				{
					return;
				}
				Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultAddDamage  " + stateCode);
				return;
			}
			
			// Once completion is pending and no report is outstanding, damage added since is
			// reported first. The chain repeats through ResultAddDamage until damageTotal is
			// empty; then the lock from SendBattleComplete is released and the completion packet
			// is sent.
			if (_isBattleComplete == true && damageCnt == damageCnt4Recive)
			{
				if (damageTotal > 0)
				{
					SendAddDamage();
				}
				else
				{
					ScreenLock.Instance.UnLock();
					SendBattleCompletePkt();
				}
			}
			else
			{
				// Friend damage is stored only on replies that do not finish the battle.
				_friendAttack = (int)res.output["data"]["friend_attack"];
			}
		}
		
		public override void RefreshBossHp()
		{
			// Applies stored friend damage to a living boss once, negated for FriendAttack, then
			// resets it. If this kills the boss, later reports carry last_attack 0.
			IActor actor = main.actorListManager.GetNpcLeader();
			
			if (_friendAttack == 0 || actor.isDead)
			{
				return;
			}
			
			actor.FriendAttack(-_friendAttack);
			
			if( actor.isDead == true)
			{
				isLastAttack = false;
			}

			main.bossInfoManager.ShowFriendAttack(_friendAttack);
			_friendAttack = 0;
		}
		
		public override void AddHugeBossDamage(int damage)
		{
			// Damage is summed until SendAddDamage reports it.
			damageTotal += damage;
		}
		
		public override void OutBattle()
		{
			// The reward is passed to the result scene through a static field before the scene
			// loads.
			BossRaidResult.battleReward = main._reward;
			StartCoroutine(SceneChanger.LoadLevelTip(main, "bossRaidResult"));
		}
	}
}
