using System;
using System.Collections.Generic;
using System.Linq;
using CYTENEX;
using MON_BOOK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The mercenary shop (hires for honor, gold, stars and coupons, the free draws, the star
	/// draw's candidates, the banners) and the monster book (the collection and its group
	/// rewards).
	/// </summary>
	public class MerShopTests
	{
		/// <summary>
		/// server, player and shop are set by SeedPlayer and EnterShop and read by the helpers;
		/// xUnit makes a new instance for each test, so they start null every time.
		/// </summary>
		GameServer.Server server;
		GameServer.User player;
		MerShop shop;

		/// <summary>A registered player (hero 1001) who has finished the tutorial.</summary>
		GameServer.User SeedPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Hirer", 1001);
			server.State.FixedTime = 1700000000;
			return player;
		}

		/// <summary>From the village the player taps the mercenary shop.</summary>
		MerShop EnterShop()
		{
			// Tests that need a changed player call SeedPlayer first; otherwise the default player
			// is seeded here.
			if (server == null) SeedPlayer();
			Villiage village = Boot.Village();
			// The shop is reached as a player reaches it, through the village's GoToMerShop, so
			// the village's own requests are in the log too.
			village.gameObject.SendMessage("GoToMerShop");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "MerShop", 300));
			// The extra second lets the shop finish its opening requests and build its widgets
			// before tests read them.
			Engine.RunSeconds(1f);
			shop = UnityEngine.Object.FindObjectOfType<MerShop>();
			return shop;
		}

		/// <summary>From the shop the player opens the monster book.</summary>
		MonBook EnterMonBook()
		{
			MerShop shop = EnterShop();
			shop.SendMessage("OpenMonBook");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "MonBook", 300));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<MonBook>();
		}

		static Popup OpenPopup()
		{
			// The first popup found that isn't closed, or null when none is open.
			return UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		/// <summary>The open popup shows text; the player taps OK.</summary>
		static void Confirm(string text)
		{
			Popup popup = OpenPopup();
			Assert.NotNull(popup);
			// The text is checked before OK, so a test fails at the step where an unexpected popup
			// appeared.
			Assert.Equal(text, popup.txt.text);
			popup.OkClick();
			// Half a second after OK lets the request it sends be answered and shown.
			Engine.RunSeconds(0.5f);
		}

		int Sent(int cmd)
		{
			// Only requests on the GAME channel are counted, under the same lock on server.State
			// the other readers take.
			lock (server.State)
				return server.Requests.Count(r => r.Cmd == cmd && r.Channel == GameServer.Server.GAME);
		}

		GameServer.Request Last(int cmd)
		{
			// Last throws when no such request was logged, so a missing request fails the test
			// here.
			lock (server.State)
				return server.Requests.Last(r => r.Cmd == cmd && r.Channel == GameServer.Server.GAME);
		}

		/// <summary>A widget of the shop tagged "element" (found when the shop opened, as it does).</summary>
		GameObject Element(string name)
		{
			// UIElementDic is a private instance field of MerShop, read by reflection; the
			// dictionary's indexer throws KeyNotFoundException for a name it doesn't hold.
			var elements = (Dictionary<string, GameObject>)typeof(MerShop)
				.GetField("UIElementDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(shop);
			return elements[name];
		}

		/// <summary>The reveal of a hire plays to its end and the player closes it.</summary>
		static void CloseReveal(MerShopEff eff)
		{
			// Three seconds let the reveal play out; Exit then closes it, and the check confirms
			// it is inactive.
			Engine.RunSeconds(3f);
			eff.SendMessage("Exit", eff.gameObject);
			Engine.RunSeconds(0.5f);
			Assert.False(eff.gameObject.activeSelf);
		}

		static void AssertNoExceptions()
		{
			// On failure the message lists the scenes visited, then each exception's message and
			// stack trace.
			Assert.True(Engine.Exceptions.Count == 0, string.Join(" > ", Engine.SceneHistory) + "\n" + string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- the mercenary shop ----

		[Fact]
		public void GoldHireAddsAMercenaryAndSpendsGold()
		{
			SeedPlayer();
			// With 19926 as the only entry added, the hire must give mercenary 19926.
			server.State.GachaMercenaries.Add(19926);
			MerShop shop = EnterShop();
			UserInfo user = GameInfo.Instance.mUserInfo;

			shop.SendMessage("OnButtonClickGold", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("傭兵を雇いますか？");
			Engine.RunSeconds(0.5f);

			// One 660 is sent; the server ends with 7000 gold, and the client's mGold must match.
			Assert.Equal(1, Sent(660));
			Assert.Equal(7000, player.Gold);
			Assert.Equal(19926, player.Mercenaries.Single().MercenaryInfoNo);
			Assert.Equal(7000, user.mGold);
			MercenaryInfo mer = user.mMercenaries.Values.Single();
			Assert.Equal(19926, mer.mMerInfoNo);
			// The client's mercenary must carry the server's MercenaryNo and be flagged new, and
			// GameInfo.hasNewMer must be set with it.
			Assert.Equal((int)player.Mercenaries[0].MercenaryNo, mer.mMerNo);
			Assert.True(mer.isNewMer);
			Assert.True(GameInfo.Instance.hasNewMer);
			Assert.Equal(1, user.mAchieve.normalMerBuyGold);

			// The reveal covers the draw lists until the player closes it.
			Assert.True(shop.effNormal.gameObject.activeSelf);
			// The reveal shows grade sprite mer_star_4 for this mercenary.
			Assert.Equal("mer_star_4", shop.effNormal.gradeMark.spriteName);
			Assert.False(Element("normal_list_Anchor").activeSelf);
			CloseReveal(shop.effNormal);
			Assert.True(Element("normal_list_Anchor").activeSelf);
			Assert.True(Element("rare_list_Anchor").activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void StarHireWithoutEnoughStarsOffersTheCashShopAndSendsNothing()
		{
			SeedPlayer();
			// 29 stars is one short of the 30 the star hire costs, as
			// MetaData.starMerLareGachaSale and the price label show.
			player.Star = 29;
			MerShop shop = EnterShop();
			Assert.Equal(30, MetaData.starMerLareGachaSale);
			Assert.Equal("スター30", shop.txtStarNeed.text);

			shop.SendMessage("OnButtonClickRare", shop.gameObject);
			Engine.RunSeconds(0.5f);
			// OK on the shortage popup opens PopupCashShop; no 670 is sent, and the stars stay at
			// 29.
			Confirm("スターが足りません。ショップへ移動しますか？");

			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupCashShop>());
			Assert.Equal(0, Sent(670));
			Assert.Equal(29, player.Star);
			Assert.Empty(GameInfo.Instance.mUserInfo.mMercenaries);
			AssertNoExceptions();
		}

		[Fact]
		public void FriendCouponHiresUntilTheLastCouponIsGone()
		{
			SeedPlayer();
			// Two friend coupons swap the plain friend button for the coupon button, and the
			// labels count 2 friend and 0 star coupons.
			server.State.AddItem(player, GameServer.State.FriendCouponInfoNo, 2);
			MerShop shop = EnterShop();
			Assert.True(Element("Button_Firend_coupon").activeSelf);
			Assert.False(Element("Button_friend").activeSelf);
			Assert.Equal("フレンド召喚券 x2", Element("friendcouponInfoLabel").GetComponent<UILabel>().text);
			Assert.Equal("スター召喚券 x0", Element("starcouponInfoLabel").GetComponent<UILabel>().text);

			shop.SendMessage("OnButtonClickNormalCoupon", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("フレンド召喚券を1枚使って傭兵を雇いますか？");
			// Each coupon hire sends 665 and spends one coupon: 2 leaves 1.
			Assert.Equal(1, Sent(665));
			Assert.Equal(1, player.Items.Single(i => i.ItemInfoNo == GameServer.State.FriendCouponInfoNo).Count);
			Assert.Single(player.Mercenaries);
			Assert.Single(GameInfo.Instance.mUserInfo.mMercenaries);
			Assert.Equal("フレンド召喚券 x1", Element("friendcouponInfoLabel").GetComponent<UILabel>().text);
			// A coupon draw can't be repeated from the reveal.
			Assert.False(shop.effNormal.retryBtn.activeSelf);
			CloseReveal(shop.effNormal);

			// The last coupon leaves the inventory and the plain button comes back.
			shop.SendMessage("OnButtonClickNormalCoupon", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("フレンド召喚券を1枚使って傭兵を雇いますか？");
			Assert.Equal(2, Sent(665));
			// After the second hire the coupon is gone from both the server's items and the
			// client's inventory, where the lookup returns null, and the label reads x0.
			Assert.DoesNotContain(player.Items, i => i.ItemInfoNo == GameServer.State.FriendCouponInfoNo);
			Assert.Null(GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(GameServer.State.FriendCouponInfoNo));
			Assert.Equal(2, GameInfo.Instance.mUserInfo.mMercenaries.Count);
			Assert.False(Element("Button_Firend_coupon").activeSelf);
			Assert.True(Element("Button_friend").activeSelf);
			Assert.Equal("フレンド召喚券 x0", Element("friendcouponInfoLabel").GetComponent<UILabel>().text);
			CloseReveal(shop.effNormal);

			// With no coupon left, a third tap shows the no-coupon popup and sends nothing more.
			shop.SendMessage("OnButtonClickNormalCoupon", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Assert.Equal("召喚券を持っていません。", OpenPopup().txt.text);
			Assert.Equal(2, Sent(665));
			AssertNoExceptions();
		}

		[Fact]
		public void StarCouponHiresARareMercenaryWhoseRevealIsSharedOnce()
		{
			SeedPlayer();
			// At 0 stars the coupon alone pays, and the client's mStar must still be 0 after the
			// hire.
			player.Star = 0;
			server.State.AddItem(player, GameServer.State.StarCouponInfoNo, 1);
			server.State.GachaMercenaries.Add(39976);
			MerShop shop = EnterShop();
			Assert.True(Element("Button_rare_coupon").activeSelf);
			Assert.False(Element("Button_rare").activeSelf);

			shop.SendMessage("OnButtonClickStarCoupon", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("スター召喚券を1枚使ってレア傭兵を雇いますか？");
			// 675 is sent once, the star coupon is removed, and the only mercenary is 39976.
			Assert.Equal(1, Sent(675));
			Assert.DoesNotContain(player.Items, i => i.ItemInfoNo == GameServer.State.StarCouponInfoNo);
			Assert.Equal(39976, GameInfo.Instance.mUserInfo.mMercenaries.Values.Single().mMerInfoNo);
			Assert.True(shop.effRare.gameObject.activeSelf);
			// A coupon hire offers no continue button, and with no star coupon left Button_rare is
			// back.
			Assert.False(shop.effRare.goBuyContinue.activeSelf);
			Assert.True(Element("Button_rare").activeSelf);
			Assert.Equal(0, GameInfo.Instance.mUserInfo.mStar);

			// Showing the hire off on the timeline waits for the reveal to end, then works once.
			shop.effRare.ShowBoastPopup();
			// A boast right after the hire opens nothing; after three seconds it asks and posts,
			// and a third call opens nothing.
			Assert.Null(OpenPopup());
			Engine.RunSeconds(3f);
			shop.effRare.ShowBoastPopup();
			Confirm("LINEのタイムラインで自慢しますか？");
			Assert.Equal("タイムラインに投稿しました。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			shop.effRare.ShowBoastPopup();
			Assert.Null(OpenPopup());
			AssertNoExceptions();
		}

		[Fact]
		public void TutorialStarHireIsFreeAndSkipsTheStarCheck()
		{
			SeedPlayer();
			player.Star = 0;
			server.State.GachaMercenaries.Add(19926);
			// A banner is seeded so that the hidden banner below comes from the tutorial, not from
			// an empty list.
			server.State.Banners.Add(new GameServer.BannerRow { SortNo = 1, BannerType = 1, LinkUrl = "game://EcolShop" });
			// The action tutorial saved at its mercenary-shop step: the load resumes it there.
			Boot.Engine("0_logo");
			// The key is the user number followed by "_ActionTutorial", saved as 18.
			PlayerPrefs.SetInt(player.UserNo + "_ActionTutorial", 18);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "loading", 3000));
			LoadingManager loading = UnityEngine.Object.FindObjectOfType<LoadingManager>();
			// Each engine step taps the loading screen while it exists, since loading waits for a
			// touch; the resumed tutorial then leads into MerShop.
			Assert.True(Engine.RunUntil(() => {
				if (loading) loading.SendMessage("OnTouchScreen");
				return Engine.CurrentScene == "MerShop";
			}, 1000));
			Engine.RunSeconds(1f);
			shop = UnityEngine.Object.FindObjectOfType<MerShop>();
			Assert.True(ATManager.getInstance().IsTutorialPlaying());

			shop.SendMessage("OnButtonClickRare", shop.gameObject);
			Engine.RunSeconds(0.5f);
			// The tutorial hire goes out as 9020 instead of 670 and costs no stars.
			Assert.Equal(1, Sent(9020));
			Assert.Equal(0, Sent(670));
			Assert.Equal(0, player.Star);
			Assert.Equal(19926, GameInfo.Instance.mUserInfo.mMercenaries.Values.Single().mMerInfoNo);
			Assert.True(shop.effRare.gameObject.activeSelf);
			// Unlike the coupon reveal, the tutorial reveal shows the continue button.
			Assert.True(shop.effRare.goBuyContinue.activeSelf);
			// No banners while the tutorial leads.
			Assert.False(shop.banner.gameObject.activeSelf);
			AssertNoExceptions();
		}

		// ---- the rules the hires rest on ----

		[Fact]
		public void StarHireSpendsStarsAndTheNextInARowCostsTheContinuePrice()
		{
			SeedPlayer();
			player.Star = 400;
			player.AchieveCounts["rare_mercenary_buy"] = 7;
			MerShop shop = EnterShop();
			UserInfo user = GameInfo.Instance.mUserInfo;
			// Every fifth rare hire fills the mileage row: 7 lights two points.
			Assert.Equal(new[] { true, true, false, false, false }, shop.points.Select(p => p.activeSelf));

			shop.SendMessage("OnButtonClickRare", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("スターを使ってレア傭兵を雇いますか？");
			// The first hire goes with straight 0 and costs 30: 400 becomes 370, and the rare hire
			// count goes from 7 to 8.
			Assert.Equal(0, Last(670).Int("straight"));
			Assert.Equal(370, player.Star);
			Assert.Equal(370, user.mStar);
			Assert.Equal(8, user.mAchieve.rareMerBuyStar);
			Assert.True(shop.effRare.goBuyContinue.activeSelf);
			// The reveal offers the next hire at 270 stars.
			Assert.Equal("スター270個で続けて雇う", shop.effRare.txtBuyContinue.text);

			// Buying again from the reveal counts the draw in a row.
			Engine.RunSeconds(3f);
			// BuyContinue, pressed after the reveal has played, sends straight 1; 370 - 270 leaves
			// 100.
			shop.effRare.SendMessage("BuyContinue", shop.effRare.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("スターを使ってレア傭兵を雇いますか？");
			Assert.Equal(1, Last(670).Int("straight"));
			Assert.Equal(100, player.Star);
			Assert.Equal(100, user.mStar);
			CloseReveal(shop.effRare);

			// A fresh tap on the shop's button starts a new run; 100 stars are short of the
			// continue price but enough for a single draw.
			shop.SendMessage("OnButtonClickRare", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("スターを使ってレア傭兵を雇いますか？");
			// straight is back to 0 and the single price applies: 100 - 30 = 70, for three
			// mercenaries in all.
			Assert.Equal(0, Last(670).Int("straight"));
			Assert.Equal(70, player.Star);
			Assert.Equal(3, user.mMercenaries.Count);
			AssertNoExceptions();
		}

		[Fact]
		public void HonorHireSpendsHonorAndItsRepeatWantsThirtyAgain()
		{
			SeedPlayer();
			// Forty honor covers one 30-honor hire and leaves 10.
			server.State.AddItem(player, GameServer.State.HonorItemInfoNo, 40);
			MerShop shop = EnterShop();
			UserInfo user = GameInfo.Instance.mUserInfo;
			Assert.Equal("名誉30", shop.txtHonorNeed.text);
			Assert.Equal(40, user.mHonor);

			shop.SendMessage("OnButtonClickNormal");
			Engine.RunSeconds(0.5f);
			Confirm("傭兵を雇いますか？");
			// 667 is sent once; server items and client mHonor both drop from 40 to 10.
			Assert.Equal(1, Sent(667));
			Assert.Equal(10, player.Items.Single(i => i.ItemInfoNo == GameServer.State.HonorItemInfoNo).Count);
			Assert.Equal(10, user.mHonor);
			Assert.Single(user.mMercenaries);
			// The honor reveal shows its retry button, priced at the same 30 honor.
			Assert.True(shop.effNormal.retryBtn.activeSelf);
			Assert.Equal("名誉30", shop.effNormal.txtBuyContinue.text);

			Engine.RunSeconds(3f);
			// With 10 honor left, the repeat is refused with the 30-needed popup, and no second
			// 667 goes out.
			shop.effNormal.SendMessage("BuyContinueNormal");
			Engine.RunSeconds(0.5f);
			Assert.Equal("名誉が30必要です。", OpenPopup().txt.text);
			Assert.Equal(1, Sent(667));
			AssertNoExceptions();
		}

		[Fact]
		public void FullSlotsOfferAnExtensionForStarsBeforeAnyHire()
		{
			SeedPlayer();
			// 100 gold is short for a gold hire, and one slot holding one mercenary leaves no
			// room, so the slot check shows first.
			player.Gold = 100;
			player.MercenaryCnt = 1;
			server.State.AddMercenary(player, 411301);
			server.State.AddItem(player, GameServer.State.HonorItemInfoNo, 30);
			MerShop shop = EnterShop();
			UserInfo user = GameInfo.Instance.mUserInfo;

			// The gold button checks the slots before the gold.
			shop.SendMessage("OnButtonClickGold", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("傭兵の枠がいっぱいです。スター10個で枠を増やしますか？");
			// OK on the slot popup sends 430: stars drop by 10 to 90, and the client's slot limit
			// becomes 6.
			Assert.Equal(1, Sent(430));
			Assert.Equal(90, player.Star);
			Assert.Equal(6, user.mMaxMercenary);
			Assert.Equal(90, user.mStar);
			Assert.Equal("傭兵の枠が6になりました。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);

			shop.SendMessage("OnButtonClickGold", shop.gameObject);
			Engine.RunSeconds(0.5f);
			// With slots free on the client, the gold check refuses; after Cancel no 660 has been
			// sent.
			Assert.Equal("ゴールドが足りません。ショップへ移動しますか？", OpenPopup().txt.text);
			OpenPopup().CancelClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal(0, Sent(660));

			// The honor hire leaves the slot check to the server, whose 406 offers the extension.
			player.MercenaryCnt = 1;
			shop.SendMessage("OnButtonClickNormal");
			Engine.RunSeconds(0.5f);
			Confirm("傭兵を雇いますか？");
			// The client sends 667 without a slot check; the server's refusal brings the extension
			// offer back, the mercenary count stays one, and no honor is spent.
			Assert.Equal(1, Sent(667));
			Assert.Equal("傭兵の枠がいっぱいです。スター10個で枠を増やしますか？", OpenPopup().txt.text);
			Assert.Single(user.mMercenaries);
			Assert.Equal(30, user.mHonor);

			// With too few stars for the extension, its OK offers the cash shop instead.
			user.mStar = 5;
			Confirm("傭兵の枠がいっぱいです。スター10個で枠を増やしますか？");
			Assert.Equal("スターが足りません。ショップへ移動しますか？", OpenPopup().txt.text);
			Assert.Equal(1, Sent(430));
			AssertNoExceptions();
		}

		[Fact]
		public void FreeDrawsWaitForTheirTimeAndStartItAgainOnceUsed()
		{
			SeedPlayer();
			// Now + 90 makes the star draw wait 90 seconds, shown as 00:01:30, while the friend
			// draw has no wait set and is on.
			player.FreeStarGachaAt = server.State.Now + 90;
			MerShop shop = EnterShop();
			// 50410 is asked once when the shop opens.
			Assert.Equal(1, Sent(50410));
			Assert.True(Element("Button_freeFriend_On").activeSelf);
			Assert.False(Element("Button_freeFriend_Off").activeSelf);
			Assert.False(Element("Button_freeStar_On").activeSelf);
			Assert.True(Element("Button_freeStar_Off").activeSelf);
			Assert.Equal("00:01:30", Element("Label_freeTimeStar").GetComponent<UILabel>().text);

			// A draw still waiting only shakes its timer.
			shop.SendMessage("onBtnRareStarTimeCoupon", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Assert.Null(OpenPopup());

			// The friend draw sends 50420 with gacha_type 1 and hires one mercenary; 50410 then
			// goes out a second time.
			shop.SendMessage("onBtnFriendTimeCoupon", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("無料のフレンド召喚で傭兵を雇いますか？");
			Assert.Equal(1, Last(50420).Int("gacha_type"));
			Assert.Single(GameInfo.Instance.mUserInfo.mMercenaries);
			Assert.True(shop.effNormal.gameObject.activeSelf);
			// The times are asked again: the friend draw now waits its cooldown.
			Assert.Equal(2, Sent(50410));
			Assert.False(Element("Button_freeFriend_On").activeSelf);
			// The friend label shows its new wait as 08:00:00 from the fresh times.
			Assert.Equal("08:00:00", Element("Label_freeTimeFriend").GetComponent<UILabel>().text);
			// Both draws wait: the village's notice has nothing to show.
			Assert.False(GameInfo.Instance.OnfreeGacha);
			CloseReveal(shop.effNormal);

			// The star draw's countdown ends on the client.
			Engine.RunSeconds(90f);
			Assert.True(Element("Button_freeStar_On").activeSelf);
			Assert.False(Element("Button_freeStar_Off").activeSelf);
			// Ninety engine seconds end the 00:01:30 countdown without a new 50410, and
			// OnfreeGacha turns true.
			Assert.Equal(2, Sent(50410));
			Assert.True(GameInfo.Instance.OnfreeGacha);

			// The server still counting (the draw used elsewhere) answers 400.
			player.FreeStarGachaAt = server.State.Now + 100;
			shop.SendMessage("onBtnRareStarTimeCoupon", shop.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("無料のスター召喚でレア傭兵を雇いますか？");
			Assert.Equal(2, Last(50420).Int("gacha_type"));
			Assert.Equal("無料召喚はまだ使えません。", OpenPopup().txt.text);
			Assert.Single(GameInfo.Instance.mUserInfo.mMercenaries);
			AssertNoExceptions();
		}

		[Fact]
		public void StarDrawCandidatesAreAskedOnce()
		{
			SeedPlayer();
			// One slot per candidate is expected, named MerList plus its number, in the order
			// seeded.
			server.State.GachaMercenaries.AddRange(new[] { 19926, 411301, 53005 });
			MerShop shop = EnterShop();

			shop.SendMessage("ShowStarGachaList");
			Engine.RunSeconds(0.5f);
			Assert.True(shop.starGacha.gameObject.activeSelf);
			// 50400 is asked on the first open only.
			Assert.Equal(1, Sent(50400));
			Assert.Equal(new[] { "MerList19926", "MerList411301", "MerList53005" },
				shop.starGacha.grid.transform.Cast<Transform>().Select(t => t.name));
			Assert.Equal("ホーリーナイト", shop.starGacha.grid.transform.GetChild(0).GetComponent<MerShopSlot>().txtName.text);

			shop.starGacha.SendMessage("Exit");
			Assert.False(shop.starGacha.gameObject.activeSelf);
			// Reopening after Exit reuses the list: still one 50400 and three slots, not six.
			shop.SendMessage("ShowStarGachaList");
			Engine.RunSeconds(0.5f);
			Assert.Equal(1, Sent(50400));
			Assert.Equal(3, shop.starGacha.grid.transform.childCount);
			AssertNoExceptions();
		}

		[Fact]
		public void BannersShowWhenThereAreSomeAndAReloadWithNoneSaysSo()
		{
			SeedPlayer();
			MerShop shop = EnterShop();
			// The village asks for its own banners (type 0) on the way.
			lock (server.State)
				Assert.Equal(1, server.Requests.Count(r => r.Cmd == 10000 && r.Channel == GameServer.Server.GAME && r.Int("type") == 1));
			Assert.Equal(1, Last(10000).Int("type"));
			// With no banners seeded, the banner panel stays hidden and no popup shows on entry.
			Assert.False(shop.banner.gameObject.activeSelf);
			Assert.Null(OpenPopup());

			// OpenBanner asks again; still empty, it shows the no-banner popup.
			shop.SendMessage("OpenBanner");
			Engine.RunSeconds(0.5f);
			Assert.Equal("表示できるバナーがありません。", OpenPopup().txt.text);
			OpenPopup().OkClick();

			// A slot shows once its image has come; one whose image fails stays hidden.
			server.State.Banners.Add(new GameServer.BannerRow { SortNo = 1, BannerType = 1, ImgUrl = server.BaseUrl + "bundles/illust/hero_1001.png", LinkUrl = "game://EcolShop" });
			server.State.Banners.Add(new GameServer.BannerRow { SortNo = 2, BannerType = 1, ImgUrl = server.BaseUrl + "banner/none.png", LinkUrl = "game://inn" });
			shop.SendMessage("OpenBanner");
			Engine.RunSeconds(0.5f);
			Assert.True(shop.banner.gameObject.activeSelf);
			// Links keep SortNo order; the first slot loads its image, and the second, whose
			// none.png fails, stays hidden without a popup.
			Assert.Equal(new[] { "game://EcolShop", "game://inn" }, shop.banner.banner.Take(2).Select(b => b.url));
			Assert.True(shop.banner.banner[0].gameObject.activeSelf);
			Assert.NotNull(shop.banner.banner[0].texture.mainTexture);
			Assert.False(shop.banner.banner[1].gameObject.activeSelf);
			Assert.Null(OpenPopup());
			AssertNoExceptions();
		}

		// ---- the monster book ----

		/// <summary>Group 1 (slimes, 411301 and 411302) complete, group 2 (golems) begun.</summary>
		void SeedCollection()
		{
			// Each number is both held as a mercenary and marked in MonBookMonsters.
			SeedPlayer();
			foreach (int no in new[] { 411301, 411302, 29801 }) {
				server.State.AddMercenary(player, no);
				player.MonBookMonsters.Add(no);
			}
		}

		static MonBookPage Page(MonBook book, int index)
		{
			// Pages are the children of the book's grid, one per group of the shown tab.
			return book.grid.transform.GetChild(index).GetComponent<MonBookPage>();
		}

		[Fact]
		public void MonsterBookRewardOfACompleteGroupIsClaimed()
		{
			SeedCollection();
			// Three of item 10003 are held, so a reward of 1 makes 4.
			server.State.AddItem(player, 10003, 3);
			MonBook book = EnterMonBook();
			MonBookReciveBtn reward = Page(book, 0).btnRecive;
			Assert.True(reward.clearMark.gameObject.activeSelf);
			Assert.True(reward.btnRecieve.activeSelf);
			// txtEa shows the group's reward count, 1.
			Assert.Equal("1", reward.txtEa.text);

			// 710 goes with group_no 1; the group is recorded as claimed, and item 10003 goes from
			// 3 to 4 on both sides.
			reward.SendMessage("OnRecieve");
			Engine.RunSeconds(0.5f);
			Assert.Equal(1, Sent(710));
			Assert.Equal(1, Last(710).Int("group_no"));
			Assert.Contains(1, player.MonBookGroups);
			Assert.Equal(4, player.Items.Single(i => i.ItemInfoNo == 10003).Count);
			Assert.Equal(4, GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10003).mCount);
			// The popup counts what came, not the total now held.
			Assert.Equal("APポーションを1個受け取りました。", OpenPopup().txt.text);
			Assert.True(reward.recieveCmptMark.gameObject.activeSelf);
			Assert.False(reward.btnRecieve.activeSelf);

			// A second press after claiming sends nothing: 710 is still logged once.
			reward.SendMessage("OnRecieve");
			Engine.RunSeconds(0.5f);
			Assert.Equal(1, Sent(710));
			AssertNoExceptions();
		}

		[Fact]
		public void MonsterBookCountsTheCollectionAndOnlyOffersCompleteUnclaimedGroups()
		{
			SeedCollection();
			// Group 3 is marked claimed although none of its monsters are seeded.
			player.MonBookGroups.Add(3);
			MonBook book = EnterMonBook();
			// The whole tab shows five group pages; 3 of 9 monsters seen gives the label, and the
			// bar is compared to 3/9 to four decimal places.
			Assert.Equal(5, book.grid.transform.childCount);
			Assert.Equal("3/9 体", book.merCountLabel.text);
			Assert.Equal(3f / 9f, book.collectprogressBar.sliderValue, 4);

			// Group 1's first slime evolves into the second; group 2's unseen golem is a shadow.
			MonBookThumb[] slimes = Page(book, 0).grid.transform.Cast<Transform>().Select(t => t.GetComponent<MonBookThumb>()).ToArray();
			// Of group 1's thumbs, only the first shows its arrow.
			Assert.Equal(new[] { true, false }, slimes.Select(t => t.arrow.activeSelf));
			Assert.Equal("スライム", slimes[0].txtName.text);
			MonBookThumb golem = Page(book, 1).grid.transform.GetChild(1).GetComponent<MonBookThumb>();
			Assert.Equal("???", golem.txtName.text);
			Assert.True(golem.unknownMark.activeSelf);

			// Group 2 is not complete: greyed, nothing asked.
			MonBookReciveBtn begun = Page(book, 1).btnRecive;
			Assert.False(begun.clearMark.gameObject.activeSelf);
			// The incomplete group's button uses the disabled sprite; taps on it and on the
			// claimed group send no 710.
			Assert.Equal("etm_dic_reward_dis", begun.btnRecieveBg.spriteName);
			begun.SendMessage("OnRecieve");
			// Group 3's reward was taken before: marked, no button.
			MonBookReciveBtn taken = Page(book, 2).btnRecive;
			Assert.True(taken.recieveCmptMark.gameObject.activeSelf);
			Assert.False(taken.btnRecieve.activeSelf);
			taken.SendMessage("OnRecieve");
			Engine.RunSeconds(0.5f);
			Assert.Equal(0, Sent(710));

			AssertNoExceptions();
		}

		[Fact]
		public void MonsterBookTabsShowTheirGroupsAndExitGoesBackToTheShop()
		{
			SeedCollection();
			MonBook book = EnterMonBook();

			// ShowAttack leaves one group page, whose reward count is 2, lights tab 1 and clears
			// tab 0.
			book.ShowAttack();
			Engine.RunSeconds(0.5f);
			Assert.Single(book.grid.transform.Cast<Transform>());
			Assert.Equal("2", Page(book, 0).btnRecive.txtEa.text);
			Assert.True(book.onbtn[1].activeSelf);
			Assert.False(book.onbtn[0].activeSelf);
			// The count is the whole book's, kept from the start.
			Assert.Equal("3/9 体", book.merCountLabel.text);

			// ShowWhole brings back all five pages, and Exit returns to MerShop.
			book.ShowWhole();
			Engine.RunSeconds(0.5f);
			Assert.Equal(5, book.grid.transform.childCount);

			book.SendMessage("Exit");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "MerShop", 300));
			AssertNoExceptions();
		}
	}
}
