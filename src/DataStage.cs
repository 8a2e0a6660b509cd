using System.Collections.Generic;

/// <summary>
/// 스테이지 정보 (stage_info). 필드마다 스테이지 번호 순서로 이어진다.
/// </summary>
public class DataStage {
	Dictionary<int, DataFormStage> list = new Dictionary<int, DataFormStage>();

	public bool Add(DataFormStage form)
	{
		if (list.ContainsKey(form.stageNo)) {
			return false;
		}
		list.Add(form.stageNo, form);
		return true;
	}

	public DataFormStage GetStage(int stageNo)
	{
		if (!list.ContainsKey(stageNo)) {
			return null;
		}
		return list[stageNo];
	}

	/// <summary>
	/// The stages of one field sorted by stage number; always a new list, empty for an unknown
	/// field.
	/// </summary>
	public List<DataFormStage> GetStages(int fieldNo)
	{
		List<DataFormStage> ret = new List<DataFormStage>();
		foreach (DataFormStage stage in list.Values) {
			if (stage.fieldNo == fieldNo) {
				ret.Add(stage);
			}
		}
		ret.Sort((a, b) => a.stageNo.CompareTo(b.stageNo));
		return ret;
	}

	/// <summary>
	/// True when no stage of the same field comes after this one.
	/// </summary>
	public bool IsLastStage(DataFormStage stage)
	{
		foreach (DataFormStage other in list.Values) {
			if (other.fieldNo == stage.fieldNo && other.stageNo > stage.stageNo) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// For the field of this stage: 1 when no field of the same type comes after it (last field),
	/// 0 when more fields follow, -1 when the field is unknown.
	/// </summary>
	public int IsLastField(DataFormStage stage)
	{
		DataFormField field = GameData.Instance.mField.Get(stage.fieldNo);
		if (field == null) {
			return -1;
		}

		foreach (DataFormField other in GameData.Instance.mField.GetFields()) {
			if (other.fieldType == field.fieldType && other.fieldInfoNo > field.fieldInfoNo) {
				return 0;
			}
		}
		return 1;
	}

	public void Format() {
		list = new Dictionary<int, DataFormStage>();
	}
}
