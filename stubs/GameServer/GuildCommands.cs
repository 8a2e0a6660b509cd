// Part of the game-server stand-in: the guild screens' requests (list 50000, info 50010, members
// 50020, message 50025/50120, password 50130, create 50040, join 50050 and its cancel 50055,
// delete 50060, find 50070, join requests 50075/50080/50090, kick 50100, withdraw 50110,
// sub-master 50150/50160, upgrade 50170, buff max level 50180/50190, buff gold tiers 50195,
// buff growth 50200, gift 50210), answered from State. The player's own guild (50005) is in
// LoginCommands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class GuildCommands
	{
		// GET_GUILDLIST: one page of cnt guilds, type 0 by level, 1 by rank; my_guild_rank 0 without a guild
		[Command(50000)]
		static JsonObject GuildList(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			s.RankGuilds();
			List<Guild> all = s.Guilds.Values.ToList();
			if (req.Int("type") == 1)
				all = all.OrderBy(g => g.Rank).ThenBy(g => g.GuildNo).ToList();
			else
				all = all.OrderByDescending(g => g.Level).ThenByDescending(g => g.Exp).ThenBy(g => g.GuildNo).ToList();
			int cnt = Math.Max(1, req.Int("cnt", 30));
			int maxPage = Math.Max(1, (all.Count + cnt - 1) / cnt);
			int page = Math.Min(Math.Max(0, req.Int("page_no")), maxPage - 1);
			JsonArray list = new JsonArray();
			foreach (Guild g in all.Skip(page * cnt).Take(cnt)) list.Add(g.ToJson(s));
			Guild mine = s.GetGuild(u.GuildNo);
			return Server.Ok(new JsonObject {
				["page_no"] = page,
				["max_page_no"] = maxPage,
				["my_guild_rank"] = mine != null ? mine.Rank : 0,
				["guild_list"] = list,
			});
		}

		// GET_GUILDINFO: guild_info with all the guild's fields (404 unknown guild)
		[Command(50010)]
		static JsonObject GuildInfo(Request req)
		{
			State s = req.State;
			if (req.SessionUser() == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (g == null) return Server.Reply(404);
			s.RankGuilds();
			JsonObject info = g.ToJson(s);
			for (int i = 0; i < 5; i++) info["buff_" + (i + 1) + "_exp"] = g.BuffExp[i];
			return Server.Ok(new JsonObject { ["guild_info"] = info });
		}

		// GET_GUILD_MEMBER_LIST: the members shown by their hero, type 1 by level, 2 by gold given, 4 by points
		[Command(50020)]
		static JsonObject MemberList(Request req)
		{
			State s = req.State;
			if (req.SessionUser() == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (g == null) return Server.Reply(404);
			List<User> members = g.Members.Select(no => s.GetUser(no)).Where(m => m != null).ToList();
			switch (req.Int("type", 1)) {
			case 2: members = members.OrderByDescending(m => m.GuildGold).ThenBy(m => m.UserNo).ToList(); break;
			case 4: members = members.OrderByDescending(m => m.GuildPoint).ThenBy(m => m.UserNo).ToList(); break;
			default: members = members.OrderByDescending(m => HeroLevel(m)).ThenBy(m => m.UserNo).ToList(); break;
			}
			JsonArray list = new JsonArray();
			for (int i = 0; i < members.Count; i++) {
				User m = members[i];
				Hero h = m.SelectedHero();
				list.Add(new JsonObject {
					["user_no"] = m.UserNo,
					["nick_name"] = m.Nick,
					["rank"] = i + 1,
					["hero_no"] = h != null ? h.HeroNo : 0,
					["hero_info_no"] = h != null ? h.HeroInfoNo : 0,
					["hero_level"] = HeroLevel(m),
					["mercenary_no"] = 0,
					["mercenary_info_no"] = 0,
					["mercenary_level"] = 0,
					["point"] = m.GuildPoint,
				});
			}
			return Server.Ok(new JsonObject { ["guild_member_list"] = list });
		}

		// GET_GUILD_MESSAGE
		[Command(50025)]
		static JsonObject GetMessage(Request req)
		{
			if (req.SessionUser() == null) return Server.Reply(700);
			Guild g = req.State.GetGuild(req.Long("guild_no"));
			if (g == null) return Server.Reply(404);
			return Server.Ok(new JsonObject { ["message"] = g.Message });
		}

		// CHANGE_GUILD_MSG: by the master or the sub-master (403 others)
		[Command(50120)]
		static JsonObject ChangeMessage(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = req.State.GetGuild(req.Long("guild_no"));
			if (g == null) return Server.Reply(404);
			if (!IsLeader(g, u)) return Server.Reply(403);
			g.Message = req.Str("message", "");
			return Server.Ok(null);
		}

		// CHANGE_GUILD_PW: by the master only (403), pwd as sent (Base64 of SHA-256)
		[Command(50130)]
		static JsonObject ChangePassword(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = req.State.GetGuild(req.Long("guild_no"));
			if (g == null) return Server.Reply(404);
			if (g.MasterUserNo != u.UserNo) return Server.Reply(403);
			g.Password = req.Str("pwd", "");
			return Server.Ok(null);
		}

		// MAKEGUILD: 403 in a guild or waiting on one, 405 no name, 402 name taken, 407 short of gold
		// (gold = the price); else the guild with the player as master, guild_no and gold left
		[Command(50040)]
		static JsonObject MakeGuild(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			string name = req.Str("name", "").Trim();
			if (s.MyGuild(u) != null) return Server.Reply(403);
			if (name.Length == 0) return Server.Reply(405);
			if (s.FindGuildByName(name) != null) return Server.Reply(402);
			if (u.Gold < s.MakeGuildGold) return Server.Reply(407, new JsonObject { ["gold"] = s.MakeGuildGold });
			u.Gold -= s.MakeGuildGold;
			Guild g = s.AddGuild(u, name);
			g.Location = req.Str("location", "");
			g.MaxMemberCnt = s.GuildLevelMembers[0];
			g.BuffPoint = s.GuildLevelBuffPoint[0];
			return Server.Ok(new JsonObject { ["guild_no"] = g.GuildNo, ["gold"] = u.Gold });
		}

		// JOINGUILD: the request waits for the master; 405 in a guild or waiting, 406 unknown guild, 408 full
		[Command(50050)]
		static JsonObject Join(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (s.MyGuild(u) != null) return Server.Reply(405);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (g == null) return Server.Reply(406);
			if (g.Members.Count >= g.MaxMemberCnt) return Server.Reply(408);
			s.AddGuildAwaiter(g, u);
			return Server.Ok(null);
		}

		// JOINGUILD_CANCEL: 403 when no request of the player waits on that guild
		[Command(50055)]
		static JsonObject JoinCancel(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (g == null || !g.Awaiters.Contains(u.UserNo)) return Server.Reply(403);
			s.RemoveGuildAwaiter(g, u);
			return Server.Ok(null);
		}

		// DELETE_GUILD: by the master (404) of a guild with no other member (402)
		[Command(50060)]
		static JsonObject Delete(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMaster(g, u)) return Server.Reply(404);
			if (g.Members.Count > 1) return Server.Reply(402);
			foreach (long no in g.Awaiters.ToList()) {
				User w = s.GetUser(no);
				if (w != null) s.RemoveGuildAwaiter(g, w);
			}
			s.Guilds.Remove(g.GuildNo);
			u.GuildNo = 0;
			return Server.Ok(null);
		}

		// FIND_GUILD: the guild of that name (405 none)
		[Command(50070)]
		static JsonObject Find(Request req)
		{
			State s = req.State;
			if (req.SessionUser() == null) return Server.Reply(700);
			Guild g = s.FindGuildByName(req.Str("name", ""));
			if (g == null) return Server.Reply(405);
			s.RankGuilds();
			return Server.Ok(g.ToJson(s));
		}

		// GET_WAIT_MEMBER_LIST: the players whose join request waits (guild_awaiter)
		[Command(50075)]
		static JsonObject WaitList(Request req)
		{
			State s = req.State;
			if (req.SessionUser() == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (g == null) return Server.Reply(404);
			int cnt = Math.Max(1, req.Int("cnt", 30));
			JsonArray list = new JsonArray();
			foreach (long no in g.Awaiters.Skip(Math.Max(0, req.Int("page_no")) * cnt).Take(cnt)) {
				User w = s.GetUser(no);
				if (w == null) continue;
				Hero h = w.SelectedHero();
				list.Add(new JsonObject {
					["user_no"] = w.UserNo,
					["nick_name"] = w.Nick,
					["hero_no"] = h != null ? h.HeroNo : 0,
					["hero_info_no"] = h != null ? h.HeroInfoNo : 0,
					["level"] = HeroLevel(w),
					["mercenary_no"] = 0,
					["mercenary_info_no"] = 0,
					["mercenary_level"] = 0,
				});
			}
			return Server.Ok(new JsonObject { ["guild_awaiter"] = list });
		}

		// JOINGUILD_OK: by the master or sub-master (403); 406 no such request, 405 already a member,
		// 402 in another guild, 408 full; member_cnt after
		[Command(50080)]
		static JsonObject Accept(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (g == null || !IsLeader(g, u)) return Server.Reply(403);
			User target = s.GetUser(req.Long("target_user_no"));
			if (target == null) return Server.Reply(406);
			if (g.Members.Contains(target.UserNo)) return Server.Reply(405);
			if (!g.Awaiters.Contains(target.UserNo)) return Server.Reply(406);
			if (s.GetGuild(target.GuildNo) != null) return Server.Reply(402);
			if (g.Members.Count >= g.MaxMemberCnt) return Server.Reply(408);
			s.RemoveGuildAwaiter(g, target);
			s.JoinGuild(g, target);
			return Server.Ok(new JsonObject { ["member_cnt"] = g.Members.Count });
		}

		// JOINGUILD_NO: by the master or sub-master (403); 406 no such request
		[Command(50090)]
		static JsonObject Reject(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (g == null || !IsLeader(g, u)) return Server.Reply(403);
			User target = s.GetUser(req.Long("target_user_no"));
			if (target == null || !g.Awaiters.Contains(target.UserNo)) return Server.Reply(406);
			s.RemoveGuildAwaiter(g, target);
			return Server.Ok(null);
		}

		// GUILDMEMBER_OUT: by the master (404); 406 not a member (or the master); member_cnt after
		[Command(50100)]
		static JsonObject Kick(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMaster(g, u)) return Server.Reply(404);
			User target = s.GetUser(req.Long("target_user_no"));
			if (target == null || target.UserNo == g.MasterUserNo || !g.Members.Contains(target.UserNo)) return Server.Reply(406);
			Leave(g, target);
			return Server.Ok(new JsonObject { ["member_cnt"] = g.Members.Count });
		}

		// WITHDRAW_GUILD: 402 the master, 404 not a member
		[Command(50110)]
		static JsonObject Withdraw(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMember(g, u)) return Server.Reply(404);
			if (g.MasterUserNo == u.UserNo) return Server.Reply(402);
			Leave(g, u);
			return Server.Ok(null);
		}

		// SET_SUBMASTER: by the master (404); 406 not a member
		[Command(50150)]
		static JsonObject SetSubMaster(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMaster(g, u)) return Server.Reply(404);
			long target = req.Long("target_user_no");
			if (target == g.MasterUserNo || !g.Members.Contains(target)) return Server.Reply(406);
			g.SubMasterUserNo = target;
			return Server.Ok(null);
		}

		// FIRE_SUBMASTER: by the master (404); 406 not the sub-master
		[Command(50160)]
		static JsonObject FireSubMaster(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMaster(g, u)) return Server.Reply(404);
			if (g.SubMasterUserNo == 0 || req.Long("target_user_no") != g.SubMasterUserNo) return Server.Reply(406);
			g.SubMasterUserNo = 0;
			return Server.Ok(null);
		}

		// UPGRADE_GUILD: gold given to the guild, 1 exp a 1000 gold; 405 not a member, 407 short of
		// gold, 402 at the max level; the guild's level, exp, members and buff points after
		[Command(50170)]
		static JsonObject Upgrade(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMember(g, u)) return Server.Reply(405);
			int gold = req.Int("gold");
			if (gold <= 0 || u.Gold < gold) return Server.Reply(407);
			int maxLevel = Math.Min(g.MaxLevel, s.GuildLevelExp.Length);
			if (g.Level >= maxLevel) return Server.Reply(402);
			u.Gold -= gold;
			u.GuildGold += gold;
			u.GuildPoint += gold / 1000;
			g.Exp += gold / 1000;
			g.Gp += gold / 1000;
			int level = s.GuildLevelOf(g.Exp, maxLevel);
			if (level > g.Level) {
				g.BuffPoint += s.GuildLevelBuffPoint[level - 1] - s.GuildLevelBuffPoint[g.Level - 1];
				g.Level = level;
				g.MaxMemberCnt = s.GuildLevelMembers[level - 1];
			}
			return Server.Ok(new JsonObject {
				["gold"] = u.Gold,
				["level"] = g.Level,
				["exp"] = g.Exp,
				["max_member_cnt"] = g.MaxMemberCnt,
				["buff_point"] = g.BuffPoint,
			});
		}

		// INIT_GUILD_BUFFMAXLEVEL: by the master with the guild password (403), for the stars of
		// product guild.0001 (406); 402 nothing to reset; every buff back to level 0 and max level 0,
		// the points spent given back
		[Command(50180)]
		static JsonObject InitBuffMaxLevel(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMasterWithPassword(g, u, req)) return Server.Reply(403);
			if (g.BuffPointSpent == 0 && g.BuffLevel.All(l => l == 0)) return Server.Reply(402);
			int price = ProductPrice(s, "guild.0001");
			if (u.Star < price) return Server.Reply(406);
			u.Star -= price;
			g.BuffPoint += g.BuffPointSpent;
			g.BuffPointSpent = 0;
			for (int i = 0; i < 5; i++) {
				g.BuffLevel[i] = 0;
				g.MaxBuffLevel[i] = 0;
				g.BuffExp[i] = 0;
			}
			return Server.Ok(new JsonObject { ["star"] = u.Star, ["buff_point"] = g.BuffPoint });
		}

		// GUILD_BUFFMAXLEVEL_UP: by the master with the guild password (405); 402 at the table's last
		// level, 406 short of buff points
		[Command(50190)]
		static JsonObject BuffMaxLevelUp(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMasterWithPassword(g, u, req)) return Server.Reply(405);
			int type = req.Int("type");
			if (type < 1 || type > 5) return Server.Reply(404);
			int next = g.MaxBuffLevel[type - 1] + 1;
			if (next >= s.GuildBuffNeedPoint.Length) return Server.Reply(402);
			int need = s.GuildBuffNeedPoint[next];
			if (g.BuffPoint < need) return Server.Reply(406);
			g.BuffPoint -= need;
			g.BuffPointSpent += need;
			g.MaxBuffLevel[type - 1] = next;
			return Server.Ok(new JsonObject { ["type"] = type, ["buff_maxlevel"] = next, ["buff_point"] = g.BuffPoint });
		}

		// GUILD_BUFF_INFO: the three gold tiers of a buff growth and the exp each gives
		[Command(50195)]
		static JsonObject BuffGoldInfo(Request req)
		{
			State s = req.State;
			if (req.SessionUser() == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			for (int i = 0; i < s.GuildBuffGold.Length; i++)
				list.Add(new JsonObject { ["gold"] = s.GuildBuffGold[i], ["exp"] = s.GuildBuffGoldExp[i] });
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// GUILDBUFF_GROWUP: exp for a buff (type 1-5) from gold (the tiers' exp) or from items
		// (item_no, 100 exp each, used up); 405 not a member, 402 at its max level, 407 short of
		// gold, 403 an item not held; the buff's exp and level after (result 0: plain growth)
		[Command(50200)]
		static JsonObject BuffGrow(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMember(g, u)) return Server.Reply(405);
			int type = req.Int("type");
			if (type < 1 || type > 5) return Server.Reply(404);
			int i = type - 1;
			if (g.BuffLevel[i] >= g.MaxBuffLevel[i]) return Server.Reply(402);
			int exp = 0;
			JsonArray items = req["item_no"] as JsonArray;
			if (items != null) {
				List<Item> used = new List<Item>();
				foreach (JsonNode n in items) {
					long no = Request.ToLong(n);
					Item it = u.Items.Find(x => x.ItemNo == no);
					if (it == null || it.Count - used.Count(x => x == it) <= 0) return Server.Reply(403);
					used.Add(it);
				}
				foreach (Item it in used) {
					it.Count--;
					if (it.Count <= 0) u.Items.Remove(it);
					exp += 100;
				}
			} else {
				int gold = req.Int("gold");
				if (gold <= 0 || u.Gold < gold) return Server.Reply(407);
				u.Gold -= gold;
				u.GuildGold += gold;
				exp = (int)((long)gold * s.GuildBuffGoldExp[0] / s.GuildBuffGold[0]);
			}
			g.BuffExp[i] += exp;
			g.BuffLevel[i] = Math.Max(g.BuffLevel[i], s.GuildBuffLevelOf(g.BuffExp[i], g.MaxBuffLevel[i]));
			return Server.Ok(new JsonObject {
				["result"] = 0,
				["type"] = type,
				["buff_exp"] = g.BuffExp[i],
				["buff_level"] = g.BuffLevel[i],
				["max_buff_level"] = g.MaxBuffLevel[i],
				["gold"] = u.Gold,
			});
		}

		// SEND_GUILD_GIFT: a mail to every other member, once a cool time (402); last_send_dt = the
		// seconds until the next
		[Command(50210)]
		static JsonObject Gift(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.GetGuild(req.Long("guild_no"));
			if (!IsMember(g, u)) return Server.Reply(404);
			if (s.GiftRemainSec(u) > 0) return Server.Reply(402);
			u.GuildGiftDt = s.Now;
			foreach (long no in g.Members) {
				User m = s.GetUser(no);
				if (m != null && m != u) s.AddMail(m, u, "guild gift");
			}
			return Server.Ok(new JsonObject { ["last_send_dt"] = s.GiftRemainSec(u) });
		}

		static bool IsMaster(Guild g, User u)
		{
			return g != null && g.MasterUserNo == u.UserNo;
		}

		static bool IsMasterWithPassword(Guild g, User u, Request req)
		{
			return IsMaster(g, u) && g.Password != null && g.Password == req.Str("pwd");
		}

		static bool IsMember(Guild g, User u)
		{
			return g != null && g.Members.Contains(u.UserNo);
		}

		static bool IsLeader(Guild g, User u)
		{
			return g.MasterUserNo == u.UserNo || (g.SubMasterUserNo != 0 && g.SubMasterUserNo == u.UserNo);
		}

		static int HeroLevel(User u)
		{
			Hero h = u.SelectedHero();
			return h != null ? h.Level : 1;
		}

		static void Leave(Guild g, User u)
		{
			g.Members.Remove(u.UserNo);
			if (g.SubMasterUserNo == u.UserNo) g.SubMasterUserNo = 0;
			u.GuildNo = 0;
		}

		static int ProductPrice(State s, string code)
		{
			foreach (List<Product> list in s.ShopLists.Values)
				foreach (Product p in list)
					if (p.ProductCode == code) return p.SaleCost;
			return 0;
		}
	}
}
