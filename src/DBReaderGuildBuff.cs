/*
 * Loads guild_buff_per_level_info into DataGuildBuff, one DataFormGuildBuff per row. Each holds a
 * level, the buff points that level needs, six stat bonuses and an exp value. No status column is
 * checked, so every parsed row is added.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderGuildBuff : DBReader<DataGuildBuff>
{
    public DBReaderGuildBuff(DataGuildBuff data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("guild_buff_per_level_info");
        Dictionary<string, Dictionary<string, string>> worldCSV = new Dictionary<string, Dictionary<string, string>>();
        // Only the values of the parsed dictionary are iterated below, so its keys do not affect
        // the fields read.
        GameData.LoadBytes(file, "guild_buff_per_level_info", ref worldCSV);

        foreach (Dictionary<string, string> item in worldCSV.Values)
        {
            var form = new DataFormGuildBuff();

            // The sheet's buff_* columns map onto lower-case buff* fields, one per stat.
            form.level = GameData.GetInt(item, "level");
            form.needBuffPoint = GameData.GetInt(item, "need_buff_point");
            form.buffhp = GameData.GetInt(item, "buff_hp");
            form.buffstr = GameData.GetInt(item, "buff_str");
            form.buffdef = GameData.GetInt(item, "buff_def");
            form.buffint = GameData.GetInt(item, "buff_int");
            form.buffdex = GameData.GetInt(item, "buff_dex");
            form.buffspd = GameData.GetInt(item, "buff_spd");
            form.exp = GameData.GetInt(item, "exp");

            mData.Add(form);
        }

        CompleteLoad();
        return true;
    }
}
