using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The village hub: the screen and its buttons, the badges, the top bar with the AP
	/// refill, and the notices.
	/// </summary>
	public class VillageTests
	{
		GameServer.Server server;
		GameServer.User player;

		/// <summary>A registered player (hero 1001) who has finished the tutorial.</summary>
		GameServer.User SeedPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Villager", 1001);
			return player;
		}

		/// <summary>
		/// The player starts the game and logs in with LINE; the post-login load ends at its banner,
		/// which the player taps (a tap before the banner is up is ignored), and the village opens.
		/// </summary>
		Villiage EnterVillage()
		{
			if (server == null) SeedPlayer();
			return Boot.Village();
		}

		/// <summary>Back in the village from a feature screen.</summary>
		static Villiage ReturnToVillage()
		{
			Engine.LoadScene("village");
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<Villiage>();
		}

		static Popup OpenPopup()
		{
			return UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		int Sent(int cmd)
		{
			lock (server.State)
				return server.Requests.Count(r => r.Cmd == cmd);
		}

		static void AssertNoExceptions()
		{
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- the village and its buttons ----

		[Fact]
		public void VillageOpensAndEachButtonOpensItsScreen()
		{
			// The raid's button wants a running raid (the server opens one from its settings) and a level-10 hero.
			SeedPlayer().Heroes[0].Level = 10;
			Villiage village = EnterVillage();
			Assert.Equal("loading", Engine.SceneHistory[Engine.SceneHistory.Count - 3]);
			Assert.True(village.avatarManager.vilAvatar[3].IsHaveAvatar());

			// The player taps each button of the village.
			string[][] buttons = {
				new[] { "btnHeroSelect", "heroSelect" }, new[] { "AT vbutton Button_inn", "inn" },
				new[] { "vbutton Button_mershop", "MerShop" }, new[] { "btnEcolShop", "EcolShop" },
				new[] { "btnField", "Field" }, new[] { "btnFriend", "Friend" },
				new[] { "btnGuild", "guild" }, new[] { "btnAchieve", "achieve" }, new[] { "btnAnQt", "achieve" },
				new[] { "btnQuest", "quest" }, new[] { "btnMessage", "message" }, new[] { "btnMenu", "message" },
				new[] { "btnColosseum", "colosseum" }, new[] { "btnBossRaid", "bossRaid" },
				new[] { "btnChallenge", "bossRaid_challenge" },
			};
			foreach (string[] b in buttons)
			{
				int before = Engine.RequestedScenes.Count;
				UICamera.Click(village.transform.Find(b[0]).gameObject);
				Assert.True(Engine.RunUntil(() => Engine.RequestedScenes.Count == before + 2, 300), b[0]);
				Assert.Equal(new[] { "sceneLoader", b[1] }, Engine.RequestedScenes.Skip(before));
				Engine.RunSeconds(0.5f);
				Assert.Equal(b[1], Engine.CurrentScene);
				village = ReturnToVillage();
			}

			UICamera.Click(village.transform.Find("btnOption").gameObject);
			Engine.RunSeconds(0.5f);
			Option option = UnityEngine.Object.FindObjectOfType<Option>();
			Assert.Same(village, option.main);

			UICamera.Click(village.transform.Find("btnCashShop").gameObject);
			Engine.RunSeconds(0.5f);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupCashShop>());
			lock (server.State)
				Assert.Contains(server.Requests, r => r.Cmd == 51030 && r.Int("shop_type") == MetaData.MARKET);
			AssertNoExceptions();
		}

		[Fact]
		public void RaidButtonShowsTheRaidServersAnswerAndWantsLevelTen()
		{
			SeedPlayer();
			server.State.Raid = null;
			Villiage village = EnterVillage();
			VilliageBossRaidBtn raid = village.btnBossRaid;
			Assert.False(raid.goPlaying.activeSelf);
			Assert.False(raid.goReady.activeSelf);

			server.State.Raid = new GameServer.Raid { EndDt = server.State.Now + 600 };
			village = ReturnToVillage();
			raid = village.btnBossRaid;
			Assert.Equal(1, BossRaid.raidInfo.status);
			Assert.True(raid.goPlaying.activeSelf);
			Assert.Matches("^(09|10):[0-5][0-9]$", raid.txtTimePlaying.text);

			// The player's only hero is level 1.
			raid.SendMessage("OnClick");
			Engine.RunSeconds(0.5f);
			Assert.Equal("ボスレイドにはレベル10以上のヒーローが必要です。", OpenPopup().txt.text);
			Assert.DoesNotContain("bossRaid", Engine.RequestedScenes);
			AssertNoExceptions();
		}

		// ---- badges ----

		[Fact]
		public void BadgesShowNewMailInvitationsMercenariesAndEventMessages()
		{
			SeedPlayer();
			GameServer.User friend = server.State.AddPlayer("kakao-friend", "Friendly", 1002);
			server.State.AddMail(player, friend, "hello");
			server.State.AddInvitation(player, friend);
			server.State.AddEventMessage(player, friend, "Welcome back", 10003, 2);
			server.State.AddEventMessage(player, null, "Maintenance is over");

			Villiage village = EnterVillage();
			Assert.True(village.btnMessage.markNew.activeSelf);
			Assert.True(village.btnMenu.markNew.activeSelf);
			Assert.True(village.btnFriend.newMark.activeSelf);
			Assert.False(village.btnInn.markNew.activeSelf);

			// The event messages come one after another; the item came with the first.
			Popup popup = OpenPopup();
			Assert.Equal("Friendly：Welcome back（APポーション x2）", popup.txt.text);
			Assert.Equal(2, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_AP).mCount);
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			popup = OpenPopup();
			Assert.Equal("Maintenance is over", popup.txt.text);
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Null(OpenPopup());

			// A hire in the mercenary shop leaves the new-mercenary flag for the inn button.
			GameInfo.Instance.hasNewMer = true;
			village = ReturnToVillage();
			Assert.True(village.btnInn.markNew.activeSelf);

			// A free draw waits in the mercenary shop: back from it, the village shows its notice.
			Assert.False(village.freeGachaNotice.notice.activeSelf);
			Assert.False(village.btnAchieve.markNew.activeSelf);
			UICamera.Click(village.btnMerShop.gameObject);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "MerShop", 300));
			Engine.RunSeconds(1f);
			village = ReturnToVillage();
			Assert.True(village.freeGachaNotice.notice.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void MailAndEventMessagesAreAskedAtMostOnceAMinute()
		{
			SeedPlayer();
			Villiage village = EnterVillage();
			Assert.Equal(1, Sent(7005));
			Assert.Equal(1, Sent(7050));
			Assert.False(village.btnMessage.markNew.activeSelf);

			server.State.AddMail(player, null, "gift");
			Engine.RunSeconds(30f);
			village = ReturnToVillage();
			Assert.Equal(1, Sent(7005));
			Assert.Equal(1, Sent(7050));
			Assert.False(village.btnMessage.markNew.activeSelf);

			Engine.RunSeconds(31f);
			village = ReturnToVillage();
			Assert.Equal(2, Sent(7005));
			Assert.Equal(2, Sent(7050));
			Assert.True(village.btnMessage.markNew.activeSelf);
			Assert.True(village.btnMenu.markNew.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void NewMailAlreadyInTheMailboxShowsItsMarkWithoutAsking()
		{
			SeedPlayer();
			EnterVillage();
			// The mailbox screen left its list with a mail not yet read.
			Message.msgList = new MessageForm[] { new MessageForm { isNew = false }, new MessageForm { isNew = true } };
			Engine.RunSeconds(61f);
			Villiage village = ReturnToVillage();
			Assert.Equal(1, Sent(7005));
			Assert.Equal(2, Sent(7050));
			Assert.True(village.btnMessage.markNew.activeSelf);
			Assert.True(village.btnMenu.markNew.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void InvitationsAreAskedOnceAMinuteUntilOneIsFound()
		{
			SeedPlayer();
			Villiage village = EnterVillage();
			Assert.Equal(1, Sent(5015));
			Assert.False(village.btnFriend.newMark.activeSelf);

			server.State.AddInvitation(player, server.State.AddPlayer("kakao-friend", "Friendly", 1002));
			Engine.RunSeconds(30f);
			village = ReturnToVillage();
			Assert.Equal(1, Sent(5015));
			Assert.False(village.btnFriend.newMark.activeSelf);

			Engine.RunSeconds(31f);
			village = ReturnToVillage();
			Assert.Equal(2, Sent(5015));
			Assert.True(village.btnFriend.newMark.activeSelf);

			// Once one is known the mark stays without asking again.
			Engine.RunSeconds(61f);
			village = ReturnToVillage();
			Assert.Equal(2, Sent(5015));
			Assert.True(village.btnFriend.newMark.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void FirstVisitAfterTheTutorialShowsTheTutorialGift()
		{
			SeedPlayer();
			Villiage village = EnterVillage();
			Assert.Equal(0, Sent(9030));

			// The last tutorial step sets the flag; the gift comes after the event messages.
			GameInfo.mStartShowHelper = true;
			server.State.AddEventMessage(player, null, "Welcome");
			Engine.RunSeconds(61f);
			village = ReturnToVillage();
			Popup popup = OpenPopup();
			Assert.Equal("Welcome", popup.txt.text);
			Assert.Equal(0, Sent(9030));
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal(1, Sent(9030));
			popup = OpenPopup();
			Assert.Equal("チュートリアルのプレゼントが届きました！\n(APポーション x3、ポイントチケット x1)", popup.txt.text);
			Assert.Equal(3, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_AP).mCount);
			Assert.False(GameInfo.mStartShowHelper);
			AssertNoExceptions();
		}

		// ---- the top bar ----

		[Fact]
		public void TopBarShowsTheAccountAndRefillsApWithStars()
		{
			SeedPlayer();
			player.Gold = 1234567;
			player.Star = 10;
			player.Ap = 4;
			Villiage village = EnterVillage();
			GlobalInfoWindow top = village.globalInfo;
			Assert.Equal("1,234,567", top.noGold.text);
			Assert.Equal("10", top.noStar.text);
			Assert.Equal("4/30", top.noAp.text);

			UICamera.Click(top.transform.Find("btnAp").gameObject);
			Engine.RunSeconds(0.5f);
			Popup popup = OpenPopup();
			Assert.Equal("スター10個でAPを回復しますか？", popup.txt.text);
			popup.OkClick();
			Engine.RunSeconds(0.5f);

			Assert.Equal(1, Sent(420));
			Assert.Equal(0, player.Star);
			Assert.Equal(30, player.Ap);
			Assert.Equal("0", top.noStar.text);
			Assert.Equal("30/30", top.noAp.text);
			Assert.Equal(1, GameInfo.Instance.mUserInfo.mAchieve.apRecovery);
			AssertNoExceptions();
		}

		[Fact]
		public void ApComesBackAPointEachIntervalAsTheTopBarCountsDown()
		{
			// The next point comes ten minutes after the player was made.
			SeedPlayer().Ap = 7;
			int t0 = server.State.FixedTime = server.State.Now;
			GlobalInfoWindow top = EnterVillage().globalInfo;
			Assert.Equal("7/30", top.noAp.text);
			Assert.Matches("^(09:[0-5][0-9]|10:00)$", top.noApMin.text);

			// Half an hour later the next log-in finds three points back, the fourth ten minutes away.
			server.State.FixedTime = t0 + 3 * server.State.ApChargeInterval;
			top = EnterVillage().globalInfo;
			Assert.Equal("10/30", top.noAp.text);
			Assert.Matches("^(09:[0-5][0-9]|10:00)$", top.noApMin.text);
			AssertNoExceptions();
		}

		[Fact]
		public void ApRefillWithoutEnoughStarsOffersTheShopAndSendsNothing()
		{
			SeedPlayer();
			player.Star = 9;
			player.Ap = 4;
			Villiage village = EnterVillage();
			village.globalInfo.SendMessage("OnApButtonClick");
			Engine.RunSeconds(0.5f);
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);

			Popup popup = OpenPopup();
			Assert.Equal("スターが足りません。ショップへ移動しますか？", popup.txt.text);
			Assert.Equal(0, Sent(420));
			Assert.Equal(9, player.Star);
			Assert.Equal("4/30", village.globalInfo.noAp.text);
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupCashShop>());
			AssertNoExceptions();
		}

		[Fact]
		public void ApButtonAsksNothingWhenFullAndOffersAnApItemFirst()
		{
			SeedPlayer();
			Villiage village = EnterVillage();
			village.globalInfo.SendMessage("OnApButtonClick");
			Engine.RunSeconds(0.5f);
			Assert.Equal("APはすでに満タンです。", OpenPopup().txt.text);
			lock (server.State)
				Assert.DoesNotContain(server.Requests, r => r.Cmd == 51030 && r.Int("shop_type") == 107);

			SeedPlayer();
			player.Ap = 3;
			server.State.AddItem(player, 10003, 1);
			village = EnterVillage();
			village.globalInfo.SendMessage("OnApButtonClick");
			Engine.RunSeconds(0.5f);
			Popup popup = OpenPopup();
			Assert.Equal("APアイテムを使ってAPを回復しますか？", popup.txt.text);
			popup.OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "EcolShop", 300));
			Assert.Equal(0, Sent(420));
			AssertNoExceptions();
		}

		// ---- notices ----

		[Fact]
		public void NoticesShowOneAfterAnother()
		{
			SeedPlayer();
			EnterVillage();
			// Server notices reach the toast queue from the chat, as they arrive.
			Notification notices = GameInfo.Instance.notification;
			notices.AddMessage("Maintenance at 5:00", 100);
			Engine.RunSeconds(0.5f);
			notices.AddMessage("Double EXP weekend", 0);
			Assert.True(notices.camera.enabled);
			Assert.Equal("Maintenance at 5:00", notices.labelMessage.text);

			Engine.RunSeconds(2f);
			Assert.Equal("Maintenance at 5:00", notices.labelMessage.text);
			Assert.True(Engine.RunUntil(() => notices.labelMessage.text == "Double EXP weekend", 150));
			Assert.True(notices.camera.enabled);
			Assert.True(Engine.RunUntil(() => !notices.camera.enabled, 150));
			Assert.Equal("Double EXP weekend", notices.labelMessage.text);
			// One more while the queue still waits out its poll is shown too.
			notices.AddMessage("Raid boss appeared", 0);
			Assert.True(Engine.RunUntil(() => notices.labelMessage.text == "Raid boss appeared", 150));
			Assert.True(notices.camera.enabled);
			AssertNoExceptions();
		}
	}
}
