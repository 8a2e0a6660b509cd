// Part of the game-server stand-in: shop lists (request 51030).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class ShopCommands
	{
		// LG_SHOP_LIST: the rows of State.ShopLists[shop_type] (none for a type not listed)
		[Command(51030)]
		static JsonObject ShopList(Request req)
		{
			if (req.SessionUser() == null && req.State.CheckSessions) return Server.Reply(700);
			JsonArray products = new JsonArray();
			List<Product> list;
			if (req.State.ShopLists.TryGetValue(req.Int("shop_type"), out list))
				foreach (Product p in list) products.Add(p.ToJson());
			return Server.Ok(new JsonObject { ["shop_type"] = req.Int("shop_type"), ["products"] = products });
		}
	}
}
