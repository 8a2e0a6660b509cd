// Part of the game-server stand-in: a normal stage battle (start 3040, wave clear 3050, complete
// 3060, item use 3070 (and in the boss raid and challenge, 30080 and 40080), a mercenary dead 3080,
// the server clock 110) and what the result screen sends (market review 480, tutorial progress 9010).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class BattleCommands
	{
		// BATTLE_START: takes the stage's AP (401 not enough), gives the battle number, the first
		// wave and every monster of the stage; 404 no such stage, 407 its previous stage not cleared
		[Command(3040)]
		static JsonObject Start(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			int stageNo = req.Int("stage_info_no");
			Dictionary<string, string> stage = StageTables.Stage(req.Server, stageNo);
			if (stage == null) return Server.Reply(404);
			int pre = TableRows.Int(stage, "pre_stage");
			if (pre != 0 && !u.Stages.ContainsKey(pre)) return Server.Reply(407);
			int needAp = TableRows.Int(stage, "need_ap");
			if (u.Ap < needAp) return Server.Reply(401);

			JsonObject data = new JsonObject();
			int needItem = req.Int("need_item_info_no");
			if (needItem != 0) {
				Item item = u.Items.Find(i => i.ItemInfoNo == needItem);
				int cnt = req.Int("need_item_cnt");
				if (item == null || item.Count < cnt) return Server.Reply(405);
				item.Count -= cnt;
				data["need_item_no"] = item.ItemNo;
				data["need_item_cnt"] = item.Count;
			}

			u.Ap -= needAp;
			Battle b = new Battle { BattleNo = s.NextBattleNo++, UserNo = u.UserNo, StageInfoNo = stageNo, HeroNo = req.Long("hero_no"),
				First = !u.Stages.ContainsKey(stageNo) };
			b.Waves.AddRange(StageTables.Waves(stage));
			ReadSlots(req, "party", b.Party);
			ReadSlots(req, "items", b.Items);
			JsonObject friend = req["friend"] as JsonObject;
			if (friend != null) b.FriendUserNo = Request.ToLong(friend["user_no"]);
			User helper = s.GetUser(b.FriendUserNo);
			if (helper != null) s.UseFriendHelper(u, helper);
			s.Battles[b.BattleNo] = b;

			JsonArray all = new JsonArray();
			List<int> seen = new List<int>();
			foreach (int w in b.Waves) {
				foreach (Monster m in StageTables.Monsters(req.Server, stage, w)) {
					if (!seen.Contains(m.MercenaryInfoNo)) {
						seen.Add(m.MercenaryInfoNo);
						all.Add(m.MercenaryInfoNo);
					}
				}
			}

			data["battle_no"] = b.BattleNo;
			data["first"] = b.First ? 1 : 0;
			data["ap"] = u.Ap;
			data["ap_charge_dt"] = u.ApChargeDt.ToString();
			data["wave_cnt"] = b.Waves.Count;
			data["next"] = NextWave(req, b, stage);
			data["monsters"] = all;
			data["boost"] = Boosts(s);
			data["guild"] = GuildBuffs(s, u);
			return Server.Ok(data);
		}

		// BATTLE_WAVE_CLEAR: the cleared wave's exp (hero level-up refills AP) and gold as new
		// totals, and the next wave ({} after the last); 404 no such battle of this player, 405 not
		// the wave being fought
		[Command(3050)]
		static JsonObject WaveClear(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Battle b = s.GetBattle(req.Long("battle_no"));
			if (b == null || b.UserNo != u.UserNo || b.Result != null) return Server.Reply(404);
			if (req.Int("wave_no") != b.Wave || b.Wave >= b.Waves.Count) return Server.Reply(405);
			Dictionary<string, string> stage = StageTables.Stage(req.Server, b.StageInfoNo);
			Dictionary<string, string> field = StageTables.Field(req.Server, TableRows.Int(stage, "field_info_no"));
			int expRate = field != null ? TableRows.Int(field, "hunt_exp_rate") : 100;
			int goldRate = field != null ? TableRows.Int(field, "gold_rate") : 100;

			int levels = 0;
			foreach (Monster m in StageTables.Monsters(req.Server, stage, b.Waves[b.Wave]))
				levels += m.Level;
			int exp = levels * s.WaveExpPerLevel * expRate / 100 * s.BoostExp / 10;
			int gold = levels * s.WaveGoldPerLevel * goldRate / 100 * s.BoostGold / 10;

			Hero h = u.Heroes.Find(x => x.HeroNo == b.HeroNo) ?? u.SelectedHero();
			h.Exp += exp;
			u.Gold += gold;
			bool levelUp = false;
			while (StageTables.TotalExp(req.Server, h.Level + 1) > StageTables.TotalExp(req.Server, h.Level)
				&& h.Exp >= StageTables.TotalExp(req.Server, h.Level + 1)) {
				h.Level++;
				levelUp = true;
			}
			if (levelUp && u.Ap < u.ApMax) u.Ap = u.ApMax;

			b.PlayTime = req.Int("play_time");
			b.BurningCount += req.Int("burning_count");
			b.Wave++;
			return Server.Ok(new JsonObject {
				["gold"] = u.Gold,
				["exp"] = h.Exp,
				["level"] = h.Level,
				["ap"] = u.Ap,
				["ap_max"] = u.ApMax,
				["next"] = NextWave(req, b, stage),
			});
		}

		// BATTLE_COMPLETE: type 1 won (after the last wave), 0 lost, -1 given up. A win records the
		// clear (ClearStage) with its stars: 3 with nobody lost within the time limit, 2 with one
		// of the two, else 1; gives the slot machine's items (the first-clear item on the first
		// clear), the stage's first-clear mercenary and maybe a captured monster; 404 no such
		// battle of this player
		[Command(3060)]
		static JsonObject Complete(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Battle b = s.GetBattle(req.Long("battle_no"));
			if (b == null || b.UserNo != u.UserNo || b.Result != null) return Server.Reply(404);
			int type = req.Int("type");
			if (type == 1 && b.Wave < b.Waves.Count) type = 0;
			b.Result = type;
			b.PlayTime = req.Int("play_time");
			if (type != 1) return Server.Ok(new JsonObject { ["type"] = 0 });

			Dictionary<string, string> stage = StageTables.Stage(req.Server, b.StageInfoNo);
			int limit = TableRows.Int(stage, "clear_limit_time");
			bool inTime = limit == 0 || b.PlayTime <= limit;
			bool noneLost = req.Int("mercenary_dead") == 2 && b.DeadMercenaries.Count == 0;
			b.ClearRank = 1 + (inTime ? 1 : 0) + (noneLost ? 1 : 0);
			StageRecord before;
			int bestBefore = u.Stages.TryGetValue(b.StageInfoNo, out before) ? before.BestStar : 0;
			s.ClearStage(u, b.StageInfoNo, b.ClearRank);
			if (b.ClearRank == 3 && bestBefore < 3) u.Star += s.ThreeStarReward;

			// the slot machine: the first-clear item (first clear only), then the drops
			JsonArray clearItems = new JsonArray();
			int firstItem = TableRows.Int(stage, "first_clear_item_info_no");
			int pick;
			if (b.First && firstItem != 0) {
				clearItems.Add(new JsonObject { ["item_info_no"] = firstItem, ["item_cnt"] = Math.Max(1, TableRows.Int(stage, "first_clear_item_cnt")) });
				pick = 0;
			} else {
				pick = clearItems.Count + (s.ClearDrops.Count > 0 ? s.ClearDropPick % s.ClearDrops.Count : 0);
			}
			foreach (int[] d in s.ClearDrops) clearItems.Add(new JsonObject { ["item_info_no"] = d[0], ["item_cnt"] = d[1] });

			JsonObject data = new JsonObject {
				["type"] = 1,
				["clear_rank"] = b.ClearRank,
				["star"] = u.Star,
			};
			if (clearItems.Count > 0) {
				JsonObject won = (JsonObject)clearItems[pick];
				Item item = s.AddItem(u, won["item_info_no"].GetValue<int>(), won["item_cnt"].GetValue<int>());
				data["clear_item"] = clearItems;
				data["clear_item_reward_idx"] = pick;
				data["reward_item_no"] = item.ItemNo;
			}
			data["gold"] = u.Gold;

			JsonObject clearMer = new JsonObject();
			int firstMer = TableRows.Int(stage, "first_clear_mercenary_info_no");
			if (b.First && firstMer != 0)
				clearMer = NewMercenary(req, u, firstMer, Math.Max(1, TableRows.Int(stage, "first_clear_mercenary_level")));
			data["clear_mercenary"] = clearMer;
			data["capture_mercenary"] = Capture(req, u, b, stage);
			return Server.Ok(data);
		}

		// BATTLE_ITEM_USE (also the boss raid's and challenge's): one use of a battle item; 404 not
		// held
		[Command(3070)]
		[Command(30080, Channel = Server.RAID)]
		[Command(40080, Channel = Server.RAID)]
		static JsonObject ItemUse(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			long itemNo = req.Long("item_no");
			int cnt = Math.Max(1, req.Int("item_cnt", 1));
			Item item = u.Items.Find(i => i.ItemNo == itemNo);
			if (item == null || item.Count < cnt) return Server.Reply(404);
			item.Count -= cnt;
			Battle b = s.GetBattle(req.Long("battle_no"));
			if (b != null && b.UserNo == u.UserNo)
				for (int i = 0; i < cnt; i++) b.UsedItems.Add(itemNo);
			return Server.Ok(new JsonObject { ["item_no"] = item.ItemNo, ["item_cnt"] = item.Count });
		}

		// BATTLE_MER_DEAD: a unit of the party fell; 404 no such battle of this player
		[Command(3080)]
		static JsonObject MerDead(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Battle b = s.GetBattle(req.Long("battle_no"));
			if (b == null || b.UserNo != u.UserNo) return Server.Reply(404);
			long merNo = req.Long("mercenary_no");
			if (u.GetMercenary(merNo) != null && !b.DeadMercenaries.Contains(merNo)) b.DeadMercenaries.Add(merNo);
			return Server.Ok(new JsonObject { ["mercenary_no"] = merNo });
		}

		// MARKET_REVIEW: the review reward, once (403 already given)
		[Command(480)]
		static JsonObject MarketReview(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.Review != 0) return Server.Reply(403);
			u.Review = 1;
			Item item = s.AddItem(u, s.ReviewItemInfoNo, s.ReviewItemCnt);
			return Server.Ok(new JsonObject { ["item_no"] = item.ItemNo, ["item_info_no"] = item.ItemInfoNo, ["add_cnt"] = s.ReviewItemCnt });
		}

		// TUTORIAL_SET_SERVER: the player's server tutorial step
		[Command(9010)]
		static JsonObject TutorialStep(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			u.TutoStep = req.Int("tuto_step");
			return Server.Ok(new JsonObject { ["tuto_step"] = u.TutoStep });
		}

		// SERVER_TIME: the server's clock (the battle clock asks every ten minutes)
		[Command(110)]
		static JsonObject ServerTime(Request req)
		{
			if (req.SessionUser() == null) return Server.Reply(700);
			return Server.Ok(new JsonObject { ["time"] = req.State.Now });
		}

		/// <summary>The booster rates a battle start gives.</summary>
		internal static JsonObject Boosts(State s)
		{
			return new JsonObject { ["exp"] = s.BoostExp, ["gold"] = s.BoostGold, ["capture"] = s.BoostCapture, ["drop"] = s.BoostDrop };
		}

		/// <summary>The player's guild and its buff levels, as a battle start gives them (guild_no 0: none).</summary>
		internal static JsonObject GuildBuffs(State s, User u)
		{
			Guild g = s.GetGuild(u.GuildNo);
			JsonObject guild = new JsonObject { ["guild_no"] = g != null ? g.GuildNo : 0 };
			for (int i = 0; i < 5; i++) guild["buff_" + (i + 1) + "_level"] = g != null ? g.BuffLevel[i] : 0;
			return guild;
		}

		static void ReadSlots(Request req, string name, int[] slots)
		{
			JsonArray a = req[name] as JsonArray;
			if (a == null) return;
			for (int i = 0; i < slots.Length && i < a.Count; i++) slots[i] = (int)Request.ToLong(a[i]);
		}

		// {wave_no, monsters} of the wave being fought, {} when the waves are over
		static JsonObject NextWave(Request req, Battle b, Dictionary<string, string> stage)
		{
			if (b.Wave >= b.Waves.Count) return new JsonObject();
			JsonArray monsters = new JsonArray();
			foreach (Monster m in StageTables.Monsters(req.Server, stage, b.Waves[b.Wave])) monsters.Add(m.ToJson());
			return new JsonObject { ["wave_no"] = b.Wave, ["monsters"] = monsters };
		}

		static JsonObject NewMercenary(Request req, User u, int mercenaryInfoNo, int level)
		{
			Mercenary m = req.State.AddMercenary(u, mercenaryInfoNo, level);
			m.Lp = TableRows.Int(StageTables.Mercenary(req.Server, mercenaryInfoNo), "max_lp");
			return new JsonObject {
				["mercenary_no"] = m.MercenaryNo,
				["mercenary_info_no"] = m.MercenaryInfoNo,
				["level"] = m.Level,
				["lp"] = m.Lp,
				["exp"] = m.Exp,
			};
		}

		// the first monster of the battle whose roll falls under its capture chance, as a new
		// mercenary of the player ({} when none)
		static JsonObject Capture(Request req, User u, Battle b, Dictionary<string, string> stage)
		{
			State s = req.State;
			foreach (int w in b.Waves) {
				foreach (Monster m in StageTables.Monsters(req.Server, stage, w)) {
					Dictionary<string, string> mer = StageTables.Mercenary(req.Server, m.MercenaryInfoNo);
					if (mer == null) continue;
					int rate = s.CaptureRate >= 0 ? s.CaptureRate : TableRows.Int(mer, "capture_rate") * s.BoostCapture / 10;
					if (s.CaptureRandom.Next(100) >= rate) continue;
					int into = TableRows.Int(mer, "capture_mercenary_info_no");
					return NewMercenary(req, u, into != 0 ? into : m.MercenaryInfoNo, m.Level);
				}
			}
			return new JsonObject();
		}
	}
}
