/*
 * Runs a colosseum battle against another user's stored hero and mercenary party. StartBattle
 * sends the target user number, hero, party and items while the battle timer is paused.
 * ResultStartCls keeps the whole reply in clsResult, updates AP, BP and guild buffs, and builds
 * the enemy hero and its guild buff. NextWaveParse then reads the target party from clsResult and
 * places the enemy hero and mercenaries on a 3 by 2 grid, so it depends on a successful start
 * reply. SendBattleComplete reports the outcome, and ResultBattleComplete records the win or loss,
 * rewards and level changes used by OutBattle.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ZALLEREX
{
	public class CoreCls : BattleCore
	{
		int type;
		
		/// <summary>
		/// The start reply, kept so that NextWaveParse can read the target party and mercenaries
		/// from it.
		/// </summary>
		private Result clsResult;
		
		private static PopupBase.ResultHandler jo;

		public CoreCls() : base()
		{
		}
		
		public override int GetStageType()
		{
			// Reads the type from the colosseum stage loaded by GetStageData.
			return _stageData.type;
		}
		


		public override string GetMapName()
		{
			// Uses the colosseum map unless GlobalPlacement reports the same colosseum, in which
			// case it uses map101.
			if( !GlobalPlacement.Instance().isSameColosseum)
			{
				return "mapcoloseum";
			}
			return "map101";
		}

		public override void GetStageData()
		{
			_stageData = GlobalStageSetting.Instance().GetClsStage();
		}

		public override void StartBattle()
		{
			// Hides the item buttons and the boss panel, shows the timer, and sets no reward time
			// limit.
			main.chapterManager.itemButtons.SetActive(false);
			main._reward.limitTime = 0;
			main.goBossInfo.SetActive(false);
			main.goTimeInfo.SetActive(true);
			
			StartCls();
		}
		
		private void StartCls()
		{
			Debug.Log ("StartCls");
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(6010);
			
			jsonWriter.WritePropertyName("target");
			// The target is the last colosseum user number in GlobalPlacement; ResultStartCls
			// overwrites it with the matched target.
			jsonWriter.Write(GlobalPlacement.Instance().lastClsUserNo);
			
			jsonWriter.WritePropertyName("hero_no");
			jsonWriter.Write(_userInfo.GetCurrentHero().mHeroNo);
			
			
			
			WritePartyInfo(jsonWriter);
			WriteItemInfo(jsonWriter);
			
			jsonWriter.WriteObjectEnd();
			
			// The timer is paused for the request. ResultStartCls resumes it before reading the
			// status, so it resumes on every reply, success or failure.
			main.battleTime .PauseTimeCountByNet();
			ScreenLock.Instance.Lock ();
			Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultStartCls", "ShowMessageRetry", true);
		}
		
		private void ResultStartCls(Result res)
		{
			Debug.Log ("ResultStartCls :" + res.data);
			main.battleTime .ResumeTimeCountByNet ();
			ScreenLock.Instance.UnLock();
			
			int stateCode = (int)res.output["status"];

			Debug.Log("ResultStartCls:[" + stateCode + "]");
			
			if (stateCode != 200)
			{
				ScreenLock.Instance.UnLockAll ();
				// Statuses 409 and 403 mark main as errored and leave through OutBattleByError.
				// Other codes stop at CheckCommonError or show a popup, without leaving the
				// battle.
				if( stateCode == 409)
				{
					main.isError = true;
					Popup.ShowUpFader(DataString.Get("CLS_NOT_OPENED")).clickOk = main.OutBattleByError;
				}
				else if( stateCode == 403) 
				{
					main.isError = true;
					Popup.ShowUpFader(DataString.Get("CLS_MATCH_FAIL"), Popup.Type.OK).clickOk = main.OutBattleByError;
				}
				else
				{
					if( NetErrorManager.CheckCommonError(stateCode) == true)
					{
						return;
					}
					Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultBattleComplete  " + stateCode);
				}
			}
			else
			{


				_userInfo.mAchieve.clsCnt++;
				clsResult = res;
				
				if (clsResult != null)
				{
					main.battleNo = (int)clsResult.output["data"]["battle_no"];

					_userInfo.mAp = (int)clsResult.output["data"]["ap"];
					_userInfo.mBp = (int)clsResult.output["data"]["bp"];

					// The user's own guild buffs are updated only when the reply has a guild entry
					// with a nonzero number and the user has guild info.
					if(((IDictionary)clsResult.output["data"]).Contains("guild"))
					{
						int targetGuildNo = (int)clsResult.output["data"]["guild"]["guild_no"];
						if(targetGuildNo != 0 )
						{
							string guildName = (string)clsResult.output["data"]["guild"]["guild_name"];
							
							// 자신의 길드일 경우 길드 버프 로직 내용 추가
							GuildInfo info = GameInfo.Instance.mUserInfo.mGuild;
							if(  info != null)
							{	
								info.mBuff.bufLevel[0] = (int)clsResult.output["data"]["guild"]["buff_1_level"];
								info.mBuff.bufLevel[1] = (int)clsResult.output["data"]["guild"]["buff_2_level"];
								info.mBuff.bufLevel[2] = (int)clsResult.output["data"]["guild"]["buff_3_level"];
								info.mBuff.bufLevel[3] = (int)clsResult.output["data"]["guild"]["buff_4_level"];
								info.mBuff.bufLevel[4] = (int)clsResult.output["data"]["guild"]["buff_5_level"];
							}
						}
					}
				}
				
				main.waveMaxCnt = 1;
				// Here ap_charge_dt arrives as a string and is parsed, unlike the raid join, which
				// casts it to int.
				_userInfo.mApUpdateTime = int.Parse((string)res.output["data"]["ap_charge_dt"]);

				// Stores the target actually matched for the next start request.
				GlobalPlacement.Instance().lastClsUserNo = (int)clsResult.output["data"]["target"]["user_no"];
				
				JsonData data;
				// The enemy hero is built from hero_no and its static hero data. Nick, BP, extra
				// stats, skills and limit-break stats are then read onto it.
				data = clsResult.output["data"]["target"]["hero"];
				
				//클리스 에너미 히어로 data를 파싱
				clsEnemyHero = new HeroInfo((int)data["hero_no"], GameData.Instance.mHeros.GetHero((int)data["hero_info_no"]));
				clsEnemyHero.friendNick = (string)clsResult.output["data"]["target"]["nick"];
				clsEnemyHero.friendBattlePoint = (int)clsResult.output["data"]["target"]["bp"];
				
				HeroUtil.ReadHeroAddStat(clsEnemyHero, data);
				HeroUtil.ReadHeroSkill(clsEnemyHero, clsResult.output["data"]["target"]["skills"]);
				MercenaryUtil.ReadLBStat(clsEnemyHero, data["limit_break"]);

				// 상대 길드 버프 파싱
				if(((IDictionary)clsResult.output["data"]["target"]).Contains("guild"))
				{
					Debug.Log ("read guild info");
					// The enemy guild buff is built only for a nonzero guild number; otherwise
					// _clsEnemyGuildBuff is not assigned here.
					clsEnemyHero.guildNo  = (int)clsResult.output["data"]["target"]["guild"]["guild_no"];
					if(clsEnemyHero.guildNo != 0 )
					{
						clsEnemyHero.guildName = (string)clsResult.output["data"]["target"]["guild"]["guild_name"];

						_clsEnemyGuildBuff = new GuildInfo.GuildBuff();
						_clsEnemyGuildBuff.bufLevel[0] = (int)clsResult.output["data"]["target"]["guild"]["buff_1_level"];
						_clsEnemyGuildBuff.bufLevel[1] = (int)clsResult.output["data"]["target"]["guild"]["buff_2_level"];
						_clsEnemyGuildBuff.bufLevel[2] = (int)clsResult.output["data"]["target"]["guild"]["buff_3_level"];
						_clsEnemyGuildBuff.bufLevel[3] = (int)clsResult.output["data"]["target"]["guild"]["buff_4_level"];
						_clsEnemyGuildBuff.bufLevel[4] = (int)clsResult.output["data"]["target"]["guild"]["buff_5_level"];
					}
				}
				
				main.ShowBooster(clsResult.output["data"]["boost"]);
				main.ShowGuildBuff ();
				
				completeStartBattle();
			}
		}
		
		public override bool NextWaveParse()
		{
			// locs holds the mercenary number for each of the six slots, and -1 marks the hero's
			// slot. If no slot holds -1, slot 4 is forced to -1 so that FindLoc can place the hero
			// there, replacing the number that slot held.
			int[] locs = new int[6];
			
			locs[0] = (int)clsResult.output["data"]["target"]["party"]["mercenary_no_1"];
			locs[1] = (int)clsResult.output["data"]["target"]["party"]["mercenary_no_2"];
			locs[2] = (int)clsResult.output["data"]["target"]["party"]["mercenary_no_3"];
			locs[3] = (int)clsResult.output["data"]["target"]["party"]["mercenary_no_4"];
			locs[4] = (int)clsResult.output["data"]["target"]["party"]["mercenary_no_5"];
			locs[5] = (int)clsResult.output["data"]["target"]["party"]["mercenary_no_6"];
			
			bool haveMer = false;
			
			foreach (int id in locs)
			{
				if (id == -1)
				{
					haveMer = true;
					break;
				}
			}
			
			if (!haveMer)
			{
				locs[4] = -1;
			}

			List<BattleLocationInfo> result = new List<BattleLocationInfo>();
			// The hero is placed first, then each mercenary in reply order.
			result.Add(FindLoc(new BattleLocationInfo(0, 0, null, clsEnemyHero), locs));
			
			JsonData obj = clsResult.output["data"]["target"]["mercenaries"];
			int length = obj.Count;
			
			for (int i = 0; i<length; ++i)
			{
				MercenaryInfo mer = new MercenaryInfo((int)obj[i]["mercenary_no"], GameData.Instance.mMercenaries.GetMercenary((int)obj[i]["mercenary_info_no"]));
				MercenaryUtil.ReadMerAddStat(mer, obj[i]);
				
				result.Add(FindLoc(new BattleLocationInfo(0, 0, mer, null), locs));
				// LP is set to int.MaxValue after placement.
				mer.mLp = int.MaxValue;
			}

			// Clears the current NPC data, raises enterCnt by 2, then places the enemy units with
			// the enemy guild buff and registers their click events.
			main.actorListManager.RemoveNpcData();
			main.preset.enterCnt+=2;
			main.preset.SetUsers(result, true, _clsEnemyGuildBuff);
			
			BattleActorClickManager.Instance().SetNpcClickEvent(main.actorListManager);
			return true;
		}
		
		public override void RunNpcPassive()
		{
			// The enemy hero's special skill runs first, then passives, then the stage attributes.
			main.preset.RunSpecialSKill(clsEnemyHero, main.actorListManager.npcList, main.actorListManager.GetNpcLeader());
			main.preset.RunPassiveSkill(main.actorListManager.npcList);
			main.preset.SetStageAttribute(main.actorListManager.npcList, stageData);
		}
		
		/// <summary>
		/// Maps a slot index to the grid: i is the column (index mod 3) and j is the row (index /
		/// 3). Example: slot 4 gives i 1 and j 1. The hero takes the first -1 slot, and a mercenary
		/// takes the slot matching its number. If nothing matches, it logs an error and returns
		/// null.
		/// </summary>
		private BattleLocationInfo FindLoc(BattleLocationInfo info, int[] locs)
		{
			if (info.dataHero != null)
			{
				for (int i = 0; i<6; ++i)
				{
					if (locs[i] == -1)
					{
						info.i = i % 3;
						info.j = (int)(Mathf.Floor(i / 3));
						return info;
					}
				}
			}
			else
			{
				for (int i = 0; i<6; ++i)
				{
					if (locs[i] == info.dataMer.mMerNo)
					{
						info.i = (int)i % 3;
						info.j = (int)(Mathf.Floor(i / 3));
						return info;
					}
				}
			}
			
			Debug.LogError("location info error");
			
			return null;
		}
		
		public override bool GetNextWave()
		{
			return false;
		}
		
		public override void SendBattleComplete()
		{
			// Sends the battle number from the start reply, the completion type, the whole seconds
			// of play time, the burning count and the country code as location.
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(6040);
			
			jsonWriter.WritePropertyName("battle_no");
			jsonWriter.Write(main.battleNo);
			jsonWriter.WritePropertyName("type");
			jsonWriter.Write(battleCompleteType);
			jsonWriter.WritePropertyName("play_time");
			jsonWriter.Write((int)(main.battleTime.time));
			jsonWriter.WritePropertyName("burning_count");
			jsonWriter.Write(main.gMain.burrningCnt);
			jsonWriter.WritePropertyName("location");
			jsonWriter.Write(LGExtension.countryCode);
			
			jsonWriter.WriteObjectEnd();
			
			Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultBattleComplete", "ShowMessageRetry", true);
		}
		
		private void ResultBattleComplete(Result res)
		{
			ScreenLock.Instance.UnLock();
			Debug.Log ("ResultBattleComplete- cls" + res.data);
			int stateCode = (int)res.output["status"];
			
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
				// The type is stored as the colosseum result. 0 adds a loss and 1 adds a win; -1
				// skips rewards but still completes.
				int type = (int)res.output["data"]["type"];
				main._reward.clsResult = type;
				
				_userInfo.mAchieve.burningCnt += main.gMain.burrningCnt;
				
				if (type == 0)
				{
					_userInfo.mAchieve.clsLose++;
				}
				else if (type == 1)
				{
					_userInfo.mAchieve.clsWin++;
				}
				
				if (type != -1)
				{
					// Unlike the raid, gold and exp arrive here as gains and are added directly.
					main._reward.win = (int)res.output["data"]["win"];
					main._reward.lose = (int)res.output["data"]["lose"];

					_userInfo.mBp = (int)res.output["data"]["bp"];
					main._reward.addBattlePoint = (int)res.output["data"]["add_bp"];

					main._reward.addGold = (int)res.output["data"]["reward"]["gold"];
					main._reward.addExp = (int)res.output["data"]["reward"]["exp"];

					_userInfo.GetCurrentHero().mExp += main._reward.addExp;
					_userInfo.mGold += main._reward.addGold;

					int heroLevel = (int)res.output["data"]["reward"]["level"];
					// Level-up handling matches the raid: retention events at levels 5, 6, 10 and
					// 11, with AP max and AP reread.
					if( _userInfo.GetCurrentHero().mLevel != heroLevel)
					{
						main._isHeroLvUp = true;
						main._reward.herolLvUp = true;
						_userInfo.GetCurrentHero().mLevel =  heroLevel;
						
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
						_userInfo.mApMax = (int)res.output["data"]["reward"]["ap_max"];
						_userInfo.mAp = (int)res.output["data"]["reward"]["ap"];
					}

					// The logs use the colosseum field number from GlobalStageSetting as the
					// alias.
					GrowthyController.SendGrowthyMoneyLog("2", "G007", string.Empty, "Colosseum", main._reward.addGold);
					if( main._isHeroLvUp)
					{
						GrowthyController.SendGrowthyMoneyLog("4", "G013", heroLevel.ToString(), "Colosseum", _userInfo.mAp);
					}

					GrowthyController.SendGrowthyPlayEndLog (  "1", GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel.ToString() , "1", 0, 0
					                                         , main._reward.addGold, main._reward.addExp, 0, GlobalStageSetting.Instance().GetClsStage().fieldNo.ToString(),	(type == 1) ? "1" : "2");

				}
				
				completeBattleComplete(type);
			}
		}
		
		public override void OutBattle()
		{
			// The reward is passed to the colosseum result scene through a static field before the
			// scene loads.
			BattleClsResult.battleReward = main._reward;
			StartCoroutine(SceneChanger.LoadLevelTip( main, "colosseumResult"));
		}
	}
}
