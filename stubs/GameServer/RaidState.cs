// Part of the game-server stand-in: the boss challenge beside the boss raid, the raids the server
// opens from its settings, and each player's record in a raid.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Requests 40010-40080: the boss challenge of the boss-raid server (null = none, answered 402).</summary>
		public BossChallenge Challenge;
		public int NextRaidLogNo = 1;

		/// <summary>The raid a raid-server request is about: the boss challenge for 40000 and up, else the boss raid.</summary>
		public Raid RaidOf(int cmd)
		{
			return cmd >= 40000 ? Challenge : Raid;
		}
	}

	public partial class Raid
	{
		/// <summary>
		/// The raid of the settings of prefix ("raid_", "challenge_"): boss_info_no (none: no raid),
		/// boss_lv, boss_hp, need_ap, map_name, and start and end in seconds from now.
		/// </summary>
		public static T Open<T>(Dictionary<string, string> settings, string prefix, int now) where T : Raid, new()
		{
			string v;
			if (!settings.TryGetValue(prefix + "boss_info_no", out v)) return null;
			T r = new T { BossInfoNo = int.Parse(v) };
			if (settings.TryGetValue(prefix + "boss_lv", out v)) r.BossLv = int.Parse(v);
			if (settings.TryGetValue(prefix + "boss_hp", out v)) r.BossHp = r.BossMaxHp = int.Parse(v);
			if (settings.TryGetValue(prefix + "need_ap", out v)) r.NeedAp = int.Parse(v);
			if (settings.TryGetValue(prefix + "map_name", out v)) r.MapName = v;
			r.StartDt = now + (settings.TryGetValue(prefix + "start", out v) ? int.Parse(v) : 0);
			r.EndDt = now + (settings.TryGetValue(prefix + "end", out v) ? int.Parse(v) : 86400);
			return r;
		}
	}

	/// <summary>A player's fights and damage in one raid.</summary>
	public class RaidPlayer
	{
		public int BattleCnt;
		public int Damage;
	}

	/// <summary>The boss challenge: a raid with the challenge's state and its days.</summary>
	public class BossChallenge : Raid
	{
		public int Progress;
		public int Time;
		/// <summary>BossChallengeInfo.eStatus: 3 the boss is up (RAID).</summary>
		public int ChallengeStatus = 3;
		/// <summary>One per day of the challenge: 0 none, 1 won, 2 lost.</summary>
		public readonly List<int> ClearDay = new List<int>();

		public override JsonObject ToJson(int now)
		{
			JsonObject o = base.ToJson(now);
			JsonArray days = new JsonArray();
			foreach (int d in ClearDay) days.Add(d);
			o["progress"] = Progress;
			o["time"] = Time;
			o["challenge_status"] = ChallengeStatus;
			o["clear_day"] = days;
			return o;
		}
	}
}
