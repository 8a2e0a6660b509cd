/*
 * Item rows keyed by itemNo; Add refuses a repeated number and keeps the first, and Get returns
 * null for an unknown one.
 */
using System.Collections.Generic;

/// <summary>
/// 아이템 정보 (item_info)
/// </summary>
public class DataItem {
	Dictionary<int, DataFormItem> list = new Dictionary<int, DataFormItem>();

	public bool Add(DataFormItem form)
	{
		if (list.ContainsKey(form.itemNo)) {
			return false;
		}
		list.Add(form.itemNo, form);
		return true;
	}

	public DataFormItem Get(int itemNo)
	{
		if (!list.ContainsKey(itemNo)) {
			return null;
		}
		return list[itemNo];
	}

	public void Format() {
		list = new Dictionary<int, DataFormItem>();
	}
}
