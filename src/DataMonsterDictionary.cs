/*
 * Groups keyed by groupId in the public list; Add keeps the first of a repeated groupId, and
 * Format replaces the table with an empty one.
 */
using System.Collections.Generic;

/// <summary>
/// 몬스터 도감 그룹 (monster_dictionary_info), 그룹 번호로 찾는다.
/// </summary>
public class DataMonsterDictionary {
	public Dictionary<int, DataFormMonsterDictionary> list = new Dictionary<int, DataFormMonsterDictionary>();

	public bool Add(DataFormMonsterDictionary form)
	{
		if (list.ContainsKey(form.groupId)) {
			return false;
		}
		list.Add(form.groupId, form);
		return true;
	}

	public void Format() {
		list = new Dictionary<int, DataFormMonsterDictionary>();
	}
}
