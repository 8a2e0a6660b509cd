using System.Collections.Generic;

/// <summary>
/// 길드 버프 레벨별 정보 (guild_buff_per_level_info)
/// </summary>
public class DataGuildBuff {
	Dictionary<int, DataFormGuildBuff> list = new Dictionary<int, DataFormGuildBuff>();

	public bool Add(DataFormGuildBuff form)
	{
		if (list.ContainsKey(form.level)) {
			return false;
		}
		list.Add(form.level, form);
		return true;
	}

	/// <summary>
	/// Total exp at which the buff level ends (the next level is reached); 0 for a level not in the table.
	/// </summary>
	public int GetExp(int level)
	{
		if (!list.ContainsKey(level)) {
			return 0;
		}
		return list[level].exp;
	}

	/// <summary>
	/// Guild buff points needed to open the level; 0 for a level not in the table.
	/// </summary>
	public int GetNeedBuffPoint(int level)
	{
		if (!list.ContainsKey(level)) {
			return 0;
		}
		return list[level].needBuffPoint;
	}

	/// <summary>
	/// null for a key not in the table.
	/// </summary>
	public DataFormGuildBuff Get(int key)
	{
		DataFormGuildBuff form;
		list.TryGetValue(key, out form);
		return form;
	}

	public void Format() {
		list = new Dictionary<int, DataFormGuildBuff>();
	}
}
