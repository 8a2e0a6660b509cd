/*
 * Opens the option popup from a booted village and checks each control against a GameServer whose
 * player is seeded under LGExtension.LoginMid. The server and player fields are set by SeedPlayer,
 * or by OpenOption on first use, so tests that must change the player before the village loads
 * call SeedPlayer first. The helpers tap handlers by SendMessage and step half a second so that
 * requests and replies finish. TakePopup reads and dismisses a message popup. Results are checked
 * in three places: the recorded requests by command number (Sent, Last), the server's User fields,
 * and the client's UserInfo.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The option popup opened from the village (sound, push, LINE messages, web pages,
	/// password, logout, unregister, recommend code, balance) and the coupon and collection-event
	/// popups.
	/// </summary>
	public class OptionTests
	{
		/// <summary>
		/// Null until SeedPlayer runs; OpenOption uses that to decide whether to seed.
		/// </summary>
		GameServer.Server server;
		GameServer.User player;

		void SeedPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Me", 1001);
		}

		/// <summary>The village's option button.</summary>
		Option OpenOption(Villiage village = null)
		{
			// Seeding must happen before Boot.Village, because booting logs in as the seeded
			// player.
			if (server == null) SeedPlayer();
			if (village == null) village = Boot.Village();
			village.gameObject.SendMessage("OnClickOption");
			Engine.RunSeconds(0.5f);
			// Single() fails if the tap opened no option popup or more than one.
			return UnityEngine.Object.FindObjectsOfType<Option>().Single();
		}

		static T Open<T>() where T : PopupBase
		{
			// Returns null when no popup of type T is open; closed ones can still exist as
			// objects.
			return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(p => !p.isClosed);
		}

		/// <summary>Text of the open message popup, which is then closed with OK.</summary>
		static string TakePopup()
		{
			Popup popup = Open<Popup>();
			Assert.NotNull(popup);
			string text = popup.txt.text;
			// OK closes this popup; any follow-up it triggers gets half a second to run before the
			// text is returned.
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			return text;
		}

		static void Tap(Component target, string handler)
		{
			// SendMessage calls the handler by name, so the misspelt names used by the tests must
			// stay as they are.
			target.SendMessage(handler);
			Engine.RunSeconds(0.5f);
		}

		/// <summary>The option's password button with a password set: current, then next twice, sent.</summary>
		static PopupChangePw ChangePassword(Option option, string current, string next)
		{
			// With a password set, this button opens PopupChangePw; without one, it opens
			// PopupSetPw, as the set-password test shows.
			Tap(option, "OnChagnePw");
			PopupChangePw change = Open<PopupChangePw>();
			change.txtPWCurrent.text = current;
			change.txtPWNew1.text = next;
			change.txtPWNew2.text = next;
			change.OkClick();
			Engine.RunSeconds(0.5f);
			return change;
		}

		static void Redeem(PopupCoupon coupon, string code)
		{
			coupon.mInput.text = code;
			coupon.OnReceive();
			Engine.RunSeconds(0.5f);
		}

		int Sent(int cmd)
		{
			// Counts under the server state's lock.
			lock (server.State)
				return server.Requests.Count(r => r.Cmd == cmd);
		}

		GameServer.Request Last(int cmd)
		{
			// Last throws if no request with this command was recorded.
			lock (server.State)
				return server.Requests.Last(r => r.Cmd == cmd);
		}

		static string Sha(string pw)
		{
			// Base64 of SHA-256 over the UTF-8 bytes, the form compared with the sent password
			// fields and the stored User.Password.
			return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(pw)));
		}

		static void AssertNoExceptions()
		{
			// The failure message lists each exception's message and stack trace.
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- options ----

		[Fact]
		public void SoundSwitchedOffStaysOffWhenTheOptionsOpenAgain()
		{
			Option option = OpenOption();
			// Sound starts on; one tap turns its sprite off and stores 1 under "Sound".
			Assert.Equal("ui_lskill_btn_seton", option.btnSound.spriteName);

			Tap(option, "OnSound");
			Assert.Equal("ui_lskill_btn_setoff", option.btnSound.spriteName);
			Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
			Tap(option, "clickClose");
			// Unity's bool conversion is false for a destroyed object, so this shows that close
			// destroyed the popup.
			Assert.False(option);

			// Reloading the village and opening the popup again shows that the sound state is read
			// back from PlayerPrefs.
			Engine.LoadScene("village");
			Engine.RunSeconds(1f);
			option = OpenOption(UnityEngine.Object.FindObjectOfType<Villiage>());
			Assert.Equal("ui_lskill_btn_setoff", option.btnSound.spriteName);
			Assert.Equal("ui_lskill_btn_seton", option.btnBgm.spriteName);
			// music and vibration have their own flags (vibration starts off)
			Tap(option, "OnBgm");
			Tap(option, "OnVibe");
			// Each tap stores 1: for BGM this is the switch from on to off, while Vibe goes from
			// off to on.
			Assert.Equal(1, PlayerPrefs.GetInt("BGM"));
			Assert.Equal(1, PlayerPrefs.GetInt("Vibe"));
			Assert.Equal("ui_lskill_btn_seton", option.btnVibe.spriteName);
			AssertNoExceptions();
		}

		[Fact]
		public void PushAndLineMessageSwitchesAreSavedOnTheServerAndReadAtTheNextLogin()
		{
			Option option = OpenOption();
			Tap(option, "OnLinePush");
			// The push switch sends command 350; the server stores "N" and the client clears
			// GCM_ON.
			Assert.Equal("N", Last(350).Str("push_recv_yn"));
			Assert.Equal("N", player.PushRecv);
			Assert.False(GameInfo.Instance.GCM_ON);
			Assert.Equal("ui_lskill_btn_setoff", option.btnLinePush.spriteName);

			Tap(option, "OnLineMessage");
			// The message switch is a separate command, 50340, with line_push 0, and it marks
			// social messages as blocked on the client.
			Assert.Equal(0, Last(50340).Int("line_push"));
			Assert.Equal(0, player.LinePush);
			Assert.True(GameInfo.Instance.mUserInfo.isBlockSocialMessage);
			Assert.Equal("ui_lskill_btn_setoff", option.btnSocialMessage.spriteName);

			// A new village boot logs in again, so these sprites come from the server-stored
			// values, not from the popup that was just used.
			option = OpenOption();
			Assert.False(GameInfo.Instance.GCM_ON);
			Assert.Equal("ui_lskill_btn_setoff", option.btnGCM.spriteName);
			Assert.Equal("ui_lskill_btn_setoff", option.btnSocialMessage.spriteName);
			AssertNoExceptions();
		}

		[Fact]
		public void WebPagesOpenOnceForRepeatedTaps()
		{
			Option option = OpenOption();
			Tap(option, "OnLineQ");
			Assert.Equal("https://lineq.example/game/1000hire", Application.OpenedUrls.Last());

			Tap(option, "OnEvent");
			Tap(option, "OnCommunity");
			Tap(option, "OnfaceBook");
			// Only two URLs were opened after four taps: the Q&A page and the event page. The
			// community and Facebook taps right after the event page were dropped.
			Assert.Equal(2, Application.OpenedUrls.Count);
			// The event URL carries the login ID, the market string and the nickname.
			Assert.Equal("https://events.example/game/event/list?user_app_id=" + LGExtension.LoginMid + "&market=" + MetaData.MarketString + "&nickname=Me", Application.OpenedUrls[1]);

			Engine.RunSeconds(2f);
			// Two seconds later the same community tap opens its page.
			Tap(option, "OnCommunity");
			Assert.Equal("http://www.hungryapp.co.kr/bbs/list.php?bcode=1000hire", Application.OpenedUrls.Last());
			AssertNoExceptions();
		}

		[Fact]
		public void SetAPasswordThenChangeItWithHashesSent()
		{
			Option option = OpenOption();
			Tap(option, "OnChagnePw");
			PopupSetPw set = Open<PopupSetPw>();
			set.txtPWNew1.text = "abcd";
			set.txtPWNew2.text = "abcd";
			set.txtPWMail.text = "me@mail.example";
			set.OkClick();
			Engine.RunSeconds(0.5f);
			// Setting a password sends command 315 with the hashed password, and the server stores
			// the same hash.
			Assert.Equal(Sha("abcd"), Last(315).Str("user_pw"));
			Assert.Equal(Sha("abcd"), player.Password);
			Assert.Equal("パスワードを保存しました。", TakePopup());
			Assert.True(set.isClosed);
			// hasPassWord is now true, so the next tap on the button opens PopupChangePw.
			Assert.True(GameInfo.Instance.mUserInfo.hasPassWord);

			PopupChangePw change = ChangePassword(option, "abcd", "wxyz");
			GameServer.Request req = Last(317);
			// The change (317) sends both old and new passwords hashed.
			Assert.Equal(Sha("abcd"), req.Str("old_pw"));
			Assert.Equal(Sha("wxyz"), req.Str("new_pw"));
			Assert.Equal(Sha("wxyz"), player.Password);
			Assert.Equal("パスワードを保存しました。", TakePopup());
			Assert.True(change.isClosed);
			AssertNoExceptions();
		}

		[Fact]
		public void PasswordEntriesAreCheckedBeforeSendingAndAWrongCurrentOneKeepsThePopup()
		{
			Option option = OpenOption();
			Tap(option, "OnChagnePw");
			PopupSetPw set = Open<PopupSetPw>();
			// Three characters are refused and, below, two different four-character entries are
			// refused; neither sends 315.
			set.txtPWNew1.text = "abc";
			set.txtPWNew2.text = "abc";
			set.OkClick();
			Assert.Equal("4文字以上のパスワードを2回入力してください。", TakePopup());
			set.txtPWNew1.text = "abcd";
			set.txtPWNew2.text = "abce";
			set.OkClick();
			Assert.Equal("入力したパスワードが一致しません。", TakePopup());
			Assert.Equal(0, Sent(315));
			set.txtPWNew2.text = "abcd";
			set.OkClick();
			Engine.RunSeconds(0.5f);
			// The valid entry is sent this time, and its confirmation popup is dismissed.
			TakePopup();

			// A wrong current password keeps the change popup open and the stored hash unchanged.
			PopupChangePw change = ChangePassword(option, "zzzz", "wxyz");
			Assert.Equal("現在のパスワードが正しくありません。", TakePopup());
			Assert.False(change.isClosed);
			Assert.Equal(Sha("abcd"), player.Password);
			AssertNoExceptions();
		}

		[Fact]
		public void LogOutGoesBackToTheIntroWithTheLastUserForgotten()
		{
			SeedPlayer();
			// A password is set on the server before the village boots, so logout goes straight to
			// its confirm popup.
			player.SetPwd = 1;
			player.Password = Sha("abcd");
			Option option = OpenOption();
			// as a guest or Google login leaves them
			PlayerPrefs.SetString("LastUserID", "bWVAZ2w=");
			PlayerPrefs.SetInt("DevicePw", 1);

			Tap(option, "clickLogout");
			Assert.Equal("ログアウトしますか？", Open<Popup>().txt.text);
			Open<Popup>().OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "intro", 600));
			Assert.False(PlayerPrefs.HasKey("LastUserID"));
			Assert.False(PlayerPrefs.HasKey("DevicePw"));
			// the intro starts over and the LINE login takes the player in again
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "loading", 3000));
			AssertNoExceptions();
		}

		[Fact]
		public void LogOutWithoutAPasswordLeadsToSettingOne()
		{
			Option option = OpenOption();
			Tap(option, "clickLogout");
			// Without a password, the logout prompt's OK opens PopupSetPw instead of logging out.
			Assert.Equal("ログアウトするにはパスワードの設定が必要です。パスワードを設定しますか？", TakePopup());
			Assert.NotNull(Open<PopupSetPw>());
			// Only requests made since the last village load are checked, so the earlier boot's
			// intro does not count.
			Assert.DoesNotContain("intro", Engine.RequestedScenes.Skip(Engine.RequestedScenes.LastIndexOf("village")));
			AssertNoExceptions();
		}

		[Fact]
		public void UnregisterRemovesTheAccountAndClosesTheOptions()
		{
			Option option = OpenOption();
			// The handler is called directly; the server removes the user and the client's user
			// number goes to 0.
			option.doUnregister();
			Engine.RunSeconds(0.5f);
			Assert.Null(server.State.GetUser(player.UserNo));
			Assert.Equal(0, GameInfo.Instance.mUserInfo.mUserNo);
			Assert.False(option);
			// The game starts over; the LINE login finds no account and leads to the register screen.
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "intro", 600));
			// With the account gone, the login after intro reaches the register scene.
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "register", 3000));
			AssertNoExceptions();
		}

		[Fact]
		public void RecommendCodeShowsMineAndTakesAFriendsOnce()
		{
			SeedPlayer();
			GameServer.User friend = server.State.AddPlayer("kakao-friend", "Friend", 1002);
			friend.RecommandCode = "RC-FRIEND";
			Option option = OpenOption();
			Tap(option, "OnRecommandCode");
			PopupRecommandCode popup = Open<PopupRecommandCode>();
			// The player's own code is "RC" plus their user number, so the first check below uses
			// exactly that string.
			Assert.Equal("RC" + player.UserNo, popup.txtMyCode.text);
			Assert.Equal("招待した人数：0人（Lv10達成：0人）", popup.txtRcmdCnt.text);
			Tap(popup, "Send4Kakao");
			// The share button sends command 490 with type 1000.
			Assert.Equal(1000, Last(490).Int("type"));

			// Three entries in turn: the player's own code and an unknown code are refused with
			// the popup left open; the friend's code is accepted, closes the popup and sets
			// RecommandedBy on the server.
			popup.inputCode.text = "RC" + player.UserNo;
			Tap(popup, "OkClick");
			Assert.Equal("自分の招待コードは入力できません。", TakePopup());
			popup.inputCode.text = "RC-NOBODY";
			Tap(popup, "OkClick");
			Assert.Equal("招待コードが正しくありません。", TakePopup());
			popup.inputCode.text = "RC-FRIEND";
			Tap(popup, "OkClick");
			Assert.Equal("招待コードを登録しました。", TakePopup());
			Assert.True(popup.isClosed);
			Assert.Equal(friend.UserNo, player.RecommandedBy);

			// once entered, the confirm button is off
			Tap(option, "OnRecommandCode");
			popup = Open<PopupRecommandCode>();
			// On reopening, the OK button's collider is disabled and a fixed message replaces the
			// input hint.
			Assert.False(popup.okBtnCol.enabled);
			Assert.Equal("招待コードはすでに入力済みです。", popup.txtCodeRecieveMent.text);
			AssertNoExceptions();
		}

		[Fact]
		public void BalanceInquiryShowsTheServersBalances()
		{
			SeedPlayer();
			player.Gold = 1234;
			player.Star = 56;
			Option option = OpenOption();
			Tap(option, "Purchasinginfo");
			OptionBalanceInquiry balance = UnityEngine.Object.FindObjectOfType<OptionBalanceInquiry>();
			// The free balances show the server's Gold and Star values, and the changed gold is 0.
			Assert.Equal("1234", balance.gold_free.text);
			Assert.Equal("56", balance.star_free.text);
			Assert.Equal("0", balance.gold_change.text);
			// The balance popup is placed under the option popup's parent.
			Assert.Same(option.transform.parent, balance.transform.parent);
			AssertNoExceptions();
		}

		// ---- coupon and collection events ----

		[Fact]
		public void RedeemACouponAndTheItemIsCredited()
		{
			SeedPlayer();
			// Coupon "HELLO" grants 3 of item 10003; redeeming it credits 3 on both the client and
			// the server and clears the input.
			server.State.AddCoupon("HELLO", 10003, 3);
			Option option = OpenOption();
			Tap(option, "Coupone");
			PopupCoupon coupon = Open<PopupCoupon>();
			Redeem(coupon, "HELLO");
			Assert.Equal("APポーションを3個受け取りました。", TakePopup());
			Assert.Equal(3, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10003).mCount);
			Assert.Equal(3, player.Items.Single(i => i.ItemInfoNo == 10003).Count);
			Assert.Equal(string.Empty, coupon.mInput.text);
			AssertNoExceptions();
		}

		[Fact]
		public void BadCouponsAreRefusedAndOnlyAnInvalidCodeStaysInTheField()
		{
			SeedPlayer();
			server.State.AddCoupon("HELLO", 10003, 3);
			server.State.AddCoupon("OLD", 10003, 1).ExpireAt = 1;
			Option option = OpenOption();
			Tap(option, "Coupone");
			PopupCoupon coupon = Open<PopupCoupon>();

			// With an empty field, the popup refuses locally and sends no coupon request (30000).
			coupon.OnReceive();
			Assert.Equal("無効なクーポンコードです。", TakePopup());
			Assert.Equal(0, Sent(30000));

			Redeem(coupon, "NOPE");
			Assert.Equal("無効なクーポンコードです。", TakePopup());
			// An unknown code stays in the field, while the expired and already-used cases below
			// clear it.
			Assert.Equal("NOPE", coupon.mInput.text);

			Redeem(coupon, "OLD");
			Assert.Equal("有効期限が切れたクーポンです。", TakePopup());
			Assert.Equal(string.Empty, coupon.mInput.text);

			// The first use succeeds; the second is refused, the popup stays open and the item
			// count stays at 3.
			Redeem(coupon, "HELLO");
			TakePopup();
			Redeem(coupon, "HELLO");
			Assert.Equal("すでに使用されたクーポンです。", TakePopup());
			Assert.False(coupon.isClosed);
			Assert.Equal(3, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10003).mCount);
			AssertNoExceptions();
		}

		/// <summary>A tap on a village banner that links to collection event eventNo.</summary>
		static PopupCollectEvent TapCollectBanner(int eventNo)
		{
			GameObject go = new GameObject("banner");
			// The banner URL names the collect target and the event number, and OnClick opens that
			// event's popup.
			go.AddComponent<Banner>().url = "event://target=collect&event_no=" + eventNo;
			go.SendMessage("OnClick");
			Engine.RunSeconds(0.5f);
			return Open<PopupCollectEvent>();
		}

		static CollectSlot[] Slots(PopupCollectEvent popup)
		{
			// Slots are read from the grid's children in child order.
			return popup.mGrid.transform.Cast<Transform>().Select(t => t.GetComponent<CollectSlot>()).ToArray();
		}

		[Fact]
		public void CollectEventTradesCollectedItemsForAReward()
		{
			SeedPlayer();
			server.State.AddItem(player, 10801, 12);
			// Rewards are added needing 10 and then 5 medals, but the slots list them as 5, 10, so
			// the grid is sorted by the needed count.
			server.State.AddCollectEvent(7, "Medal Festival", 10801).AddReward(10, 10003, 2).AddReward(5, 10002, 1);
			Boot.Village();
			PopupCollectEvent popup = TapCollectBanner(7);
			// The event request, command 30010, goes out on the "game" channel.
			Assert.Equal("game", Last(30010).Channel);
			Assert.Equal("Medal Festival", popup.labelEventName.text);
			Assert.Equal("12", popup.labelOwnItemCount.text);
			Assert.Equal("イベントメダルを集めて報酬と交換しよう！", popup.txtMent.text);
			CollectSlot[] slots = Slots(popup);
			Assert.Equal(new[] { 5, 10 }, slots.Select(s => s.mItem.mNeedCount));
			Assert.Equal("ui_popup_btn_receive_up", slots[1].btnReceive.spriteName);

			// Trading in the 10-medal slot leaves 12 − 10 = 2 medals and grants 2 of item 10003,
			// on both the client and the server.
			Tap(slots[1], "OnReceive");
			Assert.Equal("APポーションを2個受け取りました。", TakePopup());
			Assert.Equal("2", popup.labelOwnItemCount.text);
			Assert.Equal(2, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10801).mCount);
			Assert.Equal(2, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10003).mCount);
			Assert.Equal(2, player.Items.Single(i => i.ItemInfoNo == 10801).Count);

			// too few left: the tap is ignored without a request
			Tap(slots[0], "OnReceive");
			Assert.Equal(1, Sent(30020));
			Assert.Null(Open<Popup>());
			AssertNoExceptions();
		}

		[Fact]
		public void AnUnknownOrEndedCollectEventIsReported()
		{
			SeedPlayer();
			server.State.AddItem(player, 10801, 12);
			server.State.AddCollectEvent(7, "Medal Festival", 10801).AddReward(10, 10003, 2);
			Boot.Village();
			// Event 8 does not exist, so no event popup opens and a message popup reports it
			// instead.
			PopupCollectEvent popup = TapCollectBanner(8);
			Assert.Null(popup);
			Assert.Equal("開催中の収集イベントはありません。", TakePopup());

			popup = TapCollectBanner(7);
			// The event ends after its popup opened; the trade is refused, the 12 medals stay and
			// the popup remains open.
			server.State.CollectEvents[7].EndAt = 1;
			Tap(Slots(popup)[0], "OnReceive");
			Assert.Equal("収集イベントは終了しました。", TakePopup());
			Assert.Equal(12, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10801).mCount);
			Assert.False(popup.isClosed);
			AssertNoExceptions();
		}
	}
}
