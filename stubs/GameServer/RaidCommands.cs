// Part of the game-server stand-in: a fight against the boss of the boss raid (join 30050, damage
// 30060, complete 30070) or of the boss challenge (40050, 40060, 40070) on the boss-raid server.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class RaidCommands
	{
		// BRAID_JOIN / BOSS_CHALLENGE_JOIN: takes the AP, counts the fight and gives its log_no, the
		// boss's hp and its stats; 406 the raid is not playing or its boss has fallen, 407 full
		[Command(30050, Channel = Server.RAID)]
		[Command(40050, Channel = Server.RAID)]
		static JsonObject Join(Request req)
		{
			State s = req.State;
			User u;
			Raid r;
			JsonObject refused = NoRaid(req, out u, out r);
			if (refused != null) return refused;
			if (r.Status(s.Now) != 1) return Server.Reply(406);
			if (!r.Players.ContainsKey(u.UserNo)) {
				if (r.UserCnt >= r.UserLimit) return Server.Reply(407);
				r.Players[u.UserNo] = new RaidPlayer();
				r.UserCnt++;
			}
			r.Players[u.UserNo].BattleCnt++;
			r.BattleCnt++;
			u.Ap -= r.NeedAp;
			string logNo = (s.NextRaidLogNo++).ToString();
			r.Logs[logNo] = u.UserNo;

			JsonObject data = BossStats(req, r);
			data["ap"] = u.Ap;
			data["ap_charge_dt"] = u.ApChargeDt;
			data["log_no"] = logNo;
			data["debuff_list"] = new JsonArray();
			data["boss_hp"] = r.BossHp;
			data["boss_max_hp"] = r.BossMaxHp;
			data["boost"] = BattleCommands.Boosts(s);
			data["guild"] = BattleCommands.GuildBuffs(s, u);
			return Server.Ok(data);
		}

		// BRAID_ADD_DAMAGE / BOSS_CHALLENGE_ADD_DMG: the boss's hp falls by the damage and the
		// player's damage grows by it; friend_attack is what the others took from the boss beyond
		// the hp the player's fight shows; 406 the raid has ended, 403 the boss has fallen
		[Command(30060, Channel = Server.RAID)]
		[Command(40060, Channel = Server.RAID)]
		static JsonObject AddDamage(Request req)
		{
			User u;
			Raid r;
			JsonObject refused = Refused(req, out u, out r);
			if (refused != null) return refused;
			if (req.State.Now >= r.EndDt) return Server.Reply(406);
			if (r.BossHp <= 0) return Server.Reply(403);
			int damage = req.Int("damage");
			r.BossHp = Math.Max(0, r.BossHp - damage);
			r.Players[u.UserNo].Damage += damage;
			return Server.Ok(new JsonObject { ["friend_attack"] = Math.Max(0, req.Int("boss_hp") - r.BossHp) });
		}

		// BRAID_BATTLE_COMPLETE / BOSS_CHALLENGE_END_BATTLE: the fight ends (type 1 won, 0 lost,
		// -1 given up); the player's gold and the hero's exp and level as they stand
		[Command(30070, Channel = Server.RAID)]
		[Command(40070, Channel = Server.RAID)]
		static JsonObject Complete(Request req)
		{
			User u;
			Raid r;
			JsonObject refused = Refused(req, out u, out r);
			if (refused != null) return refused;
			r.Logs.Remove(req.Str("log_no"));
			Hero h = u.Heroes.Find(x => x.HeroNo == req.Long("hero_no")) ?? u.SelectedHero();
			return Server.Ok(new JsonObject {
				["type"] = req.Int("type"), ["gold"] = u.Gold, ["exp"] = h.Exp, ["level"] = h.Level, ["ap_max"] = u.ApMax, ["ap"] = u.Ap,
			});
		}

		// The reply that refuses a raid-server request: 700 the session is closed, 402 no raid; null
		// with the player and the raid of the request.
		internal static JsonObject NoRaid(Request req, out User u, out Raid r)
		{
			u = req.SessionUser();
			r = req.State.RaidOf(req.Cmd);
			if (u == null) return Server.Reply(700);
			return r == null ? Server.Reply(402) : null;
		}

		// The reply that refuses a request about a fight: NoRaid's, or 404 the request's log_no is
		// no fight of the player; null with the player and the raid.
		static JsonObject Refused(Request req, out User u, out Raid r)
		{
			JsonObject refused = NoRaid(req, out u, out r);
			long userNo;
			if (refused != null) return refused;
			if (!r.Logs.TryGetValue(req.Str("log_no", ""), out userNo) || userNo != u.UserNo) return Server.Reply(404);
			return null;
		}

		// The boss's stats at the raid's level from its row of boss_info (base and weight per
		// level), as the battle values the game makes of a unit's stats.
		static JsonObject BossStats(Request req, Raid r)
		{
			Dictionary<string, string> row = TableRows.Get(req.Server, "boss_info").Find("boss_info_no", r.BossInfoNo);
			JsonObject o = new JsonObject();
			foreach (string stat in new[] { "sp", "str", "def", "int", "dex", "spd" }) {
				string col = stat == "spd" ? "Spd" : stat;
				o[stat] = TableRows.Int(row, col) + (r.BossLv - 1) * TableRows.Int(row, col + "_w");
			}
			int str = (int)o["str"], intel = (int)o["int"], dex = (int)o["dex"];
			o["physics_attack"] = str;
			o["skill_attack"] = intel;
			o["heal_power"] = intel;
			o["physics_def"] = (int)o["def"];
			o["hit_rate"] = 100;
			o["eva_rate"] = dex / 10;
			o["cri_rate"] = dex / 10;
			o["count_rate"] = TableRows.Int(row, "counter");
			return o;
		}
	}
}
