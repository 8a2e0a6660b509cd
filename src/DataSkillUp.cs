/*
 * Holds skill upgrade rows keyed by skillInfoNo, so each skill has at most one row. A repeated
 * number makes Add return false, and the first row stays.
 */
using System.Collections.Generic;

public class DataSkillUp {
	Dictionary<int, DataFormSkillUp> list = new Dictionary<int, DataFormSkillUp>();

	public bool Add(DataFormSkillUp form)
	{
		if (list.ContainsKey(form.skillInfoNo)) {
			return false;
		}
		list.Add(form.skillInfoNo, form);
		return true;
	}

	/// <summary>
	/// null for a key not in the table.
	/// </summary>
	public DataFormSkillUp Get(int key)
	{
		DataFormSkillUp form;
		list.TryGetValue(key, out form);
		return form;
	}

	/// <summary>
	/// Swaps in a new empty table, so no earlier row survives.
	/// </summary>
	public void Format() {
		list = new Dictionary<int, DataFormSkillUp>();
	}
}
