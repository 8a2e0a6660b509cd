// Part of the game-server stand-in: the inventory (request 800).
using System.Text.Json.Nodes;

namespace GameServer
{
	static class ItemCommands
	{
		// GET_ITEMS
		[Command(800)]
		static JsonObject Items(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (Item i in u.Items) list.Add(i.ToJson());
			return Server.Ok(new JsonObject { ["list"] = list });
		}
	}
}
