using System.Collections.Generic;

/// <summary>
/// 컷신 정보 (cutscene_info). id는 컷신이 붙는 스테이지 번호.
/// </summary>
public class DataCutscene {
	Dictionary<int, DataFormCutscene> list = new Dictionary<int, DataFormCutscene>();

	public bool Add(DataFormCutscene form)
	{
		if (list.ContainsKey(form.id)) {
			return false;
		}
		list.Add(form.id, form);
		return true;
	}

	/// <summary>
	/// Null when the stage has no cutscene.
	/// </summary>
	public DataFormCutscene Get(int id)
	{
		if (!list.ContainsKey(id)) {
			return null;
		}
		return list[id];
	}

	public Dictionary<int, DataFormCutscene> GetCutsceneList()
	{
		return list;
	}

	public void Format() {
		list = new Dictionary<int, DataFormCutscene>();
	}
}
