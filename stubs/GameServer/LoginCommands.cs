// Part of the game-server stand-in: the requests of the intro (staging check 50350, guest register
// 307, login with a password 305) and of the post-login load (500 heroes, 540 hero skills, 600
// mercenaries, 5010 friends, 8000/8010 achievements, 700 monster book, 50005 my guild, 360 daily
// event, 9000 tutorial step, 51010 balance, 10000 banners, 100010 package history), answered
// from State.
using System.Text.Json.Nodes;

namespace GameServer
{
	static class LoginCommands
	{
		// STAGING_SERVER_CHECK: target_url/cdn_url sit beside status (empty = stay on this server)
		[Command(50350)]
		static JsonObject StagingCheck(Request req)
		{
			JsonObject reply = Server.Ok(null);
			reply["target_url"] = req.State.StagingTargetUrl ?? "";
			reply["cdn_url"] = req.State.StagingCdnUrl ?? "";
			return reply;
		}

		// GUEST_REGIST: keeps the guest's password (405 when the guest id is taken)
		[Command(307)]
		static JsonObject GuestRegister(Request req)
		{
			State s = req.State;
			string kakaoId = req.Str("kakao_id", "");
			if (kakaoId.Length == 0 || s.GuestPasswords.ContainsKey(kakaoId)) return Server.Reply(405);
			s.GuestPasswords[kakaoId] = req.Str("pwd", "");
			return Server.Ok(null);
		}

		// LOGIN_ID_PW: a guest id with its password, or a registered player named by kakao_id or nick
		// with the password set in the game (404 unknown, 403 wrong password)
		[Command(305)]
		static JsonObject LoginWithPassword(Request req)
		{
			State s = req.State;
			string id = req.Str("kakao_id", "");
			string pw = req.Str("user_pw", "");
			string guestPw;
			if (s.GuestPasswords.TryGetValue(id, out guestPw)) {
				if (guestPw != pw) return Server.Reply(403);
				User guest = s.FindByKakaoId(id);
				return Server.Ok(new JsonObject {
					["nick_name"] = guest != null ? guest.Nick : "",
					["device_pw"] = guest != null ? guest.DevicePw : 1,
				});
			}
			User u = s.FindByKakaoIdOrNick(id);
			if (u == null) return Server.Reply(404);
			if (u.Password == null || u.Password != pw) return Server.Reply(403);
			return Server.Ok(new JsonObject { ["nick_name"] = u.Nick, ["device_pw"] = u.DevicePw });
		}

		// GET_HEROLIST
		[Command(500)]
		static JsonObject Heroes(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (Hero h in u.Heroes) list.Add(h.ToJson());
			return Server.Ok(new JsonObject { ["heros"] = list });
		}

		// GET_HERO_SKILL of hero_no (404 not this player's hero)
		[Command(540)]
		static JsonObject HeroSkills(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			long heroNo = req.Long("hero_no");
			Hero hero = u.Heroes.Find(h => h.HeroNo == heroNo);
			if (hero == null) return Server.Reply(404);
			JsonArray skills = new JsonArray();
			foreach (HeroSkill sk in hero.Skills) skills.Add(sk.ToJson());
			return Server.Ok(new JsonObject { ["skills"] = skills });
		}

