using System.Collections.Generic;

/// <summary>
/// 용병 정보 (mercenary_info) 와 보스 정보 (boss_info)
/// </summary>
public class DataMercenary {
	Dictionary<int, DataFormMercenary> list = new Dictionary<int, DataFormMercenary>();

	/// <summary>
	/// A repeated merInfoNo, e.g. a boss number already used by a mercenary, is rejected and the
	/// first entry kept.
	/// </summary>
	public bool Add(DataFormMercenary form)
	{
		if (list.ContainsKey(form.merInfoNo)) {
			return false;
		}
		list.Add(form.merInfoNo, form);
		return true;
	}

	public DataFormMercenary GetMercenary(int merInfoNo)
	{
		if (!list.ContainsKey(merInfoNo)) {
			return null;
		}
		return list[merInfoNo];
	}

	public void Format() {
		list = new Dictionary<int, DataFormMercenary>();
	}
}
