/*
 * Runs the real game against an in-process server to check the village chat and the village
 * banners. EnterVillage starts a new server, registers a player, lets a test seed server state
 * before login, and caches the chat panel. The helpers then read the server's request log, the
 * chat bar label and the panel lines. Time moves only through Engine.RunSeconds, RunFrames and
 * RunUntil, so polls, the send wait and retries happen at set simulated times. Each test ends by
 * checking that no exception escaped an engine frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The chat (the chat server's channels, the village chat bar, the channel tabs) and the
	/// village banners (the banner list and where a banner's link leads).
	/// </summary>
	public class ChatTests
	{
		/// <summary>
		/// Set by EnterVillage; calling it a second time in one test replaces all four with a new
		/// server, player and village.
		/// </summary>
		GameServer.Server server;
		GameServer.User player;
		Villiage village;
		Chat chat;

		/// <summary>A registered player enters the village; the chat panel is made there and connects.</summary>
		void EnterVillage(Action<GameServer.State> seed = null)
		{
			// Boot.Server stops any previous server first, so no state carries over from an
			// earlier test or call.
			server = Boot.Server();
			// The player has to exist before Boot.Village, because the login there needs the
			// player in the server's state.
			player = server.State.AddPlayer(LGExtension.LoginMid, "Nick", 1001);
			// The seed runs after the player is added but before the village loads, so any
			// banners, guilds or chat lines it adds are there at login.
			if (seed != null) seed(server.State);
			village = Boot.Village();
			// Read only after the village is up, because the chat panel is made in that scene.
			chat = ChatManager.Instance.chat;
		}

		/// <summary>
		/// Loading the scene again makes the village fetch the server's current state, such as
		/// banners added after entry; one second gives those requests time to finish.
		/// </summary>
		static Villiage ReturnToVillage()
		{
			Engine.LoadScene("village");
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<Villiage>();
		}

		static string Bar()
		{
			return GameObject.Find("chat_Label").GetComponent<UILabel>().text;
		}

		/// <summary>The lines the chat panel shows, oldest first.</summary>
		List<string> Lines()
		{
			// Child order under mOutput is display order, so Last() is the newest line.
			return chat.mOutput.transform.Cast<Transform>().Select(t => t.GetComponent<UILabel>().text).ToList();
		}

		/// <summary>
		/// Reads under the lock on server.State and copies with ToList, so the result can be used
		/// after the lock is released. The default channel picks chat-server requests, and
		/// GameServer.Server.GAME picks game-server ones.
		/// </summary>
		List<GameServer.Request> Sent(int cmd, string channel = GameServer.Server.CHAT)
		{
			lock (server.State)
				return server.Requests.Where(r => r.Cmd == cmd && r.Channel == channel).ToList();
		}

		/// <summary>
		/// Taps the send button as a player would, then waits half a second so the send and its
		/// answer finish before the caller asserts.
		/// </summary>
		void Say(string text)
		{
			chat.mInputMessage.text = text;
			UICamera.Click(chat.sendBtn.gameObject);
			Engine.RunSeconds(0.5f);
		}

		static void AssertNoExceptions()
		{
			// The failure message joins each exception's message and stack trace, so a failing
			// test shows where the engine threw.
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- chat ----

		[Fact]
		public void InTheVillageTheChatConnectsAndLinesShowInTheBarAndThePanel()
		{
			EnterVillage();
			// Command 10500 is a channel connect. Entering the village sends exactly one, for
			// channel 1.
			Assert.Equal(1, Sent(10500).Single().Int("channel"));
			Assert.Equal("チャンネル1に接続しました。", Bar());

			// Tapping the chat bar opens the panel.
			UICamera.Click(GameObject.Find("chat_Label"));
			// The test takes this local position as the sign that the panel is open.
			Assert.Equal(new Vector3(0f, 0f, -40f), chat.transform.localPosition);

			Say("hello");
			// Command 10000 on the chat channel carries the text in "msg".
			Assert.Equal("hello", Sent(10000).Single().Str("msg"));
			// The bar joins name and text with ":" and no spaces, while the panel uses " : ".
			Assert.Equal("Nick:hello", Bar());
			Assert.Equal("", chat.mInputMessage.text);
			Assert.Equal("Nick : hello", Lines().Last());
			// The send button waits ten seconds before the next line.
			Assert.False(chat.sendBtn.isEnabled);

			// Another player's line comes with the next poll; the own line is not shown twice.
			server.State.Say(1, "Other", "hi there");
			// Five seconds is enough for at least one poll to bring the other player's line.
			Engine.RunSeconds(5f);
			Assert.Equal("Other:hi there", Bar());
			// Only the last two panel lines are compared, because earlier lines such as the
			// connect message are also in the panel.
			Assert.Equal(new[] { "Nick : hello", "Other : hi there" }, Lines().Skip(Lines().Count - 2));
			// About 5.5 seconds have passed since the send, which is still inside the ten-second
			// wait.
			Assert.False(chat.sendBtn.isEnabled);

			// Closed again, the panel keeps polling and the bar follows it.
			chat.SendMessage("OnClose");
			server.State.Say(1, "Other", "bye");
			// Another six seconds brings the total past ten seconds since the send, so the button
			// is enabled again.
			Engine.RunSeconds(6f);
			Assert.Equal("Other:bye", Bar());
			Assert.True(chat.sendBtn.isEnabled);
			AssertNoExceptions();
		}

		[Fact]
		public void ChannelButtonAndTabsMoveTheChatAndTheLastChannelIsKept()
		{
			EnterVillage();
			chat.mInputChannel.text = "7";
			UICamera.Click(chat.channelBtn.gameObject);
			Engine.RunSeconds(0.5f);
			Assert.Equal(7, Sent(10500).Last().Int("channel"));
			Assert.Equal("チャンネル7に接続しました。", Bar());
			// The channel chosen through the button is stored in PlayerPrefs under the key from
			// GetLastChatCh.
			Assert.Equal(7, PlayerPrefs.GetInt(PlayerPrefsString.GetLastChatCh()));

			// The advert tab has its own channel, where the channel cannot be typed.
			UICamera.Click(chat.tabs[2].gameObject);
			Engine.RunSeconds(0.5f);
			// The advert tab connects to channel 10000000 and leaves the saved plain channel at 7.
			Assert.Equal(10000000, Sent(10500).Last().Int("channel"));
			Assert.Equal("宣伝チャンネルに接続しました。", Bar());
			Assert.False(chat.channelBtn.isEnabled);
			Assert.Equal(7, PlayerPrefs.GetInt(PlayerPrefsString.GetLastChatCh()));

			// Back on the general tab, the last plain channel comes back.
			UICamera.Click(chat.tabs[3].gameObject);
			Engine.RunSeconds(0.5f);
			// The general tab reconnects to the saved channel 7, and polling follows that channel.
			Assert.Equal(7, Sent(10500).Last().Int("channel"));
			server.State.Say(7, "Other", "still here");
			Engine.RunSeconds(5f);
			Assert.Equal("Other:still here", Bar());

			// The current channel again, or no channel, is refused without asking.
			int connects = Sent(10500).Count;
			// "x" is not a number. It is refused in the client: no connect is sent and a line goes
			// to the panel.
			chat.mInputChannel.text = "x";
			UICamera.Click(chat.channelBtn.gameObject);
			Engine.RunSeconds(0.5f);
			Assert.Equal(connects, Sent(10500).Count);
			Assert.Equal("そのチャンネルには移動できません。", Lines().Last());
			AssertNoExceptions();
		}

		[Fact]
		public void GuildTabIsForMembersAndUsesTheGuildsChannel()
		{
			EnterVillage();
			// The player has no guild here, so a popup opens instead of a connect.
			UICamera.Click(chat.tabs[4].gameObject);
			Engine.RunSeconds(0.5f);
			Assert.Equal("ギルドチャットはギルドメンバーだけが使えます。", UnityEngine.Object.FindObjectsOfType<Popup>().Single(p => !p.isClosed).txt.text);
			// Only the connect made on entering the village exists.
			Assert.Single(Sent(10500));

			// A second entry in the same test, with guild number 10001 made for the only
			// registered user. The guild tab uses that number as its channel.
			EnterVillage(s => {
				s.NextGuildNo = 10001;
				s.AddGuild(s.Users.Values.First(), "Knights");
			});
			UICamera.Click(chat.tabs[4].gameObject);
			Engine.RunSeconds(0.5f);
			Assert.Equal(10001, Sent(10500).Last().Int("channel"));
			Assert.Equal("ギルドチャンネルに接続しました。", Bar());
			Say("guild only");
			// The line goes only to the guild's room, and room 1 stays empty.
			Assert.Equal("guild only", server.State.GetChatRoom(10001).Lines.Last().Msg);
			Assert.Empty(server.State.GetChatRoom(1).Lines);
			AssertNoExceptions();
		}

		[Fact]
		public void BadWordsAreMaskedBeforeSending()
		{
			EnterVillage();
			Say("you IDIOT, ばか idiot!");
			// Matching ignores case, and each matched character becomes one asterisk, so the text
			// keeps its length.
			Assert.Equal("you *****, ** *****!", Sent(10000).Single().Str("msg"));
			Assert.Equal("Nick:you *****, ** *****!", Bar());
			AssertNoExceptions();
		}

		[Fact]
		public void PollingBringsLinesAndNoticesByTheirScoreAndMarket()
		{
			// A line said before the player entered must not show in the panel.
			EnterVillage(s => s.Say(1, "Old", "before you came"));
			server.State.Say(1, "Other", "one");
			server.State.Say(1, "Other", "two");
			Engine.RunSeconds(5f);
			// Command 10300 is the poll. Two polls run in these five seconds, for channel 1 and
			// then for channel -1.
			List<GameServer.Request> polls = Sent(10300);
			Assert.Equal(new[] { 1, -1 }, polls.Select(r => r.Int("channel")));
			// With only the seeded line in the room, the first poll carries score 1.
			Assert.Equal(1, polls[0].Int("score"));
			// Only the last line of a batch reaches the bar.
			Assert.Equal("Other:two", Bar());
			Assert.DoesNotContain("Old : before you came", Lines());

			// A notice shows in the bar and as a toast; a line for another market is left out.
			server.State.AddNotice(200, "Other market only", "", "", MetaData.MARKET + 1);
			server.State.AddNotice(100, "Maintenance at 5:00 today", "Maintenance at 5:00");
			Engine.RunSeconds(5f);
			Assert.Equal(3, Sent(10300)[2].Int("score"));
			Assert.Equal("【お知らせ】Maintenance at 5:00", Bar());
			Assert.Equal("【お知らせ】Maintenance at 5:00 today", UnityEngine.Object.FindObjectOfType<PopupInfo>().txt.text);
			// Only one notice label exists, because the other market's notice was dropped.
			Assert.Single(chat.mNotiOutput.transform.Cast<Transform>());

			// A type 300 line goes to the toasts only, and the bar keeps what it had.
			server.State.Say(1, "Other", "three");
			// A type 300 line goes to the notification label only; the bar and panel do not take
			// it.
			server.State.GetChatRoom(1).Add(new GameServer.ChatLine { Name = "GM", Msg = "Gacha event", Type = 300 });
			Engine.RunSeconds(5f);
			Assert.Equal(2, Sent(10300).Last().Int("score"));
			Assert.Equal("【お知らせ】Maintenance at 5:00", Bar());
			Assert.Equal("Other : three", Lines().Last());
			Assert.Equal("Gacha event", GameInfo.Instance.notification.labelMessage.text);

			// The notice tab lists the notices in the panel and cannot send.
			UICamera.Click(chat.tabs[0].gameObject);
			Engine.RunFrames(1);
			Assert.Equal(new[] { "【お知らせ】Maintenance at 5:00 today" }, Lines());
			Assert.False(chat.sendBtn.isEnabled);
			AssertNoExceptions();
		}

		[Fact]
		public void AnExpiredSessionReconnectsTheSameChannelAndABlockedPlayerIsTold()
		{
			EnterVillage();
			// Changing the session on the server makes the next send fail as expired.
			player.ChatSession = "expired";
			Say("lost");
			// The failed send reconnects to the same channel (a second 10500), and the line is not
			// stored.
			Assert.Equal(2, Sent(10500).Count);
			Assert.Equal(1, Sent(10500).Last().Int("channel"));
			Assert.Equal("チャットを更新できませんでした。", chat.mNotiOutput.transform.GetChild(0).GetComponent<UILabel>().text);
			Assert.Equal("チャンネル1に接続しました。", Bar());
			Assert.Empty(server.State.GetChatRoom(1).Lines);

			// The block is kept on the server, measured in the game's own unix time, one hour
			// ahead. The client shows the time left, keeps the typed text, and stores nothing.
			server.State.ChatBlockedUntil[player.UserNo] = GameInfo.Instance.GetCurrentUnixTime() + 3600;
			chat.mInputMessage.text = "spam";
			chat.SendMessage("OnSendMessage");
			Engine.RunSeconds(0.5f);
			Assert.StartsWith("チャットは制限されています。（残り", Lines().Last());
			Assert.Equal("spam", chat.mInputMessage.text);
			Assert.Empty(server.State.GetChatRoom(1).Lines);
			AssertNoExceptions();
		}

		[Fact]
		public void AnUnreachableChatRetriesThreeTimesThenLetsThePlayerPickAChannel()
		{
			// The host in this chat URL cannot resolve, so every connect attempt fails.
			EnterVillage(s => s.ChatUrl = "http://chat.unknown.invalid/chat");
			Assert.Equal("チャットに接続できませんでした。", Lines().Last());
			// At 13 seconds the retries are still running and the channel button stays disabled.
			// By 16 seconds they are used up.
			Engine.RunSeconds(13f);
			Assert.False(chat.channelBtn.isEnabled);
			Engine.RunSeconds(3f);
			Assert.Equal("チャットに接続できません。しばらくしてからチャンネルを選び直してください。", Lines().Last());
			Assert.True(chat.channelBtn.isEnabled);
			// Four requests in all: the first try and three retries.
			Assert.Equal(4, WWW.RequestLog.Count(u => u.Contains("chat.unknown.invalid")));
			Engine.RunSeconds(10f);
			// Ten more seconds bring no further attempt; only picking a channel again would retry.
			Assert.Equal(4, WWW.RequestLog.Count(u => u.Contains("chat.unknown.invalid")));
			AssertNoExceptions();
		}

		// ---- banners ----

		[Fact]
		public void ABannerInTheVillageOpensItsSceneOrWebPage()
		{
			// The rows are added out of SortNo order. The BannerType 1 row is not shown, so only
			// SortNo 1 and 2 fill slots, in that order.
			EnterVillage(s => {
				s.Banners.Add(new GameServer.BannerRow { SortNo = 2, LinkUrl = "https://event.example/summer" });
				s.Banners.Add(new GameServer.BannerRow { SortNo = 1, ImgUrl = server.BaseUrl + "bundles/illust/hero_1001.png", LinkUrl = "game://target=itemShop" });
				s.Banners.Add(new GameServer.BannerRow { SortNo = 0, BannerType = 1, LinkUrl = "game://target=MerShop" });
			});
			BannerManager banners = village.bannerManager;
			// The banner list is fetched from the game server with command 10000 and type 0.
			Assert.Equal(0, Sent(10000, GameServer.Server.GAME).Single().Int("type"));
			Assert.True(banners.bannerMenu.activeSelf);
			Assert.Equal(new[] { true, true, false }, banners.banner.Select(b => b.gameObject.activeSelf));
			// With two banners the background is 226 wide; with three it is 324.
			Assert.Equal(226f, banners.bannerMenuBg.transform.localScale.x);
			// Only banner[0] (SortNo 1) has an image URL, and its texture is loaded from the
			// server.
			Assert.NotNull(banners.banner[0].texture.mainTexture);

			UICamera.Click(banners.banner[1].gameObject);
			// Web links are opened through Application.OpenURL and are recorded in OpenedUrls.
			Assert.Equal("https://event.example/summer", Application.OpenedUrls.Last());

			UICamera.Click(banners.banner[0].gameObject);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "EcolShop", 300));
			// Scene changes go through sceneLoader and then the target scene.
			Assert.Equal(new[] { "sceneLoader", "EcolShop" }, Engine.RequestedScenes.Skip(Engine.RequestedScenes.Count - 2));
			AssertNoExceptions();
		}

		[Fact]
		public void BannerListIsCutToThreeBeforeSortingAndHiddenWhenEmpty()
		{
			EnterVillage();
			Assert.False(village.bannerManager.bannerMenu.activeSelf);

			// The rows are added with SortNo 5 down to 1. Only the first three in list order (5,
			// 4, 3) are kept, and then sorted to 3, 4, 5. This shows the cut happens before the
			// sort.
			for (int n = 5; n >= 1; n--)
				server.State.Banners.Add(new GameServer.BannerRow { SortNo = n, LinkUrl = "game://target=village&n=" + n });
			village = ReturnToVillage();
			BannerManager banners = village.bannerManager;
			Assert.True(banners.bannerMenu.activeSelf);
			Assert.All(banners.banner, b => Assert.True(b.gameObject.activeSelf));
			Assert.Equal(324f, banners.bannerMenuBg.transform.localScale.x);
			// The last three characters of each URL hold its "n=" value.
			Assert.Equal(new[] { "n=3", "n=4", "n=5" }, banners.banner.Select(b => b.url.Substring(b.url.Length - 3)));
			AssertNoExceptions();
		}

		[Fact]
		public void BannerLinkTagsPickAScreenAPopupOrNothing()
		{
			// The pointShop tag opens a popup rather than loading a scene.
			EnterVillage(s => s.Banners.Add(new GameServer.BannerRow { LinkUrl = "game://target=pointShop" }));
			Banner banner = village.bannerManager.banner[0];
			UICamera.Click(banner.gameObject);
			Engine.RunSeconds(0.5f);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupCashShop>());

			int scenes = Engine.RequestedScenes.Count, urls = Application.OpenedUrls.Count;
			// A non-game scheme and an unknown target both do nothing: no scene is requested and
			// no URL is opened.
			foreach (string url in new[] { "ftp://target=files", "game://target=unknown" })
			{
				banner.url = url;
				UICamera.Click(banner.gameObject);
				Engine.RunSeconds(0.5f);
			}
			Assert.Equal(scenes, Engine.RequestedScenes.Count);
			Assert.Equal(urls, Application.OpenedUrls.Count);

			banner.url = "game://target=hero";
			UICamera.Click(banner.gameObject);
			// The hero tag requests the heroSelect scene.
			Assert.True(Engine.RunUntil(() => Engine.RequestedScenes.LastOrDefault() == "heroSelect", 300));
			AssertNoExceptions();
		}
	}
}
