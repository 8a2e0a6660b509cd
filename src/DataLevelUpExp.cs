using System.Collections.Generic;

/// <summary>
/// 레벨업에 필요한 경험치 (level -> exp)
/// </summary>
public class DataLevelUpExp {
	Dictionary<int, DataFormLevelUpExp> list = new Dictionary<int, DataFormLevelUpExp>();

	public bool Add(DataFormLevelUpExp form)
	{
		if (list.ContainsKey(form.level)) {
			return false;
		}
		list.Add(form.level, form);
		return true;
	}

	/// <summary>
	/// null for a key not in the table.
	/// </summary>
	public DataFormLevelUpExp Get(int key)
	{
		DataFormLevelUpExp form;
		list.TryGetValue(key, out form);
		return form;
	}

	public void Format() {
		list = new Dictionary<int, DataFormLevelUpExp>();
	}
}
