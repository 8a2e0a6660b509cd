using System.Collections.Generic;

/// <summary>
/// 진화관련 정보 (mercenary_info_evo), 진화 전 용병 번호로 찾는다.
/// </summary>
public class DataMercenaryEvo {
	Dictionary<int, DataFormMercenaryEvo> list = new Dictionary<int, DataFormMercenaryEvo>();

	public bool Add(DataFormMercenaryEvo form)
	{
		if (list.ContainsKey(form.merInfoNo)) {
			return false;
		}
		list.Add(form.merInfoNo, form);
		return true;
	}

	/// <summary>
	/// Null when the mercenary cannot evolve.
	/// </summary>
	public DataFormMercenaryEvo Get(int merInfoNo)
	{
		if (!list.ContainsKey(merInfoNo)) {
			return null;
		}
		return list[merInfoNo];
	}

	public void Format() {
		list = new Dictionary<int, DataFormMercenaryEvo>();
	}
}
