using System;
using System.Collections.Generic;
using System.Linq;
using DALSATEC;
using SELSALIX;
using UnityEngine;
using Xunit;
using ZALLEREX;
using ZALLEREX_SHOP;

namespace Game.Tests
{
	/// <summary>
	/// Normal stage battles and their result screen: the placement scene's battle
	/// button into battleMain, the waves fought by the turn gauges, the rewards of the clear, the
	/// result screen and the way back to the field; then the rules the fights rest on.
	/// </summary>
	public class BattleTests
	{
		GameServer.Server server;
		GameServer.User player;
		GameServer.Mercenary front1, front2;

		/// <summary>A player past the tutorial: hero 1001 at heroLevel with two level-10 mercenaries.</summary>
		void SeedPlayer(int heroLevel = 10)
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Fighter", 1001);
			player.Heroes[0].Level = heroLevel;
			player.Heroes[0].Exp = GameServer.StageTables.TotalExp(server, heroLevel);
			front1 = server.State.AddMercenary(player, 411302, 10);
			front2 = server.State.AddMercenary(player, 29802, 10);
		}

		/// <summary>
		/// The player logs in to the village; then what the world map and the placement scene leave
		/// when the placement's battle button skips the item shop (the stage, the party of the saved
		/// group: hero in the back middle, the mercenaries in front left and right; the battle items
		/// of the saved slots), and the PPL loader into battleMain. placement runs after the log-in.
		/// Returns once the fight runs (or, toTheFight false, once a refused start shows its popup).
		/// </summary>
		BattleMain EnterBattle(int stageNo, Action placement = null, bool toTheFight = true)
		{
			Villiage village = Boot.Village();
			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(0, 1, 1), int.MaxValue);
			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(0, 0, 0), (int)front1.MercenaryNo);
			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(0, 2, 0), (int)front2.MercenaryNo);
			UnityEngine.Random.seed = 7;

			DataFormStage stage = GameData.Instance.mStages.GetStage(stageNo);
			GlobalStageSetting.Instance().SetStage(stage);
			GlobalStageSetting.Instance().SetWorldType(0);
			GlobalPlacement.Instance().backScene = "Field";
			GlobalPlacement.Instance().MakeAutoLocation();
			if (placement != null) placement();
			GlobalItemSetting.Instance().ReadLastSetting();
			village.StartCoroutine(SceneChanger.LoadLevelPPL(village, "battleMain"));
			return WaitForTheFight(toTheFight);
		}

		/// <summary>
		/// The player logs in, goes from the village to the world map, taps the stage and its battle
		/// button (tapping through the stage's dialogue), lets the placement screen place the party,
		/// and goes through the battle item shop into battleMain. Returns once the fight runs.
		/// </summary>
		BattleMain EnterBattleFromTheMap(int stageNo)
		{
			Villiage village = Boot.Village();
			// Kept in statics for the whole run of the game: the first map of a run picks its world.
			UserInfo.isGameStart = false;
			FieldData.lastWorldNo = 1;
			UnityEngine.Random.seed = 7;
			village.gameObject.SendMessage("GoToField");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 300));
			Engine.RunSeconds(1f);
			Field field = UnityEngine.Object.FindObjectOfType<Field>();
			field._currentWorld.stages.First(s => s.gameObject.activeSelf && s.data != null && s.data.stageNo == stageNo).OnClick();
			Engine.RunSeconds(0.5f);
			field.popupInfo.SendMessage("GoBattle", (GameObject)null);
			Assert.True(Engine.RunUntil(() => {
				Dialogue d = UnityEngine.Object.FindObjectOfType<Dialogue>();
				if (d) d.SendMessage("OnClick");
				return Engine.CurrentScene == "battlePlacement";
			}, 3000));
			Engine.RunSeconds(1f);
			UnityEngine.Object.FindObjectOfType<ButtonAutoPlacement>().OnClick();
			Engine.RunSeconds(0.5f);
			// a recommended helper placed brings a notice the player closes
			Popup notice = OpenPopup();
			if (notice) notice.OkClick();
			UnityEngine.Object.FindObjectOfType<ButtonDone>().OnClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battleItemShop", 600));
			Engine.RunSeconds(1f);
			UnityEngine.Object.FindObjectOfType<BattleShopMain>().SendMessage("GoBattle", (GameObject)null);
			return WaitForTheFight(true);
		}

		static BattleMain WaitForTheFight(bool toTheFight)
		{
			BattleMain main = null;
			Assert.True(Engine.RunUntil(() => {
				main = Engine.CurrentScene == "battleMain" ? UnityEngine.Object.FindObjectOfType<BattleMain>() : null;
				if (!toTheFight) return main != null && main.battleNo == 0 && UnityEngine.Object.FindObjectsOfType<Popup>().Any(p => !p.isClosed);
				return (main != null && main.gMain != null && main.gMain.CURRENT_STATE != GameMain.STATE.STAY) || Engine.Exceptions.Count > 0;
			}, 3000));
			AssertNoExceptions();
			return main;
		}

		/// <summary>Lets the battle play on until the result screen is up.</summary>
		static BattleResultMain RunToResult()
		{
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battleResult" || Engine.Exceptions.Count > 0, 30 * 1200));
			AssertNoExceptions();
			Engine.RunSeconds(1f);
			AssertNoExceptions();
			return UnityEngine.Object.FindObjectOfType<BattleResultMain>();
		}

		List<GameServer.Request> Sent(int cmd)
		{
			lock (server.State)
				return server.Requests.Where(r => r.Cmd == cmd).ToList();
		}

		static Popup OpenPopup()
		{
			return UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		/// <summary>The result's next and field buttons; returns the popup they leave open.</summary>
		static Popup LeaveForTheField(BattleResultMain result)
		{
			result.SendMessage("GoStep2", null);
			Engine.RunSeconds(1f);
			result.SendMessage("GoField", null);
			Engine.RunSeconds(1f);
			return OpenPopup();
		}

		static void AssertNoExceptions()
		{
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- a normal stage battle ----

		[Fact]
		public void StageBattleIsWonToTheResultScreenWithRewardsCredited()
		{
			SeedPlayer();
			server.State.CaptureRate = 100;
			EnterBattleFromTheMap(10101);
			BattleResultMain result = RunToResult();

			Assert.Equal(new[] { "battleItemShop", "sceneLoaderPPL", "battleMain", "sceneLoaderTip", "battleResult" },
				Engine.SceneHistory.Skip(Engine.SceneHistory.Count - 5).ToArray());
			// start, one wave clear per wave (the last one too), complete
			string[] order = server.Requests.Where(r => r.Cmd >= 3040 && r.Cmd <= 3060).Select(r => r.Cmd + ":" + r.Int("wave_no", -1)).ToArray();
			Assert.Equal(new[] { "3040:-1", "3050:0", "3050:1", "3060:-1" }, order);
			GameServer.Request start = Sent(3040)[0];
			int[] party = start["party"].AsArray().Select(n => n.GetValue<int>()).ToArray();
			Assert.Equal(new[] { -1, (int)front1.MercenaryNo, (int)front2.MercenaryNo }, party.Where(n => n != 0).OrderBy(n => n).ToArray());
			Assert.Equal(1, Sent(3060)[0].Int("type"));
			Assert.Equal(2, Sent(3060)[0].Int("mercenary_dead"));

			// the server credited the clear: gold and exp of the waves, the record with three
			// stars and the star it gives, the first-clear item, the stage's mercenary and a capture
			Assert.Equal(10000 + 20 + 60, player.Gold);
			Assert.Equal(GameServer.StageTables.TotalExp(server, 10) + 10 + 30, player.Heroes[0].Exp);
			Assert.Equal(3, player.Stages[10101].BestStar);
			Assert.Equal(101, player.Star);
			Assert.Equal(27, player.Ap);
			Assert.Equal(1, player.Items.Single(i => i.ItemInfoNo == 10003).Count);
			Assert.Equal(4, player.Mercenaries.Count);

			// and the game shows the same
			UserInfo user = GameInfo.Instance.mUserInfo;
			Assert.Equal(player.Gold, user.mGold);
			Assert.Equal(player.Heroes[0].Exp, user.GetCurrentHero().mExp);
			Assert.Equal(101, user.mStar);
			Assert.Equal(27, user.mAp);
			Assert.Equal(1, user.GetItemByItemInfoNo(10003).mCount);
			Assert.Equal(4, user.mMercenaries.Count);
			Assert.Equal(1, user.mAchieve.monCapture);

			Assert.True(result.goStep1.activeSelf);
			Assert.True(result.nextBtn.activeSelf);
			Assert.False(result.stageBtn.activeSelf);
			Assert.Equal(3, result.stars1.Count(s => s.activeSelf));
			Assert.False(result.saveMerSprite.gameObject.activeSelf);
			Assert.True(result.talkBox.activeSelf);
			Assert.Equal(DataString.Get("STAGE_CLEAR_STAR_MENT"), result.talkLabel.text);
			Assert.Equal(2, result.merGrid.transform.childCount);
			Assert.False(result.notCaptureTxt.gameObject.activeSelf);
			AssertNoExceptions();
		}

		// ---- the result screen and the way back ----

		[Fact]
		public void ResultScreenSpinsToTheRewardAndLeadsBackToTheField()
		{
			SeedPlayer();
			server.State.CaptureRate = 0;
			player.Stages[10101] = new GameServer.StageRecord { StageInfoNo = 10101, BestStar = 3, ClearCnt = 1 };
			server.State.ClearDropPick = 2;
			EnterBattleFromTheMap(10101);
			BattleResultMain result = RunToResult();

			// a second clear: no first-clear item nor mercenary, nobody caught, the drop picked
			Assert.Equal(0, Sent(3040)[0].Reply["data"]["first"].GetValue<int>());
			Assert.True(result.notCaptureTxt.gameObject.activeSelf);
			Assert.Equal(DataString.Get("MERCENARY_NOT_HIRE"), result.notCaptureTxt.text);
			Assert.Equal(0, result.merGrid.transform.childCount);
			Assert.False(result.talkBox.activeSelf);

			result.SendMessage("GoStep2", null);
			Engine.RunSeconds(4f);
			Assert.True(result.goStep2.activeSelf);
			Assert.True(result.nextStageBtn.activeSelf);
			SlotMachineManager slots = result.slotMain;
			Assert.Equal(new[] { true, true, true, false, false }, slots.slots.Select(s => s.gameObject.activeSelf).ToArray());
			Assert.Equal("x2", slots.slots[2].txtCount.text);
			Assert.Equal(new[] { false, false, true }, slots.slots.Take(3).Select(s => s.selectMark.activeSelf).ToArray());
			Assert.Equal(2, player.Items.Single(i => i.ItemInfoNo == 20001).Count);
			Assert.Equal(2, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(20001).mCount);

			result.SendMessage("GoField", null);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 600));
			Engine.RunSeconds(1f);
			Assert.Equal(new[] { "battleResult", "sceneLoader", "Field" }, Engine.SceneHistory.Skip(Engine.SceneHistory.Count - 3).ToArray());
			AssertNoExceptions();
		}

		[Fact]
		public void AStartTheServerRefusesShowsWhyAndGoesBackToTheField()
		{
			SeedPlayer();
			EnterBattle(10101, () => player.Ap = 2, false);
			Engine.RunSeconds(1f);

			Assert.Equal(401, Sent(3040)[0].Reply["status"].GetValue<int>());
			Popup popup = OpenPopup();
			Assert.Equal(DataString.Get("BATTLESTART_ERROR_401"), popup.txt.text);
			popup.OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 600));
			Assert.Empty(Sent(3050));
			Assert.Empty(Sent(3060));
			AssertNoExceptions();
		}

		[Fact]
		public void ABattleItemTappedIsUsedOnTheNextTurnAndReported()
		{
			SeedPlayer();
			GameServer.Item potion = server.State.AddItem(player, 20001, 3);
			BattleMain main = EnterBattle(10101, () => PlayerPrefs.SetInt(PlayerPrefsString.GetBattleItem(0), 20001));
			ItemButton button = main.itemBtnManager.itemButtons[0];
			Assert.Equal("2", button.txtEa.text);

			button.SendMessage("OnClick");
			Assert.True(Engine.RunUntil(() => Sent(3070).Count > 0, 300));
			Engine.RunSeconds(1f);

			GameServer.Request use = Sent(3070)[0];
			Assert.Equal(potion.ItemNo, use.Long("item_no"));
			Assert.Equal(1, use.Int("item_cnt"));
			Assert.Equal(main.battleNo, use.Int("battle_no"));
			Assert.Equal(2, potion.Count);
			Assert.Equal(2, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(20001).mCount);
			Assert.Equal("1", button.txtEa.text);
			AssertNoExceptions();
		}

		[Fact]
		public void AFallenMercenaryIsReportedAndCostsTheClearItsThirdStar()
		{
			SeedPlayer();
			BattleMain main = EnterBattle(10101);
			IActor fallen = main.actorListManager.userList.Single(a => a.merNo == front1.MercenaryNo);
			fallen.ChangeHp(-fallen.HP);
			BattleResultMain result = RunToResult();

			GameServer.Request dead = Sent(3080).Single();
			Assert.Equal(front1.MercenaryNo, dead.Long("mercenary_no"));
			Assert.Equal(new[] { front1.MercenaryNo }, server.State.Battles[main.battleNo].DeadMercenaries);
			Assert.Equal(1, Sent(3060)[0].Int("mercenary_dead"));
			Assert.Equal(2, player.Stages[10101].BestStar);
			Assert.Equal(100, player.Star);
			Assert.Equal(2, result.stars1.Count(s => s.activeSelf));
			Assert.True(result.saveMerSprite.gameObject.activeSelf);
			Assert.False(result.talkBox.activeSelf);
		}

		[Fact]
		public void AHeroLevelUpInABattleRefillsApShowsAndIsBoastedThenGuided()
		{
			SeedPlayer();
			player.Heroes[0].Exp = GameServer.StageTables.TotalExp(server, 11) - 5;
			BattleMain main = EnterBattle(10101);
			Assert.True(Engine.RunUntil(() => main.chapterManager.chapterHeroLvUp.gameObject.activeSelf, 30 * 600));
			Assert.Equal(11, Sent(3050)[0].Reply["data"]["level"].GetValue<int>());
			Assert.Equal(11, GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel);
			Assert.Equal(30, GameInfo.Instance.mUserInfo.mAp);
			Assert.Equal(DataString.Get("BT_REWARD_LEVELUP", "<>NAME<>", GameInfo.Instance.mUserInfo.GetCurrentHero().mForm.name, "<>LV<>", 11),
				main.chapterManager.chapterHeroLvUp.txt.text);

			BattleResultMain result = RunToResult();
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupBoast>());
			Assert.Equal(11, player.Heroes[0].Level);
			Assert.Equal(30, player.Ap);

			// leaving shows the guide of the new level first
			Popup guide = LeaveForTheField(result);
			Assert.Equal(DataString.Get("USER_GUIDE11"), guide.txt.text);
			Assert.Equal("battleResult", Engine.CurrentScene);
			guide.OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 600));
		}

		[Fact]
		public void AtLevelTwentyTheSkillGuideHoldsTheWayOutUntilItIsAnswered()
		{
			SeedPlayer(19);
			player.Heroes[0].Exp = GameServer.StageTables.TotalExp(server, 20) - 5;
			EnterBattle(10101);
			BattleResultMain result = RunToResult();
			Popup guide = LeaveForTheField(result);
			Assert.Equal(DataString.Get("USER_GUIDE5PER"), guide.txt.text);
			Assert.Equal("battleResult", Engine.CurrentScene);
			guide.CancelClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 600));
		}

		[Fact]
		public void ARecommendedFriendsHeroIsLoadedBeforeTheStartAndOfferedAnInviteAfter()
		{
			SeedPlayer();
			GameServer.User helper = server.State.AddPlayer("U-helper", "Helper", 1002);
			helper.Heroes[0].Level = 8;
			// the placement screen recommends the helper (request 5000) and places it with the party
			BattleMain main = EnterBattleFromTheMap(10101);
			HeroInfo friend = main.core.friend;
			Assert.Equal(1, friend.isRecommendFriend);

			GameServer.Request info = Sent(5020).Single();
			Assert.True(server.Requests.IndexOf(info) < server.Requests.IndexOf(Sent(3040)[0]));
			Assert.Equal(helper.UserNo, info.Long("friend_user_no"));
			Assert.Equal(8, friend.mLevel);
			Assert.Equal("{\"user_no\":" + helper.UserNo + ",\"recommand\":1,\"line_friend\":2}", Sent(3040)[0]["friend"].ToJsonString());
			Assert.True(player.FriendUsedAt.ContainsKey(helper.UserNo));
			Assert.Contains(main.actorListManager.userList, a => a.isFriend && a.heroInfoNo == 1002);

			RunToResult();
			Popup offer = OpenPopup();
			Assert.Equal(DataString.Get("FRIEND_RECMD_FRIEND_INVITE", "<>NICK<>", "Helper"), offer.txt.text);
			offer.OkClick();
			Assert.True(Engine.RunUntil(() => Sent(5030).Count > 0, 100));
			Engine.RunSeconds(0.5f);
			Assert.Contains(player.UserNo, helper.InviterNos);
			Assert.Equal(DataString.Get("FRIEND_INVITE_SENT", "<>NICK<>", "Helper"), OpenPopup().txt.text);
			AssertNoExceptions();
		}

		[Fact]
		public void OnAFirstBattleAutoIsRefusedAndASkillTappedForAUnitIsUsedOnItsTurn()
		{
			SeedPlayer();
			BattleMain main = EnterBattle(10101);
			Assert.Equal(1, main.isFistBattle);
			main.uiButtons.SendMessage("OnAiMode", (GameObject)null);
			Assert.False(main.gMain.isAiMode);
			Assert.Equal(DataString.Get("CANT_USE_AIMODE", "<>LV<>", 5), OpenPopup().txt.text);

			// the unit's skill gauge is full: tapping its box shows its skills, tapping one reserves it
			IActor mer = main.actorListManager.userList.Single(a => a.merNo == front1.MercenaryNo);
			main.FullSp();
			mer.infoBox.SendMessage("OnClick");
			SkillButton button = main.skillBtnManager.skillButtons[0];
			Assert.True(main.skillBtnManager.skillBox.activeSelf);
			Assert.Equal(2001, button.skill.mSkillInfoNo);
			Assert.True(button.isEnabled);
			button.SendMessage("OnClick");
			Assert.Same(button.skill, mer.reservedSkillData);
			Assert.False(main.skillBtnManager.skillBox.activeSelf);

			Assert.True(Engine.RunUntil(() => mer.TURN_STATE == ActorState.SKILL, 30 * 60));
			Assert.Null(mer.reservedSkillData);
			Assert.Equal(100f - 40f, mer.SP, 1);
			AssertNoExceptions();
		}

		[Fact]
		public void GivingUpInThePauseMenuEndsTheBattleAsALoss()
		{
			SeedPlayer();
			BattleMain main = EnterBattle(10101);
			main.uiButtons.SendMessage("OnPauseClick");
			Assert.True(main.uiButtons.menu.gameObject.activeSelf);
			Assert.Equal(0f, Time.timeScale);
			main.uiButtons.menu.SendMessage("OnExitHanddler", null);
			Popup confirm = OpenPopup();
			Assert.Equal(DataString.Get("BATTLE_GIVEUP"), confirm.txt.text);
			confirm.OkClick();
			BattleResultMain result = RunToResult();

			Assert.Equal(-1, Sent(3060).Single().Int("type"));
			Assert.Equal(0, Sent(3060).Single().Reply["data"]["type"].GetValue<int>());
			Assert.Empty(player.Stages);
			Assert.False(result.nextBtn.activeSelf);
			Assert.True(result.stageBtn.activeSelf);
			Assert.Equal("hero_1001_sd2", result.heroIllu.spriteName);
		}

		// ---- the rules the battles rest on ----

		/// <summary>The damage roll of a physical attack, as Attack makes it.</summary>
		class DamageRoll : Attack
		{
			public int Of(IActor attacker, IActor target, int type)
			{
				_currentActor = attacker;
				return GetDamage(target, false, type);
			}
		}

		[Fact]
		public void DamageIsAttackLessDefenceAtLeastATenthOfAttackHalvedByATypeDisadvantage()
		{
			SeedPlayer();
			BattleMain main = EnterBattle(10101);
			IActor hero = main.actorListManager.GetHero();
			IActor npc = main.actorListManager.npcList[0];
			DamageRoll roll = new DamageRoll();

			// the attack read adds at least 1 from the additives: a base of 99 reads 100
			hero.PHYSICS_ATTACK = 99;
			npc.PHYSICS_DEF = 30;
			Assert.Equal(100, hero.PHYSICS_ATTACK);
			Assert.Equal(70, roll.Of(hero, npc, 0));
			Assert.Equal(35, roll.Of(hero, npc, -1));
			npc.PHYSICS_DEF = 95;
			Assert.Equal(10, roll.Of(hero, npc, 0));
			npc.PHYSICS_DEF = 30;

			// an attacker's additive adds its share (Additive94: +50% against the back row)
			Assert.True(hero.additive.Add(Additive.GetAdditive(94, 3, 50, 2, 100, hero, hero, true)));
			Assert.Equal(70, roll.Of(hero, npc, 0));
			npc.location = new FormMapLocation { i = npc.location.i, j = 1 };
			Assert.Equal(105, roll.Of(hero, npc, 0));

			hero.PHYSICS_ATTACK = -1;
			Assert.Equal(0, hero.PHYSICS_ATTACK);
			Assert.Equal(0, roll.Of(hero, npc, 0));
		}

		[Fact]
		public void TheFullestGaugeMovesFirstAndTheQueueTakesEachActorOnce()
		{
			SeedPlayer();
			BattleMain main = EnterBattle(10101);
			ActorListManager list = main.actorListManager;
			IActor hero = list.GetHero();
			IActor npc = list.npcList[0];

			// the opening fill brings the fastest gauge to the top and the others in proportion
			int fastest = list.turnList.Max(a => a.TP_SPEED);
			Assert.Equal(fastest, hero.TP_SPEED);
			foreach (IActor a in list.turnList)
				Assert.Equal(100f * a.TP_SPEED / fastest, a.TP, 2);
			Engine.Frame();
			Assert.Equal(ActorState.ATTACK, hero.TURN_STATE);
			Assert.Equal(0f, hero.TP);
			Assert.All(list.turnList.Where(a => a != hero), a => Assert.Equal(ActorState.STAY, a.TURN_STATE));

			// the queue: first in, first out, nobody twice, the dead taken out
			while (list.GetNextActor() != null) { }
			IActor mer = list.userList.First(a => a != hero);
			list.AddNextList(npc);
			list.AddNextList(mer);
			list.AddNextList(npc);
			list.AddNextList(hero);
			Assert.True(list.RemoveFromNextList(hero));
			Assert.Same(npc, list.GetNextActor());
			Assert.Same(mer, list.GetNextActor());
			Assert.Null(list.GetNextActor());

			// the wave is cleared when every monster is down, the game is over when the hero is
			Assert.False(list.isGameClear());
			npc.ChangeHp(-npc.HP);
			Assert.True(list.isGameClear());
			Assert.False(list.isGameOver());
			hero.ChangeHp(-hero.HP);
			Assert.True(list.isGameOver());
		}

		[Fact]
		public void PoisonTakesItsShareOfMaxHpEachTurnTillItWearsOffAndAShieldBlocksAHit()
		{
			SeedPlayer();
			BattleMain main = EnterBattle(10101);
			IActor hero = main.actorListManager.GetHero();
			IActor npc = main.actorListManager.npcList[0];

			int hp = npc.HP;
			Assert.True(npc.additive.Add(Additive.GetAdditive(22, 1, 10, 1, 100, npc, hero, true)));
			npc.additive.RunTurnBefore();
			Assert.Equal(hp - npc.HP_MAX / 10, npc.HP);
			npc.additive.OnTurnEnded();
			npc.additive.RunTurnBefore();
			Assert.Equal(hp - 2 * (npc.HP_MAX / 10), npc.HP);
			npc.additive.OnTurnEnded();
			npc.additive.OnTurnEnded();
			npc.additive.RunTurnBefore();
			Assert.Equal(hp - 2 * (npc.HP_MAX / 10), npc.HP);

			// a heal buff raises heal power by its share of the base (Additive2302: +20%)
			hero.HEAL_POWER = 100;
			Assert.True(hero.additive.Add(Additive.GetAdditive(2302, 2, 20, 1, 100, hero, hero, true)));
			Assert.Equal(120, hero.HEAL_POWER);

			Assert.Equal(50, hero.DoDamage(50, false, false, hero.avatar.ACT_DAMAGED, npc, "0"));
			Assert.True(hero.additive.Add(Additive.GetAdditive(32, 2, 0, 1, 100, hero, hero, true)));
			Assert.Equal(0, hero.DoDamage(50, false, false, hero.avatar.ACT_DAMAGED, npc, "0"));
			// the guard keeps debuffs off too
			Assert.False(hero.additive.Add(Additive.GetAdditive(22, 1, 10, 1, 100, hero, npc, true)));
		}

		[Fact]
		public void TheBattleIsLostWhenTheHeroFallsAndNothingIsRecorded()
		{
			SeedPlayer();
			BattleMain main = EnterBattle(10101);
			IActor hero = main.actorListManager.GetHero();
			hero.ChangeHp(-hero.HP);
			BattleResultMain result = RunToResult();

			Assert.Equal(0, Sent(3060).Single().Int("type"));
			Assert.Empty(Sent(3050));
			Assert.Empty(player.Stages);
			Assert.Equal(10000, player.Gold);
			Assert.Equal(1, GameInfo.Instance.mUserInfo.mAchieve.battleLose);
			Assert.False(result.nextBtn.activeSelf);
			Assert.True(result.stageBtn.activeSelf);
			Assert.Equal(0, result.stars1.Count(s => s.activeSelf));
		}

		[Fact]
		public void TheFirstClearOfAFieldsBossOpensTheNextFieldOffersTheStarterPackAndPlaysItsCutscene()
		{
			SeedPlayer(15);
			player.Stages[10101] = new GameServer.StageRecord { StageInfoNo = 10101, BestStar = 3, ClearCnt = 1 };
			player.Stages[10102] = new GameServer.StageRecord { StageInfoNo = 10102, BestStar = 3, ClearCnt = 1 };
			EnterBattleFromTheMap(10103);
			BattleResultMain result = RunToResult();

			Assert.Equal(1, Sent(3040)[0].Reply["data"]["first"].GetValue<int>());
			// won within the stage's time limit with nobody lost: the best rank
			Assert.InRange(Sent(3060)[0].Int("play_time"), 1, 180);
			Assert.Equal(3, player.Stages[10103].BestStar);
			Assert.Equal(1, Sent(51040).Single().Int("package_type"));
			Assert.Equal(1002, FieldData.lastFieldNo);
			PopupLineStarterPack pack = UnityEngine.Object.FindObjectOfType<PopupLineStarterPack>();
			Assert.True(pack.gameObject.activeInHierarchy);
			pack.SendMessage("Exit");
			Engine.RunSeconds(1f);

			result.SendMessage("GoStep2", null);
			Engine.RunSeconds(4f);
			Assert.Equal(DataString.Get("LAST_STAGE_CLEAR"), OpenPopup().txt.text);
			OpenPopup().OkClick();
			result.SendMessage("GoField", null);
			Engine.RunSeconds(1f);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<CutScene>());
			Assert.Equal("battleResult", Engine.CurrentScene);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 900));
			AssertNoExceptions();
		}
	}
}
