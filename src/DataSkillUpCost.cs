/*
 * Collects skill upgrade cost rows keyed by skillInfoNo. The first row for a number is kept, and
 * Add returns false for any later one.
 */
using System.Collections.Generic;

public class DataSkillUpCost {
	Dictionary<int, DataFormSkillUpCost> list = new Dictionary<int, DataFormSkillUpCost>();

	public bool Add(DataFormSkillUpCost form)
	{
		if (list.ContainsKey(form.skillInfoNo)) {
			return false;
		}
		list.Add(form.skillInfoNo, form);
		return true;
	}

	public void Format() {
		list = new Dictionary<int, DataFormSkillUpCost>();
	}
}
