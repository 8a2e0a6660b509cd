// Part of the game-server stand-in: the state of the chat server (rooms with their last lines and
// sequence numbers, the server notices, chat sessions and blocks).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>channel -> room: plain channels 1..9999, a guild's room under its guild_no, the advert room 10000000.</summary>
		public readonly Dictionary<int, ChatRoom> ChatRooms = new Dictionary<int, ChatRoom>();
		/// <summary>Server notices and alarms, polled on channel -1.</summary>
		public readonly ChatRoom ChatNotices = new ChatRoom();
		/// <summary>user_no -> Unix time the player's chat block ends (sending answers 403 until then).</summary>
		public readonly Dictionary<long, int> ChatBlockedUntil = new Dictionary<long, int>();
		public int NextChatSession = 1;

		public ChatRoom GetChatRoom(int channel)
		{
			ChatRoom room;
			if (!ChatRooms.TryGetValue(channel, out room)) {
				room = new ChatRoom();
				ChatRooms[channel] = room;
			}
			return room;
		}

		/// <summary>A line said by name in the channel.</summary>
		public ChatLine Say(int channel, string name, string msg)
		{
			return GetChatRoom(channel).Add(new ChatLine { Name = name, Msg = msg });
		}

		/// <summary>
		/// A server notice: type 100 notice, 200/201 and others alarms, 300/301 game notifications;
		/// msg2 is the short form for the one-line display; market 0 = every market.
		/// </summary>
		public ChatLine AddNotice(int type, string msg, string msg2 = "", string target = "", int market = 0)
		{
			return ChatNotices.Add(new ChatLine { Type = type, Msg = msg, Msg2 = msg2, Target = target, Market = market });
		}
	}

	public partial class User
	{
		/// <summary>Session of the last chat connect (request 10500) and its channel.</summary>
		public string ChatSession;
		public int ChatChannel;
	}

	public class ChatRoom
	{
		public const int MAX_LINES = 50;

		/// <summary>Sequence number of the newest line (0 = none yet).</summary>
		public int Score;
		/// <summary>The last MAX_LINES lines, oldest first.</summary>
		public readonly List<ChatLine> Lines = new List<ChatLine>();

		public ChatLine Add(ChatLine line)
		{
			line.Score = ++Score;
			Lines.Add(line);
			if (Lines.Count > MAX_LINES) Lines.RemoveAt(0);
			return line;
		}

		/// <summary>The lines newer than score.</summary>
		public JsonArray Since(int score)
		{
			JsonArray list = new JsonArray();
			foreach (ChatLine l in Lines)
				if (l.Score > score) list.Add(l.ToJson());
			return list;
		}
	}

	public class ChatLine
	{
		public int Score;
		public string Name = "";
		public string Msg = "";
		public string Msg2 = "";
		public string Target = "";
		public int Type;
		public int Market;

		public JsonObject ToJson()
		{
			return new JsonObject {
				["name"] = Name, ["msg"] = Msg, ["msg2"] = Msg2, ["target"] = Target, ["type"] = Type, ["market"] = Market,
			};
		}
	}
}
