// Part of the game-server stand-in: the chat server (POST /chat): connect to a channel 10500, send
// a line 10000, poll a channel or the notices (channel -1) 10300. "score" is the sequence number of
// the newest line the client has; replies carry the lines after it and the new score.
using System.Text.Json.Nodes;

namespace GameServer
{
	static class ChatCommands
	{
		public const int NOTICE_CHANNEL = -1;

		// CONNECT: a new chat session in the channel, with the channel's and the notices' scores
		// (404 unknown player or a channel below 1)
		[Command(10500, Channel = Server.CHAT)]
		static JsonObject Connect(Request req)
		{
			State s = req.State;
			User u = req.User;
			int channel = req.Int("channel");
			if (u == null || channel <= 0) return Server.Reply(404);
			u.ChatSession = "chat-" + u.UserNo + "-" + s.NextChatSession++;
			u.ChatChannel = channel;
			return Server.Ok(new JsonObject {
				["channel"] = channel,
				["session"] = u.ChatSession,
				["score"] = s.GetChatRoom(channel).Score,
				["notify_score"] = s.ChatNotices.Score,
			});
		}

		// SEND: the line goes to the channel; the reply has the lines after the client's score, its
		// own among them (700 closed chat session, 403 and due_to while the player is blocked)
		[Command(10000, Channel = Server.CHAT)]
		static JsonObject Send(Request req)
		{
			State s = req.State;
			User u = ChatUser(req);
			if (u == null) return Server.Reply(700);
			int dueTo;
			if (s.ChatBlockedUntil.TryGetValue(u.UserNo, out dueTo) && dueTo > s.Now)
				return Server.Reply(403, new JsonObject { ["due_to"] = dueTo });
			ChatRoom room = s.GetChatRoom(req.Int("channel"));
			room.Add(new ChatLine { Name = req.Str("name", u.Nick), Msg = req.Str("msg", "") });
			return Server.Ok(new JsonObject { ["score"] = room.Score, ["msgs"] = room.Since(req.Int("score")) });
		}

		// UPDATE: the lines of the channel (or the notices) after the client's score (700 closed
		// chat session)
		[Command(10300, Channel = Server.CHAT)]
		static JsonObject Update(Request req)
		{
			State s = req.State;
			if (ChatUser(req) == null) return Server.Reply(700);
			int channel = req.Int("channel");
			ChatRoom room = channel == NOTICE_CHANNEL ? s.ChatNotices : s.GetChatRoom(channel);
			return Server.Ok(new JsonObject { ["score"] = room.Score, ["msgs"] = room.Since(req.Int("score")) });
		}

		/// <summary>The player of user_no when session is their current chat session.</summary>
		static User ChatUser(Request req)
		{
			User u = req.User;
			if (u == null || u.ChatSession == null || u.ChatSession != req.Str("session")) return null;
			return u;
		}
	}
}
