/*
 * Drives the client's networking against an in-process GameServer.Server, which records every
 * request with its command number, body and reply. Most tests call BootLoggedIn first, so
 * Connector has a URL and GameInfo's user carries a valid session. They then start a scene change
 * or a Connector.Query, step the engine by frames or seconds, and read the recorded requests
 * through Sent. Stopping the server and starting it again on the same port produces refused
 * connections, which exercises the retry and error popups. Each test ends by requiring
 * Engine.Exceptions to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Receiver of requests sent straight through Connector (what every caller's result method does).</summary>
	public class NetReceiver : MonoBehaviour
	{
		/// <summary>
		/// Filled by OnReply in arrival order; tests read it only after stepping frames, because
		/// replies are delivered during engine updates.
		/// </summary>
		public readonly List<Result> Replies = new List<Result>();

		/// <summary>
		/// Reached by name: the tests pass "OnReply" and this component's GameObject to
		/// Connector.Query, so renaming the method breaks delivery without any compile error.
		/// </summary>
		void OnReply(Result res)
		{
			Replies.Add(res);
		}
	}

	public class NetworkTests
	{
		/// <summary>
		/// BootLoggedIn sets this URL, and the protocol test expects the TestProtocol scene to end
		/// up with the same value from its URL file.
		/// </summary>
		const string GameUrl = "http://game.etm.example/";

		// The jp label file LabelTextConvert reads (what the logo scene builds at start).
		static string LabelText(string key)
		{
			// Each line is read as key|value, and lines that do not split into exactly two parts
			// are skipped. The first matching value is returned after DataString.GetLineFeed; a
			// missing key returns null, which makes the popup-text asserts fail.
			foreach (string line in System.IO.File.ReadAllLines(System.IO.Path.Combine(Boot.Assets, "Resources", "labeltext.jp.txt"))) {
				string[] kv = line.Split('|');
				if (kv.Length == 2 && kv[0] == key) return DataString.GetLineFeed(kv[1]);
			}
			return null;
		}

		// A scene in progress (its Camera holds popups and the screen lock) after the logo and the
		// login: label texts built, server URL set from the URL file, the user's session set.
		static GameServer.User BootLoggedIn(GameServer.Server server)
		{
			// The engine must boot before any GameObject is created, and the Camera must exist
			// before a popup or the screen lock is needed, because it holds them.
			Engine.Boot(Boot.Assets);
			new GameObject("Camera");
			LabelTextConvert.buildText();
			Connector.Instance.Url = GameUrl;
			// The account exists only on the server until its KakaoId, UserNo and Session are
			// copied into UserInfo, which NetUtil's default writer then sends with every request.
			GameServer.User u = server.State.AddPlayer("kid1", "nick1");
			UserInfo ui = GameInfo.Instance.mUserInfo;
			ui.mKakaoId = u.KakaoId;
			ui.mUserNo = u.UserNo;
			ui.mSession = u.Session;
			return u;
		}

		static Popup OpenPopup()
		{
			// Closed popups can remain as objects, so only one with isClosed false counts; the
			// result is null when none is open.
			return Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		static List<GameServer.Request> Sent(GameServer.Server server, int cmd)
		{
			// ToList copies the matches while the lock is held, so the returned list does not
			// change as the test reads it.
			lock (server.State) return server.Requests.Where(r => r.Cmd == cmd).ToList();
		}

		static NetReceiver Receiver()
		{
			// Each call makes a new GameObject, so replies from separate queries do not share a
			// Replies list unless the caller reuses one receiver.
			return new GameObject("receiver").AddComponent<NetReceiver>();
		}

		static string UserInfoRequest()
		{
			// The default writer opens the object with cmd followed by the user fields;
			// WriteObjectEnd closes it. The server records this request as command 400, as the
			// RETRY_AUTO check shows.
			LitJson.JsonWriter w = NetUtil.GetDefaultJsonWriter(ServerCmd.GET_USERINFO);
			w.WriteObjectEnd();
			return w.ToString();
		}

		// ---- protocol test scene ----

		[Fact]
		public void ProtocolSceneLogsInAndShowsReplies()
		{
			GameServer.Server server = Boot.Server();
			// The player and its item are seeded before the scene boots, because the scene logs in
			// on start.
			GameServer.User u = server.State.AddPlayer("kid1", "nick1");
			server.State.AddItem(u, 3001, 4);
			Boot.Engine("TestProtocol");
			// The scene reads the last user ID from this preference, so the login request carries
			// kakao_id "kid1".
			PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), Security.Crypto.AES_encrypt("kid1", ""));
			TestProtocol tp = Object.FindObjectOfType<TestProtocol>();

			// Waits until the user-info request arrives, which shows that login (300) completed
			// first; the short run afterwards lets its reply reach the labels.
			Assert.True(Engine.RunUntil(() => Sent(server, 400).Count > 0, 90));
			Engine.RunSeconds(0.5f);
			Assert.Equal(GameUrl, Connector.Instance.Url);
			Assert.Equal(server.BaseUrl + "raid", Connector.Instance.Url4BossRaid);
			Assert.Equal(server.BaseUrl + "chat", ChatConnector.Instance.Url);
			string serverInfo = System.IO.File.ReadAllText(System.IO.Path.Combine(Boot.Assets, "line_dev/android/urls/ETM_serverInfo.txt"));
			// The file lists its values separated by commas, and the scene shows them one per
			// line.
			Assert.Equal(serverInfo.Replace(",", "\n"), tp.resultLabel.text);
			Assert.Equal("kid1", Sent(server, 300).Single().Str("kakao_id"));
			Assert.Equal(u.Session, Sent(server, 400).Single().Str("session"));
			Assert.Equal("nick1", GameInfo.Instance.mUserInfo.mNick);

			// the [ 800 ] button
			GUILayout.Click = "[ 800 ] 인벤토리 ";
			Engine.RunSeconds(0.5f);
			// The sent label shows the request JSON with a line break between fields: cmd,
			// kakao_id, user_no, session, in that order.
			Assert.Equal("{\"cmd\":800\n\"kakao_id\":\"kid1\"\n\"user_no\":" + u.UserNo + "\n\"session\":\"" + u.Session + "\"}", tp.sendLabel.text);
			// The seeded item 3001 with count 4 comes back as item_no 1, the server's first item
			// number for this player.
			Assert.Equal("{\"status\":200\n\"data\":{\"list\":[{\"item_no\":1\n\"item_info_no\":3001\n\"item_cnt\":4}]}}", tp.resultLabel.text);
			Assert.Null(OpenPopup());
			Assert.Empty(Engine.Exceptions);
			// Every recorded request must have received a reply.
			Assert.DoesNotContain(server.Requests, r => r.Reply == null);
		}

		// ---- load tester ----

		[Fact]
		public void LoadTesterRunsTwoClientsAndCountsStatuses()
		{
			GameServer.Server server = Boot.Server();
			Boot.Engine("Tester");
			Engine.RunFrames(1);
			Tester tester = Object.FindObjectOfType<Tester>();
			UILabel version = GameObject.Find("Version").GetComponent<UILabel>();
			// The backspaces clear the field's existing text before "2" is typed, so two simulated
			// clients run.
			tester.mTotal.gameObject.SendMessage("OnInput", "\b\b\b\b2");
			Engine.RunFrames(1);

			// Init sends one 1100 request per client, so two in all; the report then counts two
			// login calls.
			tester.gameObject.SendMessage("OnInitTest");
			Engine.RunSeconds(0.5f);
			Assert.Equal(2, Sent(server, 1100).Count);
			Assert.Contains("=== 300 ===\ncall - 2\n", version.text);

			// After one second of running, each client has looped on version calls (100); at least
			// 20 calls across both clients shows the loop repeats without waiting for a tap.
			tester.gameObject.SendMessage("OnTestStart");
			Engine.RunSeconds(1f);
			Assert.Equal("2", tester.mRunning.text);
			tester.gameObject.SendMessage("OnTestStop");
			Engine.RunFrames(1);
			int versions = Sent(server, 100).Count;
			Assert.True(versions >= 20, "version calls: " + versions);
			Assert.Contains("=== 100 ===\ncall - " + versions + "\n", version.text);
			// The report is rebuilt for each run, so the section from the init step is gone.
			Assert.DoesNotContain("=== 300 ===", version.text);
			Engine.RunSeconds(0.5f);
			// Half a second after stopping, the count is unchanged, which shows that no client
			// keeps sending.
			Assert.Equal(versions, Sent(server, 100).Count);

			// login as the target: the simulated clients are not registered, each stops on its 404
			GameObject.Find("Target").GetComponent<UIInput>().text = "300";
			tester.gameObject.SendMessage("OnChangeTarget");
			tester.gameObject.SendMessage("OnTestStart");
			Engine.RunSeconds(0.5f);
			Assert.Equal(2, Sent(server, 300).Count);
			Assert.Contains("=== 300 ===\ncall - 0\n", version.text);
			Assert.Contains("  ==> error ===\n  404 - 2\n", version.text);
			Assert.Equal("0", tester.mRunning.text);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void LoadTesterClientsStopOnARefusedConnectionAndRunAgain()
		{
			GameServer.Server server = Boot.Server();
			Boot.Engine("Tester");
			Engine.RunFrames(1);
			Tester tester = Object.FindObjectOfType<Tester>();
			// Setting the text directly has the same effect as the OnInput route in the previous
			// test.
			tester.mTotal.text = "2";
			Engine.RunFrames(1);
			tester.gameObject.SendMessage("OnInitTest");
			Engine.RunSeconds(0.5f);
			tester.gameObject.SendMessage("OnTestStart");
			Engine.RunFrames(1);
			// The server stops one frame into the run, so the clients' next requests are refused
			// and each client stops.
			server.Stop();
			Engine.RunSeconds(0.5f);
			server.Start(server.Port);
			// The count is taken after the restart, and the second read proves that no client
			// resumed by itself.
			int versions = Sent(server, 100).Count;
			Engine.RunSeconds(0.5f);
			Assert.Equal(versions, Sent(server, 100).Count);

			// a client that is still waiting for a reply would refuse to run
			tester.gameObject.SendMessage("OnTestStart");
			Engine.RunSeconds(0.5f);
			// Both clients start again and send new version calls, so a refused request left no
			// client waiting for a reply.
			Assert.Equal("2", tester.mRunning.text);
			Assert.True(Sent(server, 100).Count > versions);
			Assert.Null(OpenPopup());
			Assert.Empty(Engine.Exceptions);
		}

		// ---- scene change with shop-list preload ----

		[Fact]
		public void LoadLevelPreloadsShopListThroughSceneLoader()
		{
			GameServer.Server server = Boot.Server();
			BootLoggedIn(server);
			// Each hero product's sale price becomes 6000 plus its target number; for example,
			// target 1000 gives 7000 and target 1006 gives 7006, as the asserts below expect.
			foreach (GameServer.Product p in server.State.ShopLists[100]) p.SaleCost = 6000 + p.TargetNo;
			server.State.ShopLists[100].Single(p => p.ProductCode == "skillup.0002").PrimeCost = 2500;

			// LoadLevel goes through sceneLoader, which requests shop list 100 (command 51030) and
			// fills the MetaData price maps before heroSelect loads.
			GameInfo.Instance.StartCoroutine(SceneChanger.LoadLevel(null, SceneLevel.HERO_SELECT));
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "heroSelect", 60));

			Assert.Equal(new[] { "sceneLoader", "heroSelect" }, Engine.SceneHistory);
			Assert.Equal(100, Sent(server, 51030).Single().Int("shop_type"));
			Assert.Equal(7000, MetaData.heroBuySale[1000]);
			Assert.Equal(7006, MetaData.heroBuySale[1006]);
			Assert.Equal("hero.0004", MetaData.heroBuyProductCode[1003]);
			Assert.Equal(2500, MetaData.skillUpPrime["skillup.0002"]);
			Assert.Empty(Engine.Exceptions);
		}

		// ---- server error routing ----

		[Fact]
		public void ClosedSessionReplyShowsPopupAndOkRestarts()
		{
			GameServer.Server server = Boot.Server();
			GameServer.User u = BootLoggedIn(server);
			// A new server session makes the client's session stale, so the next request is
			// answered with status 700.
			server.State.NewSession(u);		// logged in elsewhere

			GameInfo.Instance.StartCoroutine(SceneChanger.LoadLevel(null, SceneLevel.HERO_SELECT));
			Engine.RunSeconds(0.5f);
			Assert.Equal(700, (int)Sent(server, 51030).Single().Reply["status"]);
			Popup popup = OpenPopup();
			Assert.NotNull(popup);
			Assert.Equal(DataString.Get("CONNECT_CLOSEDSESSION"), popup.txt.text);
			// heroSelect is never requested, because the error stops the scene change in
			// sceneLoader.
			Assert.Equal(new[] { "sceneLoader" }, Engine.RequestedScenes);

			popup.OkClick();
			// OK loads sceneLoader again and then intro, and the user number is reset to 0.
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "intro", 60));
			Assert.Equal(new[] { "sceneLoader", "sceneLoader", "intro" }, Engine.SceneHistory);
			Assert.Equal(0, GameInfo.Instance.mUserInfo.mUserNo);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void RefusedConnectionShowsRetryPopupAndOkResends()
		{
			GameServer.Server server = Boot.Server();
			BootLoggedIn(server);
			server.Stop();

			GameInfo.Instance.StartCoroutine(SceneChanger.LoadLevel(null, SceneLevel.HERO_SELECT));
			// The shop-list request is refused; the retry popup releases the screen lock so that
			// its OK button can be tapped.
			Engine.RunSeconds(0.5f);
			Popup popup = OpenPopup();
			Assert.NotNull(popup);
			Assert.Equal(LabelText("CONNECT_ERROR2"), popup.txt.text);
			Assert.False(ScreenLock.Instance.isLocked());
			Assert.Equal("sceneLoader", Engine.CurrentScene);

			server.Start(server.Port);
			// The server is back before OK, so the resend succeeds. Single() holds because the
			// refused attempt never reached the server, and the default sale price 300 shows the
			// reply came from the untouched shop list.
			popup.OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "heroSelect", 60));
			Assert.Equal(100, Sent(server, 51030).Single().Int("shop_type"));
			Assert.Equal(300, MetaData.heroBuySale[1000]);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void RetryOkInFriendSceneRestartsInsteadOfResending()
		{
			GameServer.Server server = Boot.Server();
			BootLoggedIn(server);
			server.Stop();

			// From the friend scene, OK on the same retry popup goes to intro instead of
			// resending, so no shop-list request is ever recorded.
			GameInfo.Instance.StartCoroutine(SceneChanger.LoadLevel(null, SceneLevel.FRIEND));
			Engine.RunSeconds(0.5f);
			server.Start(server.Port);
			OpenPopup().OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "intro", 60));
			Assert.Empty(Sent(server, 51030));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void PopupModesThatEndTheSessionRestartOnOk()
		{
			// ShowMessageRetryDestroy: every lock released, "connection lost" popup
			GameServer.Server server = Boot.Server();
			BootLoggedIn(server);
			server.Stop();
			// Two lock levels are taken so that the asserts can tell "all released"
			// (RETRY_DESTORY) from "one released" (ITEM_BUY).
			ScreenLock.Instance.Lock();
			ScreenLock.Instance.Lock();
			// The server is stopped, so this query fails and its error mode alone decides the
			// popup and the lock handling.
			Connector.Instance.Query(UserInfoRequest(), Receiver().gameObject, "OnReply", NetErrorManager.RETRY_DESTORY, true);
			Engine.RunFrames(2);
			Assert.Equal(LabelText("CONNECT_ERROR3"), OpenPopup().txt.text);
			Assert.False(ScreenLock.Instance.isLocked());
			OpenPopup().OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "intro", 60));
			Assert.Empty(Engine.Exceptions);

			// ShowMessageItemBuy: one lock level released, "purchase not confirmed" popup
			BootLoggedIn(server);
			ScreenLock.Instance.Lock();
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(UserInfoRequest(), Receiver().gameObject, "OnReply", NetErrorManager.ITEM_BUY, true);
			Engine.RunFrames(2);
			Assert.Equal(LabelText("CONNECT_ERROR_ITEMBUY"), OpenPopup().txt.text);
			// ITEM_BUY releases one of the two levels, so this UnLock releases the remaining one
			// and returns true.
			Assert.True(ScreenLock.Instance.UnLock());
			Assert.False(ScreenLock.Instance.isLocked());
			OpenPopup().OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "intro", 60));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void SilentModesUnlockIgnoreOrRetryAfterThreeSeconds()
		{
			GameServer.Server server = Boot.Server();
			BootLoggedIn(server);
			server.Stop();
			NetReceiver receiver = Receiver();

			// ShowMessageIgnore: the caller's lock is released, nothing else
			ScreenLock.Instance.Lock();
			// IGNORE shows no popup; it releases only the lock this test took before the call.
			Connector.Instance.Query(UserInfoRequest(), receiver.gameObject, "OnReply", NetErrorManager.IGNORE, true);
			Engine.RunFrames(2);
			Assert.False(ScreenLock.Instance.isLocked());

			// ShowMessageIgnoreWithoutLock: no lock while the request is out; a lock the caller
			// takes meanwhile stays
			Connector.Instance.Query(UserInfoRequest(), receiver.gameObject, "OnReply", NetErrorManager.IGNORE_WITHOUT_LOCK, true);
			// IGNORE_WITHOUT_LOCK takes no lock while the request is out, and its failure leaves
			// the caller's later lock in place.
			Assert.False(ScreenLock.Instance.isLocked());
			ScreenLock.Instance.Lock();
			Engine.RunFrames(2);
			Assert.True(ScreenLock.Instance.isLocked());
			ScreenLock.Instance.UnLockAll();

			// RetryAuto: the same request again after 3 s
			Connector.Instance.Query(UserInfoRequest(), receiver.gameObject, "OnReply", NetErrorManager.RETRY_AUTO, true);
			Engine.RunFrames(1);
			// The server restarts one frame after the failure; nothing is sent before 2.8 s, and
			// by 3.2 s the same request has been sent once and answered with 200.
			server.Start(server.Port);
			Engine.RunSeconds(2.8f);
			// The refused attempts while the server was down were never recorded, so the list is
			// still empty here.
			Assert.Empty(server.Requests);
			Engine.RunSeconds(0.4f);
			Assert.Equal(200, (int)Sent(server, 400).Single().Reply["status"]);
			// The reply reaches OnReply one frame after the server answers.
			Engine.RunFrames(1);

			Assert.Equal("nick1", (string)receiver.Replies.Single().output["data"]["nick"]);
			Assert.Null(OpenPopup());
			Assert.Empty(Engine.Exceptions);
		}

		// ---- request format ----

		[Fact]
		public void NetUtilRequestsCarryTheUserAndTheSessionSetAfterTheCall()
		{
			GameServer.Server server = Boot.Server();
			GameServer.User u = BootLoggedIn(server);
			// as the login result does: push registration first, then the new session
			GameInfo.Instance.mUserInfo.mSession = "old";
			// SendGCM2Server is called while the session is "old", and the real session is set
			// before any frame runs.
			GameInfo.Instance.SendGCM2Server();
			GameInfo.Instance.mUserInfo.mSession = u.Session;
			Engine.RunFrames(3);

			GameServer.Request req = Sent(server, ServerCmd.GCM_REGIST).Single();
			// The body's first four keys keep the default writer's order.
			Assert.Equal(new[] { "cmd", "kakao_id", "user_no", "session" }, req.Body.Select(kv => kv.Key).Take(4));
			// user_no must be a JSON number, not a string.
			Assert.Equal(System.Text.Json.JsonValueKind.Number, req["user_no"].GetValueKind());
			Assert.Equal("kid1", req.Str("kakao_id"));
			Assert.Equal(u.UserNo, req.Long("user_no"));
			// The request carries the session set after the call, so the body is built when the
			// request is sent, not when SendGCM2Server is called.
			Assert.Equal(u.Session, req.Str("session"));
			Assert.Equal(200, (int)req.Reply["status"]);
			Assert.Null(OpenPopup());
			Assert.Empty(Engine.Exceptions);
		}
	}
}