		// GET_MERCENARIES
		[Command(600)]
		static JsonObject Mercenaries(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (Mercenary m in u.Mercenaries) list.Add(m.ToJson());
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// GET_FRIENDS: each friend with the hero or mercenary shown for them and their guild, and
		// their count (friend_cnt)
		[Command(5010)]
		static JsonObject Friends(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (long no in u.FriendNos) {
				User f = s.GetUser(no);
				if (f != null) list.Add(FriendJson(s, f));
			}
			return Server.Ok(new JsonObject { ["list"] = list, ["friend_cnt"] = list.Count });
		}

		public static JsonObject FriendJson(State s, User f)
		{
			Hero hero = f.SelectedHero();
			Mercenary mer = f.GetMercenary(f.SelectedMercenaryNo);
			Guild guild = s.GetGuild(f.GuildNo);
			return new JsonObject {
				["user_no"] = f.UserNo,
				["kakao_id"] = f.KakaoId,
				["nick_name"] = f.Nick,
				// days since the last login, as the friend rows show it (0 = today or never)
				["last_connect"] = f.LastConnect > 0 ? (s.Now - f.LastConnect) / 86400 : 0,
				["hero_no"] = hero != null ? hero.HeroNo : 0,
				["hero_info_no"] = hero != null ? hero.HeroInfoNo : 0,
				["level"] = hero != null ? hero.Level : 1,
				["mercenary_no"] = mer != null ? mer.MercenaryNo : 0,
				["mercenary_info_no"] = mer != null ? mer.MercenaryInfoNo : 0,
				["mercenary_level"] = mer != null ? mer.Level : 0,
				["bp"] = f.Bp,
				["guild_no"] = guild != null ? guild.GuildNo : 0,
				["guild_name"] = guild != null ? guild.Name : "",
				["line_push"] = f.LinePush,
			};
		}

		/// <summary>The counters of request 8000, in the names the reply uses.</summary>
		public static readonly string[] AchieveCounterNames = {
			"state_up", "rare_mercenary_buy", "normal_mercenary_buy", "monster_kill", "monster_capture",
			"mercenary_rebirth", "mercenary_fire", "mercenary_evolution", "item_sell", "item_buy",
			"gift_send", "friend_mercenary", "colosseum_win", "colosseum_lose", "colosseum",
			"burning_mode", "boss_battle", "battle_lose", "battle", "ap_recovery", "star_buy",
			"mid_boss_battle",
		};

		// GET_ACHIEVE: the player's counters
		[Command(8000)]
		static JsonObject AchieveCounters(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonObject data = new JsonObject();
			foreach (string name in AchieveCounterNames) {
				int v;
				data[name] = u.AchieveCounts.TryGetValue(name, out v) ? v : 0;
			}
			return Server.Ok(data);
		}

		// GET_ACHIEVE_COMPLETE: the achievements completed
		[Command(8010)]
		static JsonObject AchievesDone(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (int no in u.AchievesDone) list.Add(new JsonObject { ["achieve_info_no"] = no });
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// GET_MONBOOK: monsters seen and groups whose reward was taken
		[Command(700)]
		static JsonObject MonsterBook(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray monsters = new JsonArray();
			foreach (int no in u.MonBookMonsters) monsters.Add(new JsonObject { ["mercenary_info_no"] = no });
			JsonArray groups = new JsonArray();
			foreach (int no in u.MonBookGroups) groups.Add(new JsonObject { ["group_no"] = no });
			return Server.Ok(new JsonObject { ["monsters"] = monsters, ["groups"] = groups });
		}

		// BANNER_LIST of a platform and a place (type: 0 village, 1 mercenary shop)
		[Command(10000)]
		static JsonObject Banners(Request req)
		{
			if (req.SessionUser() == null) return Server.Reply(700);
			int platform = req.Int("platform", 1);
			int type = req.Int("type", 0);
			JsonArray list = new JsonArray();
			foreach (BannerRow b in req.State.Banners)
				if (b.Platform == platform && b.BannerType == type) list.Add(b.ToJson());
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// GUILD_MY_INFO: guildYN 0 without a guild, else 1 and the guild's fields (status 0 while the join request waits)
		[Command(50005)]
		static JsonObject MyGuild(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			Guild g = s.MyGuild(u);
			if (g == null) return Server.Ok(new JsonObject { ["guildYN"] = 0 });
			JsonObject data = g.ToJson(s);
			data["guildYN"] = 1;
			s.AddMyGuildFields(u, g, data);
			return Server.Ok(data);
		}

		// GET_PACKAGE_HISTORY: the packages on sale, isBuy for those this player bought
		[Command(100010)]
		static JsonObject PackageHistory(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			JsonArray list = new JsonArray();
			foreach (PackageRow p in req.State.Packages) list.Add(p.ToJson(u));
			return Server.Ok(new JsonObject { ["list"] = list });
		}

		// DAILY_EVENT: today's event once a day (each reward a mail from the game); 402 when there is none
		[Command(360)]
		static JsonObject DailyEvent(Request req)
		{
			State s = req.State;
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			int today = s.Now / 86400;
			if (s.DailyEventMsg == null || u.DailyEventDay == today) return Server.Reply(402);
			u.DailyEventDay = today;
			JsonArray rewards = new JsonArray();
			foreach (var r in s.DailyEventRewards) {
				s.AddMail(u, null, s.DailyEventMsg, r.Key, r.Value);
				rewards.Add(new JsonObject { ["item_info_no"] = r.Key, ["item_cnt"] = r.Value });
			}
			return Server.Ok(new JsonObject { ["msg"] = s.DailyEventMsg, ["reward_list"] = rewards });
		}

		// TUTORIAL_CHECK: the tutorial step kept on the server
		[Command(9000)]
		static JsonObject TutorialCheck(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return Server.Ok(new JsonObject { ["tuto_step"] = u.TutoStep });
		}

		// LG_BALANCE_INQUIRY: nothing is paid in the stand-in, so all gold and stars are free
		[Command(51010)]
		static JsonObject Balance(Request req)
		{
			User u = req.SessionUser();
			if (u == null) return Server.Reply(700);
			return Server.Ok(new JsonObject { ["paid_gold"] = 0, ["free_gold"] = u.Gold, ["paid_star"] = 0, ["free_star"] = u.Star });
		}
	}
}
