// Part of the game-server stand-in: the item shop and the inventory (buy with gold 3510 or stars
// 3520, gold for stars 3550, sell 3530), the use of items (4010, 3560, 450, 3565, 3580, 3590, 580,
// 3610, 3600), the store receipt of a star purchase (3540) and the package purchase check (51040),
// answered from State.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class ShopItemCommands
	{
		// ITEM_BUY_NORMAL_GOLD: product_code bought count times with gold (item shop, battle item
		// shop); 402 when the gold does not reach
		[Command(3510)]
		static JsonObject BuyWithGold(Request req)
		{
			return Buy(req, false);
		}

		// ITEM_BUY_NORMAL_STAR: the same with stars (item shop, starter packages)
		[Command(3520)]
		static JsonObject BuyWithStar(Request req)
		{
			return Buy(req, true);
		}

		// The reply gives both balances and the item received with its new total ("count"); a
		// product without target item gives none (item_no 0). A package_type is kept as bought.
		static JsonObject Buy(Request req, bool star)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Product p = s.FindProduct(req.Str("product_code"));
			if (p == null) return Server.Reply(404);
			int count = Math.Max(1, req.Int("count", 1));
			int cost = p.SaleCost * count;
			if ((star ? u.Star : u.Gold) < cost) return Server.Reply(402);
			if (star) u.Star -= cost;
			else u.Gold -= cost;
			int packageType = req.Int("package_type");
			if (packageType != 0 && !u.PackagesBought.Contains(packageType)) u.PackagesBought.Add(packageType);
			Item item = p.TargetNo != 0 ? s.AddItem(u, p.TargetNo, p.Amount * count) : null;
			return Server.Ok(new JsonObject {
				["star"] = u.Star,
				["gold"] = u.Gold,
				["item_no"] = item != null ? item.ItemNo : 0,
				["item_info_no"] = item != null ? item.ItemInfoNo : 0,
				["count"] = item != null ? item.Count : 0,
			});
		}

		// ITEM_BUY_GOLD: gold (Amount of the product) for stars (its price)
		[Command(3550)]
		static JsonObject BuyGold(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Product p = req.State.FindProduct(req.Str("product_code"));
			if (p == null) return Server.Reply(404);
			int count = Math.Max(1, req.Int("count", 1));
			if (u.Star < p.SaleCost * count) return Server.Reply(402);
			u.Star -= p.SaleCost * count;
			u.Gold += p.Amount * count;
			return Server.Ok(new JsonObject { ["star"] = u.Star, ["gold"] = u.Gold });
		}

		// ITEM_SELL: item_cnt of the item item_info_no for gold
		[Command(3530)]
		static JsonObject Sell(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Item item = s.FindItemByInfoNo(u, req.Int("item_info_no"));
			int cnt = req.Int("item_cnt");
			JsonObject error = Take(u, item, cnt);
			if (error != null) return error;
			int price;
			if (!s.ItemSellGold.TryGetValue(item.ItemInfoNo, out price)) price = s.SellGoldDefault;
			u.Gold += price * cnt;
			return Server.Ok(new JsonObject { ["gold"] = u.Gold, ["item_cnt"] = item.Count });
		}

		// ITEM_USE_POINT: point tickets
		[Command(4010)]
		static JsonObject UsePoint(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return UseForCurrency(req, u, req.State.FindItem(u, req.Long("item_no")), "point", v => u.Point += v);
		}

		// ITEM_USE_STAR: star pouches
		[Command(3560)]
		static JsonObject UseStar(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return UseForCurrency(req, u, req.State.FindItem(u, req.Long("item_no")), "star", v => u.Star += v);
		}

		// ITEM_USE_AP: AP potions
		[Command(450)]
		static JsonObject UseAp(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return UseForCurrency(req, u, req.State.FindItem(u, req.Long("item_no")), "ap", v => u.Ap += v);
		}

		// ITEM_USE_GOLDBOX: gold boxes (by item_info_no)
		[Command(3565)]
		static JsonObject UseGoldBox(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return UseForCurrency(req, u, req.State.FindItemByInfoNo(u, req.Int("item_info_no")), "gold", v => u.Gold += v);
		}

		// ITEM_USE_BUNDLEBOX: one bundle box, its fixed items (each with its new total and the count added)
		[Command(3580)]
		static JsonObject UseBundleBox(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Item box = s.FindItem(u, req.Long("item_no"));
			JsonObject error = Take(u, box, 1);
			if (error != null) return error;
			JsonArray items = new JsonArray();
			List<KeyValuePair<int, int>> contents;
			if (s.BundleBoxes.TryGetValue(box.ItemInfoNo, out contents))
				foreach (KeyValuePair<int, int> c in contents)
					items.Add(Given(s.AddItem(u, c.Key, c.Value), c.Value));
			return Server.Ok(new JsonObject { ["item_cnt"] = box.Count, ["items"] = items });
		}

		// ITEM_USE_RANDOMBOX: one random box, the next item of State.RandomBoxItems
		[Command(3590)]
		static JsonObject UseRandomBox(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Item box = s.FindItem(u, req.Long("item_no"));
			JsonObject error = Take(u, box, 1);
			if (error != null) return error;
			JsonObject result = new JsonObject { ["item_no"] = 0, ["item_info_no"] = 0, ["item_cnt"] = 0, ["add_cnt"] = 0 };
			if (s.RandomBoxItems.Count > 0) {
				KeyValuePair<int, int> r = s.RandomBoxItems[s.NextRandomBoxItem++ % s.RandomBoxItems.Count];
				result = Given(s.AddItem(u, r.Key, r.Value), r.Value);
			}
			return Server.Ok(new JsonObject { ["item_cnt"] = box.Count, ["result"] = result });
		}

		// ITEM_USE_HERO_EXP: one exp book on hero_no (404 not this player's hero)
		[Command(580)]
		static JsonObject UseHeroExp(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			long heroNo = req.Long("hero_no");
			Hero hero = u.Heroes.Find(h => h.HeroNo == heroNo);
			if (hero == null) return Server.Reply(404);
			Item item = s.FindItemByInfoNo(u, req.Int("item_info_no"));
			JsonObject error = Take(u, item, 1);
			if (error != null) return error;
			hero.Exp += s.ItemUseValue(item.ItemInfoNo);
			return Server.Ok(new JsonObject { ["hero_no"] = hero.HeroNo, ["exp"] = hero.Exp, ["level"] = hero.Level });
		}

		// ITEM_USE_MER_BOX: one mercenary box, the next mercenary of State.MerBoxMercenaries (406
		// when the mercenary slots are full)
		[Command(3610)]
		static JsonObject UseMerBox(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Item box = s.FindItemByInfoNo(u, req.Int("item_info_no"));
			if (box != null && u.Mercenaries.Count >= u.MercenaryCnt) return Server.Reply(406);
			JsonObject error = Take(u, box, 1);
			if (error != null) return error;
			Mercenary m = s.AddMercenary(u, s.MerBoxMercenaries[s.NextMerBoxMercenary++ % s.MerBoxMercenaries.Count]);
			JsonObject data = m.ToJson();
			data["item_cnt"] = box.Count;
			return Server.Ok(data);
		}

		// ITEM_USE_STAR_BOX: one star box
		[Command(3600)]
		static JsonObject UseStarBox(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Item box = s.FindItemByInfoNo(u, req.Int("item_info_no"));
			JsonObject error = Take(u, box, 1);
			if (error != null) return error;
			int add = s.ItemUseValue(box.ItemInfoNo);
			u.Star += add;
			return Server.Ok(new JsonObject { ["star"] = u.Star, ["item_cnt"] = box.Count, ["add_star"] = add });
		}

		// ITEM_BUY_STAR: a store receipt (billing_code = the store's purchase JSON, with its
		// signature) credits the stars of its product; 400 for a receipt without signature or
		// product, 409 for one already taken
		[Command(3540)]
		static JsonObject StoreReceipt(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			string receipt = req.Str("billing_code");
			Product p = ReceiptProduct(s, receipt, req.Str("signature"));
			if (p == null) return Server.Reply(400);
			if (s.Receipts.Contains(receipt)) return Server.Reply(409);
			s.Receipts.Add(receipt);
			u.Star += p.Amount;
			return Server.Ok(new JsonObject { ["star"] = u.Star, ["choco"] = 0, ["add_point"] = 0 });
		}

		// LG_BUY_STARTERPACK: whether the package package_type was bought (payment 1) or not (0)
		[Command(51040)]
		static JsonObject PackageBought(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			int type = req.Int("package_type");
			return Server.Ok(new JsonObject { ["package_type"] = type, ["payment"] = u.PackagesBought.Contains(type) ? 1 : 0 });
		}

		// Uses item_cnt of a currency item: its value per item goes to the currency that add raises
		// and returns, answered under key with the item's count left.
		static JsonObject UseForCurrency(Request req, User u, Item item, string key, Func<int, int> add)
		{
			int cnt = req.Int("item_cnt");
			JsonObject error = Take(u, item, cnt);
			if (error != null) return error;
			int total = add(req.State.ItemUseValue(item.ItemInfoNo) * cnt);
			return Server.Ok(new JsonObject { [key] = total, ["item_cnt"] = item.Count });
		}

		// Takes cnt of item: 404 when the player has none, 400 for a count below 1 or above the
		// one held; the item leaves the inventory at 0.
		static JsonObject Take(User u, Item item, int cnt)
		{
			if (item == null) return Server.Reply(404);
			if (cnt < 1 || cnt > item.Count) return Server.Reply(400);
			item.Count -= cnt;
			if (item.Count == 0) u.Items.Remove(item);
			return null;
		}

		static JsonObject Given(Item item, int added)
		{
			JsonObject o = item.ToJson();
			o["add_cnt"] = added;
			return o;
		}

		// The product of a store receipt ({"orderId":..,"productId":..}) that carries a signature.
		static Product ReceiptProduct(State s, string receipt, string signature)
		{
			if (string.IsNullOrEmpty(receipt) || string.IsNullOrEmpty(signature)) return null;
			try {
				JsonObject o = JsonNode.Parse(receipt) as JsonObject;
				JsonNode id = o != null ? o["productId"] : null;
				return id != null ? s.FindProduct(id.GetValue<string>()) : null;
			} catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException) {
				return null;
			}
		}
	}
}
