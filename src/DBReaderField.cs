/*
 * Loads field_info into DataField, skipping rows with status "D". Each kept row becomes a
 * DataFormField with world and field numbers, type, level, icon, prerequisite stage, and capture,
 * hunt-exp and gold rates. The world and field names are resolved from string-table ids through
 * DataString.Get.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderField : DBReader<DataField>
{
    public DBReaderField(DataField data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("field_info");
        Dictionary<string, Dictionary<string, string>> worldCSV = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "field_info_no", ref worldCSV);

        foreach (Dictionary<string, string> item in worldCSV.Values)
        {
            if (GameData.GetValue(item, "status").Equals("D")) { continue; }

            var formStory = new DataFormField();

            formStory.fieldInfoNo = GameData.GetInt(item, "field_info_no");
            formStory.worldNo = GameData.GetInt(item, "world_no");
            // world_name_id and name_id hold string-table ids, and the form stores the resolved
            // text rather than the id.
            formStory.worldName = DataString.Get(GameData.GetValue(item, "world_name_id"));
            formStory.fieldType = GameData.GetInt(item, "field_type");
            formStory.lv = GameData.GetInt(item, "lv");
            formStory.fieldName = DataString.Get(GameData.GetValue(item, "name_id"));
            formStory.fieldIcon = GameData.GetValue(item, "field_icon");
            // preStage comes from pre_stage, and the three *_rate columns are read as whole
            // integers.
            formStory.preStage = GameData.GetInt(item, "pre_stage");
            formStory.captureRate = GameData.GetInt(item, "capture_rate");
            formStory.huntExpRate = GameData.GetInt(item, "hunt_exp_rate");
            formStory.goldRate = GameData.GetInt(item, "gold_rate");

            mData.Add(formStory);
        }

        CompleteLoad();
        return true;
    }
}
