// Part of the game-server stand-in: the state of the world map and the battle preparation (cleared
// stages with their stars, the special fields and the daily entries, friend helpers used, gifts
// sent from the map).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Special fields of request 3090 (none by default).</summary>
		public readonly List<SpecialField> SpecialFields = new List<SpecialField>();
		/// <summary>Daily entries of the special fields (term_of_day_cnt).</summary>
		public int FieldDayLimit = 3;
		/// <summary>Seconds a daily entry (request 3095) stays open.</summary>
		public int FieldEntrySec = 3600;
		/// <summary>Extensions of the daily entries a day (request 3097 answers 405 beyond).</summary>
		public int FieldExtendMax = 2;
		/// <summary>Seconds before a friend helper can be taken again (request 5080).</summary>
		public int FriendUseSec = 3600;
		/// <summary>Seconds before another gift can go to the same friend (request 7030).</summary>
		public int GiftSendSec = 3600;
		/// <summary>Item given by a gift to a friend (request 7030): AP potion.</summary>
		public int GiftItemInfoNo = 10003;
		/// <summary>Battle item slots a player can have (request 440 answers 405 beyond).</summary>
		public int BattleItemSlotMax = 5;
		/// <summary>Players request 5000 recommends at most.</summary>
		public int RecommendCount = 10;

		/// <summary>Records a clear of the stage (what the end of a won battle does): best stars, clear count.</summary>
		public StageRecord ClearStage(User u, int stageInfoNo, int star)
		{
			StageRecord r;
			if (!u.Stages.TryGetValue(stageInfoNo, out r)) {
				r = new StageRecord { StageInfoNo = stageInfoNo };
				u.Stages[stageInfoNo] = r;
			}
			r.ClearCnt++;
			if (star > r.BestStar) r.BestStar = star;
			return r;
		}

		/// <summary>Records that u took friend's unit into a battle (what the start of a battle with a helper does).</summary>
		public void UseFriendHelper(User u, User friend)
		{
			u.FriendUsedAt[friend.UserNo] = Now;
		}
	}

	public partial class User
	{
		/// <summary>stage_info_no -> the player's record of a cleared stage (requests 3005, 3000).</summary>
		public readonly Dictionary<int, StageRecord> Stages = new Dictionary<int, StageRecord>();
		/// <summary>Daily entries of the special fields taken, extensions bought, Unix time the open entry ends.</summary>
		public int FieldJoinCount;
		public int FieldExtendCount;
		public int FieldTimeLimit;
		/// <summary>friend user_no -> Unix time this player last took that friend as helper.</summary>
		public readonly Dictionary<long, int> FriendUsedAt = new Dictionary<long, int>();
		/// <summary>friend user_no -> Unix time this player last sent that friend a gift.</summary>
		public readonly Dictionary<long, int> GiftSentAt = new Dictionary<long, int>();
		/// <summary>The party a friend's profile shows: mercenary_no per position 1..6, -1 the hero, 0 empty.</summary>
		public readonly int[] Party = { 0, 0, 0, 0, -1, 0 };
	}

	public class StageRecord
	{
		public int StageInfoNo;
		public int BestStar;
		public int ClearCnt;

		public JsonObject ToJson()
		{
			return new JsonObject { ["stage_info_no"] = StageInfoNo, ["best_star_cnt"] = BestStar, ["clear_cnt"] = ClearCnt };
		}
	}

	/// <summary>A field of the special world (request 3090); its stages are in the game's tables.</summary>
	public class SpecialField
	{
		public int FieldInfoNo;
		public int FieldType = 3;
		public string FieldIcon = "";
		public string Name = "";
		public int CaptureRate = 10;
		public int HuntExpRate = 100;
		public int GoldRate = 100;
		/// <summary>Unix time the field closes.</summary>
		public int EndDt;

		public JsonObject ToJson()
		{
			return new JsonObject {
				["field_info_no"] = FieldInfoNo,
				["field_type"] = FieldType,
				["field_icon"] = FieldIcon,
				["name"] = Name,
				["capture_rate"] = CaptureRate,
				["hunt_exp_rate"] = HuntExpRate,
				["gold_rate"] = GoldRate,
				["end_dt"] = EndDt,
			};
		}
	}
}
