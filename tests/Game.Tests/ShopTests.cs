/*
 * Drives the running game through its item shop, cash shop and starter package screens against the
 * in-process test server, checking both what the client shows and what the server's state and
 * request log hold. Each test first calls SeedPlayer for a fresh server and player, then enters a
 * screen from the village through EnterEcolShop, OpenCashShop or OfferStarterPack, and acts by
 * sending UI messages and pumping the engine with Engine.RunSeconds. ShopSlot, BagSlot and Open
 * find the shown slots and the open popup, while Sent reads the server's request log by command
 * number. SeedPlayer must run before the other helpers, since they read the server field it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZALVAZO;

namespace Game.Tests
{
	/// <summary>
	/// The item shop with the inventory, the cash shop with the store purchase
	/// and the starter packages.
	/// </summary>
	public class ShopTests
	{
		/// <summary>
		/// Set by SeedPlayer; xUnit makes a new instance of the class for each test, so every test
		/// gets its own server and player.
		/// </summary>
		GameServer.Server server;
		GameServer.User player;

		/// <summary>
		/// Boots a new server and adds the player whose login the client uses, so the village
		/// booted afterwards plays as this user.
		/// </summary>
		GameServer.User SeedPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Shopper", 1001);
			return player;
		}

		/// <summary>From the village to the item shop, once its list is shown.</summary>
		EcolShop EnterEcolShop()
		{
			Villiage village = Boot.Village();
			village.gameObject.SendMessage("GoToEcolShop");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "EcolShop", 300));
			EcolShop shop = UnityEngine.Object.FindObjectOfType<EcolShop>();
			// The shop list comes from the server, so the wait is for its first slot to appear;
			// the extra half second lets the rest of the screen settle before the test acts.
			Assert.True(Engine.RunUntil(() => shop.shop.grid.transform.childCount > 0, 300));
			Engine.RunSeconds(0.5f);
			return shop;
		}

		static ItemSlot4Shop ShopSlot(EcolShop shop, string productCode)
		{
			// Returns the first slot with the product code, or null if none matches; a caller that
			// clicks the result straight away fails with a null reference.
			foreach (Transform t in shop.shop.grid.transform)
			{
				ItemSlot4Shop slot = t.GetComponent<ItemSlot4Shop>();
				if (slot.item.productCode == productCode)
					return slot;
			}
			return null;
		}

		static ItemSlot BagSlot(EcolShop shop, int itemInfoNo)
		{
			// Same search over the inventory grid by item number; a null result is what the sell
			// test checks once an item is gone.
			foreach (Transform t in shop.bag.grid.transform)
			{
				ItemSlot slot = t.GetComponent<ItemSlot>();
				if (slot.item.mItemInfoNo == itemInfoNo)
					return slot;
			}
			return null;
		}

		static T Open<T>() where T : PopupBase
		{
			// Picks the first popup of the type that is still open, or null when none is; closed
			// popups may still exist as objects, hence the filter.
			return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(p => !p.isClosed);
		}

		static Popup OpenPopup()
		{
			return Open<Popup>();
		}

		List<GameServer.Request> Sent(int cmd)
		{
			// ToList copies the matching requests while the lock on server.State is held, so the
			// caller gets a list it can read after the lock is released.
			lock (server.State)
				return server.Requests.Where(r => r.Cmd == cmd).ToList();
		}

		static void AssertNoExceptions()
		{
			// The failure message joins every engine exception's message and stack trace, so a
			// failing test shows what went wrong inside the game.
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- the item shop and the inventory ----

		[Fact]
		public void ItemBoughtWithGoldShowsInTheInventory()
		{
			SeedPlayer();
			player.Gold = 1000;
			EcolShop shop = EnterEcolShop();
			Assert.True(shop.shop.gameObject.activeSelf);
			Assert.False(shop.bag.gameObject.activeSelf);
			// The player owns no items yet, so the inventory grid starts empty and the shop tab is
			// the one shown.
			Assert.Equal(0, shop.bag.grid.transform.childCount);

			ShopSlot(shop, "item.0001").OnClick();
			PopupItemBuy buy = Open<PopupItemBuy>();
			Assert.Equal("APポーション", buy.txtName.text);
			Assert.Equal("300", buy.txtPrice.text);
			buy.OnBuyClick(null);
			Engine.RunSeconds(0.5f);

			GameServer.Request req = Assert.Single(Sent(3510));
			Assert.Equal("item.0001", req.Str("product_code"));
			// 1000 gold minus the 300 price shown in the popup leaves 700, on the server and on
			// the client alike.
			Assert.Equal(700, player.Gold);
			Assert.Equal(700, GameInfo.Instance.mUserInfo.mGold);
			Assert.True(buy.isClosed);
			Assert.Equal("APポーションを1個購入しました。", OpenPopup().txt.text);
			// The purchase refilled the inventory behind the shop tab.
			Assert.Equal("1", BagSlot(shop, 10003).txtCount.text);

			shop.SendMessage("OnClickBagTab", (GameObject)null);
			Assert.True(shop.bag.gameObject.activeSelf);
			Assert.Equal(1, shop.bag.grid.transform.childCount);

			shop.SendMessage("Exit", (GameObject)null);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 300));
			AssertNoExceptions();
		}

		[Fact]
		public void ItemSoldForGoldLeavesTheInventory()
		{
			SeedPlayer();
			player.Gold = 1000;
			server.State.AddItem(player, 20001, 3);
			EcolShop shop = EnterEcolShop();
			shop.SendMessage("OnClickBagTab", (GameObject)null);

			// Three are owned; the first sell is of one piece at 10 gold, so 1000 becomes 1010 and
			// the count drops to 2.
			BagSlot(shop, 20001).SendMessage("OnClick");
			PopupItemSell sell = Open<PopupItemSell>();
			Assert.Equal("回復薬を売却しますか？", sell.sellMemt.text);
			Assert.Equal("10", sell.txtGold.text);
			sell.SendMessage("OnSell");
			Engine.RunSeconds(0.5f);
			Assert.Equal(1, Sent(3530).Single().Int("item_cnt"));
			Assert.Equal("回復薬を1個売却しました。", OpenPopup().txt.text);
			Assert.Equal("2", BagSlot(shop, 20001).txtCount.text);
			Assert.Equal(1010, GameInfo.Instance.mUserInfo.mGold);

			BagSlot(shop, 20001).SendMessage("OnClick");
			// Selling all sends the remaining 2 pieces in one request: 1010 + 2 × 10 = 1030, and
			// the item leaves both the server and the client inventory.
			Open<PopupItemSell>().SendMessage("OnAllSell");
			Engine.RunSeconds(0.5f);
			Assert.Equal(2, Sent(3530).Last().Int("item_cnt"));
			Assert.Equal(1030, player.Gold);
			Assert.Empty(player.Items);
			Assert.Null(BagSlot(shop, 20001));
			Assert.Null(GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(20001));
			AssertNoExceptions();
		}

		[Fact]
		public void ApButtonOpensTheInventoryOnApItemsAndAllUseFillsTheMissingAp()
		{
			SeedPlayer();
			player.Ap = 3;
			server.State.AddItem(player, 10003, 5);
			server.State.AddItem(player, 20001, 1);
			Villiage village = Boot.Village();
			village.globalInfo.SendMessage("OnApButtonClick");
			Engine.RunSeconds(0.5f);
			// The AP button answers with a popup whose OK leads to the shop opened on the
			// inventory, which then lists only the AP item though two item types are owned.
			OpenPopup().OkClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "EcolShop", 300));
			EcolShop shop = UnityEngine.Object.FindObjectOfType<EcolShop>();
			Assert.True(Engine.RunUntil(() => shop.bag.grid.transform.childCount > 0, 300));
			Engine.RunSeconds(0.5f);
			Assert.True(shop.bag.gameObject.activeSelf);
			Assert.False(shop.shop.gameObject.activeSelf);
			Assert.Equal(1, shop.bag.grid.transform.childCount);

			BagSlot(shop, 10003).SendMessage("OnClick");
			PopupItemUse use = Open<PopupItemUse>();
			Assert.Equal("APポーションを使いますか？", use.useMemt.text);
			Assert.Equal("shop_btn_alluse_up", use.btnAllUse.spriteName);
			use.SendMessage("OnAllUse");
			Engine.RunSeconds(0.5f);
			// 27 AP are missing and one potion gives 10: three are used, not all five.
			Assert.Equal(3, Sent(450).Single().Int("item_cnt"));
			// 3 AP plus three potions at 10 each gives 33.
			Assert.Equal(33, player.Ap);
			Assert.Equal(33, GameInfo.Instance.mUserInfo.mAp);
			Assert.True(use.isClosed);
			Assert.Equal("2", BagSlot(shop, 10003).txtCount.text);

			// The tab shows the whole inventory again.
			shop.SendMessage("OnClickBagTab", (GameObject)null);
			// The tab lifts the AP-only filter, so both owned items show.
			Assert.Equal(2, shop.bag.grid.transform.childCount);
			AssertNoExceptions();
		}

		[Fact]
		public void ShortfallOffersTheMatchingShopAndSendsNothing()
		{
			SeedPlayer();
			player.Gold = 299;
			player.Star = 9;
			EcolShop shop = EnterEcolShop();

			ShopSlot(shop, "item.0001").OnClick();
			Open<PopupItemBuy>().OnBuyClick(null);
			Popup popup = OpenPopup();
			Assert.Equal("ゴールドが足りません。ショップへ移動しますか？", popup.txt.text);
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Null(Open<PopupItemBuy>());
			Assert.NotNull(Open<PopupCashShop>());
			// A gold shortfall opens the cash shop on shop type 3, the gold list, and a star
			// shortfall on MARKET; neither sends a buy request.
			Assert.Equal(3, Sent(51030).Last().Int("shop_type"));
			Open<PopupCashShop>().SendMessage("Exit", (GameObject)null);
			Engine.RunSeconds(0.5f);

			ShopSlot(shop, "item.0002").OnClick();
			Open<PopupItemBuy>().OnBuyClick(null);
			popup = OpenPopup();
			Assert.Equal("スターが足りません。ショップへ移動しますか？", popup.txt.text);
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal(MetaData.MARKET, Sent(51030).Last().Int("shop_type"));

			Assert.Empty(Sent(3510));
			Assert.Empty(Sent(3520));
			Assert.Equal(299, player.Gold);
			Assert.Equal(9, player.Star);
			AssertNoExceptions();
		}

		[Fact]
		public void EachUsableItemTypeSendsItsOwnRequest()
		{
			SeedPlayer();
			int[] items = { 10001, 10002, 10004, 10005, 10006, 10007, 10008, 10009 };
			foreach (int no in items)
				server.State.AddItem(player, no, 2);
			server.State.AddItem(player, 10010, 1);
			EcolShop shop = EnterEcolShop();
			shop.SendMessage("OnClickBagTab", (GameObject)null);
			// Stars and gold are kept before the loop so the checks below compare the gains only.
			int star = player.Star, gold = player.Gold;
			int before;
			// The count of requests so far lets the check below look only at those the loop sends.
			lock (server.State)
				before = server.Requests.Count;

			string[] shown = new string[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				BagSlot(shop, items[i]).SendMessage("OnClick");
				Open<PopupItemUse>().SendMessage("OnUse");
				Engine.RunSeconds(0.5f);
				Popup popup = OpenPopup();
				shown[i] = popup != null ? popup.txt.text : null;
				if (popup != null)
					popup.OkClick();
				// A mercenary item opens a mercenary info popup; destroying any of them lets the
				// next pass start with only the inventory showing.
				foreach (PopupMerInfo info in UnityEngine.Object.FindObjectsOfType<PopupMerInfo>())
					UnityEngine.Object.Destroy(info.gameObject);
				Engine.RunSeconds(0.5f);
			}

			// Only game-channel requests are compared, giving one command per item in the order
			// used.
			lock (server.State)
				Assert.Equal(new[] { 4010, 3560, 3565, 3580, 3590, 580, 3610, 3600 },
					server.Requests.Skip(before).Where(r => r.Channel == GameServer.Server.GAME).Select(r => r.Cmd).ToArray());
			// The first item shows no message popup after use.
			Assert.Null(shown[0]);
			Assert.Equal(10, player.Point);
			// The uses add 5 and 10 stars on top of what the player had.
			Assert.Equal(star + 5 + 10, player.Star);
			Assert.Equal(star + 5 + 10, GameInfo.Instance.mUserInfo.mStar);
			Assert.Equal(gold + 1000, GameInfo.Instance.mUserInfo.mGold);
			Assert.Equal("APポーション(2), ポイントチケット(1)を受け取りました。", shown[3]);
			Assert.Equal("APポーションを1個受け取りました。", shown[4]);
			Assert.Equal("APポーション", BagSlot(shop, 10003).item.mForm.name);
			Assert.Equal("3", BagSlot(shop, 10003).txtCount.text);
			Assert.Equal(500, GameInfo.Instance.mUserInfo.GetCurrentHero().mExp);
			Assert.Single(player.Mercenaries);
			Assert.NotNull(GameInfo.Instance.mUserInfo.GetMercenary((int)player.Mercenaries[0].MercenaryNo));
			Assert.Equal("スターを10個獲得しました。", shown[7]);
			// One of each was used; the bundle box gave a point ticket back.
			Assert.Equal(new[] { "2", "1", "1", "1", "1", "1", "1", "1" }, items.Select(no => BagSlot(shop, no).txtCount.text));
			Assert.Equal(new[] { 2, 1, 1, 1, 1, 1, 1, 1 }, items.Select(no => player.Items.Single(i => i.ItemInfoNo == no).Count));

			// Only points, stars, AP and gold boxes are used all at once; a type the popup does
			// not know is offered for sale.
			BagSlot(shop, 10005).SendMessage("OnClick");
			PopupItemUse use = Open<PopupItemUse>();
			// This type's use-all button is disabled and pressing it sends no second request.
			Assert.Equal("shop_btn_alluse_dis", use.btnAllUse.spriteName);
			use.SendMessage("OnAllUse");
			Engine.RunSeconds(0.5f);
			Assert.Single(Sent(3580));
			use.SendMessage("OnCancel");
			BagSlot(shop, 10004).SendMessage("OnClick");
			Open<PopupItemUse>().SendMessage("OnAllUse");
			Engine.RunSeconds(0.5f);
			// Of the two 10004 items one was used in the loop, so using all sends a count of 1.
			Assert.Equal(1, Sent(3565).Last().Int("item_cnt"));
			BagSlot(shop, 10010).SendMessage("OnClick");
			// Item 10010 opens the sell popup rather than the use popup.
			Assert.Null(Open<PopupItemUse>());
			Assert.NotNull(Open<PopupItemSell>());
			AssertNoExceptions();
		}

		[Fact]
		public void ItemsThatCannotBeUsedSayWhyAndChangeNothing()
		{
			SeedPlayer();
			server.State.AddItem(player, 10003, 1);
			server.State.AddItem(player, 10007, 1);
			server.State.AddItem(player, 10008, 1);
			// A hero at level 99 and no mercenary room set up the refusals the three uses run
			// into.
			player.SelectedHero().Level = 99;
			player.MercenaryCnt = 0;
			EcolShop shop = EnterEcolShop();
			shop.SendMessage("OnClickBagTab", (GameObject)null);

			BagSlot(shop, 10003).SendMessage("OnClick");
			Open<PopupItemUse>().SendMessage("OnUse");
			Engine.RunSeconds(0.5f);
			Assert.Equal("APはすでに満タンです。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Open<PopupItemUse>().SendMessage("OnCancel");

			BagSlot(shop, 10007).SendMessage("OnClick");
			Open<PopupItemUse>().SendMessage("OnUse");
			Engine.RunSeconds(0.5f);
			Assert.Equal("この傭兵はすでに最大レベルです。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			Open<PopupItemUse>().SendMessage("OnCancel");

			BagSlot(shop, 10008).SendMessage("OnClick");
			Open<PopupItemUse>().SendMessage("OnUse");
			Engine.RunSeconds(0.5f);
			// The 10008 use reaches the server, which refuses it, while the AP and level items are
			// refused before any request is sent.
			Assert.Single(Sent(3610));
			Assert.Equal("傭兵の枠がいっぱいです。", OpenPopup().txt.text);

			Assert.Empty(Sent(450));
			Assert.Empty(Sent(580));
			// All three items remain, one each, on the server and in the grid.
			Assert.Equal(3, player.Items.Sum(i => i.Count));
			foreach (int no in new[] { 10003, 10007, 10008 })
				Assert.Equal("1", BagSlot(shop, no).txtCount.text);
			AssertNoExceptions();
		}

		// ---- the cash shop and the store purchase ----

		/// <summary>The village's cash shop button; the star list is shown.</summary>
		PopupCashShop OpenCashShop()
		{
			Villiage village = Boot.Village();
			// Opening the cash shop from the village asks for the MARKET list, the star products.
			village.gameObject.SendMessage("OnClickCashShop");
			Engine.RunSeconds(0.5f);
			PopupCashShop cash = Open<PopupCashShop>();
			Assert.Equal(MetaData.MARKET, Sent(51030).Last().Int("shop_type"));
			return cash;
		}

		[Fact]
		public void StorePurchaseLeftUnpaidShowsTheCancelAndCreditsNothing()
		{
			SeedPlayer();
			PopupCashShop cash = OpenCashShop();
			Assert.Equal("star.0001", cash.slots[0].info.productCode);
			Assert.Equal("1", cash.slots[0].txtCost.text);
			cash.slots[0].SendMessage("OnClick");
			Engine.RunSeconds(0.5f);

			// The store records the purchase attempt even though it is not paid.
			Assert.Equal("star.0001", IABStore.History.Last().ProductId);
			Assert.Equal("購入が完了しませんでした。", OpenPopup().txt.text);
			Assert.Empty(Sent(3540));
			Assert.Equal(100, player.Star);
			Assert.Equal(100, GameInfo.Instance.mUserInfo.mStar);
			// After the cancelled purchase the screen lock is released.
			Assert.False(ScreenLock.Instance.isLockedImg());
			AssertNoExceptions();
		}

		[Fact]
		public void PaidStorePurchaseSendsTheReceiptAndCreditsStars()
		{
			SeedPlayer();
			PopupCashShop cash = OpenCashShop();
			// The paid flag is reset in finally so a failed step does not leave the store paying
			// for later tests.
			IABStore.TestSetPaid(true);
			try
			{
				cash.slots[1].SendMessage("OnClick");
				Engine.RunSeconds(0.5f);
			}
			finally
			{
				IABStore.TestSetPaid(false);
			}

			GameServer.Request req = Assert.Single(Sent(3540));
			// The receipt sent to the server carries the product id in its billing code, together
			// with a signature.
			Assert.Contains("\"productId\":\"star.0002\"", req.Str("billing_code"));
			Assert.False(string.IsNullOrEmpty(req.Str("signature")));
			// The player starts with 100 stars; the second product adds 55, giving 155.
			Assert.Equal(155, player.Star);
			Assert.Equal(155, GameInfo.Instance.mUserInfo.mStar);
			Assert.Equal("スターを55個獲得しました。（ポイント +0）", OpenPopup().txt.text);
			AssertNoExceptions();
		}

		[Fact]
		public void GoldTabBuysGoldWithStars()
		{
			SeedPlayer();
			player.Gold = 1000;
			PopupCashShop cash = OpenCashShop();
			cash.SendMessage("ShowGoldItemList", (GameObject)null);
			Engine.RunSeconds(0.5f);
			Assert.Equal(3, Sent(51030).Last().Int("shop_type"));
			Assert.Equal("gold.0001", cash.slots[0].info.productCode);

			cash.slots[0].SendMessage("OnClick");
			Open<PopupItemBuy>().OnBuyClick(null);
			Engine.RunSeconds(0.5f);
			Assert.Equal("gold.0001", Sent(3550).Single().Str("product_code"));
			// 100 stars minus 10 for the gold product leaves 90, and 1000 + 10000 gold gives
			// 11000.
			Assert.Equal(90, player.Star);
			Assert.Equal(11000, GameInfo.Instance.mUserInfo.mGold);
			Assert.Equal("ゴールドを10000獲得しました。", OpenPopup().txt.text);
			// Gold is bought with stars through the game server, so the store sees no gold
			// purchase.
			Assert.Empty(IABStore.History.Where(p => p.ProductId == "gold.0001"));
			AssertNoExceptions();
		}

		// ---- the starter packages ----

		/// <summary>
		/// The first village visit after the tutorial: the tutorial gift, whose OK offers the
		/// starter package.
		/// </summary>
		PopupLineStarterPack OfferStarterPack()
		{
			Boot.Village();
			// The flag is set before the village is loaded again so its first visit shows the
			// tutorial gift; the gift request must be sent exactly once.
			GameInfo.mStartShowHelper = true;
			Engine.LoadScene("village");
			Engine.RunSeconds(1f);
			Assert.Single(Sent(9030));
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			// The gift's OK asks for the shop type 7 list, which the starter package popup shows.
			Assert.Equal(7, Sent(51030).Last().Int("shop_type"));
			return Open<PopupLineStarterPack>();
		}

		[Fact]
		public void StarterPackageOfTheTutorialGiftIsBoughtWithStars()
		{
			SeedPlayer();
			player.Star = 600;
			PopupLineStarterPack pack = OfferStarterPack();
			bool closed = false;
			// The closed event is hooked to check that the popup reports its own closing after the
			// purchase.
			pack.closed += () => closed = true;

			pack.SendMessage("ClickBtnPackge1");
			Popup confirm = OpenPopup();
			Assert.Equal("package.0001を購入しますか？", confirm.txt.text);
			confirm.OkClick();
			Engine.RunSeconds(0.5f);

			GameServer.Request req = Assert.Single(Sent(3520));
			Assert.Equal("package.0001", req.Str("product_code"));
			Assert.Equal(1, req.Int("package_type"));
			// 600 stars minus the package's 500 leaves 100, and the server records package type 1
			// as bought.
			Assert.Equal(100, player.Star);
			Assert.Equal(100, GameInfo.Instance.mUserInfo.mStar);
			Assert.Equal(new[] { 1 }, player.PackagesBought);
			Assert.True(pack.isClosed);
			Assert.True(closed);
			AssertNoExceptions();
		}

		[Fact]
		public void StarterPackageWithoutEnoughStarsOffersTheCashShop()
		{
			SeedPlayer();
			// The player keeps the default 100 stars, below the package's 500, so the purchase is
			// refused before any request.
			PopupLineStarterPack pack = OfferStarterPack();
			pack.SendMessage("ClickBtnPackge1");
			Popup popup = OpenPopup();
			Assert.Equal("スターが足りません。ショップへ移動しますか？", popup.txt.text);
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			Assert.NotNull(Open<PopupCashShop>());
			Assert.Equal(MetaData.MARKET, Sent(51030).Last().Int("shop_type"));
			Assert.Empty(Sent(3520));
			Assert.Equal(100, player.Star);
			AssertNoExceptions();
		}
	}
}
