using System.Collections.Generic;

/// <summary>
/// 길드 레벨별 누적 경험치 (guild_per_level_info)
/// </summary>
public class DataGuildLevelUpExp {
	Dictionary<int, DataFormGuildLevelUpExp> list = new Dictionary<int, DataFormGuildLevelUpExp>();

	public bool Add(DataFormGuildLevelUpExp form)
	{
		if (list.ContainsKey(form.level)) {
			return false;
		}
		list.Add(form.level, form);
		return true;
	}

	/// <summary>
	/// Total exp at which the level ends (the next level is reached); 0 for a level not in the table, such as 0.
	/// </summary>
	public int Get(int level)
	{
		if (!list.ContainsKey(level)) {
			return 0;
		}
		return list[level].exp;
	}

	public void Format() {
		list = new Dictionary<int, DataFormGuildLevelUpExp>();
	}
}
