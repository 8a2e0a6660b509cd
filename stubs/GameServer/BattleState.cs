// Part of the game-server stand-in: the state of normal stage battles (the battles started, the
// boosters, what a wave and a clear give, captures) and the stage and wave rows of the game's tables
// (assets/tables/stage_info.tsv, wave_info.tsv) the replies are built from.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		public long NextBattleNo = 1;
		/// <summary>battle_no -> a battle started with request 3040.</summary>
		public readonly Dictionary<long, Battle> Battles = new Dictionary<long, Battle>();

		/// <summary>Booster rates of request 3040, times ten (10 = x1.0, shown hidden).</summary>
		public int BoostExp = 10;
		public int BoostGold = 10;
		public int BoostCapture = 10;
		public int BoostDrop = 10;

		/// <summary>Exp and gold a cleared wave gives per level of each of its monsters (times the field's hunt_exp_rate and gold_rate percent).</summary>
		public int WaveExpPerLevel = 10;
		public int WaveGoldPerLevel = 20;

		/// <summary>Stars a stage gives the first time it is cleared with three stars (request 3060).</summary>
		public int ThreeStarReward = 1;
		/// <summary>Items the slot machine of a clear shows after the first-clear item: item_info_no, count.</summary>
		public readonly List<int[]> ClearDrops = new List<int[]> { new[] { 10003, 1 }, new[] { 80502, 1 }, new[] { 20001, 2 } };
		/// <summary>Index in ClearDrops of the drop a clear that is not the first gives.</summary>
		public int ClearDropPick;

		/// <summary>
		/// Percent chance a monster of the battle is captured on a clear; -1 = the monster's own
		/// capture_rate times the capture booster. At most one capture a battle, rolled with CaptureRandom.
		/// </summary>
		public int CaptureRate = -1;
		public Random CaptureRandom = new Random(1);

		/// <summary>Request 480: the item a market review gives once.</summary>
		public int ReviewItemInfoNo = 10002;
		public int ReviewItemCnt = 1;

		public Battle GetBattle(long battleNo)
		{
			Battle b;
			return Battles.TryGetValue(battleNo, out b) ? b : null;
		}
	}

	/// <summary>A normal stage battle from request 3040 to request 3060.</summary>
	public class Battle
	{
		public long BattleNo;
		public long UserNo;
		public int StageInfoNo;
		public long HeroNo;
		/// <summary>wave_info_no of the stage's waves in order.</summary>
		public readonly List<int> Waves = new List<int>();
		/// <summary>Index of the wave being fought (raised by request 3050).</summary>
		public int Wave;
		/// <summary>Not cleared before this battle.</summary>
		public bool First;
		/// <summary>Party of the request: mercenary_no per position, -1 the hero, 0 empty.</summary>
		public int[] Party = new int[6];
		public int[] Items = new int[6];
		public long FriendUserNo;
		/// <summary>Wave played (request 3050 play_time) and burning count, last reported.</summary>
		public int PlayTime;
		public int BurningCount;
		/// <summary>mercenary_no of the party's units reported dead (request 3080).</summary>
		public readonly List<long> DeadMercenaries = new List<long>();
		/// <summary>item_no of each item used (request 3070), one entry a use.</summary>
		public readonly List<long> UsedItems = new List<long>();
		/// <summary>null while fighting; then 1 won, 0 lost, -1 given up (request 3060).</summary>
		public int? Result;
		public int ClearRank;
	}

	/// <summary>A monster of a wave.</summary>
	public class Monster
	{
		public int MercenaryInfoNo;
		public int Level;
		public int Slot;

		/// <summary>As request 3040/3050 give it (monster_no counts from 1).</summary>
		public JsonObject ToJson()
		{
			return new JsonObject { ["monster_no"] = Slot + 1, ["mercenary_info_no"] = MercenaryInfoNo, ["level"] = Level, ["slot"] = Slot };
		}
	}

	/// <summary>Stage and wave rows of the game's tables.</summary>
	public static class StageTables
	{
		public static Dictionary<string, string> Stage(Server server, int stageInfoNo)
		{
			return TableRows.Get(server, "stage_info").Find("stage_info_no", stageInfoNo);
		}

		public static Dictionary<string, string> Field(Server server, int fieldInfoNo)
		{
			return TableRows.Get(server, "field_info").Find("field_info_no", fieldInfoNo);
		}

		public static Dictionary<string, string> Mercenary(Server server, int mercenaryInfoNo)
		{
			return TableRows.Get(server, "mercenary_info").Find("mercenary_info_no", mercenaryInfoNo);
		}

		/// <summary>The stage's wave_info_no_1..10 that are set.</summary>
		public static List<int> Waves(Dictionary<string, string> stage)
		{
			List<int> waves = new List<int>();
			for (int i = 1; i <= 10; i++) {
				int w = TableRows.Int(stage, "wave_info_no_" + i);
				if (w != 0) waves.Add(w);
			}
			return waves;
		}

		/// <summary>
		/// The monsters of a wave: mercenary_info_no and level (the stage's boss level in a boss
		/// wave, wave_type 2), placed in order from position 0.
		/// </summary>
		public static List<Monster> Monsters(Server server, Dictionary<string, string> stage, int waveInfoNo)
		{
			List<Monster> list = new List<Monster>();
			Dictionary<string, string> wave = TableRows.Get(server, "wave_info").Find("wave_info_no", waveInfoNo);
			bool boss = TableRows.Int(wave, "wave_type") == 2;
			int level = Math.Max(1, TableRows.Int(stage, boss ? "boss_mercenary_level" : "normal_mercenary_level"));
			for (int i = 1; i <= 8; i++) {
				int mer = TableRows.Int(wave, "mercenary_info_no_" + i);
				if (mer != 0) list.Add(new Monster { MercenaryInfoNo = mer, Level = level, Slot = list.Count });
			}
			return list;
		}

		/// <summary>Exp of levels 1..level-1 put together (exp_per_level_info), the hero's total exp at the start of level.</summary>
		public static int TotalExp(Server server, int level)
		{
			int total = 0;
			for (int lv = 1; lv < level; lv++)
				total += TableRows.Int(TableRows.Get(server, "exp_per_level_info").Find("level", lv), "exp");
			return total;
		}
	}
}
