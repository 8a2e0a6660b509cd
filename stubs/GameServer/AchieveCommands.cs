// Part of the game-server stand-in: the achievement and daily-mission screens' requests (claim 8020,
// friend count 5013), answered from State. The counters 8000 and the completed list 8010 are
// answered by LoginCommands, the cleared stages 3005 by FieldCommands, the friend list 5010 by
// LoginCommands.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class AchieveCommands
	{
		// ACHIEVE_COMPLETE: marks achieve_info_no completed (so the next 8010 lists it) and credits its
		// reward item; item gives the item with the count added (404 unknown, 405 completed already)
		[Command(8020)]
		static JsonObject Complete(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			int no = req.Int("achieve_info_no");
			Dictionary<string, string> row = AchieveTables.Achieve(req.Server, no);
			if (row == null) return Server.Reply(404);
			if (u.AchievesDone.Contains(no)) return Server.Reply(405);
			u.AchievesDone.Add(no);
			JsonObject data = new JsonObject();
			int itemInfoNo = TableRows.Int(row, "achieve_item_info_no");
			int cnt = TableRows.Int(row, "achieve_item_info_cnt");
			if (itemInfoNo > 0 && cnt > 0) {
				Item item = s.AddItem(u, itemInfoNo, cnt);
				data["item"] = new JsonObject {
					["item_no"] = item.ItemNo,
					["item_info_no"] = item.ItemInfoNo,
					["add_cnt"] = cnt,
				};
			}
			return Server.Ok(data);
		}

		// FRIEND_COUNT: the number of the player's friends
		[Command(5013)]
		static JsonObject FriendCount(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return Server.Ok(new JsonObject { ["friend_cnt"] = u.FriendNos.Count });
		}
	}
}
