using System.Collections.Generic;

/// <summary>
/// 도감 그룹 보상 (monster_book_group_info)
/// </summary>
public class DataMonBook {
	Dictionary<int, DataFormMonBook> list = new Dictionary<int, DataFormMonBook>();

	/// <summary>
	/// The reader does not Format first, so a reload keeps the first entry of each group and its
	/// received flag.
	/// </summary>
	public bool Add(DataFormMonBook form)
	{
		if (list.ContainsKey(form.groupInfoNo)) {
			return false;
		}
		list.Add(form.groupInfoNo, form);
		return true;
	}

	public DataFormMonBook Get(int groupInfoNo)
	{
		if (!list.ContainsKey(groupInfoNo)) {
			return null;
		}
		return list[groupInfoNo];
	}
}
