/*
 * Loads exp_per_level_info into DataLevelUpExp, adding a level/exp pair for every parsed row.
 * There is no status filter in this reader.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderLevelUpExp : DBReader<DataLevelUpExp>
{
    public DBReaderLevelUpExp(DataLevelUpExp data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("exp_per_level_info");
        Dictionary<string, Dictionary<string,string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        // The parsed rows are keyed on the level column, and only the per-row maps are read below.
        GameData.LoadBytes(file, "level", ref tirecsv);

        foreach(Dictionary<string,string> item in tirecsv.Values)
        {
            var formlevelup = new DataFormLevelUpExp();

            formlevelup.level = GameData.GetInt(item , "level");
            formlevelup.exp = GameData.GetInt(item , "exp");

            mData.Add(formlevelup);
        }

        CompleteLoad();
        return true;
    }

}
