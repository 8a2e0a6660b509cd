using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// セーブデータのフィールド進行状況
/// </summary>
public class FieldData
{
    /// <summary>
    /// クリアしたステージ
    /// </summary>
    List<int> _clearStage;

    /// <summary>
    /// クリアした中で一番大きいステージ
    /// </summary>
    public int highestStageNo;

    /// <summary>
    /// 一番大きいフィールド
    /// </summary>
    public int highestFieldNo;
    public int highestWorldNo;


    /// <summary>
    /// 処理前のフォーマット
    /// </summary>
    public void Format()
    {
        _clearStage = new List<int>();
    }

    /// <summary>
    /// ステージをクリアしたときに呼び出し
    /// </summary>
    public void AddClearStage(int stageInfoNo)
    {
        // Format must run first or the list is null. Clearing the same stage twice adds it twice.
        _clearStage.Add(stageInfoNo);

        // Only stage numbers up to 90000 can raise highestStageNo. Higher ones are still recorded
        // as cleared.
        if (stageInfoNo > highestStageNo && stageInfoNo <= 90000)
        {
            highestStageNo = stageInfoNo;
        }
    }

    /// <summary>
    /// フィールドクリアしたときに呼んでね
    /// </summary>
    public void SetHighField()
    {
        // Fills the field and world from the highest cleared stage, so a call after a clear moves
        // them forward. If the stage lookup finds nothing, both keep their values.
        if (highestStageNo > 0)
        {
			Debug.Log(highestStageNo);
			var dataFormStage = GameData.Instance.mStages.GetStage(highestStageNo);
			
			if (dataFormStage != null)
			{
				var dataFormField = GameData.Instance.mField.Get(dataFormStage.fieldNo);
				highestFieldNo = dataFormField.fieldInfoNo;
                highestWorldNo = dataFormField.worldNo;
			}
        }
    }

    /// <summary>
    /// フィールドがオープンされているかどうか
    /// </summary>
    public bool IsOpenField(DataFormField field)
    {
        int preStageNo = field.preStage;
        return IsOpen(preStageNo);
    }

    /// <summary>
    /// ステージがオープンされているかどうか
    /// </summary>
    public bool IsOpenStage(DataFormStage stage)
    {
        int preStageNo = stage.preStage;
        return IsOpen(preStageNo);
    }

    /// <summary>
    /// ステージリストに排出ステージが含まれているかを返す
    /// </summary>
    bool IsOpen(int preStage)
    {
        // A prerequisite of 0 means none, so the field or stage is open without checking the list.
        if (preStage == 0)
        {
            return true;
        }

        foreach (int clearStage in _clearStage)
        {
            if (clearStage == preStage)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 最後に選択した国
    /// </summary>
    public static int lastWorldNo
    {
        get
        {
            // Returns 0 when nothing has been stored yet.
            return PlayerPrefs.GetInt(PlayerPrefsString.GetLastWorldMap());
        }

        set
        {
            PlayerPrefs.SetInt(PlayerPrefsString.GetLastWorldMap(), value);
            // Flushes preferences on every assignment.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 最後に選択したフィールド
    /// </summary>
    public static int lastFieldNo
    {
        get
        {
            return PlayerPrefs.GetInt(PlayerPrefsString.GetLastField());
        }

        set
        {
            PlayerPrefs.SetInt(PlayerPrefsString.GetLastField(), value);
            PlayerPrefs.Save();
        }
    }

    public static int lastSpecialFieldNo
    {
        get
        {
            return PlayerPrefs.GetInt(PlayerPrefsString.GetSpecialField());
        }

        set
        {
            PlayerPrefs.SetInt(PlayerPrefsString.GetSpecialField(), value);
            PlayerPrefs.Save();
        }
    }
}
