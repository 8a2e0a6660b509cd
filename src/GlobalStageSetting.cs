using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stage chosen for the next battle, and the type of the world it was chosen in (99 for the
/// tutorial, 100 and 200 for the special worlds).
/// </summary>
public class GlobalStageSetting
{
	private static GlobalStageSetting _instance;
	public static GlobalStageSetting Instance()
	{
		if (_instance == null)
			_instance = new GlobalStageSetting();
		return _instance;
	}

	private DataFormStage _stage;
	private int _worldType = 0;

	public int worldType
	{
		get { return _worldType; }
	}

	public void SetWorldType(int type)
	{
		_worldType = type;
	}

	public void SetStage(DataFormStage stage)
	{
		_stage = stage;
	}

	/// <summary>
	/// null until a stage has been set.
	/// </summary>
	public DataFormStage GetStage()
	{
		return _stage;
	}

	/// <summary>
	/// Sets one of the tutorial's scripted stages by number.
	/// </summary>
	public void MakeStageTutorial(int stageNo)
	{
		_stage = GameData.Instance.mStages.GetStage(stageNo);
		if (_stage == null)
			Debug.LogError("MakeStageTutorial : no stage " + stageNo);
	}

	/// <summary>
	/// The colosseum's stage: the first stage of the colosseum field.
	/// </summary>
	public DataFormStage GetClsStage()
	{
		foreach (DataFormField field in GameData.Instance.mField.GetFields())
		{
			if (field.fieldType != FIELD_TYPE.COLOSSEUM)
				continue;
			List<DataFormStage> stages = GameData.Instance.mStages.GetStages(field.fieldInfoNo);
			if (stages != null && stages.Count > 0)
				return stages[0];
		}
		Debug.LogError("GetClsStage : no colosseum stage");
		return null;
	}
}
