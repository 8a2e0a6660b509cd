/*
 * Loads the Additive table into the DataAdditive object. Each parsed row becomes a
 * DataFormAdditive with its number, and its name and description are resolved through
 * DataString.Get before the row is added to mData. CompleteLoad is called once all rows are added.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderAdditive : DBReader<DataAdditive>
{
    public DBReaderAdditive(DataAdditive data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        // A null target makes Read return false. The manager does not inspect this result and
        // still counts the reader as done.
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("Additive");
        Dictionary<string, Dictionary<string, string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "add_no", ref tirecsv);

        foreach (Dictionary<string, string> item in tirecsv.Values)
        {
            var formadditive = new DataFormAdditive();

            formadditive.add_no = GameData.GetInt(item, "add_no");
            formadditive.name = DataString.Get(GameData.GetValue(item, "name"));
            formadditive.desc = DataString.Get(GameData.GetValue(item, "desc"));

            mData.Add(formadditive);
        }

        CompleteLoad();
        return true;
    }
}
