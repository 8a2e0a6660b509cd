// Part of the game-server stand-in: the rows of the game's tables (assets/tables/*.tsv) that
// replies need (mercenary, item, exp and skill values).
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	/// <summary>
	/// Rows of a table of assets/tables (first line = column names), read once per file.
	/// </summary>
	public class TableRows
	{
		static readonly Dictionary<string, TableRows> sTables = new Dictionary<string, TableRows>();

		public readonly List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();

		/// <summary>The table name (e.g. "mercenary_info") of the server's assets; empty when there is none.</summary>
		public static TableRows Get(Server server, string name)
		{
			string file = server.AssetsDir == null ? null : Path.Combine(server.AssetsDir, "tables", name + ".tsv");
			lock (sTables) {
				TableRows t;
				if (file == null || !File.Exists(file)) return new TableRows();
				if (!sTables.TryGetValue(file, out t)) {
					t = new TableRows();
					string[] lines = File.ReadAllLines(file);
					string[] head = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
					for (int i = 1; i < lines.Length; i++) {
						if (lines[i].Trim().Length == 0) continue;
						string[] cells = lines[i].Split('\t');
						Dictionary<string, string> row = new Dictionary<string, string>();
						for (int c = 0; c < head.Length && c < cells.Length; c++) row[head[c].Trim()] = cells[c].Trim();
						t.Rows.Add(row);
					}
					sTables[file] = t;
				}
				return t;
			}
		}

		/// <summary>The row whose column key is value, or null.</summary>
		public Dictionary<string, string> Find(string key, long value)
		{
			string v = value.ToString();
			foreach (Dictionary<string, string> row in Rows) {
				string cell;
				if (row.TryGetValue(key, out cell) && cell == v) return row;
			}
			return null;
		}

		public static int Int(Dictionary<string, string> row, string column)
		{
			string cell;
			int v;
			if (row == null || !row.TryGetValue(column, out cell) || !int.TryParse(cell, out v)) return 0;
			return v;
		}
	}
}
