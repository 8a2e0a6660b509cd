// Part of the game-server stand-in: one received request, with typed reads of its JSON fields and
// the user its user_no/session name.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Request
	{
		public readonly Server Server;
		public readonly string Channel;
		public readonly string Path;
		public readonly string Text;
		public JsonObject Body;
		public int Cmd;
		/// <summary>The reply sent (null for unknown commands and errors).</summary>
		public JsonObject Reply;

		public Request(Server server, string channel, string path, string text)
		{
			Server = server;
			Channel = channel;
			Path = path;
			Text = text;
		}

		public State State { get { return Server.State; } }

		public JsonNode this[string name] { get { return Body != null ? Body[name] : null; } }

		public bool Has(string name)
		{
			return Body != null && Body.ContainsKey(name) && Body[name] != null;
		}

		public string Str(string name, string def = null)
		{
			JsonNode n = this[name];
			if (n == null) return def;
			JsonValue v = n as JsonValue;
			if (v != null && v.GetValueKind() == JsonValueKind.String) return v.GetValue<string>();
			return n.ToJsonString();
		}

		public long Long(string name, long def = 0)
		{
			return ToLong(this[name], def);
		}

		public int Int(string name, int def = 0)
		{
			return (int)ToLong(this[name], def);
		}

		public static long ToLong(JsonNode n, long def = 0)
		{
			JsonValue v = n as JsonValue;
			if (v == null) return def;
			switch (v.GetValueKind()) {
			case JsonValueKind.Number:
				long l;
				if (v.TryGetValue(out l)) return l;
				return (long)v.GetValue<double>();
			case JsonValueKind.String:
				long s;
				return long.TryParse(v.GetValue<string>(), out s) ? s : def;
			case JsonValueKind.True: return 1;
			case JsonValueKind.False: return 0;
			}
			return def;
		}

		/// <summary>The user named by user_no (null if none).</summary>
		public User User { get { return State.GetUser(Long("user_no")); } }

		/// <summary>
		/// The user of user_no when session is that user's current session; null means a closed
		/// session (status 700). With State.CheckSessions off any known user_no passes.
		/// </summary>
		public User SessionUser()
		{
			User u = User;
			if (u == null) return null;
			if (State.CheckSessions && (u.Session == null || u.Session != Str("session"))) return null;
			return u;
		}
	}
}
