// Part of the game-server stand-in: the inn's requests (slot extension 430, dismissal 610, level
// up by feeding 630, stat item 640, evolution 650, revival 680/690, merging 735, skill up 750, LP
// item 3570), answered from State and the mercenary and item tables. The representative (530) is
// in HeroCommands.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class InnCommands
	{
		// MER_SLOT_EXTEND: the price of product slot.0001 in stars for MercenarySlotStep more slots
		// (405 at MaxMercenarySlots, 403 stars short)
		[Command(430)]
		static JsonObject SlotExtend(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.MercenaryCnt + s.MercenarySlotStep > s.MaxMercenarySlots) return Server.Reply(405);
			int price = Price(s, "slot.0001");
			if (u.Star < price) return Server.Reply(403);
			u.Star -= price;
			u.MercenaryCnt += s.MercenarySlotStep;
			return Server.Ok(new JsonObject { ["slot_cnt"] = u.MercenaryCnt, ["star"] = u.Star });
		}

		// MER_DISCHARGE: each listed mercenary leaves for its discharge_gold; the reply lists those
		// dismissed and the gold held
		[Command(610)]
		static JsonObject Fire(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray fired = new JsonArray();
			foreach (long no in Longs(req["mercenary_no"])) {
				Mercenary m = u.GetMercenary(no);
				if (m == null) continue;
				u.Gold += TableRows.Int(MerRow(req, m.MercenaryInfoNo), "discharge_gold");
				u.Mercenaries.Remove(m);
				Count(u, "mercenary_fire");
				fired.Add(new JsonObject { ["no"] = no });
			}
			return Server.Ok(new JsonObject { ["mercenary_no"] = fired, ["gold"] = u.Gold });
		}

		// MER_GROW: the stuff mercenaries are used up for exp, as the level-up screen counts it
		// (add_exp, plus exp * acquire_exp_rate / 10000 above level 1, halved for another battle
		// type unless tribe 30), for count * grade * 10 * level^0.667 gold (403 gold short, 404 not
		// this player's); the level follows exp_per_level_info up to max_level
		[Command(630)]
		static JsonObject LevelUp(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Mercenary mer = u.GetMercenary(req.Long("mercenary_no"));
			if (mer == null) return Server.Reply(404);
			Dictionary<string, string> form = MerRow(req, mer.MercenaryInfoNo);
			List<Mercenary> stuff = Mercenaries(u, req["stuff_mercenary_no"]);
			if (stuff == null || stuff.Contains(mer)) return Server.Reply(404);

			int cost = (int)(stuff.Count * TableRows.Int(form, "star_grade") * 10 * MathF.Pow(mer.Level, 0.667f));
			if (u.Gold < cost) return Server.Reply(403);
			int gain = 0;
			foreach (Mercenary m in stuff) {
				Dictionary<string, string> f = MerRow(req, m.MercenaryInfoNo);
				int add = m.Level == 1 ? TableRows.Int(f, "add_exp")
					: (int)(TableRows.Int(f, "add_exp") + m.Exp * TableRows.Int(f, "acquire_exp_rate") * 0.0001);
				if (TableRows.Int(f, "battle_type") != TableRows.Int(form, "battle_type") && TableRows.Int(f, "tribe_type") != 30)
					add = (int)(add * 0.5f);
				gain += add;
				u.Mercenaries.Remove(m);
			}
			u.Gold -= cost;
			mer.Exp += gain;
			int maxLv = TableRows.Int(form, "max_level");
			while (mer.Level < maxLv && mer.Exp >= TotalExp(req, mer.Level + 1, TableRows.Int(form, "level_up_exp_rate")))
				mer.Level++;
			return Server.Ok(new JsonObject {
				["stat"] = new JsonObject { ["level"] = mer.Level, ["exp"] = mer.Exp },
				["result"] = s.GrowResult,
				["gold"] = u.Gold,
			});
		}

		// MER_STAT_UP: item_cnt of a stat item (item type 3) adds its stats to the mercenary; the
		// reply has the totals gained (407 past MerStatUpMax, 404 no such item or mercenary)
		[Command(640)]
		static JsonObject StatItem(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Mercenary mer = u.GetMercenary(req.Long("mercenary_no"));
			Item item = u.Items.Find(i => i.ItemNo == req.Long("item_no"));
			int cnt = req.Int("item_cnt", 1);
			if (mer == null || item == null || item.Count < cnt) return Server.Reply(404);
			Dictionary<string, string> f = ItemRow(req, item.ItemInfoNo);
			int hp = mer.Hp + TableRows.Int(f, "max_hp") * cnt, sp = mer.Sp + TableRows.Int(f, "recover_sp") * cnt;
			int str = mer.Str + TableRows.Int(f, "str") * cnt, def = mer.Def + TableRows.Int(f, "def") * cnt;
			int intel = mer.Intel + TableRows.Int(f, "item_info.int") * cnt, dex = mer.Dex + TableRows.Int(f, "dex") * cnt;
			int spd = mer.Spd + TableRows.Int(f, "spd") * cnt;
			foreach (int v in new[] { hp, sp, str, def, intel, dex, spd })
				if (v > s.MerStatUpMax) return Server.Reply(407);
			mer.Hp = hp; mer.Sp = sp; mer.Str = str; mer.Def = def; mer.Intel = intel; mer.Dex = dex; mer.Spd = spd;
			UseItem(u, item, cnt);
			Count(u, "state_up");
			return Server.Ok(new JsonObject {
				["stat"] = new JsonObject { ["hp"] = hp, ["sp"] = sp, ["str"] = str, ["def"] = def, ["intel"] = intel, ["dex"] = dex, ["spd"] = spd },
			});
		}

		// MER_EVOLUTION: the mercenary and its materials (mercenary_no1/2, 0 = none) become the
		// evolved one of mercenary_info_evo at its result level, keeping the item stats, full LP,
		// for evolution_need_gold; evolution type 2 without a row evolves into itself with the
		// material's level added (403 gold short, 404 no such mercenary or evolution)
		[Command(650)]
		static JsonObject Evolve(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Mercenary mer = u.GetMercenary(req.Long("mercenary_no"));
			if (mer == null) return Server.Reply(404);
			long no1 = req.Long("mercenary_no1"), no2 = req.Long("mercenary_no2");
			Mercenary mat1 = no1 != 0 ? u.GetMercenary(no1) : null, mat2 = no2 != 0 ? u.GetMercenary(no2) : null;
			if ((no1 != 0 && mat1 == null) || (no2 != 0 && mat2 == null)) return Server.Reply(404);
			Dictionary<string, string> form = MerRow(req, mer.MercenaryInfoNo);
			Dictionary<string, string> evo = TableRows.Get(req.Server, "mercenary_info_evo").Find("mercenary_info_no", mer.MercenaryInfoNo);
			int infoNo, level, gold;
			if (evo != null) {
				infoNo = TableRows.Int(evo, "evolution_mercenary_info_no");
				level = TableRows.Int(evo, "evolution_result_level");
				gold = TableRows.Int(evo, "evolution_need_gold");
			} else if (TableRows.Int(form, "evolution_type") == 2) {
				infoNo = mer.MercenaryInfoNo;
				level = Math.Min(mer.Level + (mat1 != null ? mat1.Level : 1), TableRows.Int(form, "max_level"));
				gold = 0;
			} else {
				return Server.Reply(404);
			}
			if (u.Gold < gold) return Server.Reply(403);
			u.Gold -= gold;
			u.Mercenaries.Remove(mer);
			if (mat1 != null) u.Mercenaries.Remove(mat1);
			if (mat2 != null) u.Mercenaries.Remove(mat2);
			Mercenary evolved = s.AddMercenary(u, infoNo, level);
			evolved.Lp = MaxLp(req, infoNo);
			evolved.Hp = mer.Hp; evolved.Sp = mer.Sp; evolved.Str = mer.Str; evolved.Def = mer.Def;
			evolved.Intel = mer.Intel; evolved.Dex = mer.Dex; evolved.Spd = mer.Spd;
			Count(u, "mercenary_evolution");
			return Server.Ok(new JsonObject {
				["mercenary_no"] = mer.MercenaryNo,
				["mercenary_no1"] = no1,
				["mercenary_no2"] = no2,
				["result"] = evolved.ToJson(),
				["gold"] = u.Gold,
			});
		}

		// MER_REVIVAL_GOLD: for RevivalGold the mercenary gets its LP back once RevivalSeconds
		// have passed (revive_dt); 403 gold short
		[Command(680)]
		static JsonObject RevivalGold(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Mercenary mer = u.GetMercenary(req.Long("mercenary_no"));
			if (mer == null) return Server.Reply(404);
			if (u.Gold < s.RevivalGold) return Server.Reply(403);
			u.Gold -= s.RevivalGold;
			mer.Lp = MaxLp(req, mer.MercenaryInfoNo);
			mer.ReviveDt = s.Now + s.RevivalSeconds;
			Count(u, "mercenary_rebirth");
			return Server.Ok(new JsonObject { ["lp"] = mer.Lp, ["revive_dt"] = mer.ReviveDt, ["gold"] = u.Gold });
		}

		// MER_REVIVAL_STAR: at once for the price of product merc.0001 in stars; 403 stars short
		[Command(690)]
		static JsonObject RevivalStar(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Mercenary mer = u.GetMercenary(req.Long("mercenary_no"));
			if (mer == null) return Server.Reply(404);
			int price = Price(s, "merc.0001");
			if (u.Star < price) return Server.Reply(403);
			u.Star -= price;
			mer.Lp = MaxLp(req, mer.MercenaryInfoNo);
			mer.ReviveDt = 0;
			Count(u, "mercenary_rebirth");
			return Server.Ok(new JsonObject { ["lp"] = mer.Lp, ["star"] = u.Star });
		}

		// MER_SYNTHESIS: the listed mercenaries are merged for 1000 gold each into SynthItemCnt of
		// SynthItemInfoNo (add_limit_item); a scroll (item_info_no, 0 = none) is used up and its
		// count left sent back (403 gold short, 404 no such mercenary or scroll)
		[Command(735)]
		static JsonObject Synth(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			List<Mercenary> mers = Mercenaries(u, req["mercenary_list"]);
			if (mers == null || mers.Count == 0) return Server.Reply(404);
			int scrollInfoNo = req.Int("item_info_no");
			Item scroll = scrollInfoNo != 0 ? u.Items.Find(i => i.ItemInfoNo == scrollInfoNo && i.Count > 0) : null;
			if (scrollInfoNo != 0 && scroll == null) return Server.Reply(404);
			int gold = 1000 * mers.Count;
			if (u.Gold < gold) return Server.Reply(403);
			u.Gold -= gold;
			foreach (Mercenary m in mers) u.Mercenaries.Remove(m);
			JsonObject data = new JsonObject();
			if (scroll != null) {
				UseItem(u, scroll, 1);
				data["item_no"] = scroll.ItemNo;
				data["item_cnt"] = scroll.Count;
			}
			Item got = s.AddItem(u, s.SynthItemInfoNo, s.SynthItemCnt);
			data["gold"] = u.Gold;
			data["add_limit_item"] = new JsonObject { ["item_no"] = got.ItemNo, ["item_info_no"] = got.ItemInfoNo, ["add_cnt"] = s.SynthItemCnt };
			return Server.Ok(data);
		}

		// MER_SKILL_UP: each stuff mercenary (same kind) is used up to raise by one the lowest of
		// the mercenary's skills (its MercSkill slots 1-6, which the game reads as 0-5, up to level
		// 10); the reply has the levels of slots 0 to 5 (404 not this player's or another kind)
		[Command(750)]
		static JsonObject SkillUp(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Mercenary mer = u.GetMercenary(req.Long("mercenary_no"));
			if (mer == null) return Server.Reply(404);
			List<Mercenary> stuff = Mercenaries(u, req["stuff_mercenary_no"]);
			if (stuff == null || stuff.Contains(mer) || stuff.Exists(m => m.MercenaryInfoNo != mer.MercenaryInfoNo)) return Server.Reply(404);

			List<int> slots = new List<int>();
			foreach (Dictionary<string, string> row in TableRows.Get(req.Server, "MercSkill").Rows) {
				int slot = TableRows.Int(row, "slot_no") - 1;
				if (TableRows.Int(row, "mer_no") == mer.MercenaryInfoNo && TableRows.Int(row, "skill_no") != 0 && slot >= 0 && slot < 6)
					slots.Add(slot);
			}
			int[] levels = s.SkillLevels(mer);
			foreach (Mercenary m in stuff) {
				u.Mercenaries.Remove(m);
				int low = -1;
				foreach (int slot in slots)
					if (levels[slot] < 10 && (low < 0 || levels[slot] < levels[low])) low = slot;
				if (low >= 0) levels[low]++;
			}
			JsonObject skill = new JsonObject();
			for (int i = 0; i < levels.Length; i++) skill["skill_level_" + i] = levels[i];
			return Server.Ok(new JsonObject { ["skill"] = skill, ["gold"] = u.Gold, ["result"] = s.GrowResult });
		}

		// USE_LP_ITEM: item_cnt of an LP item gives its lp, up to the mercenary's max_lp; the reply
		// has the LP and the items left (404 no such item or mercenary)
		[Command(3570)]
		static JsonObject LpItem(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Mercenary mer = u.GetMercenary(req.Long("mercenary_no"));
			Item item = u.Items.Find(i => i.ItemNo == req.Long("item_no"));
			int cnt = req.Int("item_cnt", 1);
			if (mer == null || item == null || item.Count < cnt) return Server.Reply(404);
			mer.Lp = Math.Min(MaxLp(req, mer.MercenaryInfoNo), mer.Lp + TableRows.Int(ItemRow(req, item.ItemInfoNo), "lp") * cnt);
			UseItem(u, item, cnt);
			return Server.Ok(new JsonObject { ["lp"] = mer.Lp, ["item_cnt"] = item.Count });
		}

		static Dictionary<string, string> MerRow(Request req, int mercenaryInfoNo)
		{
			return TableRows.Get(req.Server, "mercenary_info").Find("mercenary_info_no", mercenaryInfoNo);
		}

		static int MaxLp(Request req, int mercenaryInfoNo)
		{
			return TableRows.Int(MerRow(req, mercenaryInfoNo), "max_lp");
		}

		static Dictionary<string, string> ItemRow(Request req, int itemInfoNo)
		{
			return TableRows.Get(req.Server, "item_info").Find("item_info_no", itemInfoNo);
		}

		// Exp a unit has on reaching level: the exp of each level below it times rate percent (0 = 100).
		static int TotalExp(Request req, int level, int rate)
		{
			if (rate <= 0) rate = 100;
			TableRows table = TableRows.Get(req.Server, "exp_per_level_info");
			int total = 0;
			for (int lv = 1; lv < level; lv++)
				total += (int)((long)TableRows.Int(table.Find("level", lv), "exp") * rate / 100);
			return total;
		}

		static int Price(State s, string productCode)
		{
			foreach (List<Product> list in s.ShopLists.Values)
				foreach (Product p in list)
					if (p.ProductCode == productCode) return p.SaleCost;
			return 0;
		}

		static List<long> Longs(JsonNode node)
		{
			List<long> list = new List<long>();
			JsonArray a = node as JsonArray;
			if (a != null)
				foreach (JsonNode n in a) list.Add(Request.ToLong(n));
			return list;
		}

		// The player's mercenaries of a list of numbers; null when one is not theirs.
		static List<Mercenary> Mercenaries(User u, JsonNode node)
		{
			List<Mercenary> list = new List<Mercenary>();
			foreach (long no in Longs(node)) {
				Mercenary m = u.GetMercenary(no);
				if (m == null) return null;
				if (!list.Contains(m)) list.Add(m);
			}
			return list;
		}

		static void UseItem(User u, Item item, int cnt)
		{
			item.Count -= cnt;
			if (item.Count <= 0) u.Items.Remove(item);
		}

		static void Count(User u, string counter)
		{
			int v;
			u.AchieveCounts.TryGetValue(counter, out v);
			u.AchieveCounts[counter] = v + 1;
		}
	}
}
