// Part of the game-server stand-in: the colosseum (PvP) season of each player: group, win/lose
// record and fight history, the reward lines and the last season's board.
using System.Collections.Generic;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Request 6090: AP a ranked colosseum fight costs.</summary>
		public int ClsNeedAp = 1;
		/// <summary>Request 6090: a message ("<>L<>" a line break) answered with 409 when the season is
		/// closed; null when it is open.</summary>
		public string ClsClosedMsg;
		/// <summary>Request 6070: one line of text per reward.</summary>
		public readonly List<string> ClsRewardInfo = new List<string> { "1st: 100 star", "2nd - 10th: 50 star" };
		/// <summary>Request 6080: false answers 403 (no last season board).</summary>
		public bool ClsHasLastSeason;
		/// <summary>Request 6040: battle point and gold a won fight adds.</summary>
		public int ClsWinBp = 10;
		public int ClsWinGold = 300;
		public int ClsBattleNo;
	}

	public partial class User
	{
		public int ClsGroup = 1;
		public int ClsWin;
		public int ClsLose;
		public readonly List<ClsFight> ClsHistory = new List<ClsFight>();
		/// <summary>The fight request 6010 started (0 = none) and its target.</summary>
		public int ClsBattleNo;
		public long ClsTarget;
	}

	public class ClsFight
	{
		public long UserNo;
		public string Nick;
		/// <summary>1 = won, 2 = lost.</summary>
		public int Type;
		public int Date;
	}
}
