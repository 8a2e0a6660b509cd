// Part of the game-server stand-in: the friend screen's requests (delete 5040, slot extension 460,
// AP gift 7030 and its history 7040, invite 5030, accept 5050, reject 5060, search 5070, friend
// info 5020, dropped invitations 50360, LINE invites 50320 and their rewards 50330, LINE ranking
// 50380) and the mailbox's (list 7000, claim 7010, claim all 7020), answered from State. The
// friend list 5010, the invitations 5015 and the LINE friends' game data 5090 are answered by
// LoginCommands, VillageCommands and FieldCommands.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class FriendCommands
	{
		// FRIEND_DELETE: ends the friendship on both sides (404 not a friend)
		[Command(5040)]
		static JsonObject Delete(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			User f = s.GetUser(req.Long("friend_user_no"));
			if (f == null || !u.FriendNos.Contains(f.UserNo)) return Server.Reply(404);
			s.RemoveFriend(u, f);
			return Server.Ok(new JsonObject());
		}

		// FRIEND_SLOT_EXTEND: spends the price of product slot.0004 in stars for more friend slots
		// (405 at the maximum, 403 when the stars do not reach)
		[Command(460)]
		static JsonObject SlotExtend(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (u.FriendSlotCnt >= s.FriendSlotMax) return Server.Reply(405);
			int price = Price(s, "slot.0004");
			if (u.Star < price) return Server.Reply(403);
			u.Star -= price;
			u.FriendSlotCnt = System.Math.Min(u.FriendSlotCnt + s.FriendSlotExtendCnt, s.FriendSlotMax);
			return Server.Ok(new JsonObject { ["star"] = u.Star, ["slot_cnt"] = u.FriendSlotCnt });
		}

		// SEND_AP: the receiver gets the AP gift by mail, the sender the point item; last_send_dt is
		// the seconds before the next gift to the same player (403 while that runs, 404 no such player)
		[Command(7030)]
		static JsonObject SendAp(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			User to = s.GetUser(req.Long("recv_user_no"));
			if (to == null || to == u) return Server.Reply(404);
			if (s.ApSendRemainSec(u, to) > 0) return Server.Reply(403);
			u.GiftSentAt[to.UserNo] = s.Now;
			s.AddMail(to, u, s.ApGiftMsg, s.GiftItemInfoNo, s.ApGiftItemCnt);
			Item reward = s.AddItem(u, s.ApSendRewardItemInfoNo, s.ApSendRewardItemCnt);
			return Server.Ok(new JsonObject {
				["last_send_dt"] = s.ApSendRemainSec(u, to),
				["item_no"] = reward.ItemNo,
				["item_info_no"] = reward.ItemInfoNo,
				["add_cnt"] = s.ApSendRewardItemCnt,
				["item_cnt"] = reward.Count,
			});
		}

		// AP_SEND_HISTORY: the players this one cannot send AP to yet, with the seconds left
		[Command(7040)]
		static JsonObject SendApHistory(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<long, int> sent in u.GiftSentAt) {
				User to = s.GetUser(sent.Key);
				int left = to != null ? s.ApSendRemainSec(u, to) : 0;
				if (left > 0) list.Add(new JsonObject { ["user_no"] = sent.Key, ["send_dt"] = left });
			}
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// FRIEND_SEARCH by nick (404 none, or this player)
		[Command(5070)]
		static JsonObject Search(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			User f = s.FindByNick(req.Str("nick", ""));
			if (f == null || f == u) return Server.Reply(404);
			return Server.Ok(LoginCommands.FriendJson(s, f));
		}

		// FRIEND_INVITE: puts this player in the target's invitations (404 no such player, 403
		// already friends, 405 own list full, 406 target's list full, 407 already invited)
		[Command(5030)]
		static JsonObject Invite(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			User target = s.GetUser(req.Long("target_user_no"));
			if (target == null || target == u) return Server.Reply(404);
			int status = CheckCanBefriend(u, target);
			if (status != 200) return Server.Reply(status);
			if (target.InviterNos.Contains(u.UserNo)) return Server.Reply(407);
			s.AddInvitation(target, u);
			return Server.Ok(new JsonObject());
		}

		// FRIEND_ACCEPT: the inviter and this player become friends (404 no such invitation, 403
		// already friends, 405 own list full, 406 inviter's list full)
		[Command(5050)]
		static JsonObject Accept(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			long no = req.Long("target_user_no");
			User inviter = s.GetUser(no);
			if (inviter == null || !u.InviterNos.Contains(no)) return Server.Reply(404);
			int status = CheckCanBefriend(u, inviter);
			if (status == 403) u.InviterNos.Remove(no);
			if (status != 200) return Server.Reply(status);
			u.InviterNos.Remove(no);
			inviter.InviterNos.Remove(u.UserNo);
			s.AddFriend(u, inviter);
			return Server.Ok(new JsonObject());
		}

		// FRIEND_REJECT: drops the invitation (404 none)
		[Command(5060)]
		static JsonObject Reject(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			if (!u.InviterNos.Remove(req.Long("target_user_no"))) return Server.Reply(404);
			return Server.Ok(new JsonObject());
		}

		// FRIEND_INVITE_REMOVE: drops the invitations of the players listed
		[Command(50360)]
		static JsonObject RemoveInvitations(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = req["list"] as JsonArray;
			if (list != null)
				foreach (JsonNode n in list) u.InviterNos.Remove(Request.ToLong(n));
			return Server.Ok(new JsonObject());
		}

		// FRIEND_INFO: the friend's hero with its skills, or the mercenary shown for them
		[Command(5020)]
		static JsonObject FriendInfo(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			User f = s.GetUser(req.Long("friend_user_no"));
			if (f == null) return Server.Reply(404);
			JsonObject data = new JsonObject();
			long merNo = req.Long("friend_mercenary_no");
			if (merNo != 0) {
				Mercenary m = f.GetMercenary(merNo);
				if (m == null) return Server.Reply(404);
				data["mercenary"] = m.ToJson();
			} else {
				long heroNo = req.Long("friend_hero_no");
				Hero h = f.Heroes.Find(x => x.HeroNo == heroNo);
				if (h == null) return Server.Reply(404);
				data["hero"] = h.ToJson();
				JsonArray skills = new JsonArray();
				foreach (HeroSkill sk in h.Skills) skills.Add(sk.ToJson());
				data["skills"] = skills;
			}
			return Server.Ok(data);
		}

		// LG_REQ_INVITE_SEND: notes the LINE friend invited (403 already); the reward whose count
		// this invite reaches comes as item 1 (item_no_1 0 = none)
		[Command(50320)]
		static JsonObject LineInvite(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			string id = req.Str("target_user_id", "");
			if (u.Invited.Contains(id)) return Server.Reply(403);
			u.Invited.Add(id);
			JsonObject data = new JsonObject();
			Item given = null;
			int added = 0;
			foreach (InviteReward r in s.InviteRewards) {
				if (r.InviteCnt == u.Invited.Count) {
					given = s.AddItem(u, r.ItemInfoNo, r.ItemCnt);
					added = r.ItemCnt;
				}
			}
			data["item_no_1"] = given != null ? given.ItemNo : 0;
			data["item_info_no_1"] = given != null ? given.ItemInfoNo : 0;
			data["item_cnt_1"] = given != null ? given.Count : 0;
			data["item_add_cnt_1"] = added;
			data["item_no_2"] = 0;
			data["item_info_no_2"] = 0;
			data["item_cnt_2"] = 0;
			data["item_add_cnt_2"] = 0;
			return Server.Ok(data);
		}

		// LG_REQ_INVITE_REWARD_LIST: the rewards by number of LINE friends invited
		[Command(50330)]
		static JsonObject LineInviteRewards(Request req)
		{
			if (req.SessionUser() == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (InviteReward r in req.State.InviteRewards) list.Add(r.ToJson());
			return Server.Ok(new JsonObject { ["reward_list"] = list });
		}

		// LG_RANKING: every player's LINE id and score, count rows from row start (1 = first); the
		// game keeps those of its LINE friends
		[Command(50380)]
		static JsonObject LineRanking(Request req)
		{
			State s = req.State;
			if (req.SessionUser() == null) return Server.Reply(700);
			int start = System.Math.Max(req.Int("start", 1), 1);
			int count = req.Int("count", 50);
			List<User> users = new List<User>(s.Users.Values);
			users.Sort((a, b) => b.LineScore.CompareTo(a.LineScore));
			JsonArray list = new JsonArray();
			for (int i = start - 1; i < users.Count && list.Count < count; i++)
				list.Add(new JsonObject { ["mid"] = users[i].KakaoId, ["score"] = users[i].LineScore });
			return Server.Ok(new JsonObject { ["score_list"] = list });
		}

		// MESSAGE_LIST: the mailbox; listing marks the mails read
		[Command(7000)]
		static JsonObject Mails(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (Mail m in u.Mails) {
				User from = s.GetUser(m.SendUserNo);
				Hero h = from != null ? from.SelectedHero() : null;
				list.Add(new JsonObject {
					["message_no"] = m.MailNo,
					["thumbnail"] = "",
					["hero_info_no"] = h != null ? h.HeroInfoNo : 0,
					["send_user_no"] = m.SendUserNo,
					["nick"] = m.Nick,
					["msg"] = m.Msg,
					["item_info_no"] = m.ItemInfoNo,
					["item_cnt"] = m.ItemCnt,
					["is_new"] = m.IsNew ? 1 : 0,
					["mercenary_info_no"] = 0,
					["send_day"] = (s.Now - m.RegDt) / 86400,
				});
				m.IsNew = false;
			}
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// MESSAGE_RECEIVE: the mail's item goes to the inventory and the mail away (404 no such mail
		// or no item); message_type sits beside status
		[Command(7010)]
		static JsonObject Claim(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			long no = req.Long("message_no");
			Mail m = u.Mails.Find(x => x.MailNo == no);
			if (m == null || m.ItemInfoNo <= 0) return Server.Reply(404);
			u.Mails.Remove(m);
			Item i = s.AddItem(u, m.ItemInfoNo, m.ItemCnt);
			JsonObject reply = Server.Ok(new JsonObject {
				["item_no"] = i.ItemNo,
				["item_info_no"] = i.ItemInfoNo,
				["add_cnt"] = m.ItemCnt,
				["item_cnt"] = i.Count,
			});
			reply["message_type"] = MessageType(m);
			return reply;
		}

		// MESSAGE_RECEIVE_ALL: every mail's item goes to the inventory (the totals held come back)
		// and those mails away; the others are marked read
		[Command(7020)]
		static JsonObject ClaimAll(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Dictionary<Item, int> given = new Dictionary<Item, int>();
			List<Item> order = new List<Item>();
			foreach (Mail m in u.Mails.ToArray()) {
				m.IsNew = false;
				if (m.ItemInfoNo <= 0) continue;
				u.Mails.Remove(m);
				Item i = s.AddItem(u, m.ItemInfoNo, m.ItemCnt);
				if (!given.ContainsKey(i)) order.Add(i);
				given[i] = MessageType(m);
			}
			JsonArray items = new JsonArray();
			foreach (Item i in order) {
				JsonObject o = i.ToJson();
				o["message_type"] = given[i];
				items.Add(o);
			}
			return Server.Ok(new JsonObject { ["items"] = items });
		}

		/// <summary>1 a player's gift, 100 from the game.</summary>
		static int MessageType(Mail m)
		{
			return m.SendUserNo != 0 ? 1 : 100;
		}

		/// <summary>200, or 403 already friends, 405 u's list full, 406 other's list full.</summary>
		static int CheckCanBefriend(User u, User other)
		{
			if (u.FriendNos.Contains(other.UserNo)) return 403;
			if (u.FriendNos.Count >= u.FriendSlotCnt) return 405;
			if (other.FriendNos.Count >= other.FriendSlotCnt) return 406;
			return 200;
		}

		static int Price(State s, string productCode)
		{
			foreach (List<Product> list in s.ShopLists.Values)
				foreach (Product p in list)
					if (p.ProductCode == productCode) return p.SaleCost;
			return 0;
		}
	}
}
