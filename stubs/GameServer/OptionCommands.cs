// Part of the game-server stand-in: the option popup's requests (set password 315, change
// password 317, unregister 330, push switch 350, LINE message switch 50340, coupon 30000,
// recommend codes 370/380 and the invite log 490) and the collection event (30010/30020).
using System.Text.Json.Nodes;

namespace GameServer
{
	static class OptionCommands
	{
		// SET_PASSWORD: the password of "play continue" (as sent: Base64 of SHA-256) and e-mail
		[Command(315)]
		static JsonObject SetPassword(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			u.Password = req.Str("user_pw", "");
			u.Email = req.Str("email", "");
			u.SetPwd = 1;
			return Server.Ok(new JsonObject());
		}

		// CHANGE_PASSWORD: 403 when old_pw is not the current password
		[Command(317)]
		static JsonObject ChangePassword(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.Password == null || u.Password != req.Str("old_pw")) return Server.Reply(403);
			u.Password = req.Str("new_pw", "");
			u.Email = req.Str("email", "");
			u.SetPwd = 1;
			return Server.Ok(new JsonObject());
		}

		// UNREGISTER: the account is gone; its LINE id logs in as a new player
		[Command(330)]
		static JsonObject Unregister(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			req.State.Users.Remove(u.UserNo);
			return Server.Ok(new JsonObject());
		}

		// GCM_SWITCH: push_recv_yn "Y"/"N"
		[Command(350)]
		static JsonObject PushSwitch(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			u.PushRecv = req.Str("push_recv_yn", "Y") == "Y" ? "Y" : "N";
			return Server.Ok(new JsonObject());
		}

		// SOCIAL_OPTION_SAVE: line_push 1 = takes LINE messages, 0 = blocks them
		[Command(50340)]
		static JsonObject SocialOption(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			u.LinePush = req.Int("line_push", 1) == 1 ? 1 : 0;
			return Server.Ok(new JsonObject());
		}

		// COUPON: 402 unknown code, 403 already used by this player, 405 no uses left, 407 expired;
		// the item is credited and sent back with its count (add_cnt)
		[Command(30000)]
		static JsonObject RedeemCoupon(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Coupon c;
			if (!s.Coupons.TryGetValue(req.Str("coupon_code", ""), out c)) return Server.Reply(402);
			if (c.UsedBy.Contains(u.UserNo)) return Server.Reply(403);
			if (c.MaxUses > 0 && c.UsedBy.Count >= c.MaxUses) return Server.Reply(405);
			if (c.ExpireAt > 0 && c.ExpireAt < s.Now) return Server.Reply(407);
			c.UsedBy.Add(u.UserNo);
			Item item = s.AddItem(u, c.ItemInfoNo, c.Count);
			return Server.Ok(new JsonObject {
				["item"] = new JsonObject { ["item_no"] = item.ItemNo, ["item_info_no"] = item.ItemInfoNo, ["add_cnt"] = c.Count },
			});
		}

		// RECOMMAND_MY_CODE: the player's own code, how many entered it (and of those, how many
		// have a hero of level 10 or more), and whether the player has entered a code (is_did)
		[Command(380)]
		static JsonObject MyRecommandCode(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.RecommandCode == null) u.RecommandCode = "RC" + u.UserNo;
			int cnt = 0, level10 = 0;
			foreach (User other in s.Users.Values) {
				if (other.RecommandedBy != u.UserNo) continue;
				cnt++;
				Hero h = other.SelectedHero();
				if (h != null && h.Level >= 10) level10++;
			}
			return Server.Ok(new JsonObject {
				["recommand_code"] = u.RecommandCode,
				["recommand_cnt"] = cnt,
				["level10_cnt"] = level10,
				["is_did"] = u.RecommandedBy != 0 ? 1 : 0,
			});
		}

		// RECOMMAND_CODE_SEND: 403 a code was entered already, 405 no such code, 406 the player's own
		[Command(370)]
		static JsonObject SendRecommandCode(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.RecommandedBy != 0) return Server.Reply(403);
			User owner = s.FindByRecommandCode(req.Str("recommand_code", ""));
			if (owner == null) return Server.Reply(405);
			if (owner == u) return Server.Reply(406);
			u.RecommandedBy = owner.UserNo;
			return Server.Ok(new JsonObject());
		}

		// RECOMMAND_CODE_SEND_LOG: an invitation was sent (type); nothing to answer
		[Command(490)]
		static JsonObject InviteLog(Request req)
		{
			if (req.SessionUser() == null) return Server.Reply(700);
			return Server.Ok(new JsonObject());
		}

		// GET_COLLECT_EVENT (game server; the request names only event_no): 404 no such event
		[Command(30010)]
		static JsonObject CollectEventInfo(Request req)
		{
			CollectEvent e;
			if (!req.State.CollectEvents.TryGetValue(req.Int("event_no"), out e)) return Server.Reply(404);
			JsonArray rewards = new JsonArray();
			foreach (CollectReward r in e.Rewards) rewards.Add(r.ToJson());
			return Server.Ok(new JsonObject { ["event_name"] = e.Name, ["item_info_no"] = e.NeedItemInfoNo, ["rewards"] = rewards });
		}

		// GET_COLLECT_REWARD: 402 no such event, 407 ended, 405 no such reward step, 403 too few
		// collected; need_cnt is taken from the collected item (item: its count now) and the reward
		// is credited (reward: add_cnt)
		[Command(30020)]
		static JsonObject CollectEventReward(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			CollectEvent e;
			if (!s.CollectEvents.TryGetValue(req.Int("event_no"), out e)) return Server.Reply(402);
			if (e.EndAt > 0 && e.EndAt < s.Now) return Server.Reply(407);
			CollectReward reward = e.Rewards.Find(r => r.NeedCnt == req.Int("need_cnt") && r.ItemInfoNo == req.Int("item_info_no"));
			if (reward == null) return Server.Reply(405);
			Item held = u.Items.Find(i => i.ItemInfoNo == e.NeedItemInfoNo);
			if (held == null || held.Count < reward.NeedCnt) return Server.Reply(403);
			held.Count -= reward.NeedCnt;
			Item got = s.AddItem(u, reward.ItemInfoNo, reward.ItemCnt);
			return Server.Ok(new JsonObject {
				["item"] = new JsonObject { ["item_no"] = held.ItemNo, ["item_cnt"] = held.Count },
				["reward"] = new JsonObject { ["item_no"] = got.ItemNo, ["item_info_no"] = got.ItemInfoNo, ["add_cnt"] = reward.ItemCnt },
			});
		}
	}
}
