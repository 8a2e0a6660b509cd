// Part of the game-server stand-in: the state of the option popup's requests (coupons, recommend
// codes, the account's e-mail) and of the collection events.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Coupons of request 30000 by code.</summary>
		public readonly Dictionary<string, Coupon> Coupons = new Dictionary<string, Coupon>();
		/// <summary>Collection events of requests 30010/30020 by event_no.</summary>
		public readonly Dictionary<int, CollectEvent> CollectEvents = new Dictionary<int, CollectEvent>();

		public Coupon AddCoupon(string code, int itemInfoNo, int count)
		{
			Coupon c = new Coupon { Code = code, ItemInfoNo = itemInfoNo, Count = count };
			Coupons[code] = c;
			return c;
		}

		public CollectEvent AddCollectEvent(int eventNo, string name, int needItemInfoNo)
		{
			CollectEvent e = new CollectEvent { EventNo = eventNo, Name = name, NeedItemInfoNo = needItemInfoNo };
			CollectEvents[eventNo] = e;
			return e;
		}

		/// <summary>The user whose recommend code (request 380) is code; null if none.</summary>
		public User FindByRecommandCode(string code)
		{
			foreach (User u in Users.Values)
				if (u.RecommandCode == code) return u;
			return null;
		}
	}

	public partial class User
	{
		/// <summary>E-mail given with the password (requests 315/317).</summary>
		public string Email;
		/// <summary>Own recommend code, made at the first request 380.</summary>
		public string RecommandCode;
		/// <summary>user_no of the player whose code this user entered (request 370; 0 = none).</summary>
		public long RecommandedBy;
	}

	public class Coupon
	{
		public string Code;
		public int ItemInfoNo;
		public int Count;
		/// <summary>How many players may use it (0 = any number).</summary>
		public int MaxUses;
		/// <summary>Unix time after which it answers 407 (0 = never).</summary>
		public int ExpireAt;
		public readonly List<long> UsedBy = new List<long>();
	}

	public class CollectEvent
	{
		public int EventNo;
		public string Name;
		/// <summary>The item collected for the rewards.</summary>
		public int NeedItemInfoNo;
		/// <summary>Unix time after which a reward answers 407 (0 = never).</summary>
		public int EndAt;
		public readonly List<CollectReward> Rewards = new List<CollectReward>();

		public CollectEvent AddReward(int needCnt, int itemInfoNo, int itemCnt)
		{
			Rewards.Add(new CollectReward { NeedCnt = needCnt, ItemInfoNo = itemInfoNo, ItemCnt = itemCnt });
			return this;
		}
	}

	public class CollectReward
	{
		public int NeedCnt;
		public int ItemInfoNo;
		public int ItemCnt;

		public JsonObject ToJson()
		{
			return new JsonObject { ["need_cnt"] = NeedCnt, ["item_info_no"] = ItemInfoNo, ["item_cnt"] = ItemCnt, ["icon"] = "item_" + ItemInfoNo };
		}
	}
}
