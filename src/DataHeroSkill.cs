using System.Collections.Generic;

/// <summary>
/// 영웅별 스킬 (hero_per_skill_info)
/// </summary>
public class DataHeroSkill {
	Dictionary<int, DataFormHeroSkill> list = new Dictionary<int, DataFormHeroSkill>();

	public bool Add(DataFormHeroSkill form)
	{
		if (list.ContainsKey(form.heroSkillNo)) {
			return false;
		}
		list.Add(form.heroSkillNo, form);
		return true;
	}

	/// <summary>
	/// The skills of one hero in slot order; an empty list for an unknown hero.
	/// </summary>
	public List<DataFormHeroSkill> Gets(int heroNo)
	{
		List<DataFormHeroSkill> ret = new List<DataFormHeroSkill>();
		foreach (DataFormHeroSkill form in list.Values) {
			if (form.heroNo == heroNo) {
				ret.Add(form);
			}
		}
		ret.Sort((a, b) => a.slotNo.CompareTo(b.slotNo));
		return ret;
	}

	public void Format() {
		list = new Dictionary<int, DataFormHeroSkill>();
	}
}
