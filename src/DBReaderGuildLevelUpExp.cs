/*
 * Loads guild_per_level_info into DataGuildLevelUpExp. Every parsed row, with no status filter,
 * becomes a DataFormGuildLevelUpExp holding a level with its member cap, buff points and exp.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderGuildLevelUpExp : DBReader<DataGuildLevelUpExp>
{
    public DBReaderGuildLevelUpExp(DataGuildLevelUpExp data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("guild_per_level_info");
        Dictionary<string, Dictionary<string, string>> worldCSV = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "guild_per_level_info", ref worldCSV);

        foreach (Dictionary<string, string> item in worldCSV.Values)
        {
            var form = new DataFormGuildLevelUpExp();

            form.level = GameData.GetInt(item, "level");
            // Field names here keep the sheet's snake_case column names unchanged.
            form.max_member_cnt = GameData.GetInt(item, "max_member_cnt");
            form.buff_point = GameData.GetInt(item, "buff_point");
            form.exp = GameData.GetInt(item, "exp");

            mData.Add(form);
        }

        CompleteLoad();
        return true;
    }
}
