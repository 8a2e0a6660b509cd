// Part of the game-server stand-in: the hero screens' requests (buy a hero 510, representative
// hero or mercenary 530, stat item 550, skill buy/upgrade with gold 565, leader-skill mount 570,
// limit break 585 and its reset 590), answered from State. The hero's skill list (540) is in
// LoginCommands.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class HeroCommands
	{
		// MAKE_HERO: the hero a star product of the shop lists names (target_no = hero_info_no), with
		// the skills of its table not learned yet (level 0); 404 unknown product, 405 already owned,
		// 402 not enough stars
		[Command(510)]
		static JsonObject BuyHero(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Product p = s.ProductByCode(req.Str("product_code", ""));
			if (p == null || p.TargetNo == 0) return Server.Reply(404);
			if (u.Heroes.Exists(h => h.HeroInfoNo == p.TargetNo)) return Server.Reply(405);
			if (u.Star < p.SaleCost) return Server.Reply(402);
			u.Star -= p.SaleCost;
			Hero hero = s.AddHero(u, p.TargetNo);
			s.AddTableSkills(req.Server, hero);
			return Server.Ok(new JsonObject {
				["hero"] = hero.ToJson(),
				["ap"] = u.Ap,
				["ap_max"] = u.ApMax,
				["star"] = u.Star,
			});
		}

		// CHANGE_HERO: char_type 1 makes hero char_no the representative; 2 and 3 the mercenary
		// char_no (0 = none); 404 not the player's
		[Command(530)]
		static JsonObject ChangeHero(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			long no = req.Long("char_no");
			if (req.Int("char_type") == 1) {
				if (FindHero(u, no) == null) return Server.Reply(404);
				u.SelectedHeroNo = (int)no;
			} else {
				if (no != 0 && u.GetMercenary(no) == null) return Server.Reply(404);
				u.SelectedMercenaryNo = (int)no;
			}
			return Server.Ok(new JsonObject());
		}

		// hero stat item: item_cnt of item item_no adds its stats (item_info) to the hero; 404 no such
		// hero or not enough items, 407 a stat would pass State.HeroStatUpMax (nothing used)
		[Command(550)]
		static JsonObject HeroStatUp(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Hero hero = FindHero(u, req.Long("hero_no"));
			long itemNo = req.Long("item_no");
			Item item = u.Items.Find(i => i.ItemNo == itemNo);
			int cnt = req.Int("item_cnt", 1);
			if (hero == null || item == null || cnt < 1 || item.Count < cnt) return Server.Reply(404);
			Dictionary<string, string> form = TableRows.Get(req.Server, "item_info").Find("item_info_no", item.ItemInfoNo);
			HeroStats after = hero.Added.Copy();
			after.Hp += cnt * TableRows.Int(form, "max_hp");
			after.Sp += cnt * TableRows.Int(form, "recover_sp");
			after.Str += cnt * TableRows.Int(form, "str");
			after.Def += cnt * TableRows.Int(form, "def");
			after.Intel += cnt * (TableRows.Int(form, "int") + TableRows.Int(form, "item_info.int"));
			after.Dex += cnt * TableRows.Int(form, "dex");
			after.Spd += cnt * TableRows.Int(form, "spd");
			int max = s.HeroStatUpMax;
			if (after.Hp > max || after.Sp > max || after.Str > max || after.Def > max || after.Intel > max || after.Dex > max || after.Spd > max)
				return Server.Reply(407);
			item.Count -= cnt;
			if (item.Count == 0) u.Items.Remove(item);
			hero.Added.Hp = after.Hp; hero.Added.Sp = after.Sp; hero.Added.Str = after.Str; hero.Added.Def = after.Def;
			hero.Added.Intel = after.Intel; hero.Added.Dex = after.Dex; hero.Added.Spd = after.Spd;
			return Server.Ok(new JsonObject { ["stat"] = hero.Added.ToJson() });
		}

		// SKILL_UPGRADE_BY_GOLD: one level more for a skill of the hero's list (level 0 = buy it) at
		// the gold of product "skillup.<new level>"; 404 no such hero or skill, 405 at level 10,
		// 402 not enough gold. rank = the new level.
		[Command(565)]
		static JsonObject SkillUpgrade(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Hero hero = FindHero(u, req.Long("hero_no"));
			HeroSkill skill = hero != null ? hero.FindSkill(req.Int("skill_info_no")) : null;
			if (skill == null) return Server.Reply(404);
			if (skill.Level >= 10) return Server.Reply(405);
			int price = Price(s, "skillup." + (skill.Level + 1).ToString("0000"));
			if (u.Gold < price) return Server.Reply(402);
			u.Gold -= price;
			skill.Level++;
			return Server.Ok(new JsonObject { ["rank"] = skill.Level, ["gold"] = u.Gold });
		}

		// SPECIAL_SKILL_MOUNT: leader skill skill_info_no into slot_no 1..3 of the hero (0 takes it
		// off); 404 no such hero, 405 no such slot
		[Command(570)]
		static JsonObject SpecialSkillMount(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Hero hero = FindHero(u, req.Long("hero_no"));
			if (hero == null) return Server.Reply(404);
			int slot = req.Int("slot_no");
			if (slot < 1 || slot > hero.Specials.Length) return Server.Reply(405);
			hero.Specials[slot - 1] = req.Int("skill_info_no");
			return Server.Ok(new JsonObject { ["skill_info_no"] = hero.Specials[slot - 1], ["slot_no"] = slot });
		}

		// LIMIT_BREAKER_HERO: one limit break with item item_info_no for the gold of the breaks done
		// (State.LimitBreakGold), adding State.LimitBreakGain; 404 no such hero or item, 405 at the
		// hero's max_limit_breaker_cnt, 402 not enough gold
		[Command(585)]
		static JsonObject LimitBreak(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Hero hero = FindHero(u, req.Long("hero_no"));
			int itemInfoNo = req.Int("item_info_no");
			Item item = u.Items.Find(i => i.ItemInfoNo == itemInfoNo && i.Count > 0);
			if (hero == null || item == null) return Server.Reply(404);
			Dictionary<string, string> form = TableRows.Get(req.Server, "hero_info").Find("hero_info_no", hero.HeroInfoNo);
			if (form != null && hero.LimitBreaks.Count >= TableRows.Int(form, "max_limit_breaker_cnt")) return Server.Reply(405);
			int n = hero.LimitBreaks.Count;
			int gold = n < s.LimitBreakGold.Length ? s.LimitBreakGold[n] : 999999999;
			if (u.Gold < gold) return Server.Reply(402);
			u.Gold -= gold;
			item.Count--;
			hero.LimitBreaks.Add(s.LimitBreakGain.Copy());
			return Server.Ok(new JsonObject { ["gold"] = u.Gold, ["item_cnt"] = item.Count, ["limit_break"] = hero.LimitBreakJson() });
		}

		// LIMIT_BREAKER_RESET_HERO: takes back every limit break of the hero for the stars of product
		// "limit.0001"; 404 no such hero, 405 no break to reset, 402 not enough stars
		[Command(590)]
		static JsonObject LimitBreakReset(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Hero hero = FindHero(u, req.Long("hero_no"));
			if (hero == null) return Server.Reply(404);
			if (hero.LimitBreaks.Count == 0) return Server.Reply(405);
			int price = Price(s, "limit.0001");
			if (u.Star < price) return Server.Reply(402);
			u.Star -= price;
			hero.LimitBreaks.Clear();
			return Server.Ok(new JsonObject { ["star"] = u.Star });
		}

		static int Price(State s, string productCode)
		{
			Product p = s.ProductByCode(productCode);
			return p != null ? p.SaleCost : 0;
		}

		static Hero FindHero(User u, long heroNo)
		{
			return u.Heroes.Find(h => h.HeroNo == heroNo);
		}
	}
}
