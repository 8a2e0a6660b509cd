/*
 * Dialogue rows keyed by id; Add refuses a repeated id and keeps the first row.
 */
using System.Collections.Generic;

/// <summary>
/// 대화 대사 (dialogue_info, stage_dialogue_Data), id 순.
/// </summary>
public class DataDialogue {
	Dictionary<int, DataFormDialogue> list = new Dictionary<int, DataFormDialogue>();

	public bool Add(DataFormDialogue form)
	{
		if (list.ContainsKey(form.id)) {
			return false;
		}
		list.Add(form.id, form);
		return true;
	}

	/// <summary>
	/// Hands out the table itself; one held across Format keeps the old rows.
	/// </summary>
	public Dictionary<int, DataFormDialogue> GetDictionary()
	{
		return list;
	}

	public void Format() {
		list = new Dictionary<int, DataFormDialogue>();
	}
}
