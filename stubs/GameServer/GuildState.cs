// Part of the game-server stand-in: the guild state the guild screens read and change (join
// requests waiting on a guild, the guild message and password, members' points, the gift time,
// buff exp), with the level tables the guild replies need (as assets/tables/guild_per_level_info
// and guild_buff_per_level_info).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Gold a new guild costs (request 50040).</summary>
		public int MakeGuildGold = 100000;
		/// <summary>Seconds between two gifts of one member to the guild (request 50210).</summary>
		public int GuildGiftCoolTime = 86400;

		/// <summary>guild_per_level_info: exp at which each level (1, 2, ...) ends, members and buff points of the level.</summary>
		public readonly int[] GuildLevelExp = { 100, 300, 600, 1000, 1500 };
		public readonly int[] GuildLevelMembers = { 10, 15, 20, 25, 30 };
		public readonly int[] GuildLevelBuffPoint = { 1, 2, 3, 4, 5 };
		/// <summary>guild_buff_per_level_info: exp at which each buff level (0, 1, ...) ends and the points its max level costs.</summary>
		public readonly int[] GuildBuffExp = { 500, 1500, 3000, 5000, 7500, 10500 };
		public readonly int[] GuildBuffNeedPoint = { 0, 1, 1, 2, 2, 3 };
		/// <summary>The gold tiers of request 50195 and the buff exp each gives.</summary>
		public readonly int[] GuildBuffGold = { 1000, 10000, 100000 };
		public readonly int[] GuildBuffGoldExp = { 100, 1000, 10000 };

		/// <summary>A join request of u waiting on g.</summary>
		public void AddGuildAwaiter(Guild g, User u)
		{
			if (!g.Awaiters.Contains(u.UserNo)) g.Awaiters.Add(u.UserNo);
			u.WaitGuildNo = g.GuildNo;
		}

		public void RemoveGuildAwaiter(Guild g, User u)
		{
			g.Awaiters.Remove(u.UserNo);
			if (u.WaitGuildNo == g.GuildNo) u.WaitGuildNo = 0;
		}

		/// <summary>The guild u belongs to, else the one u's join request waits on (null = none).</summary>
		public Guild MyGuild(User u)
		{
			return GetGuild(u.GuildNo) ?? GetGuild(u.WaitGuildNo);
		}

		/// <summary>The fields of request 50005 beyond the guild's own: 1 member / 0 waiting, join requests, gift time, buff exp.</summary>
		public void AddMyGuildFields(User u, Guild g, JsonObject data)
		{
			data["status"] = g.Members.Contains(u.UserNo) ? 1 : 0;
			data["awaiterCnt"] = g.Awaiters.Count;
			data["last_send_dt"] = GiftRemainSec(u);
			for (int i = 0; i < 5; i++) data["buff_" + (i + 1) + "_exp"] = g.BuffExp[i];
		}

		public int GiftRemainSec(User u)
		{
			int left = u.GuildGiftDt + GuildGiftCoolTime - Now;
			return u.GuildGiftDt == 0 || left < 0 ? 0 : left;
		}

		public Guild FindGuildByName(string name)
		{
			foreach (Guild g in Guilds.Values)
				if (g.Name == name) return g;
			return null;
		}

		/// <summary>Ranks the guilds by exp (1 = most), equal exp sharing a rank.</summary>
		public void RankGuilds()
		{
			foreach (Guild g in Guilds.Values) {
				int rank = 1;
				foreach (Guild o in Guilds.Values)
					if (o.Exp > g.Exp) rank++;
				g.Rank = rank;
			}
		}

		/// <summary>The level of a guild with exp (level L ends at GuildLevelExp[L-1]), at most maxLevel.</summary>
		public int GuildLevelOf(int exp, int maxLevel)
		{
			int level = 1;
			while (level < GuildLevelExp.Length && exp >= GuildLevelExp[level - 1]) level++;
			return level < maxLevel ? level : maxLevel;
		}

		/// <summary>The level of a buff with exp (level L ends at GuildBuffExp[L]), at most maxLevel.</summary>
		public int GuildBuffLevelOf(int exp, int maxLevel)
		{
			int level = 0;
			while (level < GuildBuffExp.Length - 1 && exp >= GuildBuffExp[level]) level++;
			return level < maxLevel ? level : maxLevel;
		}
	}

	public partial class User
	{
		/// <summary>The guild u's join request waits on (0 = none).</summary>
		public long WaitGuildNo;
		/// <summary>Points u has brought to the guild (exp of gold given), shown in the member list.</summary>
		public int GuildPoint;
		/// <summary>Gold u has given to the guild.</summary>
		public int GuildGold;
		/// <summary>Unix time of u's last guild gift (0 = never).</summary>
		public int GuildGiftDt;
	}

	public partial class Guild
	{
		public string Message = "";
		/// <summary>Password as the client sends it (Base64 of SHA-256); null until the master sets one.</summary>
		public string Password;
		/// <summary>user_no of the players whose join request waits, in order.</summary>
		public readonly List<long> Awaiters = new List<long>();
		public readonly int[] BuffExp = new int[5];
		/// <summary>Buff points spent on max levels (given back by the reset, request 50180).</summary>
		public int BuffPointSpent;
		public string Location = "";
	}
}
