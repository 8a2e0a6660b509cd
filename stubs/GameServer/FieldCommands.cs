// Part of the game-server stand-in: the world map (cleared stages, special fields and their daily
// entries, friends' profiles on the map) and the battle preparation (friend helpers, the battle item
// slots; the battle items are bought with request 3510 of ShopItemCommands).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class FieldCommands
	{
		// FIELD_CLEAR_LIST: every stage the player has cleared
		[Command(3005)]
		static JsonObject ClearList(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray stages = new JsonArray();
			foreach (StageRecord r in u.Stages.Values) stages.Add(r.StageInfoNo);
			return Server.Ok(new JsonObject { ["stages"] = stages });
		}

		// FIELD_INFO: the player's record of the stages cleared (best stars, clear count)
		[Command(3000)]
		static JsonObject FieldInfo(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray stages = new JsonArray();
			foreach (StageRecord r in u.Stages.Values) stages.Add(r.ToJson());
			return Server.Ok(new JsonObject { ["field_info_no"] = req.Int("field_info_no"), ["stages"] = stages });
		}

		// SPECIAL_FIELD_LIST: the special fields open now and the player's daily entries
		[Command(3090)]
		static JsonObject SpecialFields(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray fields = new JsonArray();
			foreach (SpecialField f in s.SpecialFields)
				if (f.EndDt == 0 || f.EndDt > s.Now) fields.Add(f.ToJson());
			return Server.Ok(new JsonObject {
				["fields"] = fields,
				["term_of_day_cnt"] = s.FieldDayLimit,
				["join_count"] = u.FieldJoinCount,
				["time_limit"] = u.FieldTimeLimit,
				["extend_count"] = u.FieldExtendCount,
			});
		}

		// DAILY_FIELD_START: takes one daily entry, open for State.FieldEntrySec; 405 when none is left
		[Command(3095)]
		static JsonObject DailyField(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.FieldJoinCount - u.FieldExtendCount >= s.FieldDayLimit) return Server.Reply(405);
			u.FieldJoinCount++;
			u.FieldTimeLimit = s.Now + s.FieldEntrySec;
			return Server.Ok(new JsonObject { ["join_count"] = u.FieldJoinCount, ["time_limit"] = u.FieldTimeLimit, ["extend_count"] = u.FieldExtendCount });
		}

		// DAILY_FIELD_EXTEND: one more daily entry for the stars of "dayfield.0001"; 405 when the
		// extensions of the day are used up
		[Command(3097)]
		static JsonObject DailyFieldExtend(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.FieldExtendCount >= s.FieldExtendMax) return Server.Reply(405);
			Product p = s.FindProduct("dayfield.0001");
			int cost = p != null ? p.SaleCost : 0;
			if (u.Star < cost) return Server.Reply(402);
			u.Star -= cost;
			u.FieldExtendCount++;
			return Server.Ok(new JsonObject { ["star"] = u.Star, ["join_count"] = u.FieldJoinCount, ["extend_count"] = u.FieldExtendCount });
		}

		// FRIEND_RECOMMEND: players who are neither the player nor friends, shown by their hero or mercenary
		[Command(5000)]
		static JsonObject Recommend(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (User o in s.Users.Values) {
				if (list.Count >= s.RecommendCount) break;
				if (o == u || u.FriendNos.Contains(o.UserNo) || o.SelectedHero() == null) continue;
				list.Add(LoginCommands.FriendJson(s, o));
			}
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// FRIEND_USE_HISTORY: the helpers taken lately, with the seconds left before they can help again
		[Command(5080)]
		static JsonObject FriendUseHistory(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<long, int> used in u.FriendUsedAt) {
				int left = used.Value + s.FriendUseSec - s.Now;
				User f = s.GetUser(used.Key);
				if (left <= 0 || f == null) continue;
				list.Add(new JsonObject { ["user_no"] = f.UserNo, ["use_dt"] = left, ["kakao_id"] = f.KakaoId });
			}
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// LINE_FRIEND_INFO: the game data of the players with the LINE ids of platform_id
		[Command(5090)]
		static JsonObject LineFriends(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (User f in ByPlatformIds(req))
				list.Add(LoginCommands.FriendJson(s, f));
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// LINE_FRIEND_PROFILE: profiles of the friends ranked on a stage of the map, with their party
		// and the seconds left before another gift
		[Command(5100)]
		static JsonObject FriendProfiles(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (User f in ByPlatformIds(req)) {
				JsonObject o = LoginCommands.FriendJson(s, f);
				o["send_dt"] = s.ApSendRemainSec(u, f);
				JsonObject party = new JsonObject();
				JsonArray mers = new JsonArray();
				for (int i = 0; i < f.Party.Length; i++) {
					party["mercenary_no_" + (i + 1)] = f.Party[i];
					Mercenary m = f.Party[i] > 0 ? f.GetMercenary(f.Party[i]) : null;
					if (m != null) mers.Add(new JsonObject { ["mercenary_no"] = m.MercenaryNo, ["mercenary_info_no"] = m.MercenaryInfoNo, ["level"] = m.Level });
				}
				o["party"] = party;
				o["mercenaries"] = mers;
				list.Add(o);
			}
			return Server.Ok(new JsonObject { ["platform_friends"] = list });
		}

		static List<User> ByPlatformIds(Request req)
		{
			List<User> users = new List<User>();
			JsonArray ids = req["platform_id"] as JsonArray;
			if (ids == null) return users;
			foreach (JsonNode id in ids) {
				User f = id != null ? req.State.FindByKakaoId(id.ToString()) : null;
				if (f != null && !users.Contains(f)) users.Add(f);
			}
			return users;
		}

		// BATTLE_ITEM_SLOT_EXTEND: one more battle item slot for the stars of "slot.0003"; 405 at the
		// most slots, 402 without the stars
		[Command(440)]
		static JsonObject ExtendBattleItemSlot(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.BattleItemSlotCnt >= s.BattleItemSlotMax) return Server.Reply(405);
			Product p = s.FindProduct("slot.0003");
			int cost = p != null ? p.SaleCost : 0;
			if (u.Star < cost) return Server.Reply(402);
			u.Star -= cost;
			u.BattleItemSlotCnt++;
			return Server.Ok(new JsonObject { ["slot_cnt"] = u.BattleItemSlotCnt, ["star"] = u.Star });
		}
	}
}
