// Part of the game-server stand-in: the colosseum (PvP): season status, reward lines, own record,
// the ranking by battle point, the fight history, the last season's board and a fight's fallen
// units; the boss raid's and the boss challenge's own record and damage ranking.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class PvpCommands
	{
		// CLS_STATUS: the season is open (AP and BP a ranked fight costs) or closed (409 with a message)
		[Command(6090)]
		static JsonObject ClsStatus(Request req)
		{
			User u = req.User;
			if (u == null) return Server.Reply(700);
			if (req.State.ClsClosedMsg != null) return Server.Reply(409, new JsonObject { ["msg"] = req.State.ClsClosedMsg });
			return Server.Ok(new JsonObject { ["need_ap"] = req.State.ClsNeedAp, ["bp"] = 1 });
		}

		// CLS_REWARD_INFO
		[Command(6070)]
		static JsonObject ClsRewardInfo(Request req)
		{
			if (req.SessionUser() == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (string s in req.State.ClsRewardInfo) list.Add(s);
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// CLS_INFO: the player's group, PvP fighter and record
		[Command(6000)]
		static JsonObject ClsInfo(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return Server.Ok(new JsonObject {
				["group"] = u.ClsGroup,
				["pvp_hero_no"] = u.SelectedHeroNo != 0 ? u.SelectedHeroNo : (u.Heroes.Count > 0 ? (int)u.Heroes[0].HeroNo : 0),
				["pvp_mercenary_no"] = u.SelectedMercenaryNo,
				["win"] = u.ClsWin,
				["lose"] = u.ClsLose,
				["bp"] = u.Bp,
			});
		}

		// CLS_RANKING: the players of the player's group by battle point
		[Command(6020)]
		static JsonObject ClsRanking(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			List<User> users = Ranked(req.State, u.ClsGroup);
			JsonArray list = new JsonArray();
			int myRank = 0;
			for (int i = 0; i < users.Count; i++) {
				if (users[i] == u) myRank = i + 1;
				list.Add(RankRow(req.State, users[i], i + 1));
			}
			return Server.Ok(new JsonObject { ["myRank"] = myRank, ["list"] = list });
		}

		// CLS_HISTORY: the player's fights
		[Command(6030)]
		static JsonObject ClsHistory(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (ClsFight f in u.ClsHistory)
				list.Add(new JsonObject { ["nick"] = f.Nick, ["user_no"] = f.UserNo, ["type"] = f.Type, ["date"] = f.Date });
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// CLS_LAST_RANKING: 403 when there was no last season
		[Command(6080)]
		static JsonObject ClsLastRanking(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (!req.State.ClsHasLastSeason) return Server.Reply(403);
			List<User> users = Ranked(req.State, u.ClsGroup);
			JsonArray list = new JsonArray();
			int myRank = 0;
			for (int i = 0; i < users.Count; i++) {
				if (users[i] == u) myRank = i + 1;
				list.Add(RankRow(req.State, users[i], i + 1));
			}
			return Server.Ok(new JsonObject { ["myRank"] = myRank, ["myBp"] = u.Bp, ["myGroup"] = u.ClsGroup, ["list"] = list });
		}

		// CLS_START: the target named (a friendly match) or the next player of the group; takes the
		// AP; 403 when there is nobody to fight
		[Command(6010)]
		static JsonObject ClsStart(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			User t = req.Long("target") != 0 ? s.GetUser(req.Long("target")) : null;
			if (t == null)
				foreach (User o in Ranked(s, u.ClsGroup))
					if (o != u && o.Heroes.Count > 0) { t = o; break; }
			if (t == null || t == u || t.Heroes.Count == 0) return Server.Reply(403);
			u.Ap -= s.ClsNeedAp;
			u.ClsTarget = t.UserNo;
			u.ClsBattleNo = ++s.ClsBattleNo;
			// The target's hero stands in the back middle (-1); its party holds no mercenaries. A hero
			// without learnt skills is sent with none (null), so it keeps the skills of its form.
			JsonObject party = new JsonObject();
			for (int i = 1; i <= 6; i++) party["mercenary_no_" + i] = i == 5 ? -1 : 0;
			JsonArray skills = new JsonArray();
			foreach (HeroSkill k in t.Heroes[0].Skills) skills.Add(k.ToJson());
			return Server.Ok(new JsonObject {
				["battle_no"] = u.ClsBattleNo, ["ap"] = u.Ap, ["bp"] = u.Bp, ["ap_charge_dt"] = u.ApChargeDt.ToString(),
				["target"] = new JsonObject {
					["user_no"] = t.UserNo, ["nick"] = t.Nick, ["bp"] = t.Bp, ["hero"] = t.Heroes[0].ToJson(),
					["skills"] = skills.Count > 0 ? skills : null, ["party"] = party, ["mercenaries"] = new JsonArray(),
				},
				["boost"] = new JsonObject { ["exp"] = 0, ["gold"] = 0, ["capture"] = 0, ["drop"] = 0 },
			});
		}

		// CLS_COMPLETE: type 1 a win, 0 a loss; the record, battle point and history of both sides
		[Command(6040)]
		static JsonObject ClsComplete(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (req.Int("battle_no") != u.ClsBattleNo || u.ClsBattleNo == 0) return Server.Reply(404);
			u.ClsBattleNo = 0;
			int type = req.Int("type");
			User t = s.GetUser(u.ClsTarget);
			int addBp = type == 1 ? s.ClsWinBp : 0;
			if (type == 1) u.ClsWin++; else u.ClsLose++;
			u.Bp += addBp;
			u.ClsHistory.Add(new ClsFight { UserNo = t.UserNo, Nick = t.Nick, Type = type == 1 ? 1 : 2, Date = s.Now });
			t.ClsHistory.Add(new ClsFight { UserNo = u.UserNo, Nick = u.Nick, Type = type == 1 ? 2 : 1, Date = s.Now });
			int gold = type == 1 ? s.ClsWinGold : 0;
			u.Gold += gold;
			Hero h = u.Heroes[0];
			return Server.Ok(new JsonObject {
				["type"] = type, ["win"] = u.ClsWin, ["lose"] = u.ClsLose, ["bp"] = u.Bp, ["add_bp"] = addBp,
				["reward"] = new JsonObject { ["gold"] = gold, ["exp"] = 0, ["level"] = h.Level, ["ap_max"] = u.ApMax, ["ap"] = u.Ap },
			});
		}

		// CLS_MER_DEAD: a unit of the party fell in the running fight; 404 no such fight
		[Command(6060)]
		static JsonObject ClsMerDead(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (req.Int("battle_no") != u.ClsBattleNo || u.ClsBattleNo == 0) return Server.Reply(404);
			return Server.Ok(new JsonObject { ["mercenary_no"] = req.Long("mercenary_no") });
		}

		// BRAID_MY_HISTORY / BOSS_CHALLENGE_MY_INFO: the player's fights and damage in the running
		// raid or challenge
		[Command(30040, Channel = Server.RAID)]
		[Command(40040, Channel = Server.RAID)]
		static JsonObject RaidMyHistory(Request req)
		{
			User u;
			Raid r;
			JsonObject refused = RaidCommands.NoRaid(req, out u, out r);
			if (refused != null) return refused;
			List<User> users = RaidRanked(req.State, r);
			return Server.Ok(new JsonObject {
				["myRank"] = users.IndexOf(u) + 1, ["battle_cnt"] = r.Player(u).BattleCnt, ["total_damage"] = r.Player(u).Damage,
				["my_rank_rate"] = users.Contains(u) ? (users.IndexOf(u) + 1) * 100000 / users.Count : -1,
				["total_rate"] = RaidRate(r, u),
			});
		}

		// BRAID_RANKING / BOSS_CHALLENGE_RANKING: the players who hit the boss, by damage
		[Command(30030, Channel = Server.RAID)]
		[Command(40030, Channel = Server.RAID)]
		static JsonObject RaidRanking(Request req)
		{
			User u;
			Raid r;
			JsonObject refused = RaidCommands.NoRaid(req, out u, out r);
			if (refused != null) return refused;
			List<User> users = RaidRanked(req.State, r);
			JsonArray list = new JsonArray();
			for (int i = 0; i < users.Count; i++) {
				Hero h = users[i].SelectedHero();
				list.Add(new JsonObject {
					["rank"] = i + 1, ["user_no"] = users[i].UserNo, ["total_damage"] = r.Player(users[i]).Damage,
					["total_rate"] = RaidRate(r, users[i]), ["nick"] = users[i].Nick, ["lv"] = h != null ? h.Level : 1,
					["hero_info_no"] = h != null ? h.HeroInfoNo : 0, ["mercenary_info_no"] = ChosenMercenaryInfoNo(users[i]),
				});
			}
			return Server.Ok(new JsonObject { ["myRank"] = users.IndexOf(u) + 1, ["myRank_rate"] = RaidRate(r, u), ["list"] = list });
		}

		static List<User> RaidRanked(State s, Raid r)
		{
			List<User> users = new List<User>();
			foreach (KeyValuePair<long, RaidPlayer> p in r.Players) {
				User o = s.GetUser(p.Key);
				if (o != null && p.Value.Damage > 0) users.Add(o);
			}
			users.Sort((a, b) => {
				int da = r.Players[a.UserNo].Damage, db = r.Players[b.UserNo].Damage;
				return db != da ? db.CompareTo(da) : a.UserNo.CompareTo(b.UserNo);
			});
			return users;
		}

		// Share of the boss's max hp in thousandths of a percent.
		static int RaidRate(Raid r, User u)
		{
			return r.BossMaxHp > 0 ? (int)(r.Player(u).Damage * 100000L / r.BossMaxHp) : 0;
		}

		static List<User> Ranked(State s, int group)
		{
			List<User> users = new List<User>();
			foreach (User o in s.Users.Values)
				if (o.ClsGroup == group) users.Add(o);
			users.Sort((a, b) => b.Bp != a.Bp ? b.Bp.CompareTo(a.Bp) : a.UserNo.CompareTo(b.UserNo));
			return users;
		}

		static JsonObject RankRow(State s, User o, int rank)
		{
			Hero h = o.SelectedHero();
			Guild g = s.GetGuild(o.GuildNo);
			return new JsonObject {
				["rank"] = rank, ["user_no"] = o.UserNo,
				["hero_info_no"] = h != null ? h.HeroInfoNo : 0,
				["mercenary_info_no"] = ChosenMercenaryInfoNo(o),
				["nick"] = o.Nick, ["bp"] = o.Bp, ["guild_no"] = g != null ? g.GuildNo : 0, ["guild_name"] = g != null ? g.Name : "",
			};
		}

		// The mercenary_info_no of the mercenary o has chosen (0 = none).
		static int ChosenMercenaryInfoNo(User o)
		{
			Mercenary m = o.GetMercenary(o.SelectedMercenaryNo);
			return m != null ? m.MercenaryInfoNo : 0;
		}
	}
}
