using System.Collections.Generic;

/// <summary>
/// 성장유형에 따른 용병 성장 패턴
/// </summary>
public class DataLevelUpPattern {
	Dictionary<int, DataFormLevelUpPattern> list = new Dictionary<int, DataFormLevelUpPattern>();

	public bool Add(DataFormLevelUpPattern form)
	{
		if (list.ContainsKey(form.patternNo)) {
			return false;
		}
		list.Add(form.patternNo, form);
		return true;
	}

	/// <summary>
	/// null for a key not in the table.
	/// </summary>
	public DataFormLevelUpPattern Get(int key)
	{
		DataFormLevelUpPattern form;
		list.TryGetValue(key, out form);
		return form;
	}

	public void Format() {
		list = new Dictionary<int, DataFormLevelUpPattern>();
	}
}
