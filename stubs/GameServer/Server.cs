// Stand-in for the game's servers (game server, boss-raid server, chat server and the CDN): plain
// HTTP on 127.0.0.1. A POST carries one JSON request {"cmd":N,...}; the handler registered for N
// answers {"status":..,"data":{..}} from the in-memory State. The first path segment picks the
// server: /raid -> boss raid, /chat -> chat, anything else -> game. A GET serves a file from the
// assets folder (or a mounted folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>Answers one request: returns the whole reply object (use Server.Ok / Server.Reply).</summary>
	public delegate JsonObject Handler(Request req);

	public class Server
	{
		public const string GAME = "game";
		public const string RAID = "raid";
		public const string CHAT = "chat";

		/// <summary>cmd -> handler of the game server (POST to any path but /raid and /chat).</summary>
		public readonly Dictionary<int, Handler> Handlers = new Dictionary<int, Handler>();
		/// <summary>cmd -> handler of the boss-raid server (POST /raid...).</summary>
		public readonly Dictionary<int, Handler> RaidHandlers = new Dictionary<int, Handler>();
		/// <summary>cmd -> handler of the chat server (POST /chat...).</summary>
		public readonly Dictionary<int, Handler> ChatHandlers = new Dictionary<int, Handler>();

		/// <summary>Every request received, in order (also unknown and failed ones).</summary>
		public readonly List<Request> Requests = new List<Request>();
		/// <summary>key = value lines of assets/settings.txt.</summary>
		public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

		public State State { get; private set; }
		public string AssetsDir { get; set; }
		/// <summary>"127.0.0.1:PORT" once started.</summary>
		public string Address { get; private set; }
		public int Port { get; private set; }
		/// <summary>"http://127.0.0.1:PORT/".</summary>
		public string BaseUrl { get { return "http://" + Address + "/"; } }

		readonly List<KeyValuePair<string, string>> mounts = new List<KeyValuePair<string, string>>();
		HttpListener listener;
		Thread thread;

		public Server() : this(null) { }

		public Server(string assetsDir)
		{
			AssetsDir = assetsDir;
			State = new State();
			ReadSettings();
			RegisterCommands(typeof(Server).Assembly);
		}

		public Dictionary<int, Handler> HandlersFor(string channel)
		{
			if (channel == RAID) return RaidHandlers;
			if (channel == CHAT) return ChatHandlers;
			return Handlers;
		}

		/// <summary>
		/// Adds every static method marked [Command(cmd)] with the Handler signature. The
		/// commands of the stubs assembly are added by the constructor.
		/// </summary>
		public void RegisterCommands(Assembly assembly)
		{
			foreach (Type type in assembly.GetTypes()) {
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					foreach (CommandAttribute a in m.GetCustomAttributes<CommandAttribute>())
						HandlersFor(a.Channel)[a.Cmd] = (Handler)Delegate.CreateDelegate(typeof(Handler), m);
				}
			}
		}

		/// <summary>Serves GET /prefix... from dir (the longest matching prefix wins, before assets/).</summary>
		public void Mount(string urlPrefix, string dir)
		{
			if (!urlPrefix.StartsWith("/")) urlPrefix = "/" + urlPrefix;
			mounts.Add(new KeyValuePair<string, string>(urlPrefix, dir));
			mounts.Sort((a, b) => b.Key.Length.CompareTo(a.Key.Length));
		}

		/// <summary>Listens on 127.0.0.1:port (0 = a free port) and returns "127.0.0.1:PORT".</summary>
		public string Start(int port)
		{
			if (listener != null) return Address;
			for (int attempt = 0; ; attempt++) {
				int p = port != 0 ? port : FreePort();
				HttpListener l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try {
					l.Start();
				} catch (HttpListenerException) {
					l.Close();
					if (port != 0 || attempt >= 10) throw;
					continue;
				}
				listener = l;
				Port = p;
				break;
			}
			Address = "127.0.0.1:" + Port;
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer " + Address };
			thread.Start();
			return Address;
		}

		public void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l == null) return;
			try { l.Stop(); l.Close(); } catch (Exception) { }
			if (thread != null && thread != Thread.CurrentThread) thread.Join(2000);
			thread = null;
		}

		public static JsonObject Ok(JsonObject data)
		{
			return Reply(200, data);
		}

		public static JsonObject Reply(int status, JsonObject data = null)
		{
			return new JsonObject { ["status"] = status, ["data"] = data ?? new JsonObject() };
		}

		/// <summary>Runs one request through the handlers as if it came over HTTP (for tests).</summary>
		public JsonObject Call(string json, string channel = GAME)
		{
			Request req = Parse(json, channel, "/" + (channel == GAME ? "" : channel));
			int code;
			string text;
			Answer(req, out code, out text);
			return code == 200 ? JsonNode.Parse(text) as JsonObject : null;
		}

		static int FreePort()
		{
			TcpListener t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int p = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return p;
		}

		void Loop()
		{
			HttpListener l = listener;
			while (l != null && l.IsListening) {
				HttpListenerContext ctx;
				try {
					ctx = l.GetContext();
				} catch (Exception) {
					return;
				}
				try {
					Serve(ctx);
				} catch (Exception e) {
					Console.WriteLine("[server] " + e);
					try { ctx.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			HttpListenerRequest hr = ctx.Request;
			string path = Uri.UnescapeDataString(hr.Url.AbsolutePath);
			int code;
			string contentType = "application/json; charset=utf-8";
			byte[] body;

			if (hr.HttpMethod == "POST") {
				string text;
				using (StreamReader r = new StreamReader(hr.InputStream, Encoding.UTF8))
					text = r.ReadToEnd();
				string answer;
				Request req = Parse(text, ChannelOf(path), path);
				Answer(req, out code, out answer);
				if (code != 200) contentType = "text/plain; charset=utf-8";
				body = Encoding.UTF8.GetBytes(answer);
			} else {
				string file = FindFile(path);
				if (file != null) {
					code = 200;
					contentType = "application/octet-stream";
					body = File.ReadAllBytes(file);
				} else {
					code = 404;
					contentType = "text/plain; charset=utf-8";
					body = Encoding.UTF8.GetBytes("no file " + path);
				}
			}

			ctx.Response.StatusCode = code;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
		}

		static string ChannelOf(string path)
		{
			string first = path.Trim('/').Split('/')[0].ToLowerInvariant();
			if (first == RAID) return RAID;
			if (first == CHAT) return CHAT;
			return GAME;
		}

		Request Parse(string text, string channel, string path)
		{
			Request req = new Request(this, channel, path, text);
			try {
				req.Body = ParseObject(text);
			} catch (JsonException) {
				req.Body = null;
			}
			if (req.Body != null && req.Has("cmd")) req.Cmd = req.Int("cmd");
			return req;
		}

		// A request may name a field twice (a writer that starts with the default fields and writes
		// them again); as with the real server, the last value wins.
		static JsonObject ParseObject(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text)) {
				if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
				JsonObject o = new JsonObject();
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					o[p.Name] = JsonNode.Parse(p.Value.GetRawText());
				return o;
			}
		}

		// code 200 with the JSON reply, or an HTTP error code with a plain message.
		void Answer(Request req, out int code, out string text)
		{
			lock (State) {
				Requests.Add(req);
				Handler h;
				if (req.Body == null) {
					code = 400;
					text = "not a JSON object";
				} else if (!req.Has("cmd") || !HandlersFor(req.Channel).TryGetValue(req.Cmd, out h)) {
					code = 404;
					text = "unknown cmd " + (req.Has("cmd") ? req.Cmd.ToString() : "(none)") + " on the " + req.Channel + " server";
				} else {
					try {
						User u = req.User;
						if (u != null) u.ChargeAp(State);
						req.Reply = h(req);
						code = 200;
						text = req.Reply.ToJsonString();
					} catch (Exception e) {
						code = 500;
						text = "cmd " + req.Cmd + ": " + e.Message;
						Console.WriteLine("[server] " + text + "\n" + e);
					}
				}
				if (code != 200) Console.WriteLine("[server] " + code + " " + text);
			}
		}

		string FindFile(string path)
		{
			string rel = path.TrimStart('/');
			foreach (KeyValuePair<string, string> m in mounts) {
				if (path.StartsWith(m.Key, StringComparison.Ordinal)) {
					string f = Inside(m.Value, path.Substring(m.Key.Length).TrimStart('/'));
					if (f != null) return f;
				}
			}
			if (AssetsDir == null) return null;
			string file = Inside(AssetsDir, rel);
			if (file != null) return file;
			// Bundles of the patcher: <platform>/assets/<resVersion>/<name> -> assets/bundles/<name>.
			string[] parts = rel.Split('/');
			if (parts.Length >= 4 && parts[1] == "assets")
				return Inside(Path.Combine(AssetsDir, "bundles"), string.Join("/", parts, 3, parts.Length - 3));
			return null;
		}

		static string Inside(string dir, string rel)
		{
			if (string.IsNullOrEmpty(rel)) return null;
			string root = Path.GetFullPath(dir);
			string full = Path.GetFullPath(Path.Combine(root, rel));
			if (!full.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal)) return null;
			return File.Exists(full) ? full : null;
		}

		void ReadSettings()
		{
			if (AssetsDir == null) return;
			string file = Path.Combine(AssetsDir, "settings.txt");
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file)) {
				string t = line.Trim();
				if (t.Length == 0 || t.StartsWith("#")) continue;
				int eq = t.IndexOf('=');
				if (eq > 0) Settings[t.Substring(0, eq).Trim()] = t.Substring(eq + 1).Trim();
			}
			string v;
			if (Settings.TryGetValue("cur_version", out v)) State.CurVersion = v;
			if (Settings.TryGetValue("min_version", out v)) State.MinVersion = v;
			if (Settings.TryGetValue("ap_charge_interval", out v)) State.ApChargeInterval = int.Parse(v);
			State.Raid = Raid.Open<Raid>(Settings, "raid_", State.Now);
			State.Challenge = Raid.Open<BossChallenge>(Settings, "challenge_", State.Now);
		}

		/// <summary>
		/// The game's own version "version1.version2.version3" (the global class Version of the
		/// game assembly, once loaded), unless State.CurVersion is set.
		/// </summary>
		public string CurVersion()
		{
			if (State.CurVersion != null) return State.CurVersion;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType("Version", false);
				if (t == null) continue;
				FieldInfo f1 = t.GetField("version1"), f2 = t.GetField("version2"), f3 = t.GetField("version3");
				if (f1 == null || f2 == null || f3 == null) continue;
				return f1.GetValue(null) + "." + f2.GetValue(null) + "." + f3.GetValue(null);
			}
			return "1.0.0";
		}
	}
}
