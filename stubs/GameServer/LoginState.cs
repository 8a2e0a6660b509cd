// Part of the game-server stand-in: the state that login, registration and the post-login load
// read (guest accounts, mercenaries, hero skills, friends, achievements, monster book, guilds,
// banners, packages, the daily event and the staging switch).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Guest accounts of request 307: kakao_id ("uuid@gl") -> password.</summary>
		public readonly Dictionary<string, string> GuestPasswords = new Dictionary<string, string>();
		public readonly Dictionary<long, Guild> Guilds = new Dictionary<long, Guild>();
		/// <summary>Rows of request 10000 (banner list).</summary>
		public readonly List<BannerRow> Banners = new List<BannerRow>();
		/// <summary>Rows of request 100010 (package purchase history).</summary>
		public readonly List<PackageRow> Packages = new List<PackageRow>();

		/// <summary>Request 50350: a non-empty target_url moves the client to a staging server.</summary>
		public string StagingTargetUrl = "";
		public string StagingCdnUrl = "";

		/// <summary>Request 360: today's login event (null = none, answered 402), given once a day.</summary>
		public string DailyEventMsg;
		/// <summary>item_info_no -> count sent with the daily event.</summary>
		public readonly Dictionary<int, int> DailyEventRewards = new Dictionary<int, int>();

		public long NextMercenaryNo = 1;
		public long NextHeroSkillNo = 1;
		public long NextGuildNo = 1;

		public Mercenary AddMercenary(User u, int mercenaryInfoNo, int level = 1)
		{
			Mercenary m = new Mercenary { MercenaryNo = NextMercenaryNo++, MercenaryInfoNo = mercenaryInfoNo, Level = level };
			u.Mercenaries.Add(m);
			return m;
		}

		public HeroSkill AddHeroSkill(Hero h, int skillInfoNo, int level = 1)
		{
			HeroSkill s = new HeroSkill { HeroSkillNo = NextHeroSkillNo++, SkillInfoNo = skillInfoNo, Level = level };
			h.Skills.Add(s);
			return s;
		}

		/// <summary>Makes a and b friends of each other.</summary>
		public void AddFriend(User a, User b)
		{
			if (!a.FriendNos.Contains(b.UserNo)) a.FriendNos.Add(b.UserNo);
			if (!b.FriendNos.Contains(a.UserNo)) b.FriendNos.Add(a.UserNo);
		}

		/// <summary>A guild with master as its master and only member.</summary>
		public Guild AddGuild(User master, string name)
		{
			Guild g = new Guild { GuildNo = NextGuildNo++, Name = name, MasterUserNo = master.UserNo, RegDt = Now };
			Guilds[g.GuildNo] = g;
			JoinGuild(g, master);
			return g;
		}

		public void JoinGuild(Guild g, User u)
		{
			if (!g.Members.Contains(u.UserNo)) g.Members.Add(u.UserNo);
			u.GuildNo = g.GuildNo;
		}

		public Guild GetGuild(long guildNo)
		{
			Guild g;
			return Guilds.TryGetValue(guildNo, out g) ? g : null;
		}

		public User FindByKakaoIdOrNick(string id)
		{
			return FindByKakaoId(id) ?? FindByNick(id);
		}
	}

	public partial class User
	{
		/// <summary>Password of "play continue" (request 305), as the client sends it (Base64 of SHA-256); null = none set.</summary>
		public string Password;
		public int LastConnect;
		/// <summary>Server tutorial step (request 9000).</summary>
		public int TutoStep;
		/// <summary>Day (Unix days) the daily event was last given.</summary>
		public int DailyEventDay;
		public long GuildNo;

		public readonly List<Mercenary> Mercenaries = new List<Mercenary>();
		public readonly List<long> FriendNos = new List<long>();
		/// <summary>Counters of request 8000 by their reply name (missing ones are 0).</summary>
		public readonly Dictionary<string, int> AchieveCounts = new Dictionary<string, int>();
		/// <summary>achieve_info_no of completed achievements (request 8010).</summary>
		public readonly List<int> AchievesDone = new List<int>();
		/// <summary>mercenary_info_no seen for the monster book and group_no whose reward was taken (request 700).</summary>
		public readonly List<int> MonBookMonsters = new List<int>();
		public readonly List<int> MonBookGroups = new List<int>();

		public Hero SelectedHero()
		{
			foreach (Hero h in Heroes)
				if (h.HeroNo == SelectedHeroNo) return h;
			return Heroes.Count > 0 ? Heroes[0] : null;
		}

		public Mercenary GetMercenary(long mercenaryNo)
		{
			foreach (Mercenary m in Mercenaries)
				if (m.MercenaryNo == mercenaryNo) return m;
			return null;
		}
	}

	public partial class Hero
	{
		public int Level = 1;
		public int Exp;
		public readonly List<HeroSkill> Skills = new List<HeroSkill>();

		public JsonObject ToJson()
		{
			JsonObject o = new JsonObject { ["hero_no"] = HeroNo, ["hero_info_no"] = HeroInfoNo, ["level"] = Level, ["exp"] = Exp };
			AddDetails(o);
			return o;
		}

		/// <summary>The item stats, leader skills and limit breaks of the hero screens (HeroState.cs).</summary>
		partial void AddDetails(JsonObject o);
	}

	public class HeroSkill
	{
		public long HeroSkillNo;
		public int SkillInfoNo;
		public int Level = 1;

		public JsonObject ToJson()
		{
			return new JsonObject { ["hero_skill_no"] = HeroSkillNo, ["skill_info_no"] = SkillInfoNo, ["level"] = Level };
		}
	}

	public class Mercenary
	{
		public long MercenaryNo;
		public int MercenaryInfoNo;
		public int Level = 1;
		public int Exp;
		public int Lp;
		public int Hp, Sp, Str, Def, Intel, Dex, Spd;
		/// <summary>Unix time the mercenary comes back to life (0 = alive).</summary>
		public int ReviveDt;

		public JsonObject ToJson()
		{
			return new JsonObject {
				["mercenary_no"] = MercenaryNo,
				["mercenary_info_no"] = MercenaryInfoNo,
				["level"] = Level,
				["exp"] = Exp,
				["lp"] = Lp,
				["hp"] = Hp,
				["sp"] = Sp,
				["str"] = Str,
				["def"] = Def,
				["intel"] = Intel,
				["dex"] = Dex,
				["spd"] = Spd,
				["revive_dt"] = ReviveDt,
				["limit_break"] = new JsonArray(),
			};
		}
	}

	public partial class Guild
	{
		public long GuildNo;
		public string Name;
		public int MaxMemberCnt = 20;
		public int Level = 1;
		public int Rank = 1;
		public int Exp;
		public int Gp;
		public int RegDt;
		public long MasterUserNo;
		public long SubMasterUserNo;
		public int BuffPoint;
		public readonly int[] BuffLevel = new int[5];
		public readonly int[] MaxBuffLevel = { 1, 1, 1, 1, 1 };
		public int MaxExp = 1000;
		public int MaxLevel = 30;
		public readonly List<long> Members = new List<long>();

		/// <summary>The guild fields of request 50005 (GuildInfo(data) and GuildInfo.Update read them).</summary>
		public JsonObject ToJson(State s)
		{
			User master = s.GetUser(MasterUserNo);
			User sub = s.GetUser(SubMasterUserNo);
			JsonObject o = new JsonObject {
				["guild_no"] = GuildNo,
				["name"] = Name,
				["max_member_cnt"] = MaxMemberCnt,
				["member_cnt"] = Members.Count,
				["level"] = Level,
				["rank"] = Rank,
				["exp"] = Exp,
				["gp"] = Gp,
				["reg_dt"] = RegDt,
				["master_user_no"] = MasterUserNo,
				["master_nick_name"] = master != null ? master.Nick : "",
				["sub_master_user_no"] = SubMasterUserNo,
				["sub_master_nick_name"] = sub != null ? sub.Nick : "",
				["buff_point"] = BuffPoint,
				["guild_max_exp"] = MaxExp,
				["guild_max_level"] = MaxLevel,
			};
			for (int i = 0; i < 5; i++) {
				o["buff_" + (i + 1) + "_level"] = BuffLevel[i];
				o["max_buff_" + (i + 1) + "_level"] = MaxBuffLevel[i];
			}
			return o;
		}
	}

	public class BannerRow
	{
		public int SortNo;
		public int Platform = 1;
		/// <summary>Where the banner shows, the type the request asks for: 0 village, 1 mercenary shop.</summary>
		public int BannerType;
		public string ImgUrl = "";
		public string LinkUrl = "";

		public JsonObject ToJson()
		{
			return new JsonObject { ["sort_no"] = SortNo, ["platform"] = Platform, ["banner_type"] = BannerType, ["img_url"] = ImgUrl, ["link_url"] = LinkUrl };
		}
	}

	public class PackageRow
	{
		public int PackageInfoNo;
		/// <summary>0 start package, 1 booster, other: guerrilla packages.</summary>
		public int PackageType;
		public string ProductCode = "";
		public string ImgUrl = "";
		public string PopupUrl = "";
		public int SaleCost;
		/// <summary>user_no of the buyers (isBuy).</summary>
		public readonly List<long> Buyers = new List<long>();

		public JsonObject ToJson(User u)
		{
			return new JsonObject {
				["package_info_no"] = PackageInfoNo,
				["package_type"] = PackageType,
				["product_code"] = ProductCode,
				["img_url"] = ImgUrl,
				["popup_url"] = PopupUrl,
				["isBuy"] = Buyers.Contains(u.UserNo) ? 1 : 0,
				["sale_cost"] = SaleCost,
			};
		}
	}
}
