// Part of the game-server stand-in: the state the inn's requests read and change (mercenary slot
// limit, revival price and time, stat-up cap, result grades, skill levels, the item merging
// gives).
using System.Collections.Generic;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Request 430: slots one extension adds, and the most there can be (405 past it).</summary>
		public int MercenarySlotStep = 5;
		public int MaxMercenarySlots = 100;
		/// <summary>Request 680: gold of a revival with gold and the seconds until the mercenary is back.</summary>
		public int RevivalGold = 1000;
		public int RevivalSeconds = 1800;
		/// <summary>Request 640: the most a stat of a mercenary can gain from items (407 past it).</summary>
		public int MerStatUpMax = 50;
		/// <summary>Requests 630 and 750: grade of the result (0 cool, 1 great, 2 excellent).</summary>
		public int GrowResult;
		/// <summary>Request 735: the item merging mercenaries gives, and how many.</summary>
		public int SynthItemInfoNo = 22001;
		public int SynthItemCnt = 1;
		/// <summary>mercenary_no -> levels of skill slots 0 to 5 (request 750; 1 until raised).</summary>
		public readonly Dictionary<long, int[]> MerSkillLevels = new Dictionary<long, int[]>();

		public int[] SkillLevels(Mercenary m)
		{
			int[] levels;
			if (!MerSkillLevels.TryGetValue(m.MercenaryNo, out levels)) {
				levels = new int[] { 1, 1, 1, 1, 1, 1 };
				MerSkillLevels[m.MercenaryNo] = levels;
			}
			return levels;
		}
	}
}
