using System.Collections.Generic;

/// <summary>
/// 용병별 스킬 (MercSkill), 용병 번호마다 여러 슬롯.
/// </summary>
public class DataMercSkill {
	Dictionary<int, List<DataFormMercSkill>> list = new Dictionary<int, List<DataFormMercSkill>>();

	public bool Add(DataFormMercSkill form)
	{
		if (!list.ContainsKey(form.merNo)) {
			list.Add(form.merNo, new List<DataFormMercSkill>());
		}
		list[form.merNo].Add(form);
		return true;
	}

	/// <summary>
	/// The skills of one mercenary in slot order; an empty list for an unknown one.
	/// </summary>
	public List<DataFormMercSkill> Gets(int merNo)
	{
		List<DataFormMercSkill> ret = new List<DataFormMercSkill>();
		if (list.ContainsKey(merNo)) {
			ret.AddRange(list[merNo]);
		}
		ret.Sort((a, b) => a.slotNo.CompareTo(b.slotNo));
		return ret;
	}

	public void Format() {
		list = new Dictionary<int, List<DataFormMercSkill>>();
	}
}
