// Part of the game-server stand-in: what the hero screens change on a hero (item stats, the
// mounted leader skills, limit breaks) and the prices and gains their replies use.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Request 585: gold of a limit break by the breaks already done (past the list: 999999999).</summary>
		public int[] LimitBreakGold = { 5000, 10000, 20000, 35000, 55000, 80000, 110000, 145000, 185000, 230000 };
		/// <summary>Request 585: the stats one limit break adds.</summary>
		public HeroStats LimitBreakGain = new HeroStats { Hp = 20, Sp = 5, Str = 3, Def = 3, Intel = 3, Dex = 3, Spd = 2 };
		/// <summary>Request 550: the most a stat of a hero can gain from items (407 past it).</summary>
		public int HeroStatUpMax = 50;

		/// <summary>
		/// Gives the hero the skills of its rows in hero_per_skill_info, not learned yet (level 0),
		/// in sort_no order: the place in the list is the skill's slot.
		/// </summary>
		public void AddTableSkills(Server server, Hero hero)
		{
			List<Dictionary<string, string>> rows = TableRows.Get(server, "hero_per_skill_info").Rows.FindAll(
				r => TableRows.Int(r, "hero_info_no") == hero.HeroInfoNo && (!r.ContainsKey("status") || r["status"] != "D"));
			rows.Sort((a, b) => TableRows.Int(a, "sort_no").CompareTo(TableRows.Int(b, "sort_no")));
			foreach (Dictionary<string, string> row in rows) AddHeroSkill(hero, TableRows.Int(row, "skill_info_no"), 0);
		}

		/// <summary>The product of that code in any shop list, or null.</summary>
		public Product ProductByCode(string code)
		{
			foreach (List<Product> list in ShopLists.Values)
				foreach (Product p in list)
					if (p.ProductCode == code) return p;
			return null;
		}
	}

	/// <summary>Stats a hero gained (from items or from one limit break), as the replies name them.</summary>
	public class HeroStats
	{
		public int Hp, Sp, Str, Def, Intel, Dex, Spd;

		public HeroStats Copy()
		{
			return (HeroStats)MemberwiseClone();
		}

		public JsonObject ToJson()
		{
			return new JsonObject { ["hp"] = Hp, ["sp"] = Sp, ["str"] = Str, ["def"] = Def, ["intel"] = Intel, ["dex"] = Dex, ["spd"] = Spd };
		}
	}

	public partial class Hero
	{
		/// <summary>Stats from stat items (request 550).</summary>
		public readonly HeroStats Added = new HeroStats();
		/// <summary>skill_info_no of the leader skills mounted in slots 1 to 3 (0 = empty; request 570).</summary>
		public readonly int[] Specials = new int[3];
		/// <summary>What each limit break gave (request 585; cleared by 590).</summary>
		public readonly List<HeroStats> LimitBreaks = new List<HeroStats>();

		public HeroSkill FindSkill(int skillInfoNo)
		{
			return Skills.Find(sk => sk.SkillInfoNo == skillInfoNo);
		}

		public JsonArray LimitBreakJson()
		{
			JsonArray list = new JsonArray();
			foreach (HeroStats lb in LimitBreaks) list.Add(lb.ToJson());
			return list;
		}

		partial void AddDetails(JsonObject o)
		{
			o["hp"] = Added.Hp; o["sp"] = Added.Sp; o["str"] = Added.Str; o["def"] = Added.Def;
			o["intel"] = Added.Intel; o["dex"] = Added.Dex; o["spd"] = Added.Spd;
			for (int i = 0; i < Specials.Length; i++) o["special_" + (i + 1)] = Specials[i];
			o["limit_break"] = LimitBreakJson();
		}
	}
}
