/*
 * Drives the achievement and daily-mission screens end to end against an in-process game server,
 * then checks the goal rules directly. Each scenario seeds a player on a fresh server through
 * SeedPlayer, opens a screen from the village with Open, and finds rows in the screen's grid with
 * Slot. Sent filters the server's recorded requests by command number. Claims, popups and scene
 * changes only advance when Engine is run, so each message is followed by RunSeconds or RunUntil
 * before its effects are asserted. Most scenarios end with AssertNoExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELBETOR;
using VELTATO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Achievements and daily missions, both reached from the village, and the goal rules
	/// they rest on (DataAchieve, the village badge).
	/// </summary>
	public class AchieveTests
	{
		/// <summary>
		/// Set by SeedPlayer; Sent reads this server's request log, so SeedPlayer must run before
		/// any Sent call.
		/// </summary>
		GameServer.Server server;
		GameServer.User player;

		/// <summary>
		/// Counters, friends and stage clears set on the returned user before a screen opens are
		/// what that screen then shows.
		/// </summary>
		GameServer.User SeedPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Me", 1001);
			return player;
		}

		/// <summary>
		/// A null village boots a new one. Fails the test if the named scene never becomes current
		/// within RunUntil's limit of 600, then runs one more second before the lookup.
		/// </summary>
		T Open<T>(string handler, string scene, Villiage village = null) where T : Component
		{
			if (village == null) village = Boot.Village();
			village.gameObject.SendMessage(handler);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == scene, 600));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>
		/// Loads the scene directly, not through a screen's exit; callers pass the village found to
		/// Open so it does not boot another.
		/// </summary>
		static Villiage ReturnToVillage()
		{
			Engine.LoadScene("village");
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<Villiage>();
		}

		/// <summary>The row of an achievement in a grid, shown or not (null if it has none).</summary>
		static T Slot<T>(UIGrid grid, int infoNo) where T : Component
		{
			// Walks every child, hidden ones included, so a row hidden after its claim is still
			// found; rows whose data is null are skipped.
			foreach (Transform t in grid.transform) {
				T c = t.GetComponent<T>();
				// The casts go through object because C# does not convert a type parameter
				// straight to a class type.
				DataFormAchieve d = c is AchieveSlot ? ((AchieveSlot)(object)c).data : ((QuestSlot)(object)c).data;
				if (d != null && d.infoNo == infoNo) return c;
			}
			return null;
		}

		static Popup OpenPopup()
		{
			// Closed popups are still found by FindObjectsOfType, so isClosed picks the live one;
			// gives null when none is open.
			return UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		List<GameServer.Request> Sent(int cmd)
		{
			// Copies the log under the lock on server.State, so later asserts work on a fixed
			// snapshot.
			lock (server.State)
				return server.Requests.Where(r => r.Cmd == cmd).ToList();
		}

		static void AssertNoExceptions()
		{
			// Joins every collected message and stack trace, so one failure reports all of them;
			// logged errors without an exception are counted separately.
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
			Assert.Equal(0, Engine.ErrorCount);
		}

		// ---- achievements ----

		[Fact]
		public void AchievementsOpenFromTheVillageAndAClaimCreditsTheReward()
		{
			// 12 kills meets goal 1 (need 10), and the row shows progress capped at the need:
			// 10/10, not 12/10.
			SeedPlayer().AchieveCounts["monster_kill"] = 12;
			Villiage village = Boot.Village();
			// Counting from here keeps the requests of the village boot out of the order check.
			int before = server.Requests.Count;
			Achieve achieve = Open<Achieve>("GoToAchieve", "achieve", village);
			lock (server.State)
				Assert.Equal(new[] { 8000, 8010, 5013, 3005 }, server.Requests.Skip(before).Select(r => r.Cmd).Where(c => c != 10500));

			// "Monster Hunter" (10 kills) is met; its sequel (50 kills) waits behind it.
			AchieveSlot hunter = Slot<AchieveSlot>(achieve.grid, 1);
			Assert.Equal("10/10", hunter.txtPer.text);
			Assert.Equal("btn_accept_up", hunter.btnRecieve.spriteName);
			Assert.Equal("btn_all_accept_up", achieve.btnAllRecieve.spriteName);
			// Null rather than hidden: the sequel has no row at all while goal 1 is unclaimed.
			Assert.Null(Slot<AchieveSlot>(achieve.grid, 7));

			hunter.SendMessage("OnClickRecieve", hunter.btnRecieve.gameObject);
			Engine.RunSeconds(0.5f);
			// Single fails if the click sent no claim or more than one.
			Assert.Equal(1, Sent(8020).Single().Int("achieve_info_no"));
			Assert.True(achieve.popup.activeSelf);
			Assert.Equal("スターポーチを1個受け取りました。", achieve.popuptext.text);
			Assert.Contains(1, player.AchievesDone);
			// The reward must land on both sides: the server's user and the client's user info.
			Assert.Equal(1, player.Items.Single(i => i.ItemInfoNo == 10002).Count);
			Assert.Equal(1, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10002).mCount);

			achieve.SendMessage("PopupOk");
			Engine.RunSeconds(0.5f);
			Assert.False(achieve.popup.activeSelf);
			// The same counter now drives the sequel: 12 of its 50.
			Assert.False(hunter.gameObject.activeSelf);
			AchieveSlot next = Slot<AchieveSlot>(achieve.grid, 7);
			Assert.True(next.gameObject.activeSelf);
			Assert.Equal("12/50", next.txtPer.text);

			// The complete tab shows the claimed one cleared.
			achieve.SendMessage("ChangeMode", achieve.topBtn.gameObject);
			// Tab switches toggle rows in place with no scene change, so no engine run is needed
			// first.
			Assert.True(hunter.gameObject.activeSelf);
			Assert.False(next.gameObject.activeSelf);
			Assert.Equal("clear_label", hunter.clearMark.spriteName);

			// The server lists it completed the next time the screen opens.
			achieve.SendMessage("Exit");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 300));
			Engine.RunSeconds(1f);
			Open<Achieve>("GoToAchieve", "achieve", UnityEngine.Object.FindObjectOfType<Villiage>());
			// Persistence is proven by the server's reply to the list request made on reopening,
			// not by client state.
			Assert.Contains(Sent(8010).Last().Reply["data"]["list"].AsArray(), e => (int)e["achieve_info_no"] == 1);
			AssertNoExceptions();
		}

		[Fact]
		public void StageAndFriendGoalsCountFromTheClearedStagesAndTheFriendCount()
		{
			SeedPlayer();
			for (int i = 0; i < 2; i++)
				server.State.AddFriend(player, server.State.AddPlayer("kakao-f" + i, "F" + i, 1002));
			// Two friends of three give 2/3 for goal 3; clearing 10102 stops short of goal 2's
			// stage 10103, so it reads 0/1.
			server.State.ClearStage(player, 10102, 3);
			// A special stage (90000 and up) is no step of the road.
			server.State.ClearStage(player, 90100, 3);
			Achieve achieve = Open<Achieve>("GoToAchieve", "achieve");
			Assert.Equal("0/1", Slot<AchieveSlot>(achieve.grid, 2).txtPer.text);
			Assert.Equal("2/3", Slot<AchieveSlot>(achieve.grid, 3).txtPer.text);
			// No goal is met, so receive-all shows its disabled sprite.
			Assert.Equal("btn_all_accept_dis", achieve.btnAllRecieve.spriteName);

			server.State.AddFriend(player, server.State.AddPlayer("kakao-f2", "F2", 1002));
			server.State.ClearStage(player, 10103, 1);
			// Changes made on the server reach the screen only when it is opened again, hence the
			// round trip.
			ReturnToVillage();
			achieve = Open<Achieve>("GoToAchieve", "achieve", UnityEngine.Object.FindObjectOfType<Villiage>());
			// The 90100 clear leaves the static hiStageNo at the road's highest stage.
			Assert.Equal(10103, UserInfo.hiStageNo);
			AchieveSlot road = Slot<AchieveSlot>(achieve.grid, 2);
			Assert.Equal("1/1", road.txtPer.text);
			Assert.True(road.isCanComplete);
			Assert.True(Slot<AchieveSlot>(achieve.grid, 3).isCanComplete);
			AssertNoExceptions();
		}

		[Fact]
		public void ReceiveAllClaimsEachMetGoalInTurnAndUnmetOnesAreRefused()
		{
			SeedPlayer().AchieveCounts["monster_kill"] = 12;
			// Meets goal 1 (kills) and goal 2 (stage 10103); goal 3 needs three friends and the
			// player has none.
			server.State.ClearStage(player, 10103, 3);
			Achieve achieve = Open<Achieve>("GoToAchieve", "achieve");

			// An unmet goal is not sent.
			AchieveSlot friends = Slot<AchieveSlot>(achieve.grid, 3);
			// The refusal comes from the client: a popup and no request.
			friends.OnClickRecieve(null);
			Engine.RunSeconds(0.5f);
			Assert.Equal("まだ達成していません。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Assert.Empty(Sent(8020));

			// Each reward popup's OK goes on to the next claim.
			achieve.SendMessage("AllRecive", achieve.btnAllRecieve.gameObject);
			Engine.RunSeconds(0.5f);
			// Receive-all sends one claim at a time: the first goes at once, and each PopupOk
			// sends the next met goal, here 1 then 2.
			Assert.Equal(new[] { 1 }, Sent(8020).Select(r => r.Int("achieve_info_no")));
			achieve.SendMessage("PopupOk");
			Engine.RunSeconds(0.5f);
			Assert.Equal(new[] { 1, 2 }, Sent(8020).Select(r => r.Int("achieve_info_no")));
			Assert.True(achieve.popup.activeSelf);
			Assert.Equal("APポーションを2個受け取りました。", achieve.popuptext.text);
			achieve.SendMessage("PopupOk");
			Engine.RunSeconds(0.5f);
			// The last OK finds no met goal left, so no third claim goes out.
			Assert.Equal(2, Sent(8020).Count);
			Assert.Equal(new[] { 1, 2 }, player.AchievesDone);
			Assert.Equal("btn_all_accept_dis", achieve.btnAllRecieve.spriteName);

			// Nothing left: receive-all says so; a claimed one is not sent again.
			achieve.SendMessage("AllRecive", achieve.btnAllRecieve.gameObject);
			Engine.RunSeconds(0.5f);
			Assert.Equal("受け取れる報酬がありません。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			// Goal 1's hidden row is still found, and a direct click on it is refused without a
			// request.
			Slot<AchieveSlot>(achieve.grid, 1).OnClickRecieve(null);
			Engine.RunSeconds(0.5f);
			Assert.Equal("すでに達成済みです。", OpenPopup().txt.text);
			Assert.Equal(2, Sent(8020).Count);
			AssertNoExceptions();
		}

		[Fact]
		public void AClaimedAchievementCanBeShownOffOnTheLineTimeline()
		{
			SeedPlayer().AchieveCounts["monster_kill"] = 12;
			Achieve achieve = Open<Achieve>("GoToAchieve", "achieve");
			// Nothing claimed yet: nothing to show off.
			achieve.SendMessage("ShowPopupBoast");
			Assert.Null(OpenPopup());

			Slot<AchieveSlot>(achieve.grid, 1).OnClickRecieve(null);
			Engine.RunSeconds(0.5f);
			// complete_achieve_info_no holds the goal just claimed, which ShowPopupBoast needs
			// before it opens anything.
			Assert.Equal(1, achieve.complete_achieve_info_no);
			achieve.SendMessage("ShowPopupBoast");
			Popup ask = OpenPopup();
			Assert.Equal("LINEのタイムラインで自慢しますか？", ask.txt.text);
			ask.OkClick();
			Engine.RunSeconds(0.5f);
			Assert.False(achieve.popup.activeSelf);
			// The post itself is checked only by the message shown, not by any request.
			Assert.Equal("タイムラインに投稿しました。", OpenPopup().txt.text);
			AssertNoExceptions();
		}

		// ---- daily missions ----

		[Fact]
		public void QuestsOpenFromTheVillageAndADailyMissionIsClaimed()
		{
			// A battle count of 3 meets mission 4 exactly (3/3); mission 5 reads another counter
			// and stays at 0/1.
			SeedPlayer().AchieveCounts["battle"] = 3;
			Quest quest = Open<Quest>("GoToQuest", "quest");
			QuestSlot today = Slot<QuestSlot>(quest.grid, 4);
			Assert.True(today.gameObject.activeSelf);
			Assert.Equal("3/3", today.txtPer.text);
			Assert.Equal("0/1", Slot<QuestSlot>(quest.grid, 5).txtPer.text);
			Assert.Equal("btn_all_accept_up", quest.btnAllRecieve.spriteName);

			today.SendMessage("OnClickRecieve", today.btnRecieve.gameObject);
			Engine.RunSeconds(0.5f);
			// Daily missions are claimed through the same request as achievements, keyed by
			// achieve_info_no.
			Assert.Equal(4, Sent(8020).Single().Int("achieve_info_no"));
			Assert.Equal("APポーションを1個受け取りました。", OpenPopup().txt.text);
			Assert.Equal(1, player.Items.Single(i => i.ItemInfoNo == 10003).Count);
			Assert.Equal(1, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10003).mCount);

			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Assert.False(today.gameObject.activeSelf);
			Assert.Equal("btn_all_accept_dis", quest.btnAllRecieve.spriteName);
			quest.SendMessage("ChangeMode", quest.topBtn.gameObject);
			Assert.True(today.gameObject.activeSelf);
			Assert.Equal("clear_label", today.clearMark.spriteName);

			// The top bar's back button leads to the village.
			UICamera.Click(quest.transform.Find("globalInfo/btnBack").gameObject);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 300));
			AssertNoExceptions();
		}

		[Fact]
		public void ReceiveAllOfMissionsWithNoItemLeavesTheNextMissionsRowUnfinished()
		{
			// gift_send and ap_recovery at 1 meet missions 8 and 10; mission 9 has no row until
			// they are claimed.
			SeedPlayer().AchieveCounts["gift_send"] = 1;
			player.AchieveCounts["ap_recovery"] = 1;
			Quest quest = Open<Quest>("GoToQuest", "quest");
			Assert.Null(Slot<QuestSlot>(quest.grid, 9));

			// Both replies carry no item, so the rows are rebuilt at once after the last one.
			quest.SendMessage("AllRecive", quest.btnAllRecieve.gameObject);
			Engine.RunSeconds(1f);
			// No PopupOk is sent, yet both claims go out: with no item there is no reward popup to
			// wait on.
			Assert.Equal(new[] { 8, 10 }, Sent(8020).Select(r => r.Int("achieve_info_no")));
			QuestSlot next = Slot<QuestSlot>(quest.grid, 9);
			Assert.Equal("1/5", next.txtPer.text);
			// The rebuilt row shows mission 9 at 1 of 5 with no second clear mark.
			Assert.False(next.clearMark2.activeSelf);
			AssertNoExceptions();
		}

		// ---- the rules ----

		[Fact]
		public void AGoalIsMetWhenItsTypesCounterReachesTheNeed()
		{
			// Only the engine and assets are booted, with no server or player; the rules run on
			// bare managers and on statics set here.
			Engine.Boot(Boot.Assets);
			// Types 1-22 compare the counters of the 8000 reply, in its order.
			Action<AchieveManager, int>[] counters = {
				(m, v) => m.statUp = v, (m, v) => m.rareMerBuyStar = v, (m, v) => m.normalMerBuyGold = v,
				(m, v) => m.monKill = v, (m, v) => m.monCapture = v, (m, v) => m.merRebirth = v,
				(m, v) => m.merFire = v, (m, v) => m.merEvo = v, (m, v) => m.itemSell = v,
				(m, v) => m.itemBuy = v, (m, v) => m.giftSend = v, (m, v) => m.friendMerUse = v,
				(m, v) => m.clsWin = v, (m, v) => m.clsLose = v, (m, v) => m.clsCnt = v,
				(m, v) => m.burningCnt = v, (m, v) => m.bossRaidBattle = v, (m, v) => m.battleLose = v,
				(m, v) => m.battleCnt = v, (m, v) => m.apRecovery = v, (m, v) => m.starBuy = v,
				(m, v) => m.challengeBattle = v,
			};
			for (int i = 0; i < counters.Length; i++) {
				AchieveManager mgr = new AchieveManager();
				// Each pass sets one counter to 5 on a fresh manager and checks type i+1 at need 5
				// (met) and need 6 (unmet); a type wired to the wrong counter fails with its
				// number in the message.
				counters[i](mgr, 5);
				DataFormAchieve goal = new DataFormAchieve { type = i + 1, needCnt = 5 };
				Assert.True(DataAchieve.IsCanComplete(goal, mgr), "type " + goal.type);
				Assert.Equal(5, DataAchieve.GetNeedCnt(goal));
				goal.needCnt = 6;
				Assert.False(DataAchieve.IsCanComplete(goal, mgr), "type " + goal.type);
				// Another type's counter does not count.
				Assert.Equal(0, DataAchieve.GetCompleteCnt(new DataFormAchieve { type = i == 0 ? 2 : 1 }, mgr));
			}

			// A goal already claimed is met no more.
			AchieveManager kills = new AchieveManager { monKill = 12 };
			// isComplete outranks the count: 12 kills against a need of 10 still gives false.
			Assert.False(DataAchieve.IsCanComplete(new DataFormAchieve { type = 4, needCnt = 10, isComplete = true }, kills));

			// A stage goal holds its stage number; it needs one step: the road reaching that stage.
			DataFormAchieve road = new DataFormAchieve { type = 24, needCnt = 10103 };
			// needCnt holds stage 10103, yet the need reported is one step. With hiStageNo at
			// 10102 the road falls short; at 10201 it has passed 10103 and counts 1 of 1.
			Assert.Equal(1, DataAchieve.GetNeedCnt(road));
			UserInfo.hiStageNo = 10102;
			Assert.False(DataAchieve.IsCanComplete(road, kills));
			UserInfo.hiStageNo = 10201;
			Assert.Equal(1, DataAchieve.GetCompleteCnt(road, kills));
			Assert.True(DataAchieve.IsCanComplete(road, kills));
			// hiStageNo is static, so it is reset before the friend checks.
			UserInfo.hiStageNo = 0;

			// Type 23 reads the friend count from GameInfo's user info, not the manager: 3 meets a
			// need of 3 but not 4.
			GameInfo.Instance.mUserInfo.mfriendCount = 3;
			Assert.True(DataAchieve.IsCanComplete(new DataFormAchieve { type = 23, needCnt = 3 }, kills));
			Assert.False(DataAchieve.IsCanComplete(new DataFormAchieve { type = 23, needCnt = 4 }, kills));
		}

		[Fact]
		public void VillageBadgeShowsWhileAMetGoalWaitsForItsClaim()
		{
			SeedPlayer().AchieveCounts["monster_kill"] = 12;
			Villiage village = Boot.Village();
			// Goal 1 is met and unclaimed, which lights the mark on both village buttons.
			Assert.True(village.btnQuest.markNew.activeSelf);
			Assert.True(village.btnAnQt.markNew.activeSelf);

			Achieve achieve = Open<Achieve>("GoToAchieve", "achieve", village);
			Slot<AchieveSlot>(achieve.grid, 1).OnClickRecieve(null);
			Engine.RunSeconds(0.5f);
			achieve.SendMessage("PopupOk");
			achieve.SendMessage("Exit");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 300));
			Engine.RunSeconds(1f);
			// The sequel (12 of 50 kills) is not met yet.
			village = UnityEngine.Object.FindObjectOfType<Villiage>();
			// With the only met goal claimed, neither button keeps its mark.
			Assert.False(village.btnQuest.markNew.activeSelf);
			Assert.False(village.btnAnQt.markNew.activeSelf);
			AssertNoExceptions();
		}
	}
}
