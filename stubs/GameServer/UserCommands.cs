// Part of the game-server stand-in: version, login, register, push registration, user info, hero
// creation, the LINE invitation list and the load tester's init (requests 100, 300, 310, 340, 400,
// 515, 1100, 50310).
using System.Text.Json.Nodes;

namespace GameServer
{
	static class UserCommands
	{
		// GET_VERSION
		[Command(100)]
		static JsonObject Version(Request req)
		{
			State s = req.State;
			return Server.Ok(new JsonObject {
				["cur_version"] = req.Server.CurVersion(),
				["min_version"] = s.MinVersion,
				["test"] = s.ServerType,
				["istester"] = s.IsTester,
				["time"] = s.Now,
			});
		}

		// LOGIN: 404 unknown kakao_id, 403 banned (due_to), 200 a new session and the account flags
		[Command(300)]
		static JsonObject Login(Request req)
		{
			State s = req.State;
			User u = s.FindByKakaoId(req.Str("kakao_id", ""));
			if (u == null) {
				return Server.Reply(404, new JsonObject { ["boss_url"] = BossUrl(req), ["chat_url"] = ChatUrl(req) });
			}
			if (u.BannedUntil > s.Now) {
				return Server.Reply(403, new JsonObject { ["due_to"] = u.BannedUntil });
			}
			s.NewSession(u);
			u.LastConnect = s.Now;
			return Server.Ok(new JsonObject {
				["user_no"] = u.UserNo,
				["session"] = u.Session,
				["hero_count"] = u.Heroes.Count,
				["push_recv_yn"] = u.PushRecv,
				["setpwd"] = u.SetPwd,
				["line_push"] = u.LinePush,
				["boss_url"] = BossUrl(req),
				["chat_url"] = ChatUrl(req),
			});
		}

		// REGISTER: 405 kakao_id already registered, 403 nick shorter than 2, 406 nick taken
		[Command(310)]
		static JsonObject Register(Request req)
		{
			State s = req.State;
			string kakaoId = req.Str("kakao_id", "");
			string nick = req.Str("nick", "");
			if (kakaoId.Length == 0 || s.FindByKakaoId(kakaoId) != null) return Server.Reply(405);
			if (nick.Length < 2) return Server.Reply(403);
			if (s.FindByNick(nick) != null) return Server.Reply(406);
			User u = s.AddUser(kakaoId, nick);
			return Server.Ok(new JsonObject { ["user_no"] = u.UserNo, ["device_pw"] = u.DevicePw });
		}

		// GCM_REGIST: the device's push id, sent after login (and after register 310, before the
		// first hero gives the user a session)
		[Command(340)]
		static JsonObject GcmRegist(Request req)
		{
			User u = req.User;
			if (u == null || (u.Session != null && req.SessionUser() == null)) return Server.Reply(700);
			u.PushRegId = req.Str("reg_id", "");
			return Server.Ok(new JsonObject());
		}

		// LG_REQ_INVITE_LIST: the LINE friends this user has invited
		[Command(50310)]
		static JsonObject InviteList(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (string id in u.Invited) list.Add(new JsonObject { ["kakao_id"] = id });
			return Server.Ok(new JsonObject { ["send_list"] = list });
		}

		// GET_USERINFO
		[Command(400)]
		static JsonObject UserInfo(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return Server.Ok(u.InfoJson());
		}

		// CREATE_HERO: the first hero of a registered user (404 unknown user, 403 already has one,
		// 405 hero_info_no outside 1000..1006); starts a session
		[Command(515)]
		static JsonObject CreateHero(Request req)
		{
			State s = req.State;
			User u = req.User;
			if (u == null || u.KakaoId != req.Str("kakao_id", u.KakaoId)) return Server.Reply(404);
			if (u.Heroes.Count > 0) return Server.Reply(403);
			int heroInfoNo = req.Int("hero_info_no");
			if (heroInfoNo < 1000 || heroInfoNo > 1006) return Server.Reply(405);
			Hero h = s.AddHero(u, heroInfoNo);
			s.AddTableSkills(req.Server, h);
			u.SelectedHeroNo = (int)h.HeroNo;
			s.NewSession(u);
			return Server.Ok(new JsonObject {
				["session"] = u.Session,
				["setpwd"] = u.SetPwd,
				["hero_no"] = h.HeroNo,
				["hero_info_no"] = h.HeroInfoNo,
			});
		}

		// Load tester init (Sim.cs): accepts the client and echoes the data it sent
		[Command(1100)]
		static JsonObject LoadTestInit(Request req)
		{
			JsonObject sent = req["data"] as JsonObject;
			return Server.Ok(sent != null ? (JsonObject)sent.DeepClone() : new JsonObject());
		}

		static string BossUrl(Request req)
		{
			return req.State.BossUrl ?? req.Server.BaseUrl + Server.RAID;
		}

		static string ChatUrl(Request req)
		{
			return req.State.ChatUrl ?? req.Server.BaseUrl + Server.CHAT;
		}
	}
}
