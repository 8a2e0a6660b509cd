/*
 * Keeps skill_info rows keyed by skillInfoNo. Add refuses a repeated number by returning false and
 * keeping the first row. Get returns null for an unknown number.
 */
using System.Collections.Generic;

/// <summary>
/// 스킬 정보 (skill_info)
/// </summary>
public class DataSkill {
	Dictionary<int, DataFormSkill> list = new Dictionary<int, DataFormSkill>();

	public bool Add(DataFormSkill form)
	{
		if (list.ContainsKey(form.skillInfoNo)) {
			return false;
		}
		list.Add(form.skillInfoNo, form);
		return true;
	}

	public DataFormSkill Get(int skillInfoNo)
	{
		if (!list.ContainsKey(skillInfoNo)) {
			return null;
		}
		return list[skillInfoNo];
	}

	public void Format() {
		list = new Dictionary<int, DataFormSkill>();
	}
}
