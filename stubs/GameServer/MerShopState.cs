// Part of the game-server stand-in: the state the mercenary shop's requests read and change (what
// each hire costs, which mercenary a hire hands out, the free draws' waiting times).
using System.Collections.Generic;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Request 660: gold of a gold hire. Request 667: honor (item 11001) of an honor hire.</summary>
		public int GoldHireCost = 3000;
		public int HonorHireCost = 30;
		public const int HonorItemInfoNo = 11001;
		/// <summary>Requests 665 and 675 take one of these coupons.</summary>
		public const int FriendCouponInfoNo = 10701;
		public const int StarCouponInfoNo = 10702;
		/// <summary>
		/// mercenary_info_no a hire hands out, in turn (empty = every "N" row of mercenary_info in
		/// table order). Request 50400 lists them as the star draw's candidates.
		/// </summary>
		public readonly List<int> GachaMercenaries = new List<int>();
		public int NextGacha;
		/// <summary>Request 50420: seconds a free draw waits after it was used.</summary>
		public int FreeGachaCooldown = 8 * 3600;
	}

	public partial class User
	{
		/// <summary>Unix time from which the free friend (1) and star (2) draws can be used again (0 = now).</summary>
		public int FreeFriendGachaAt;
		public int FreeStarGachaAt;
	}
}
