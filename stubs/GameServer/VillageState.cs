// Part of the game-server stand-in: the state the village reads (pending friend invitations,
// mail, event messages, the tutorial reward and the boss raid).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Request 30010: the raid of the boss-raid server (null = none running, answered 402).</summary>
		public Raid Raid;
		/// <summary>item_info_no -> count given once by request 9030.</summary>
		public readonly Dictionary<int, int> TutorialRewards = new Dictionary<int, int> { { 10003, 3 }, { 10001, 1 } };
		public long NextMailNo = 1;

		/// <summary>A mail from sender (null = from the game) in u's mailbox, unread.</summary>
		public Mail AddMail(User u, User sender, string msg, int itemInfoNo = 0, int itemCnt = 0)
		{
			Mail m = new Mail { MailNo = NextMailNo++, SendUserNo = sender != null ? sender.UserNo : 0, Nick = sender != null ? sender.Nick : "",
				Msg = msg, ItemInfoNo = itemInfoNo, ItemCnt = itemCnt, RegDt = Now };
			u.Mails.Add(m);
			return m;
		}

		/// <summary>A friend invitation from inviter waiting in u's list.</summary>
		public void AddInvitation(User u, User inviter)
		{
			if (!u.InviterNos.Contains(inviter.UserNo)) u.InviterNos.Add(inviter.UserNo);
		}

		/// <summary>An event message for u (sender null = from the game), shown once at the next village visit.</summary>
		public EventMessage AddEventMessage(User u, User sender, string msg, int itemInfoNo = 0, int itemCnt = 0)
		{
			EventMessage e = new EventMessage { SendUserNo = sender != null ? sender.UserNo : 0, Nick = sender != null ? sender.Nick : "",
				Msg = msg, ItemInfoNo = itemInfoNo, ItemCnt = itemCnt };
			u.EventMessages.Add(e);
			return e;
		}
	}

	public partial class User
	{
		/// <summary>user_no of the players whose friend invitation waits (request 5015).</summary>
		public readonly List<long> InviterNos = new List<long>();
		public readonly List<Mail> Mails = new List<Mail>();
		/// <summary>Event messages not yet delivered (request 7050 delivers and clears them).</summary>
		public readonly List<EventMessage> EventMessages = new List<EventMessage>();
		public bool TutorialRewardTaken;
	}

	public class Mail
	{
		public long MailNo;
		public long SendUserNo;
		public string Nick = "";
		public string Msg = "";
		public int ItemInfoNo;
		public int ItemCnt;
		public int RegDt;
		/// <summary>Not read yet.</summary>
		public bool IsNew = true;
	}

	public class EventMessage
	{
		public long SendUserNo;
		public string Nick = "";
		public string Msg = "";
		public int ItemInfoNo;
		public int ItemCnt;

		public JsonObject ToJson()
		{
			return new JsonObject { ["send_user_no"] = SendUserNo, ["nick"] = Nick, ["msg"] = Msg, ["item_info_no"] = ItemInfoNo, ["item_cnt"] = ItemCnt };
		}
	}

	public partial class Raid
	{
		public int GroupId = 1;
		public int RaidNo = 1;
		public string MapName = "";
		public int BossInfoNo = 900001;
		public int BossLv = 1;
		public int BossHp = 500000;
		public int BossMaxHp = 500000;
		public int StartDt;
		public int EndDt;
		public int UserCnt;
		public int UserLimit = 100;
		public int BattleCnt;
		public int NeedAp = 5;
		public readonly List<string> VictoryRewards = new List<string>();
		public readonly List<string> DefeatRewards = new List<string>();
		/// <summary>user_no -> the player's fights and damage (a player who has fought).</summary>
		public readonly Dictionary<long, RaidPlayer> Players = new Dictionary<long, RaidPlayer>();
		/// <summary>log_no -> user_no of the fights joined (request 30050, 40050) and not yet completed.</summary>
		public readonly Dictionary<string, long> Logs = new Dictionary<string, long>();

		/// <summary>u's record in this raid (a blank one, not kept, before u's first fight).</summary>
		public RaidPlayer Player(User u)
		{
			RaidPlayer p;
			return Players.TryGetValue(u.UserNo, out p) ? p : new RaidPlayer();
		}

		/// <summary>At now: 0 getting ready (before its start), 1 playing, -1 ended (its end has passed or its boss has fallen).</summary>
		public int Status(int now)
		{
			return now >= EndDt || BossHp <= 0 ? -1 : now < StartDt ? 0 : 1;
		}

		public virtual JsonObject ToJson(int now)
		{
			JsonArray victory = new JsonArray();
			foreach (string r in VictoryRewards) victory.Add(r);
			JsonArray defeat = new JsonArray();
			foreach (string r in DefeatRewards) defeat.Add(r);
			return new JsonObject {
				["group_id"] = GroupId,
				["raid_no"] = RaidNo,
				["map_name"] = MapName,
				["boss_info_no"] = BossInfoNo,
				["boss_lv"] = BossLv,
				["boss_hp"] = BossHp,
				["boss_max_hp"] = BossMaxHp,
				["start_dt"] = StartDt,
				["end_dt"] = EndDt,
				["user_cnt"] = UserCnt,
				["user_limit"] = UserLimit,
				["battle_cnt"] = BattleCnt,
				["status"] = Status(now),
				["need_ap"] = NeedAp,
				["victory_ranking_reward"] = victory,
				["defeat_ranking_reward"] = defeat,
			};
		}
	}
}
