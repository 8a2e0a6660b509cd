// Part of the game-server stand-in: the mercenary shop's requests (honor hire 667, gold hire 660,
// friend coupon 665, star hire 670, star coupon 675, tutorial hire 9020, star draw candidates
// 50400, free draws 50410/50420) and the monster book reward (710), answered from State and the
// mercenary and monster book tables. A hire hands out the next mercenary of State.GachaMercenaries.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class MerShopCommands
	{
		// MER_BUY_HONOR: HonorHireCost honor (406 slots full, 403 honor short)
		[Command(667)]
		static JsonObject HireHonor(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (SlotsFull(u)) return Server.Reply(406);
			Item honor = u.Items.Find(i => i.ItemInfoNo == State.HonorItemInfoNo);
			if (honor == null || honor.Count < s.HonorHireCost) return Server.Reply(403);
			honor.Count -= s.HonorHireCost;
			if (honor.Count <= 0) u.Items.Remove(honor);
			return Hired(req, u, "normal_mercenary_buy", honor);
		}

		// MER_BUY_GOLD: GoldHireCost gold (406 slots full, 403 gold short)
		[Command(660)]
		static JsonObject HireGold(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (SlotsFull(u)) return Server.Reply(406);
			if (u.Gold < s.GoldHireCost) return Server.Reply(403);
			u.Gold -= s.GoldHireCost;
			JsonObject reply = Hired(req, u, "normal_mercenary_buy", null);
			reply["data"]["gold"] = u.Gold;
			return reply;
		}

		// MER_BUY_FRIEND_COUPON: one coupon 10701 (406 slots full, 404 no coupon)
		[Command(665)]
		static JsonObject HireFriendCoupon(Request req)
		{
			return HireWithCoupon(req, State.FriendCouponInfoNo, "normal_mercenary_buy");
		}

		// MER_BUY_STAR_COUPON: one coupon 10702 (406 slots full, 404 no coupon)
		[Command(675)]
		static JsonObject HireStarCoupon(Request req)
		{
			return HireWithCoupon(req, State.StarCouponInfoNo, "rare_mercenary_buy");
		}

		// MER_BUY_STAR: the price of gacha.0001, of gacha.0002 when "straight" counts draws already
		// made in a row (406 slots full, 403 stars short)
		[Command(670)]
		static JsonObject HireStar(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (SlotsFull(u)) return Server.Reply(406);
			int price = Price(s, req.Int("straight") > 0 ? "gacha.0002" : "gacha.0001");
			if (u.Star < price) return Server.Reply(403);
			u.Star -= price;
			JsonObject reply = Hired(req, u, "rare_mercenary_buy", null);
			reply["data"]["star"] = u.Star;
			return reply;
		}

		// TUTORIAL_GACHA: the tutorial's star hire, free
		[Command(9020)]
		static JsonObject HireTutorial(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return Hired(req, u, "rare_mercenary_buy", null);
		}

		// STAR_GACHA_MER_LIST: the mercenaries a hire hands out
		[Command(50400)]
		static JsonObject StarGachaList(Request req)
		{
			if (req.SessionUser() == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (int no in Pool(req)) list.Add(new JsonObject { ["mercenary_info_no"] = no });
			return Server.Ok(new JsonObject { ["mercenary_list"] = list });
		}

		// FREE_GACHA_TIME: seconds until each free draw can be used (0 = now)
		[Command(50410)]
		static JsonObject FreeGachaTime(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return Server.Ok(new JsonObject {
				["friend_time"] = System.Math.Max(0, u.FreeFriendGachaAt - s.Now),
				["star_time"] = System.Math.Max(0, u.FreeStarGachaAt - s.Now),
			});
		}

		// FREE_GACHA: gacha_type 1 the friend draw, 2 the star draw; it then waits FreeGachaCooldown
		// (400 still waiting, 406 slots full)
		[Command(50420)]
		static JsonObject FreeGacha(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			int type = req.Int("gacha_type");
			if (type != 1 && type != 2) return Server.Reply(404);
			if ((type == 1 ? u.FreeFriendGachaAt : u.FreeStarGachaAt) > s.Now) return Server.Reply(400);
			if (SlotsFull(u)) return Server.Reply(406);
			if (type == 1) u.FreeFriendGachaAt = s.Now + s.FreeGachaCooldown;
			else u.FreeStarGachaAt = s.Now + s.FreeGachaCooldown;
			return Hired(req, u, type == 1 ? "normal_mercenary_buy" : "rare_mercenary_buy", null);
		}

		// MONBOOK_REWARD: the item of group_no's row of monster_book_group_info, once (404 no such
		// group, 405 taken already); item gives the item's new total
		[Command(710)]
		static JsonObject MonBookReward(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			int groupNo = req.Int("group_no");
			Dictionary<string, string> row = TableRows.Get(req.Server, "monster_book_group_info").Find("monster_book_group_info_no", groupNo);
			if (row == null) return Server.Reply(404);
			if (u.MonBookGroups.Contains(groupNo)) return Server.Reply(405);
			u.MonBookGroups.Add(groupNo);
			Item item = s.AddItem(u, TableRows.Int(row, "book_item_info_no"), TableRows.Int(row, "book_item_info_cnt"));
			return Server.Ok(new JsonObject { ["item"] = item.ToJson() });
		}

		static JsonObject HireWithCoupon(Request req, int couponInfoNo, string counter)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (SlotsFull(u)) return Server.Reply(406);
			Item coupon = u.Items.Find(i => i.ItemInfoNo == couponInfoNo);
			if (coupon == null || coupon.Count <= 0) return Server.Reply(404);
			coupon.Count--;
			if (coupon.Count <= 0) u.Items.Remove(coupon);
			return Hired(req, u, counter, coupon);
		}

		static bool SlotsFull(User u)
		{
			return u.Mercenaries.Count >= u.MercenaryCnt;
		}

		/// <summary>
		/// Adds the next mercenary of the pool (LP full, seen in the monster book) and answers its
		/// fields; item_no/item_cnt give what the hire took of spent (its count after).
		/// </summary>
		static JsonObject Hired(Request req, User u, string counter, Item spent)
		{
			State s = req.State;
			List<int> pool = Pool(req);
			int infoNo = pool[s.NextGacha++ % pool.Count];
			Mercenary m = s.AddMercenary(u, infoNo);
			Dictionary<string, string> row = TableRows.Get(req.Server, "mercenary_info").Find("mercenary_info_no", infoNo);
			if (row != null) m.Lp = TableRows.Int(row, "max_lp");
			if (!u.MonBookMonsters.Contains(infoNo)) u.MonBookMonsters.Add(infoNo);
			int v;
			u.AchieveCounts.TryGetValue(counter, out v);
			u.AchieveCounts[counter] = v + 1;
			JsonObject data = m.ToJson();
			if (spent != null) {
				data["item_no"] = spent.ItemNo;
				data["item_cnt"] = spent.Count;
			}
			return Server.Ok(data);
		}

		static List<int> Pool(Request req)
		{
			if (req.State.GachaMercenaries.Count > 0) return req.State.GachaMercenaries;
			List<int> pool = new List<int>();
			foreach (Dictionary<string, string> row in TableRows.Get(req.Server, "mercenary_info").Rows) {
				string status;
				if (row.TryGetValue("status", out status) && status == "N") pool.Add(TableRows.Int(row, "mercenary_info_no"));
			}
			return pool;
		}

		static int Price(State s, string productCode)
		{
			foreach (List<Product> list in s.ShopLists.Values)
				foreach (Product p in list)
					if (p.ProductCode == productCode) return p.SaleCost;
			return 0;
		}
	}
}
