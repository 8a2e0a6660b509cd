/*
 * Maps dialogue ids to text ids; Add keeps the first text id of a repeated id.
 */
using System.Collections.Generic;

/// <summary>
/// 언어별 대화 텍스트 (dialogue id -> textID)
/// </summary>
public class DataLangDialogue {
	Dictionary<int, string> list = new Dictionary<int, string>();

	public bool Add(int id, string textID)
	{
		if (list.ContainsKey(id)) {
			return false;
		}
		list.Add(id, textID);
		return true;
	}

	/// <summary>
	/// Returns the table itself, not a copy.
	/// </summary>
	public Dictionary<int, string> GetDictionary()
	{
		return list;
	}

	public void Format() {
		list = new Dictionary<int, string>();
	}
}
