using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoginTests
	{
		// The requests of the post-login load, in the order LoadingManager sends them.
		static readonly int[] LoadingChain = { 400, 500, 540, 600, 800, 5010, 8000, 8010, 700, 50005 };

		// A fresh server stand-in (seeded by the caller) and the game started on the splash, as the
		// host starts it; the LINE account of the stand-in is LGExtension.LoginMid.
		static GameServer.Server StartGame(Action<GameServer.State> seed = null)
		{
			// LOGIN_TYPE and VilliageMsgBtn are static and live past a single test, so they are
			// reset before each boot; otherwise a value left behind, such as by the first
			// StartGame in the version test, would carry into the next game.
			MetaData.LOGIN_TYPE = 0;
			VilliageMsgBtn.Reset();
			GameServer.Server server = Boot.Server();
			// The seed runs on the new server state before the engine starts, so the splash's
			// first requests already see the seeded players and settings.
			if (seed != null) seed(server.State);
			Boot.Engine("0_logo");
			return server;
		}

		static List<GameServer.Request> Sent(GameServer.Server server, int cmd)
		{
			// ToList copies the matching requests while the lock on server.State is held, so the
			// caller gets a snapshot that later requests don't change.
			lock (server.State) return server.Requests.Where(r => r.Cmd == cmd).ToList();
		}

		static List<int> Cmds(GameServer.Server server)
		{
			// Same snapshot as Sent, but of every command number in the order logged; tests filter
			// it to check the relative order of a few commands.
			lock (server.State) return server.Requests.Select(r => r.Cmd).ToList();
		}

		static Popup OpenPopup()
		{
			// Picks the last popup found that isn't closed, or null when none is open, which tests
			// use to assert that no popup appeared.
			return UnityEngine.Object.FindObjectsOfType<Popup>().LastOrDefault(p => !p.isClosed);
		}

		static T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		static RegisterManager RunToRegister()
		{
			// Fails the test if register isn't the current scene within the limit given to
			// RunUntil; the extra second lets the scene build before RegisterManager is looked up.
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "register", 1500));
			Engine.RunSeconds(1f);
			return Find<RegisterManager>();
		}

		static void Confirm()
		{
			// A popup must be open before OK is tapped, so a missing popup fails here rather than
			// as a null reference.
			Popup p = OpenPopup();
			Assert.NotNull(p);
			p.OkClick();
		}

		[Fact]
		public void KnownLinePlayerGoesFromTheSplashThroughTheIntroToLoading()
		{
			// u is captured by the seed lambda and filled when StartGame runs it, so the asserts
			// below can compare the client's user number and session to the server's.
			GameServer.User u = null;
			GameServer.Server server = StartGame(s => u = s.AddPlayer(LGExtension.LoginMid, "Taro", 1001));

			// The guest button shows only for a Google login.
			Assert.True(Engine.RunUntil(() => {
				IntroManager intro = Find<IntroManager>();
				// This check runs at every step of the wait; intro && ... is false while no
				// IntroManager exists, so it only bites once the intro is up, and the wait ends
				// when loading is requested.
				Assert.False(intro && intro.btnLogin.activeSelf);
				return Engine.RequestedScenes.Contains("loading");
			}, 1500));

			// Filtering the log to these three commands checks their order without caring what
			// else was sent between them.
			Assert.Equal(new[] { 50350, 100, 300 }, Cmds(server).Where(c => c == 50350 || c == 100 || c == 300));
			Assert.Equal(LGExtension.LoginMid, Sent(server, 300)[0].Str("kakao_id"));
			Assert.Equal(server.BaseUrl, Connector.Instance.Url);
			Assert.True(GameData.Instance.isLoaded);
			UserInfo user = GameInfo.Instance.mUserInfo;
			Assert.Equal(u.UserNo, user.mUserNo);
			Assert.Equal(u.Session, user.mSession);
			Assert.Equal(1, user.mHeroCount);
			// SceneHistory must be exactly splash, intro, loading: a player seeded with a hero
			// never passes through register.
			Assert.Equal(new[] { "0_logo", "intro", "loading" }, Engine.SceneHistory);
			Assert.DoesNotContain("register", Engine.RequestedScenes);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void GuestLoginRegistersTheDeviceLogsInWithItAndSendsANewGuestToRegister()
		{
			GameServer.Server server = StartGame();
			// A player on the Google login gets the login buttons instead of the automatic login.
			GameInfo.Instance.mUserInfo.login_type = (int)LGExtensionConst.LoginType.google;
			// intro is assigned inside the wait's condition, so after the wait it holds the
			// IntroManager whose login button was seen active.
			IntroManager intro = null;
			Assert.True(Engine.RunUntil(() => Sent(server, 50350).Count > 0 && (intro = Find<IntroManager>()).btnLogin.activeSelf, 1500));
			Engine.RunSeconds(1f);
			// One more second without a request 300 shows that the Google login type holds back
			// the automatic login.
			Assert.Empty(Sent(server, 300));

			intro.SendMessage("OnClickGuestLogin");
			Engine.RunSeconds(0.5f);
			Assert.False(intro.btnLogin.activeSelf);
			RunToRegister();

			// The guest id is the device UUID with "@gl" appended; all three requests below must
			// carry it as kakao_id.
			string guestId = UIUtil.GetMyUUID() + "@gl";
			// 307 and 305 must come before 100 and 300; other requests between them are ignored by
			// the filter.
			Assert.Equal(new[] { 307, 305, 100, 300 }, Cmds(server).Where(c => c == 307 || c == 305 || c == 300 || c == 100));
			Assert.Equal(guestId, Sent(server, 307)[0].Str("kakao_id"));
			Assert.Equal(guestId, Sent(server, 305)[0].Str("kakao_id"));
			Assert.Equal(guestId, Sent(server, 300)[0].Str("kakao_id"));
			// The pwd sent with 307 must come back as user_pw in 305, tying the login to the
			// credentials just sent.
			Assert.Equal(Sent(server, 307)[0].Str("pwd"), Sent(server, 305)[0].Str("user_pw"));
			// After the guest login the test expects login_type 10000 in place of the google type
			// set above.
			Assert.Equal(10000, GameInfo.Instance.mUserInfo.login_type);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ANewerServerVersionStopsTheLoginWithTheUpdatePopupButAnOlderMajorVersionDoesNot()
		{
			GameServer.Server server = StartGame(s => {
				s.AddPlayer(LGExtension.LoginMid, "Taro", 1001);
				s.CurVersion = "1.0.7";
			});
			// Any popup ends the wait; the two seconds that follow give the login time to go on if
			// it were going to, so the empty 300 check shows it stopped.
			Assert.True(Engine.RunUntil(() => OpenPopup() != null, 1500));
			Engine.RunSeconds(2f);

			Popup p = OpenPopup();
			Assert.Equal(DataString.Get("NEED_APK_UPDATE2"), p.txt.text);
			Assert.Empty(Sent(server, 300));
			p.OkClick();
			// OK on the update popup opens the store link read from DataString.
			Assert.Contains(DataString.Get("url_store_google"), Application.OpenedUrls);

			// 0.9.9 is older although its minor and patch numbers are higher.
			server = StartGame(s => {
				s.AddPlayer(LGExtension.LoginMid, "Taro", 1001);
				s.CurVersion = "0.9.9";
			});
			// StartGame boots a fresh server and engine; this time the login must reach loading
			// with no popup and exactly one 300.
			Assert.True(Engine.RunUntil(() => Engine.RequestedScenes.Contains("loading"), 1500));
			Assert.Null(OpenPopup());
			Assert.Single(Sent(server, 300));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ABannedPlayerIsToldHowLongTheBanLastsAndTheGameQuits()
		{
			GameServer.Server server = StartGame(s => {
				GameServer.User u = s.AddPlayer(LGExtension.LoginMid, "Taro", 1001);
				// 3 * 3600 + 600 is 11400 seconds, three hours and ten minutes; the message below
				// shows only the whole hours, 3.
				u.BannedUntil = s.Now + 3 * 3600 + 600;
			});
			// The wait needs both a 300 sent and a popup, so the popup read next is the one that
			// answers the login.
			Assert.True(Engine.RunUntil(() => Sent(server, 300).Count > 0 && OpenPopup() != null, 1500));

			Popup p = OpenPopup();
			Assert.Equal("このアカウントは3" + DataString.Get("UI_HOUR") + "まで利用停止中です。", p.txt.text);
			// Two seconds with the ban popup up must request neither loading nor register.
			Engine.RunSeconds(2f);
			Assert.DoesNotContain("loading", Engine.RequestedScenes);
			Assert.DoesNotContain("register", Engine.RequestedScenes);

			// OK on the ban popup asks the engine to quit.
			p.OkClick();
			Assert.True(Engine.QuitRequested);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void NewPlayerTypesANicknamePicksAHeroAndIsRegisteredBeforeLoading()
		{
			GameServer.Server server = StartGame();
			RegisterManager reg = RunToRegister();
			// A new player starts on step 1 with the register button disabled until a nickname is
			// typed.
			Assert.True(reg.goStep1.activeSelf);
			Assert.False(reg.mButtonRegister.isEnabled);

			// OnInput feeds the text through the input's own handler, so the register button's
			// state updates as it would for typed text.
			reg.mInputNick.SendMessage("OnInput", "Hanako");
			Engine.RunSeconds(0.2f);
			Assert.True(reg.mButtonRegister.isEnabled);
			// onRegister first asks to confirm the nickname; only the OK moves on to step 2.
			reg.SendMessage("onRegister");
			Assert.Equal(DataString.Get("LG_CONFIRM_NICKNAME"), OpenPopup().txt.text);
			Confirm();
			Assert.True(Engine.RunUntil(() => reg.goStep2.activeSelf, 300));
			Engine.RunSeconds(1f);

			// The carousel starts on the first hero; the arrow moves to the next one.
			DataFormHero second = GameData.Instance.mHeros.array.Where(h => h.heroType == (int)CHEROTYPE.HERO).ElementAt(1);
			// second, the second HERO-type entry in GameData's order, is what one press of the
			// arrow must show; it is read from the data so the test follows the table.
			reg.SendMessage("onNextHero");
			Engine.RunSeconds(1f);
			Assert.Equal(DataString.Get(second.stringId), reg.mHeroInfo.text);
			reg.SendMessage("onCreateHero");
			Assert.True(Engine.RunUntil(() => OpenPopup() != null, 300));
			Assert.Equal(DataString.Get("REGIST_CREATE_SUCCESS"), OpenPopup().txt.text);
			Confirm();
			Assert.True(Engine.RunUntil(() => Engine.RequestedScenes.Contains("loading"), 300));

			// Request 310 carries the typed nickname and 515 the picked hero's hero_info_no; the
			// server user then holds exactly that one hero.
			Assert.Equal("Hanako", Sent(server, 310)[0].Str("nick"));
			Assert.Equal(second.heroInfoNo, Sent(server, 515)[0].Int("hero_info_no"));
			GameServer.User u = server.State.FindByKakaoId(LGExtension.LoginMid);
			Assert.Equal("Hanako", u.Nick);
			Assert.Equal(second.heroInfoNo, u.Heroes.Single().HeroInfoNo);
			Assert.Equal(u.UserNo, GameInfo.Instance.mUserInfo.mUserNo);
			Assert.Equal(u.Session, GameInfo.Instance.mUserInfo.mSession);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void AnEmptyABadOrATakenNicknameIsRefusedWithItsMessage()
		{
			// Another account already holds the nickname Hanako, so the third try below is taken.
			GameServer.Server server = StartGame(s => s.AddPlayer("someone-else", "Hanako"));
			RegisterManager reg = RunToRegister();

			// With nothing typed, the client refuses with INPUT_NICK.
			reg.SendMessage("onRegister");
			Assert.Equal(DataString.Get("INPUT_NICK"), OpenPopup().txt.text);
			Confirm();

			// A name the client flags shows BAD_WORD, and no 310 goes out for it.
			reg.mInputNick.SendMessage("OnInput", "ばか太郎");
			reg.SendMessage("onRegister");
			Assert.Equal(DataString.Get("BAD_WORD"), OpenPopup().txt.text);
			Confirm();
			Assert.Empty(Sent(server, 310));

			reg.mInputNick.text = "";
			reg.mInputNick.SendMessage("OnInput", "Hanako");
			// This name passes the client's checks and the confirm popup; the refusal,
			// REGIST_INVALID_NICK, comes as a second popup once the server answers.
			reg.SendMessage("onRegister");
			Confirm();
			Assert.True(Engine.RunUntil(() => OpenPopup() != null, 300));
			Assert.Equal(DataString.Get("REGIST_INVALID_NICK"), OpenPopup().txt.text);
			Engine.RunSeconds(1f);
			// The refused player stays on step 1 and the server has no user for the LINE account.
			Assert.True(reg.goStep1.activeSelf);
			Assert.False(reg.goStep2.activeSelf);
			Assert.Null(server.State.FindByKakaoId(LGExtension.LoginMid));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void APlayerRegisteredWithoutAHeroGoesStraightToTheHeroPick()
		{
			// AddUser gets no hero number, unlike AddPlayer above, so the register scene opens
			// straight on step 2.
			GameServer.Server server = StartGame(s => s.AddUser(LGExtension.LoginMid, "Jiro"));
			RegisterManager reg = RunToRegister();

			Assert.False(reg.goStep1.activeSelf);
			Assert.True(reg.goStep2.activeSelf);
			reg.SendMessage("onCreateHero");
			Assert.True(Engine.RunUntil(() => OpenPopup() != null, 300));
			Confirm();
			Assert.True(Engine.RunUntil(() => Engine.RequestedScenes.Contains("loading"), 300));
			// No 310 goes out because the nickname already exists; only the hero is created.
			Assert.Empty(Sent(server, 310));
			Assert.Single(server.State.FindByKakaoId(LGExtension.LoginMid).Heroes);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void LoadingFetchesThePlayerInOrderWaitsOnTheBannerAndOpensTheVillage()
		{
			GameServer.Server server = StartGame(s => {
				s.AddPlayer(LGExtension.LoginMid, "Taro", 1001);
				s.DailyEventMsg = "Login bonus";
				// DailyEventRewards maps item 10003 to a count of 2; once the village opens, this
				// must sit in the mailbox.
				s.DailyEventRewards[10003] = 2;
			});
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "loading", 1500));
			// A touch before the banner is up is ignored.
			LoadingManager loading = Find<LoadingManager>();
			// touchMark is off until the banner is up; the touch sent now must not move the load
			// on.
			Assert.False(loading.touchMark.activeSelf);
			loading.SendMessage("OnTouchScreen");
			// After 50005, the last of LoadingChain, two more seconds pass to show that 360 and
			// the village wait for a touch.
			Assert.True(Engine.RunUntil(() => Sent(server, 50005).Count > 0, 300));
			Engine.RunSeconds(2f);

			Assert.Equal(LoadingChain, Cmds(server).Where(c => LoadingChain.Contains(c)));
			Assert.Empty(Sent(server, 360));
			Assert.DoesNotContain("village", Engine.RequestedScenes);
			Assert.True(loading.touchMark.activeSelf);

			// The second touch hides touchMark and shows the daily event popup; its OK leads to
			// the village, which sends 360 once.
			loading.SendMessage("OnTouchScreen");
			Assert.True(Engine.RunUntil(() => OpenPopup() != null, 300));
			Assert.StartsWith("Login bonus", OpenPopup().txt.text);
			Assert.False(loading.touchMark.activeSelf);
			Assert.Empty(Engine.Exceptions);
			Confirm();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 300));

			Assert.Single(Sent(server, 360));
			// The rewards wait in the mailbox.
			Engine.RunSeconds(1f);
			// markNew on the village's message button is lit by the mail from the daily rewards.
			Assert.True(Find<Villiage>().btnMessage.markNew.activeSelf);
			Assert.Equal(2, server.State.FindByKakaoId(LGExtension.LoginMid).Mails.Single(m => m.ItemInfoNo == 10003).ItemCnt);
		}

		[Fact]
		public void LoadingStoresThePlayersStateInUserInfo()
		{
			// The seed gives u a levelled hero with a skill, a selected mercenary, an item, a
			// friend, achievement progress, monster-book entries and a guild created by the
			// friend.
			GameServer.User u = null, friend = null;
			GameServer.Server server = StartGame(s => {
				u = s.AddPlayer(LGExtension.LoginMid, "Taro", 1001);
				u.Gold = 1234;
				u.Star = 56;
				u.Ap = 7;
				u.ApMax = 40;
				GameServer.Hero hero = u.Heroes[0];
				hero.Level = 3;
				s.AddHeroSkill(hero, 1001, 2);
				GameServer.Mercenary mer = s.AddMercenary(u, 411302, 5);
				mer.Str = 4;
				u.SelectedMercenaryNo = (int)mer.MercenaryNo;
				s.AddItem(u, 10003, 4);
				friend = s.AddPlayer("friend-mid", "Hana", 1002);
				s.AddFriend(u, friend);
				u.AchieveCounts["monster_kill"] = 12;
				u.AchievesDone.Add(2);
				u.MonBookMonsters.Add(411301);
				u.MonBookGroups.Add(1);
				s.AddGuild(friend, "Knights");
				s.JoinGuild(s.Guilds.Values.Single(), u);
			});
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "loading", 1500));
			// The wait ends when 50005 is logged; one more second lets its answer be applied
			// before UserInfo is read.
			Assert.True(Engine.RunUntil(() => Sent(server, 50005).Count > 0, 300));
			Engine.RunSeconds(1f);

			UserInfo user = GameInfo.Instance.mUserInfo;
			Assert.Equal("Taro", user.mNick);
			Assert.Equal(1234, user.mGold);
			Assert.Equal(56, user.mStar);
			Assert.Equal(7, user.mAp);
			Assert.Equal(40, user.mApMax);
			HeroInfo current = user.GetCurrentHero();
			Assert.Equal(1001, current.mHeroInfoNo);
			Assert.Equal(3, current.mLevel);
			Assert.Equal(1001, current.mSkills.Single().mSkillInfoNo);
			Assert.Equal(2, current.mSkills.Single().mLevel);
			MercenaryInfo m = user.mMercenaries.Values.Single();
			Assert.Equal(411302, m.mMerInfoNo);
			Assert.Equal(5, m.mLevel);
			Assert.Equal(4, m.mAddStr);
			// The item may be in either the normal or the battle-passive inventory, so both are
			// searched.
			Assert.Equal(4, user.GetInventory().Values.Concat(user.GetInventoryBattlePassive().Values).Single(i => i.mItemInfoNo == 10003).mCount);
			HeroInfo f = user.friends.Single();
			Assert.Equal("Hana", f.friendNick);
			Assert.Equal("Knights", f.guildName);
			// monster_kill 12 becomes mAchieve.monKill; achievement 2 was done and 1 was not.
			Assert.Equal(12, user.mAchieve.monKill);
			Assert.True(GameData.Instance.mAchieve.Get(2).isComplete);
			Assert.False(GameData.Instance.mAchieve.Get(1).isComplete);
			Assert.True(GameData.Instance.mMercenaries.GetMercenary(411301).isHave4MonBook);
			Assert.True(GameData.Instance.mMonBook.Get(1).isRecivedItem);
			Assert.Equal("Knights", user.mGuild.mName);
			// The guild counts both the friend and the player, two members, with the friend as
			// master.
			Assert.Equal(2, user.mGuild.mMemberCount);
			Assert.Equal("Hana", user.mGuild.mMasterName);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
