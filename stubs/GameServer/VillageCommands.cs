// Part of the game-server stand-in: the village's requests (pending invitations 5015, has-new
// mail 7005, event messages 7050, tutorial reward 9030, AP refill with stars 420) and the raid
// and challenge info of the boss-raid server (30010, 40010), answered from State.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class VillageCommands
	{
		// FRIEND_INVITATIONS: the players whose invitation waits (count and their rows)
		[Command(5015)]
		static JsonObject Invitations(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (long no in u.InviterNos) {
				User f = s.GetUser(no);
				if (f == null) continue;
				Hero h = f.SelectedHero();
				list.Add(new JsonObject {
					["user_no"] = f.UserNo,
					["kakao_id"] = f.KakaoId,
					["nick_name"] = f.Nick,
					["hero_no"] = h != null ? h.HeroNo : 0,
					["hero_info_no"] = h != null ? h.HeroInfoNo : 0,
					["level"] = h != null ? h.Level : 1,
					["mercenary_no"] = 0,
					["mercenary_info_no"] = 0,
					["mercenary_level"] = 0,
					["last_connect"] = f.LastConnect,
					["guild_no"] = f.GuildNo,
					["guild_name"] = s.GetGuild(f.GuildNo) != null ? s.GetGuild(f.GuildNo).Name : "",
				});
			}
			return Server.Ok(new JsonObject { ["count"] = list.Count, ["invitations"] = list });
		}

		// MESSAGE_HAS_NEW: the number of unread mails
		[Command(7005)]
		static JsonObject HasNewMail(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			int unread = 0;
			foreach (Mail m in u.Mails)
				if (m.IsNew) unread++;
			return Server.Ok(new JsonObject { ["is_new"] = unread });
		}

		// MESSAGE_EVENT: the waiting event messages, once; their items go to the inventory and come
		// back with the totals held
		[Command(7050)]
		static JsonObject EventMessages(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			List<Item> given = new List<Item>();
			foreach (EventMessage e in u.EventMessages) {
				list.Add(e.ToJson());
				if (e.ItemInfoNo > 0) {
					Item i = s.AddItem(u, e.ItemInfoNo, e.ItemCnt);
					if (!given.Contains(i)) given.Add(i);
				}
			}
			u.EventMessages.Clear();
			JsonArray items = new JsonArray();
			foreach (Item i in given) items.Add(i.ToJson());
			return Server.Ok(new JsonObject { ["list"] = list, ["items"] = items });
		}

		// TUTORIAL_REWARD: the tutorial gift, once (an empty list after that)
		[Command(9030)]
		static JsonObject TutorialReward(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			if (!u.TutorialRewardTaken) {
				u.TutorialRewardTaken = true;
				foreach (var r in s.TutorialRewards) list.Add(s.AddItem(u, r.Key, r.Value).ToJson());
			}
			return Server.Ok(new JsonObject { ["item_list"] = list });
		}

		// AP_RESOTRE_STAR: spends the price of product ap.0001 in stars and fills the AP (403 when
		// the stars do not reach)
		[Command(420)]
		static JsonObject ApCharge(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			int price = ApPrice(s);
			if (u.Star < price) return Server.Reply(403);
			u.Star -= price;
			u.Ap = u.ApMax;
			return Server.Ok(new JsonObject { ["star"] = u.Star, ["ap"] = u.Ap });
		}

		// BRAID_GET_RAID_INFO / BOSS_CHALLENGE_INFO: the running raid or challenge, 402 when there
		// is none
		[Command(30010, Channel = Server.RAID)]
		[Command(40010, Channel = Server.RAID)]
		static JsonObject RaidInfo(Request req)
		{
			User u;
			Raid r;
			return RaidCommands.NoRaid(req, out u, out r) ?? Server.Ok(r.ToJson(req.State.Now));
		}

		static int ApPrice(State s)
		{
			foreach (List<Product> list in s.ShopLists.Values)
				foreach (Product p in list)
					if (p.ProductCode == "ap.0001") return p.SaleCost;
			return 0;
		}
	}
}
