/*
 * Loads the LevelUpPattern asset into DataLevelUpPattern, one DataFormLevelUpPattern per parsed
 * row. Each holds a pattern number and seven stat values, and no status column is checked.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderLevelUpParttern : DBReader<DataLevelUpPattern>
{
    public DBReaderLevelUpParttern(DataLevelUpPattern data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("LevelUpPattern");
        Dictionary<string, Dictionary<string,string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "level_up_pattern_info_no", ref tirecsv);

        foreach(Dictionary<string,string> item in tirecsv.Values)
        {
            var formheroColor = new DataFormLevelUpPattern();

            // patternNo is read from level_up_pattern_info_no, the same column that
            // DBReaderHugeBoss reads into levelUpPattern.
            formheroColor.patternNo = GameData.GetInt(item , "level_up_pattern_info_no");
            formheroColor.hp = GameData.GetInt(item , "hp");
            formheroColor.sp = GameData.GetInt(item , "sp");
            formheroColor.str = GameData.GetInt(item , "str");
            formheroColor.def = GameData.GetInt(item , "def");
            // The int stat is read under the table-qualified key "level_up_pattern_info.int",
            // while the other stats use bare column names.
            formheroColor.intel = GameData.GetInt(item , "level_up_pattern_info.int");
            formheroColor.dex = GameData.GetInt(item , "dex");
            formheroColor.spd = GameData.GetInt(item , "spd");

            mData.Add(formheroColor);
        }

        CompleteLoad();
        return true;
    }

}
