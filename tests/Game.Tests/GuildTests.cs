/*
 * Drives the guild screens end to end against an in-process game server. Each test seeds guilds
 * and players under a lock on server.State, enters the guild scene from the village, and sends UI
 * messages the way taps would. It then runs the engine for set times and checks the client's
 * UserInfo against the server's records. Requests are found by command number in server.Requests,
 * and the popup on screen is the first one not closed. Engine exceptions are checked at the end of
 * every test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The guild: making a guild, finding and joining one, the master's work on join
	/// requests, members and the sub-master, giving gold to the guild and growing its buffs.
	/// </summary>
	public class GuildTests
	{
		/// <summary>
		/// Set by SeedPlayer, which every test calls first, so the request helpers below read this
		/// test's server.
		/// </summary>
		GameServer.Server server;
		GameServer.User player;

		/// <summary>
		/// Boots a fresh server and adds the logged-in player with hero 1001; the nick is what the
		/// master and member labels later show.
		/// </summary>
		GameServer.User SeedPlayer(string nick = "Founder")
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, nick, 1001);
			return player;
		}

		/// <summary>From the village the player taps the guild building.</summary>
		GuildManager EnterGuild()
		{
			Villiage village = Boot.Village();
			village.gameObject.SendMessage("GoToGuild");
			// RunUntil fails the test if the guild scene is not reached within 300; the extra
			// second lets the scene finish its start-up requests before its manager is looked up.
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "guild", 300));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<GuildManager>();
		}

		/// <summary>The guild's own page, as its button opens it.</summary>
		static GuildMemberPage ShowMembers(GuildManager guild)
		{
			// The second of run time gives the page's server round trip time to fill the labels
			// before the page is returned.
			guild.OnGuildIn();
			Engine.RunSeconds(1f);
			return guild.mGuild_in;
		}

		static Popup OpenPopup()
		{
			// Closed popups can remain as objects, so the first one not closed is taken as the one
			// on screen; with none open this is null and the caller's member access throws.
			return UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		static T Open<T>() where T : PopupBase
		{
			// Also requires the component to be enabled, so a switched-off popup counts as gone;
			// tests use a null result to check that a popup has closed.
			return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(p => !p.isClosed && p.enabled);
		}

		int Sent(int cmd)
		{
			// Counts under the same lock on server.State that the tests take for every read and
			// write of server data.
			lock (server.State)
				return server.Requests.Count(r => r.Cmd == cmd);
		}

		GameServer.Request LastSent(int cmd)
		{
			// Last throws when no request with this command was sent, which fails the test at that
			// call.
			lock (server.State)
				return server.Requests.Last(r => r.Cmd == cmd);
		}

		static void AssertNoExceptions()
		{
			// The failure message joins each engine exception's message with its stack trace, so
			// the point of failure shows in the test output.
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- make a guild ----

		[Fact]
		public void PlayerMakesAGuildFromTheVillageAndSeesItAsTheirs()
		{
			// 150000 gold covers the 100000 price and leaves the 50000 checked after the guild is
			// made.
			SeedPlayer().Gold = 150000;
			GuildManager guild = EnterGuild();
			Assert.True(guild.mGuild_00.activeSelf);
			Assert.False(guild.mGuild_01.activeSelf);

			guild.SendMessage("OnShowGuildTerms");
			Engine.RunSeconds(0.5f);
			PopupGuildTerms terms = Open<PopupGuildTerms>();
			Assert.StartsWith("Guild terms", terms.txtTerm.text);
			// The confirm button stays off until the terms box is checked.
			Assert.False(terms.btnconfirm.isEnabled);
			terms.SendMessage("OnCheck");
			Assert.True(terms.btnconfirm.isEnabled);
			terms.SendMessage("OnMakeGuild");
			Engine.RunSeconds(0.5f);

			PopupGuildCreate create = Open<PopupGuildCreate>();
			// The create label ends with the price.
			Assert.EndsWith("100000", create.createlabel.text);
			create.txtGuildName.text = "Knights";
			create.SendMessage("OnMakeGuild");
			// The longer wait covers the create request and the screen refresh that follows it.
			Engine.RunSeconds(1.5f);

			Assert.Equal("Knights", LastSent(50040).Str("name"));
			UserInfo user = GameInfo.Instance.mUserInfo;
			// 150000 - 100000 = 50000 left on the client.
			Assert.Equal(50000, user.mGold);
			Assert.Equal("Knights", user.mGuild.mName);
			// Status 1 for a guild the player belongs to, where a pending join request leaves
			// status 0.
			Assert.Equal(1, user.mGuild.status);
			Assert.True(guild.mGuild_01.activeSelf);
			Assert.True(guild.mBtnGuildIn.gameObject.activeSelf);
			Assert.True(guild.mBtnGuildIn.isEnabled);
			Assert.Equal("Knights", guild.mGuildName.text);
			// The master label is the master's name after " : ".
			Assert.Equal(" : Founder", guild.mGuildMaster.text);
			Assert.Equal("Knights", guild.mMyGuildSlot.txtName.text);

			GuildMemberPage page = ShowMembers(guild);
			Assert.True(page.gameObject.activeSelf);
			Assert.Equal("Knights", page.guildName.text);
			// The master sees the delete button and no leave button; a plain member sees the
			// reverse.
			Assert.True(page.btnDelete.gameObject.activeSelf);
			Assert.False(page.btnOut.activeSelf);
			GuildMemberSlot[] members = page.memberList.GetComponentsInChildren<GuildMemberSlot>();
			Assert.Equal("Founder", Assert.Single(members).txtName.text);
			Assert.True(members[0].masterTag.gameObject.activeSelf);
			lock (server.State)
				Assert.Equal(player.UserNo, server.State.Guilds.Values.Single().MasterUserNo);
			AssertNoExceptions();
		}

		[Fact]
		public void MakeGuildScreenRefusesATakenNameThenMakesTheGuild()
		{
			SeedPlayer("Hana").Gold = 150000;
			lock (server.State)
			{
				player.Heroes[0].Level = 30;
				// A guild with this name already belongs to another player, so the first try must
				// be refused.
				server.State.AddGuild(server.State.AddPlayer("mid-ken", "Ken", 1002), "Wolves");
			}
			GuildManager guild = EnterGuild();
			guild.SendMessage("OnMakeGuild");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "makeGuild", 300));
			Engine.RunSeconds(1f);
			MakeGuildManager make = UnityEngine.Object.FindObjectOfType<MakeGuildManager>();
			UserInfo user = GameInfo.Instance.mUserInfo;

			make.txtGuildName.text = "Wolves";
			make.SendMessage("OnMakeGuild");
			Engine.RunSeconds(1f);
			Assert.Equal("ギルドがすでにあります。", OpenPopup().txt.text);
			// The clash is refused with no guild set on the client and no gold taken.
			Assert.Null(user.mGuild);
			Assert.Equal(150000, user.mGold);
			OpenPopup().OkClick();

			make.txtGuildName.text = "Knights";
			make.SendMessage("OnMakeGuild");
			// A free name leaves the make-guild scene and comes back to the guild scene.
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "guild", 300));
			Engine.RunSeconds(1.5f);
			guild = UnityEngine.Object.FindObjectOfType<GuildManager>();
			Assert.Equal(50000, user.mGold);
			Assert.Equal("Knights", guild.mGuildName.text);
			Assert.True(guild.mBtnGuildIn.gameObject.activeSelf);
			lock (server.State)
				Assert.Equal(player.GuildNo, server.State.FindGuildByName("Knights").GuildNo);
			AssertNoExceptions();
		}

		// ---- find and join another player's guild, then cancel ----

		[Fact]
		public void PlayerFindsAGuildAsksToJoinAndCancels()
		{
			SeedPlayer("Rookie");
			GameServer.Guild knights, wolves;
			lock (server.State)
			{
				GameServer.State s = server.State;
				knights = s.AddGuild(s.AddPlayer("mid-hana", "Hana", 1002), "Knights");
				wolves = s.AddGuild(s.AddPlayer("mid-ken", "Ken", 1003), "Wolves");
				// Higher exp puts this guild first in the list, which sets both the row order and
				// the guild shown at the top.
				wolves.Exp = 50;
			}
			GuildManager guild = EnterGuild();
			GuildSlot[] rows = guild.mGuildList_00.GetComponentsInChildren<GuildSlot>();
			Assert.Equal(new[] { "Wolves", "Knights" }, rows.Select(r => r.txtName.text));
			Assert.Equal("Wolves", guild.mGuildName.text);
			Assert.Equal("1/1", guild.pageLabel.text);

			guild.SendMessage("OnFindGuild");
			Engine.RunSeconds(0.5f);
			PopupFindGuild find = Open<PopupFindGuild>();
			find.txtName.text = "Knights";
			find.OkClick();
			Engine.RunSeconds(1f);
			// The search sends the typed name; the list shrinks to the one match on a single page.
			Assert.Equal("Knights", LastSent(50070).Str("name"));
			Assert.Equal("Knights", Assert.Single(guild.mGuildList_00.GetComponentsInChildren<GuildSlot>()).txtName.text);
			Assert.Single(guild.mGuildList_00.GetComponentsInChildren<PageSlot>());
			Assert.Equal("Knights", guild.mGuildName.text);
			Assert.Equal(" : Hana", guild.mGuildMaster.text);

			guild.SendMessage("OnJoinGuild");
			Engine.RunSeconds(0.5f);
			Assert.Equal("このギルドに加入を申請しますか？", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Engine.RunSeconds(1.5f);
			// The join request names the guild, and the server holds the player only as a waiting
			// applicant, not a member.
			Assert.Equal(knights.GuildNo, LastSent(50050).Long("guild_no"));
			lock (server.State)
				Assert.Equal(new[] { player.UserNo }, knights.Awaiters);
			UserInfo user = GameInfo.Instance.mUserInfo;
			// Status 0 marks the request as pending: the own-guild slot shows its status mark and
			// a cancel button in place of the enter button.
			Assert.Equal(0, user.mGuild.status);
			Assert.True(guild.mGuild_01.activeSelf);
			Assert.True(guild.mBtnGuildCancel.gameObject.activeSelf);
			Assert.True(guild.mBtnGuildCancel.isEnabled);
			Assert.False(guild.mBtnGuildIn.gameObject.activeSelf);
			Assert.Equal("Knights", guild.mMyGuildSlot.txtName.text);
			Assert.True(guild.mMyGuildSlot.status.activeSelf);

			guild.SendMessage("OnJoinCancel");
			Engine.RunSeconds(0.5f);
			OpenPopup().OkClick();
			Engine.RunSeconds(1.5f);
			// Cancelling empties the guild's waiting list and clears the client guild, which
			// brings back the no-guild view.
			Assert.Equal(knights.GuildNo, LastSent(50055).Long("guild_no"));
			lock (server.State)
				Assert.Empty(knights.Awaiters);
			Assert.Null(user.mGuild);
			Assert.True(guild.mGuild_00.activeSelf);
			Assert.False(guild.mGuild_01.activeSelf);
			AssertNoExceptions();
		}

		// ---- the master accepts a player waiting to join ----

		[Fact]
		public void MasterAcceptsAPlayerWaitingToJoin()
		{
			SeedPlayer("Hana");
			GameServer.Guild knights;
			GameServer.User ken;
			lock (server.State)
			{
				GameServer.State s = server.State;
				knights = s.AddGuild(player, "Knights");
				ken = s.AddPlayer("mid-ken", "Ken", 1002);
				// The waiting applicant is what the wait button on the member page counts.
				s.AddGuildAwaiter(knights, ken);
			}
			GuildManager guild = EnterGuild();
			Assert.True(guild.mBtnGuildIn.isEnabled);
			GuildMemberPage page = ShowMembers(guild);
			Assert.True(page.waitButton.gameObject.activeSelf);
			Assert.Equal("加入申請 1件", page.waitButton.message.text);
			Assert.True(page.waitButton.btnwait.isEnabled);
			// Until accepted, the applicant is not among the member slots.
			Assert.Single(page.memberList.GetComponentsInChildren<GuildMemberSlot>());

			page.SendMessage("OnGetWaitList");
			Engine.RunSeconds(1f);
			PopupWaitMember wait = Open<PopupWaitMember>();
			WaitMemberSlot slot = Assert.Single(wait.memberList.GetComponentsInChildren<WaitMemberSlot>());
			Assert.Equal("Ken", slot.txtName.text);
			slot.SendMessage("Accept");
			Engine.RunSeconds(0.5f);
			Assert.Equal("このプレイヤーをギルドに迎えますか？", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Engine.RunSeconds(1f);
			// The accept request carries the applicant's user number.
			Assert.Equal(ken.UserNo, LastSent((int)CMD.GUILD_MEMBER_ACCEPT).Long("target_user_no"));
			// Once answered, both buttons of the slot are off.
			Assert.False(slot.btnAccept.isEnabled);
			Assert.False(slot.btnReject.isEnabled);
			// The client counts move at once: members 1 + 1 = 2 and waiting 1 - 1 = 0.
			Assert.Equal(2, GameInfo.Instance.mUserInfo.mGuild.mMemberCount);
			Assert.Equal(0, GameInfo.Instance.mUserInfo.mGuild.awaitCount);
			lock (server.State)
			{
				Assert.Equal(knights.GuildNo, ken.GuildNo);
				Assert.Empty(knights.Awaiters);
			}

			wait.SendMessage("OnClose");
			Engine.RunSeconds(1f);
			// Closing the wait popup refreshes the member page; the names are sorted so the check
			// does not rest on slot order.
			Assert.Equal(new[] { "Hana", "Ken" }, page.memberList.GetComponentsInChildren<GuildMemberSlot>().Select(m => m.txtName.text).OrderBy(n => n));
			Assert.Equal("加入申請はありません", page.waitButton.message.text);
			// Member count over the guild's capacity, 2 of 20.
			Assert.Equal(" : 2/20", page.txtGuildMember.text);
			AssertNoExceptions();
		}

		// ---- give gold to the guild and grow a buff ----

		[Fact]
		public void MemberGivesGoldToTheGuildAndGrowsABuff()
		{
			SeedPlayer("Hana").Gold = 200000;
			GameServer.Guild knights;
			lock (server.State)
				knights = server.State.AddGuild(player, "Knights");
			GuildManager guild = EnterGuild();
			GuildMemberPage page = ShowMembers(guild);
			Assert.Equal("1", page.txtGuildLevel.text);

			page.SendMessage("OnGuildUpgrade");
			Engine.RunSeconds(0.5f);
			PopupUpgradeGuild upgrade = Open<PopupUpgradeGuild>();
			// Pledging takes the gold on the client at once, before any request: 200000 - 100000 =
			// 100000.
			upgrade.SendMessage("On100000");
			UserInfo user = GameInfo.Instance.mUserInfo;
			Assert.Equal(100000, user.mGold);
			// The guild gains one exp per 1000 gold pledged, so 100000 shows as +100.
			Assert.Equal("(+100)", upgrade.txtAddExp.text);
			upgrade.OkClick();
			Engine.RunSeconds(1f);
			Assert.Equal(100000, LastSent(50170).Int("gold"));
			Assert.Equal("Knightsがギルドレベル2になりました！", OpenPopup().txt.text);
			// Gold stays at 100000 after the request, since it was taken when pledged.
			Assert.Equal(100000, user.mGold);
			Assert.Equal(2, user.mGuild.Level);
			Assert.Equal("2", page.txtGuildLevel.text);
			// 100 exp reaches level 2 with nothing into it yet, shown over level 2's span of 200.
			Assert.Equal("0/200", page.txtGuildExpValue.text);
			OpenPopup().OkClick();
			upgrade.SendMessage("OnCancel");
			Engine.RunSeconds(0.5f);
			// Cancelling after a sent pledge gives nothing back.
			Assert.Equal(100000, user.mGold);

			// Buff 1 is at level 0 of its max level 1.
			Assert.Equal("Lv 0/1", page.guildBuff.buttons[0].labelLevel.text);
			// The buff button's GameObject tells the handler which buff to grow.
			page.SendMessage("OnBuffLevelUp", page.guildBuff.buttons[0].gameObject);
			Engine.RunSeconds(1f);
			PopupUpgradeGuildBuff buff = Open<PopupUpgradeGuildBuff>();
			Assert.Equal("+10000", buff.txtbtnGold2.text);
			Assert.Equal("0/500", buff.txtGuildExp.text);
			buff.SendMessage("On10000");
			// For a buff, 10000 gold shows as 1,000 exp; the OK button turns on only after a frame
			// has run.
			Assert.Equal("(+1,000)", buff.txtAddExp.text);
			Engine.RunFrames(1);
			Assert.True(buff.btnOk.isEnabled);
			buff.OkClick();
			Engine.RunSeconds(1f);
			GameServer.Request grow = LastSent((int)CMD.GUILD_BUFF_UP);
			// Buff index 0 is sent as type 1.
			Assert.Equal(1, grow.Int("type"));
			Assert.Equal(10000, grow.Int("gold"));
			Assert.Equal("成功！バフのレベルが上がりました！", OpenPopup().txt.text);
			// 100000 - 10000 = 90000.
			Assert.Equal(90000, user.mGold);
			Assert.Equal(1, user.mGuild.mBuff.bufLevel[0]);
			Assert.Equal("Lv 1/1", page.guildBuff.buttons[0].labelLevel.text);
			lock (server.State)
			{
				Assert.Equal(1, knights.BuffLevel[0]);
				Assert.Equal(2, knights.Level);
			}
			// At the max level, the message's OK closes the buff popup too.
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Null(Open<PopupUpgradeGuildBuff>());
			AssertNoExceptions();
		}

		// ---- members and roles ----

		[Fact]
		public void MasterNamesASubMasterAndRemovesAMember()
		{
			SeedPlayer("Hana");
			GameServer.Guild knights;
			GameServer.User ken;
			lock (server.State)
			{
				GameServer.State s = server.State;
				knights = s.AddGuild(player, "Knights");
				ken = s.AddPlayer("mid-ken", "Ken", 1002);
				s.JoinGuild(knights, ken);
			}
			GuildManager guild = EnterGuild();
			GuildMemberPage page = ShowMembers(guild);
			GuildMemberSlot kenSlot = page.memberList.GetComponentsInChildren<GuildMemberSlot>().Single(m => m.txtName.text == "Ken");

			kenSlot.SendMessage("OnSelectMember");
			Engine.RunSeconds(1f);
			PopupGuildMemberInfo info = Open<PopupGuildMemberInfo>();
			// Opened by the master, the info popup shows the master controls with the button to
			// name a sub-master.
			Assert.True(info.goMaster.activeSelf);
			Assert.True(info.btnSetSubMaster.activeSelf);
			info.SendMessage("OnSetSubMaster");
			Engine.RunSeconds(0.5f);
			OpenPopup().OkClick();
			Engine.RunSeconds(1f);
			Assert.Equal(ken.UserNo, LastSent(50150).Long("target_user_no"));
			Assert.Equal(ken.UserNo, GameInfo.Instance.mUserInfo.mGuild.SubMasterNo);
			// After naming, the popup swaps to the dismiss button.
			Assert.True(info.btnFireSubMaster.activeSelf);
			lock (server.State)
				Assert.Equal(ken.UserNo, knights.SubMasterUserNo);

			// The sub-master must be dismissed before being removed.
			info.SendMessage("OnMemberOut");
			Engine.RunSeconds(0.5f);
			Assert.Equal("サブマスターは解任してから追放してください。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			// No removal request is sent while the member is sub-master.
			Assert.Equal(0, Sent(50100));

			info.SendMessage("OnFireSubMaster");
			Engine.RunSeconds(0.5f);
			OpenPopup().OkClick();
			Engine.RunSeconds(1f);
			// 0 means the guild has no sub-master.
			Assert.Equal(0L, GameInfo.Instance.mUserInfo.mGuild.SubMasterNo);
			info.SendMessage("OnMemberOut");
			Engine.RunSeconds(0.5f);
			OpenPopup().OkClick();
			Engine.RunSeconds(1.5f);
			Assert.Equal(ken.UserNo, LastSent(50100).Long("target_user_no"));
			// Removing a member closes the info popup and the page drops that member's slot.
			Assert.Null(Open<PopupGuildMemberInfo>());
			Assert.Equal("Hana", Assert.Single(page.memberList.GetComponentsInChildren<GuildMemberSlot>()).txtName.text);
			lock (server.State)
			{
				Assert.Equal(0L, ken.GuildNo);
				Assert.Equal(new[] { player.UserNo }, knights.Members);
			}
			AssertNoExceptions();
		}

		// ---- rules ----

		[Fact]
		public void GuildExpShowsTheExpInsideTheLevelOverTheLevelsSpan()
		{
			SeedPlayer("Hana");
			lock (server.State)
			{
				GameServer.Guild knights = server.State.AddGuild(player, "Knights");
				knights.Level = 2;
				knights.Exp = 150;
				// Level 2 at 150 exp is 150 - 100 = 50 into a 200 span; a max level of 5 caps the
				// guild.
				knights.MaxLevel = 5;
			}
			GuildManager guild = EnterGuild();
			GuildMemberPage page = ShowMembers(guild);
			// Level 2 runs from 100 to 300 exp (guild_per_level_info).
			Assert.Equal("50/200", page.txtGuildExpValue.text);
			// The slider is 50 / 200 = 0.25.
			Assert.Equal(0.25f, page.sliGuildExp.sliderValue);
			Assert.Equal("5", page.txtGuildMaxLevel.text);

			GuildInfo g = page.guild;
			// 60 lies below level 2's start of 100, and the view gives 0 rather than a negative
			// value.
			Assert.Equal(0, g.GetGuildExpView(2, 60));
			// Level 1 spans 0 to 100.
			Assert.Equal(100, g.GetGuildMaxExpView(1));
			// Past the table's last level the span is the last threshold; at the max level it is 0.
			Assert.Equal(1500, g.GetGuildMaxExpView(6));
			Assert.Equal(0, g.GetGuildMaxExpView(5, 5));
			Assert.Equal(500, g.GetGuildMaxExpView(5, 6));

			g.Level = 5;
			g.Exp = 1600;
			page.updateGuildInfo();
			// At level 5 with 5 as the max, 1600 exp shows as 600, so level 5 starts at 1000; the
			// span is 0 and the slider stays at 0.
			Assert.Equal("600/0", page.txtGuildExpValue.text);
			Assert.Equal(0f, page.sliGuildExp.sliderValue);
			AssertNoExceptions();
		}

		[Fact]
		public void ABuffAtItsMaxLevelTakesNoMoreGrowth()
		{
			// Before any server data a buff's level and max level are both 0.
			Assert.True(new GuildInfo().mBuff.IsMaxLevel(0));

			// Buff index 1 is full at 1 of 1, and index 0 has room at 0 of 2.
			SeedPlayer("Hana").Gold = 200000;
			lock (server.State)
			{
				GameServer.Guild knights = server.State.AddGuild(player, "Knights");
				knights.BuffLevel[1] = 1;
				knights.MaxBuffLevel[1] = 1;
				knights.MaxBuffLevel[0] = 2;
			}
			GuildManager guild = EnterGuild();
			GuildInfo.GuildBuff buff = GameInfo.Instance.mUserInfo.mGuild.mBuff;
			Assert.False(buff.IsMaxLevel(0));
			Assert.True(buff.IsMaxLevel(1));

			GuildMemberPage page = ShowMembers(guild);
			Assert.Equal("Lv 1/1", page.guildBuff.buttons[1].labelLevel.text);
			page.SendMessage("OnBuffLevelUp", page.guildBuff.buttons[1].gameObject);
			Engine.RunSeconds(0.5f);
			// A full buff is refused on the client: no popup opens and no buff info request is
			// sent.
			Assert.Equal("このバフは最大レベルです。", OpenPopup().txt.text);
			Assert.Null(Open<PopupUpgradeGuildBuff>());
			Assert.Equal(0, Sent((int)CMD.GUILD_BUFF_INFO));
			OpenPopup().OkClick();

			// Buff 1 (level 0 of 2) opens; the OK button stays off until gold is pledged.
			page.SendMessage("OnBuffLevelUp", page.guildBuff.buttons[0].gameObject);
			Engine.RunSeconds(1f);
			PopupUpgradeGuildBuff popup = Open<PopupUpgradeGuildBuff>();
			Assert.False(popup.btnOk.isEnabled);
			popup.SendMessage("On100000");
			Engine.RunFrames(1);
			Assert.True(popup.btnOk.isEnabled);
			popup.OkClick();
			Engine.RunSeconds(1f);
			// 10000 exp passes level 2's end, but the level stops at the max level 2.
			Assert.Equal(2, buff.bufLevel[0]);
			Assert.True(buff.IsMaxLevel(0));
			Assert.Equal("Lv 2/2", page.guildBuff.buttons[0].labelLevel.text);
			// At the max level the popup's exp shows 0/0.
			Assert.Equal("0/0", popup.txtGuildExp.text);
			AssertNoExceptions();
		}

		[Fact]
		public void WithoutEnoughGoldNoGuildIsMadeAndNoGoldIsGiven()
		{
			// 90000 gold is 10000 short of the 100000 price.
			SeedPlayer("Hana").Gold = 90000;
			lock (server.State)
				player.Heroes[0].Level = 30;
			GuildManager guild = EnterGuild();
			UserInfo user = GameInfo.Instance.mUserInfo;

			// The make button checks the price before leaving for the make-guild screen.
			guild.SendMessage("OnMakeGuild");
			Engine.RunSeconds(0.5f);
			Assert.Equal("ギルドを作るには100000ゴールドが必要です。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			// The make-guild scene is never requested.
			Assert.DoesNotContain("makeGuild", Engine.RequestedScenes);

			// The create popup leaves it to the server, which answers with the price.
			guild.OnCreateGuild();
			Engine.RunSeconds(0.5f);
			PopupGuildCreate create = Open<PopupGuildCreate>();
			create.txtGuildName.text = "Knights";
			create.SendMessage("OnMakeGuild");
			Engine.RunSeconds(1f);
			// One create request is sent and refused; gold and guild stay as they were, and the
			// create popup stays open under the message.
			Assert.Equal(1, Sent(50040));
			Assert.Equal("ギルドを作るには100000ゴールドが必要です。", OpenPopup().txt.text);
			Assert.Null(user.mGuild);
			Assert.Equal(90000, user.mGold);
			Assert.Same(create, Open<PopupGuildCreate>());
			lock (server.State)
				Assert.Empty(server.State.Guilds);
			OpenPopup().OkClick();
			create.SendMessage("OnCancel");
			Engine.RunSeconds(0.5f);

			// In a guild, the gold buttons take only what the player holds, and cancel gives it back.
			lock (server.State)
				server.State.AddGuild(player, "Knights");
			// Refresh(true) reloads the view after the guild was added on the server alone.
			guild.Refresh(true);
			Engine.RunSeconds(1f);
			ShowMembers(guild).SendMessage("OnGuildUpgrade");
			Engine.RunSeconds(0.5f);
			PopupUpgradeGuild upgrade = Open<PopupUpgradeGuild>();
			upgrade.SendMessage("On100000");
			// 100000 is more than the 90000 held, so nothing is taken and the shop is offered.
			Assert.Equal("ゴールドが足りません。ショップへ行きますか？", OpenPopup().txt.text);
			Assert.Equal(90000, user.mGold);
			OpenPopup().CancelClick();
			upgrade.SendMessage("On10000");
			upgrade.SendMessage("On10000");
			// Two pledges of 10000 take 20000 on the client: 90000 - 20000 = 70000.
			Assert.Equal(70000, user.mGold);
			Assert.Equal("20000", upgrade.txtAmount.text);
			upgrade.SendMessage("OnCancel");
			Engine.RunSeconds(0.5f);
			// Cancel gives the 20000 back, and no donation request was ever sent.
			Assert.Equal(90000, user.mGold);
			Assert.Equal(0, Sent(50170));
			AssertNoExceptions();
		}

		[Fact]
		public void GuildPasswordIsSentAsBase64OfSha256()
		{
			SeedPlayer("Hana");
			GameServer.Guild knights;
			lock (server.State)
			{
				knights = server.State.AddGuild(player, "Knights");
				// Three buff points, one spent on each max-level raise.
				knights.BuffPoint = 3;
			}
			string hash;
			// The expected value is SHA-256 over the UTF-8 bytes of the password, written as
			// Base64.
			using (var sha = System.Security.Cryptography.SHA256.Create())
				hash = Convert.ToBase64String(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes("pass1234")));

			GuildManager guild = EnterGuild();
			GuildMemberPage page = ShowMembers(guild);
			page.SendMessage("OnChangePwd");
			Engine.RunSeconds(0.5f);
			PopupChangeGuildPw change = Open<PopupChangeGuildPw>();
			change.txtPWNew1.text = "pass1234";
			change.txtPWNew2.text = "pass1234";
			change.OkClick();
			Engine.RunSeconds(1f);
			// Both the request and the stored password hold the hash, not the typed text.
			Assert.Equal(hash, LastSent(50130).Str("pwd"));
			lock (server.State)
				Assert.Equal(hash, knights.Password);
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);

			// Raising a buff's max level asks for the password; a wrong one is refused.
			page.SendMessage("OnSetBuff");
			Engine.RunSeconds(0.5f);
			PopupSetGuildBuff set = Open<PopupSetGuildBuff>();
			Assert.Equal("3", set.buffPoint.text);
			set.SendMessage("OnSetBuff", set.buffList[0].btnUp.gameObject);
			Engine.RunSeconds(0.5f);
			Assert.Equal("バフポイント1でこのバフの最大レベルを上げますか？", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			PopupGetGuildPw pw = Open<PopupGetGuildPw>();
			pw.txtPW.text = "pass123";
			pw.OkClick();
			Engine.RunSeconds(1f);
			// A wrong password is still sent as a hash, but of the wrong text, so the server
			// refuses it.
			Assert.NotEqual(hash, LastSent(50190).Str("pwd"));
			Assert.Equal("ギルドパスワードが違います。", OpenPopup().txt.text);
			OpenPopup().OkClick();

			// The raise is asked again from the start; the refused try used no point.
			set.SendMessage("OnSetBuff", set.buffList[0].btnUp.gameObject);
			Engine.RunSeconds(0.5f);
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			pw = Open<PopupGetGuildPw>();
			pw.txtPW.text = "pass1234";
			pw.OkClick();
			Engine.RunSeconds(1f);
			GameServer.Request up = LastSent(50190);
			Assert.Equal(hash, up.Str("pwd"));
			// Type 1 is buff index 0, the attack buff.
			Assert.Equal(1, up.Int("type"));
			Assert.Equal("攻撃バフの最大レベルが2になりました。", OpenPopup().txt.text);
			Assert.Equal("Lv 0/2", set.buffList[0].level.text);
			// 3 - 1 = 2 points left; the buff's level stays 0 under the new max of 2.
			Assert.Equal("2", set.buffPoint.text);
			lock (server.State)
				Assert.Equal(2, knights.MaxBuffLevel[0]);
			OpenPopup().OkClick();
			set.SendMessage("OnClose");
			Engine.RunSeconds(0.5f);
			// The member page's buff button shows the new max level once the popup closes.
			Assert.Equal("Lv 0/2", page.guildBuff.buttons[0].labelLevel.text);
			AssertNoExceptions();
		}

		[Fact]
		public void AMemberLeavesAndTheMasterDisbandsAGuildOnlyWhenAlone()
		{
			SeedPlayer("Ken");
			GameServer.Guild knights;
			GameServer.User hana;
			lock (server.State)
			{
				GameServer.State s = server.State;
				hana = s.AddPlayer("mid-hana", "Hana", 1002);
				knights = s.AddGuild(hana, "Knights");
				s.JoinGuild(knights, player);
			}
			GuildManager guild = EnterGuild();
			GuildMemberPage page = ShowMembers(guild);
			// A plain member sees leave, not delete, and no wait-list button.
			Assert.True(page.btnOut.activeSelf);
			Assert.False(page.btnDelete.gameObject.activeSelf);
			Assert.False(page.waitButton.gameObject.activeSelf);
			page.SendMessage("OnWithdraw");
			Engine.RunSeconds(0.5f);
			OpenPopup().OkClick();
			Engine.RunSeconds(1.5f);
			Assert.Equal(knights.GuildNo, LastSent(50110).Long("guild_no"));
			Assert.Null(GameInfo.Instance.mUserInfo.mGuild);
			// Leaving closes the member page and brings back the no-guild view.
			Assert.False(page.gameObject.activeSelf);
			Assert.True(guild.mGuild_00.activeSelf);
			lock (server.State)
			{
				Assert.Equal(new[] { hana.UserNo }, knights.Members);
				// The master is now Ken, with Hana still in the guild.
				knights.MasterUserNo = player.UserNo;
				knights.Members.Add(player.UserNo);
				player.GuildNo = knights.GuildNo;
			}

			// Refresh(true) reloads the guild after the master was changed on the server alone.
			guild.Refresh(true);
			Engine.RunSeconds(1f);
			ShowMembers(guild);
			Assert.True(page.btnDelete.gameObject.activeSelf);
			page.SendMessage("OnGuildDelete");
			Engine.RunSeconds(0.5f);
			Open<PopupGuildDeleteInfo>().OkClick();
			Engine.RunSeconds(1f);
			// With another member still in, the server refuses to disband and the client keeps its
			// guild.
			Assert.Equal("メンバーがいるギルドは解散できません。", OpenPopup().txt.text);
			Assert.NotNull(GameInfo.Instance.mUserInfo.mGuild);
			OpenPopup().OkClick();

			lock (server.State)
			{
				knights.Members.Remove(hana.UserNo);
				hana.GuildNo = 0;
			}
			page.SendMessage("OnGuildDelete");
			Engine.RunSeconds(0.5f);
			Open<PopupGuildDeleteInfo>().OkClick();
			Engine.RunSeconds(1.5f);
			// Two delete requests in all: the refused one and this one.
			Assert.Equal(2, Sent(50060));
			Assert.Null(GameInfo.Instance.mUserInfo.mGuild);
			Assert.True(guild.mGuild_00.activeSelf);
			lock (server.State)
				Assert.Empty(server.State.Guilds);
			AssertNoExceptions();
		}

		[Fact]
		public void GuildGiftWaitsItsCoolTimeAndTheMessageShowsToMembers()
		{
			SeedPlayer("Hana");
			GameServer.User ken;
			lock (server.State)
			{
				GameServer.State s = server.State;
				GameServer.Guild knights = s.AddGuild(player, "Knights");
				ken = s.AddPlayer("mid-ken", "Ken", 1002);
				s.JoinGuild(knights, ken);
			}
			GuildManager guild = EnterGuild();
			GuildMemberPage page = ShowMembers(guild);
			Assert.True(page.btnGuildGift.isEnabled);
			page.SendMessage("OnSendGiftAll");
			Engine.RunSeconds(0.5f);
			Assert.Equal("ギルドメンバー全員にギフトを送りますか？", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Engine.RunSeconds(1f);
			Assert.Equal(1, Sent(50210));
			// After sending, the gift button turns off and the wait until the next gift shows as
			// one day.
			Assert.False(page.btnGuildGift.isEnabled);
			Assert.Equal("1日", page.txtGiftSendRemainTime.text);
			lock (server.State)
				Assert.Single(ken.Mails);

			page.SendMessage("OnSendGiftAll");
			Engine.RunSeconds(0.5f);
			Assert.Equal("次のギルドギフトはまだ送れません。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			// The second try is stopped on the client: still one gift request.
			Assert.Equal(1, Sent(50210));

			page.SendMessage("OnChangeMessage");
			Engine.RunSeconds(0.5f);
			PopupChangeGuildMsg msg = Open<PopupChangeGuildMsg>();
			msg.txtMessage.text = "Raid at nine";
			msg.OkClick();
			Engine.RunSeconds(1f);
			Assert.Equal("Raid at nine", LastSent(50120).Str("message"));
			// The page shows the new message as soon as the request returns.
			Assert.Equal("Raid at nine", page.txtGuildMessage.text);

			// The next visit reads the message and the gift time back from the server.
			guild.mGuild_in.SendMessage("OnClose");
			Engine.RunSeconds(1f);
			ShowMembers(guild);
			Assert.Equal("Raid at nine", page.txtGuildMessage.text);
			// Reopened, the gift button stays off, as read back from the server.
			Assert.False(page.btnGuildGift.isEnabled);
			AssertNoExceptions();
		}

		[Fact]
		public void GuildListShowsThirtyAPageAndFollowsTheServersPage()
		{
			SeedPlayer("Hana");
			lock (server.State)
			{
				GameServer.State s = server.State;
				for (int i = 0; i < 34; i++)
					s.AddGuild(s.AddPlayer("mid-" + i, "Master" + i, 1001), "Guild" + i).Exp = i;
				s.AddGuild(player, "Knights").Exp = 20;
			}
			GuildManager guild = EnterGuild();
			// 35 guilds at 30 a page make two pages.
			Assert.Equal("1/2", guild.pageLabel.text);
			Assert.Equal(30, guild.mGuildList_01.GetComponentsInChildren<GuildSlot>().Length);
			// On the first page the back arrow is off and the forward arrow on.
			Assert.Equal("ui_big_arrow_l_dis_l2", guild.buttonPrev.GetComponent<UISprite>().spriteName);
			Assert.Equal("ui_big_arrow_r_up_l2", guild.buttonNext.GetComponent<UISprite>().spriteName);
			// 13 guilds have more exp than Knights.
			Assert.Equal(14, GameInfo.Instance.mUserInfo.mGuild.Rank);
			// Exp 21 through 33 beat the player's 20, which puts the guild 14th.
			Assert.Equal("14", guild.mMyGuildSlot.rank.txtRank.text);

			guild.OnNextPage();
			Engine.RunSeconds(1f);
			Assert.Equal("2/2", guild.pageLabel.text);
			// The second page holds the remaining 35 - 30 = 5.
			Assert.Equal(5, guild.mGuildList_01.GetComponentsInChildren<GuildSlot>().Length);
			Assert.Equal("ui_big_arrow_r_dis_l2", guild.buttonNext.GetComponent<UISprite>().spriteName);
			guild.OnNextPage();
			Engine.RunSeconds(0.5f);
			// Next on the last page sends nothing: two list requests, the first load and the page
			// turn.
			Assert.Equal(2, Sent(50000));

			// Sorting by rank starts again from the first page; rows then show the guild points.
			guild.mToggleSort.isChecked = true;
			guild.SendMessage("OnSortGuild");
			Engine.RunSeconds(1f);
			Assert.Equal(1, LastSent(50000).Int("type"));
			// Sorting asks for type 1 from page 0.
			Assert.Equal(0, LastSent(50000).Int("page_no"));
			Assert.Equal("1/2", guild.pageLabel.text);
			// Guild33, with the highest exp, heads the sorted list.
			Assert.Equal("Guild33", guild.mGuildList_01.GetComponentsInChildren<GuildSlot>()[0].txtName.text);
			Assert.Equal("Knights", guild.mGuildName.text);
			AssertNoExceptions();
		}

		[Fact]
		public void ResettingBuffMaxLevelsCostsStarsAndGivesThePointsBack()
		{
			SeedPlayer("Hana").Star = 40;
			GameServer.Guild knights;
			lock (server.State)
			{
				knights = server.State.AddGuild(player, "Knights");
				// The stored password is made with the popup's own SetSha256, so the typed one
				// matches it.
				knights.Password = PopupGetGuildPw.SetSha256("pass1234");
				knights.MaxBuffLevel[0] = 3;
				knights.BuffLevel[0] = 2;
				// Buff 0 stands at level 2 of 3, with 2 points spent on its max level.
				knights.BuffPointSpent = 2;
			}
			GuildManager guild = EnterGuild();
			ShowMembers(guild).SendMessage("OnSetBuff");
			Engine.RunSeconds(0.5f);
			PopupSetGuildBuff set = Open<PopupSetGuildBuff>();
			Assert.Equal("Lv 2/3", set.buffList[0].level.text);

			// The reset costs the stars of product guild.0001 (50); short of them, the shop is offered.
			set.SendMessage("OnInitBuff");
			Engine.RunSeconds(0.5f);
			// 40 stars are short of the 50 price; cancelling leaves no password popup.
			Assert.Equal("スターが足りません。スターを購入しますか？", OpenPopup().txt.text);
			OpenPopup().CancelClick();
			Assert.Null(Open<PopupGetGuildPw>());

			GameInfo.Instance.mUserInfo.mStar = 100;
			lock (server.State)
				player.Star = 100;
			set.SendMessage("OnInitBuff");
			Engine.RunSeconds(0.5f);
			Assert.Equal("スター50個で全バフの最大レベルを初期化しますか？使ったバフポイントは戻ります。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			PopupGetGuildPw pw = Open<PopupGetGuildPw>();
			pw.txtPW.text = "pass1234";
			pw.OkClick();
			Engine.RunSeconds(1f);
			Assert.Equal("バフを初期化しました。", OpenPopup().txt.text);
			// 100 - 50 = 50 stars.
			Assert.Equal(50, GameInfo.Instance.mUserInfo.mStar);
			// The 2 spent points come back, on screen and on the server.
			Assert.Equal("2", set.buffPoint.text);
			// The max level goes back to 0 and the level with it.
			Assert.Equal("Lv 0/0", set.buffList[0].level.text);
			lock (server.State)
			{
				Assert.Equal(0, knights.MaxBuffLevel[0]);
				Assert.Equal(2, knights.BuffPoint);
			}
			AssertNoExceptions();
		}
	}
}
