/*
 * Loads cutscene_info into DataCutscene, skipping rows whose status is "D". Each kept row becomes
 * a DataFormCutscene holding an entry point, a resource name, float in/out values with integer
 * ease types, and a BGM name.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderCutscene : DBReader<DataCutscene>
{
    public DBReaderCutscene(DataCutscene data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("cutscene_info");
        Dictionary<string, Dictionary<string, string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "id", ref tirecsv);

        foreach (Dictionary<string, string> item in tirecsv.Values)
        {
            // A row is dropped only when its status is exactly "D"; any other value, including a
            // blank one, is kept.
            if (GameData.GetValue(item, "status").Equals("D")) { continue; }

            var form = new DataFormCutscene();

            form.id = GameData.GetInt(item, "id");
            form.entryPoint = GameData.GetValue(item, "entryPoint");
            form.resName = GameData.GetValue(item, "resName");
            form.invalue = GameData.GetFloat(item, "invalue");
            form.outvalue = GameData.GetFloat(item, "outvalue");
            form.easetype_in = GameData.GetInt(item, "easetype_in");
            form.easetype_out = GameData.GetInt(item, "easetype_out");
            form.bgmName = GameData.GetValue(item, "bgmName");

            mData.Add(form);
        }

        tirecsv = null;

        CompleteLoad();
        return true;
    }
}
