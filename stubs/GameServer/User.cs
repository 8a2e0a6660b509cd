// Part of the game-server stand-in: one player account as the server keeps it.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class User
	{
		public long UserNo;
		public string KakaoId;
		public string Nick;
		/// <summary>Current session (null until login or hero creation); a request with another gets 700.</summary>
		public string Session;
		public int DevicePw = 1;

		public int Star = 100;
		public int Gold = 10000;
		public int Ap = 30;
		public int ApMax = 30;
		public int Bp = 5;
		/// <summary>Unix time at which the next AP point comes back (sent as a string, as the game expects).</summary>
		public int ApChargeDt;
		public int SelectedHeroNo;
		public int SelectedMercenaryNo;
		public int MercenaryCnt = 20;
		public int BattleItemSlotCnt = 3;
		public int LastOpenFieldInfoNo = 1;
		public int FriendSlotCnt = 20;
		public int Review;

		public string PushRecv = "Y";
		/// <summary>Push id of request 340.</summary>
		public string PushRegId;
		public int SetPwd;
		public int LinePush = 1;
		/// <summary>Unix time until which login answers 403 (0 = not banned).</summary>
		public int BannedUntil;

		public readonly List<Hero> Heroes = new List<Hero>();
		public readonly List<Item> Items = new List<Item>();
		/// <summary>kakao ids of the LINE friends this user has invited (request 50310).</summary>
		public readonly List<string> Invited = new List<string>();

		/// <summary>
		/// Gives back the AP points whose time has come, one each State.ApChargeInterval below
		/// ApMax; while AP is full the next point is an interval away from now.
		/// </summary>
		public void ChargeAp(State s)
		{
			if (Ap >= ApMax) ApChargeDt = s.Now + s.ApChargeInterval;
			for (; Ap < ApMax && ApChargeDt <= s.Now; ApChargeDt += s.ApChargeInterval) Ap++;
		}

		/// <summary>The "data" of request 400.</summary>
		public JsonObject InfoJson()
		{
			return new JsonObject {
				["user_no"] = UserNo,
				["nick"] = Nick,
				["star"] = Star,
				["gold"] = Gold,
				["ap"] = Ap,
				["ap_max"] = ApMax,
				["bp"] = Bp,
				["ap_charge_dt"] = ApChargeDt.ToString(),
				["selected_hero_no"] = SelectedHeroNo,
				["selected_mercenary_no"] = SelectedMercenaryNo,
				["mercenary_cnt"] = MercenaryCnt,
				["battle_itemslot_cnt"] = BattleItemSlotCnt,
				["last_open_field_info_no"] = LastOpenFieldInfoNo,
				["friend_slot_cnt"] = FriendSlotCnt,
				["review"] = Review,
			};
		}
	}

	public partial class Hero
	{
		public long HeroNo;
		public int HeroInfoNo;
	}

	public class Item
	{
		public long ItemNo;
		public int ItemInfoNo;
		public int Count;

		public JsonObject ToJson()
		{
			return new JsonObject { ["item_no"] = ItemNo, ["item_info_no"] = ItemInfoNo, ["item_cnt"] = Count };
		}
	}
}
