using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The colosseum and the boss raid reached from the village.
	/// </summary>
	public class PvpTests
	{
		GameServer.Server server;
		GameServer.User player;

		Villiage EnterVillage()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Gladiator", 1001);
			return Boot.Village();
		}

		Colosseum OpenColosseum(Villiage village)
		{
			village.SendMessage("GoToColosseum");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "colosseum", 600));
			Colosseum cls = Object.FindObjectOfType<Colosseum>();
			Assert.True(Engine.RunUntil(() => server.Requests.Any(r => r.Cmd == 6030 && r.Reply != null), 600));
			Engine.RunSeconds(1f);
			return cls;
		}

		/// <summary>A player whose hero (level 30) is far stronger than the boss.</summary>
		Villiage EnterStrongPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Gladiator", 1001);
			player.Heroes[0].Level = 30;
			player.Heroes[0].Exp = GameServer.StageTables.TotalExp(server, 30);
			return Boot.Village();
		}

		/// <summary>The placement places the party, the item shop (a raid's) is passed and the fight runs to the scene.</summary>
		static void FightFromThePlacement(string endScene)
		{
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battlePlacement", 600));
			Engine.RunSeconds(1f);
			Object.FindObjectOfType<DALSATEC.ButtonAutoPlacement>().OnClick();
			Engine.RunSeconds(0.5f);
			Object.FindObjectOfType<DALSATEC.ButtonDone>().OnClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battleItemShop" || Engine.CurrentScene == "battleMain", 600));
			if (Engine.CurrentScene == "battleItemShop") {
				Engine.RunSeconds(1f);
				Object.FindObjectOfType<ZALLEREX_SHOP.BattleShopMain>().SendMessage("GoBattle", (GameObject)null);
			}
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == endScene || Engine.Exceptions.Count > 0, 30 * 1200));
			Assert.Empty(Engine.Exceptions);
			Engine.RunSeconds(1f);
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>
		/// The colosseum opens from the village and loads its chain (status, last season, reward
		/// info, own record, ranking, history): the record, reward lines, the ranking by battle point
		/// and the fight history with its empty padding show what the server holds.
		/// </summary>
		[Fact]
		public void ColosseumOpensWithRecordRankingAndHistory()
		{
			Villiage village = EnterVillage();
			player.ClsWin = 2;
			player.ClsLose = 1;
			player.Bp = 1500;
			GameServer.User rival = server.State.AddPlayer("rival-mid", "Rival", 1001);
			rival.Bp = 3000;
			server.State.AddGuild(rival, "Lions");
			rival.SelectedMercenaryNo = (int)server.State.AddMercenary(rival, 411301, 1).MercenaryNo;
			player.ClsHistory.Add(new GameServer.ClsFight { UserNo = rival.UserNo, Nick = "Rival", Type = 1, Date = server.State.Now - 5400 });

			Colosseum cls = OpenColosseum(village);

			Assert.Empty(Engine.Exceptions);
			int[] sent = server.Requests.Select(r => r.Cmd).Where(c => c >= 6000 && c < 6100).ToArray();
			Assert.Equal(new[] { 6090, 6080, 6070, 6000, 6020, 6030 }, sent);
			Assert.Contains("66", cls.txtWinRate.text);
			Assert.Equal("1,500", cls.txtBattlePoint.text);
			Assert.Equal("Gladiator", cls.nick.text);
			Assert.Equal(string.Join("\n", server.State.ClsRewardInfo), cls.txtRewardInfo.text);
			// The player is second behind the rival: a rank mark, not a number.
			Assert.True(cls.imgRank.gameObject.activeSelf);
			Assert.Equal("rank_mark_02", cls.imgRank.spriteName);
			Assert.Equal(new[] { "rank0001", "rank0002" }, cls.rankGrid.transform.Cast<Transform>().Select(t => t.name).OrderBy(n => n).ToArray());
			// The rival's row: its guild and the mercenary it has chosen.
			BELLETO.ClsRankSlot first = cls.rankGrid.transform.Cast<Transform>().First(t => t.name == "rank0001").GetComponent<BELLETO.ClsRankSlot>();
			Assert.Equal("Rival\n[5E3326](Lions)", first.nick.text);
			Assert.Contains(first.faces, f => f.gameObject.activeSelf && f.spriteName == "mer_411301");
			// One fight and three empty slots.
			Transform[] hist = cls.historyGid.transform.Cast<Transform>().ToArray();
			Assert.Equal(4, hist.Length);
			Assert.Equal(3, hist.Count(t => t.name == "z"));
			BELLETO.ClsHistorySlot fight = hist.First(t => t.name != "z").GetComponent<BELLETO.ClsHistorySlot>();
			Assert.Equal("Rival", fight.txtName.text);
			Assert.True(fight.markWin.activeSelf);
		}

		/// <summary>
		/// A closed season: the status's message shows with its "&lt;&gt;L&lt;&gt;" marks as line
		/// breaks, nothing more is loaded, and OK leads back to the village.
		/// </summary>
		[Fact]
		public void AClosedSeasonShowsTheServersMessageAndGoesBackToTheVillage()
		{
			Villiage village = EnterVillage();
			server.State.ClsClosedMsg = "Season over<>L<>Next season soon";

			village.SendMessage("GoToColosseum");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "colosseum", 600));
			Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Popup>().Any(p => !p.isClosed), 600));
			Engine.RunSeconds(1f);

			Assert.Empty(Engine.Exceptions);
			Popup popup = Object.FindObjectsOfType<Popup>().First(p => !p.isClosed);
			Assert.Equal("Season over\nNext season soon", popup.txt.text);
			Assert.DoesNotContain(server.Requests, r => r.Cmd >= 6000 && r.Cmd < 6090);
			popup.OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 600));
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>
		/// The boss raid opens from the village with the raid server's info and the player's own
		/// record; its ranking popup lists the players by damage and the player's own row.
		/// </summary>
		[Fact]
		public void BossRaidOpensWithInfoMyHistoryAndRanking()
		{
			Villiage village = EnterVillage();
			server.State.Raid = new GameServer.Raid { StartDt = server.State.Now - 600, EndDt = server.State.Now + 3000, BossHp = 400000, BossMaxHp = 500000, UserCnt = 2 };
			server.State.Raid.VictoryRewards.Add("Top 10: 100 star");
			server.State.Raid.Players[player.UserNo] = new GameServer.RaidPlayer { BattleCnt = 2, Damage = 25000 };
			GameServer.User rival = server.State.AddPlayer("rival-mid", "Rival", 1001);
			rival.Heroes[0].Level = 12;
			server.State.Raid.Players[rival.UserNo] = new GameServer.RaidPlayer { Damage = 75000 };

			village.SendMessage("GoToBossRaid");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "bossRaid", 600));
			BossRaid raid = Object.FindObjectOfType<BossRaid>();
			Assert.True(Engine.RunUntil(() => server.Requests.Any(r => r.Cmd == 30040 && r.Reply != null), 600));
			Engine.RunSeconds(1f);

			Assert.Empty(Engine.Exceptions);
			Assert.Equal("400,000(80.000%)", raid.txtHp.text);
			Assert.Equal("2 / 100", raid.txtUserCnt.text);
			Assert.Equal("Top 10: 100 star", raid.txtRewardInfo.text);
			Assert.Equal("boss_btn_ready_up", raid.btnStartImg.spriteName);
			Assert.Equal(2, BossRaid.raidInfo.myRank);
			Assert.Equal(25000, BossRaid.raidInfo.myTotalDamage);
			Assert.Contains("25000", raid.txtMyInfo.text);

			raid.SendMessage("ShowRanking", (GameObject)null);
			Assert.True(Engine.RunUntil(() => server.Requests.Any(r => r.Cmd == 30030 && r.Reply != null), 600));
			Engine.RunSeconds(1f);
			Assert.Empty(Engine.Exceptions);
			Transform[] rows = raid.popupRanking.grid.transform.Cast<Transform>().OrderBy(t => t.name).ToArray();
			Assert.Equal(new[] { "rank00001", "rank00002" }, rows.Select(t => t.name).ToArray());
			QUANEREL.BossRaidRankSlot top = rows[0].GetComponent<QUANEREL.BossRaidRankSlot>();
			Assert.Equal("Rival", top.nick.text);
			// Its hero's level, 012.
			Assert.Equal("global_info_type_2", top.nosLv[2].spriteName);
			Assert.Equal("global_info_type_1", top.nosLv[1].spriteName);
			Assert.Equal("(5%)", raid.popupRanking.myRank.damagerPer.text);
		}

		/// <summary>
		/// A ranked fight from the colosseum: placement (a colosseum fight skips the item shop),
		/// battleMain against the rival's hero the server sent, to the colosseum result with the
		/// loss reported (6040) after the fallen hero (6060). The rival's hero is the stronger.
		/// </summary>
		[Fact]
		public void ARankedFightFromTheColosseumEndsOnTheResultAndIsReported()
		{
			Villiage village = EnterVillage();
			GameServer.User rival = server.State.AddPlayer("rival-mid", "Rival", 1001);
			rival.Bp = 3000;
			rival.Heroes[0].Level = 30;
			Colosseum cls = OpenColosseum(village);

			cls.SendMessage("GoBattle", (GameObject)null);
			FightFromThePlacement("colosseumResult");

			Assert.Contains(server.Requests, r => r.Cmd == 6060 && r.Reply != null && (int)r.Reply["status"] == 200);
			Assert.Contains(server.Requests, r => r.Cmd == 6040 && r.Reply != null && r.Int("type") == 0);
			Assert.Equal(1, player.ClsLose);
		}

		/// <summary>
		/// A fight in the boss raid the server opens from its settings: placement, the battle item
		/// shop, the boss fought to its fall (30050 join, 30060 damage, 30070 complete), the raid's
		/// result with the player now ranked, and back to the raid screen.
		/// </summary>
		[Fact]
		public void ABossRaidFightHitsTheBossAndEndsOnTheRaidResult()
		{
			Villiage village = EnterStrongPlayer();
			GameServer.Raid boss = server.State.Raid;
			boss.BossHp = 3000;
			UICamera.Click(village.btnBossRaid.gameObject);
			Assert.True(Engine.RunUntil(() => server.Requests.Any(r => r.Cmd == 30040 && r.Reply != null), 600));
			Engine.RunSeconds(1f);
			Object.FindObjectOfType<BossRaid>().SendMessage("JoinBossRaid", (GameObject)null);
			FightFromThePlacement("bossRaidResult");

			Assert.Equal(0, boss.BossHp);
			Assert.Equal(3000, boss.Players[player.UserNo].Damage);
			Assert.Contains(server.Requests, r => r.Cmd == 30070 && r.Reply != null && r.Int("type") == 1);
			Assert.Equal(1, BossRaid.raidInfo.myRank);
			Object.FindObjectOfType<BossRaidResult>().SendMessage("GoBossRaid", (GameObject)null);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "bossRaid", 600));
			// The raid has ended with its boss fallen: the victory mark, and no more start.
			Assert.True(Engine.RunUntil(() => server.Requests.Count(r => r.Cmd == 30010 && r.Reply != null) == 2, 600));
			Engine.RunSeconds(1f);
			BossRaid raid = Object.FindObjectOfType<BossRaid>();
			Assert.Equal(BossRaid.STATUS_END, BossRaid.raidInfo.status);
			Assert.True(raid.goMarkWin.activeSelf);
			Assert.Equal("boss_btn_ready_dis", raid.btnStartImg.spriteName);
		}

		/// <summary>
		/// The boss challenge from its village button: its info and the player's (40010, 40040),
		/// a fight to the boss's fall (40050, 40060, 40070) on the raid result, back to the
		/// challenge, whose ranking (40030) now lists the player.
		/// </summary>
		[Fact]
		public void ABossChallengeFightFromTheVillageEndsOnTheResultAndInTheRanking()
		{
			Villiage village = EnterStrongPlayer();
			server.State.Challenge.BossHp = 3000;
			UICamera.Click(village.transform.Find("btnChallenge").gameObject);
			Assert.True(Engine.RunUntil(() => server.Requests.Any(r => r.Cmd == 40040 && r.Reply != null), 600));
			Engine.RunSeconds(1f);
			Object.FindObjectOfType<BossRaidChallenge>().SendMessage("OnClickJoin", (GameObject)null);
			FightFromThePlacement("bossRaidResult");

			Assert.Equal(0, server.State.Challenge.BossHp);
			Assert.Equal(3000, server.State.Challenge.Players[player.UserNo].Damage);
			Assert.Contains(server.Requests, r => r.Cmd == 40070 && r.Reply != null && r.Int("type") == 1);
			BossRaidResult result = Object.FindObjectOfType<BossRaidResult>();
			Assert.Equal("1位　合計ダメージ 3000", result.txtMyInfo.text);
			result.SendMessage("GoBossRaid", (GameObject)null);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "bossRaid_challenge", 600));
			Engine.RunSeconds(1f);
			BossRaidChallenge challenge = Object.FindObjectOfType<BossRaidChallenge>();
			challenge.SendMessage("OnClickRanking", (GameObject)null);
			Assert.True(Engine.RunUntil(() => server.Requests.Any(r => r.Cmd == 40030 && r.Reply != null), 600));
			Engine.RunSeconds(1f);
			Assert.Empty(Engine.Exceptions);
			Assert.Equal("Gladiator", challenge.rankingPopupObj.grid.transform.GetChild(0).GetComponent<QUANEREL.BossRaidRankSlot>().nick.text);
			Assert.Equal(1, GameInfo.Instance.ChallengeInfo.myRank);
		}
	}
}
