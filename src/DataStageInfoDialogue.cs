using System.Collections.Generic;

/// <summary>
/// 스테이지 대화 연결 정보 (stage_dialogue_info), 테이블 순서.
/// </summary>
public class DataStageInfoDialogue {
	List<DataFormStageDialogue> list = new List<DataFormStageDialogue>();

	public bool Add(DataFormStageDialogue form)
	{
		list.Add(form);
		return true;
	}

	public List<DataFormStageDialogue> GetList()
	{
		return list;
	}

	public void Format() {
		list = new List<DataFormStageDialogue>();
	}
}
