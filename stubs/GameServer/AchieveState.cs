// Part of the game-server stand-in: the rows of the achievement table (assets/tables/achieve_info.tsv)
// that the achievement claim reads.
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>Rows of achieve_info (achievements and daily missions).</summary>
	public static class AchieveTables
	{
		/// <summary>The row of achieve_info_no (deleted rows, status D, left out), or null.</summary>
		public static Dictionary<string, string> Achieve(Server server, int achieveInfoNo)
		{
			Dictionary<string, string> row = TableRows.Get(server, "achieve_info").Find("achieve_info_no", achieveInfoNo);
			string status;
			if (row != null && row.TryGetValue("status", out status) && status == "D") return null;
			return row;
		}
	}
}
