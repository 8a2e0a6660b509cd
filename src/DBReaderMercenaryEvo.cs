/*
 * Loads "mercenary_info_evo" into DataMercenaryEvo, one DataFormMercenaryEvo per row. Each entry
 * holds the source mercenary and the level it needs, the resulting mercenary and its level, two
 * required mercenaries with their levels, and a gold cost. As in the mercenary reader, mData must
 * exist, Format runs first and CompleteLoad runs after the loop.
 */
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderMercenaryEvo : DBReader<DataMercenaryEvo>
{
    public DBReaderMercenaryEvo(DataMercenaryEvo data) : base(data)
    {

    }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null)
            return false;
        mData.Format();

        var dataStream = loader.ExtracT<TextAsset>("mercenary_info_evo");

        Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(dataStream, "mercenary_info_no", ref dictionary);

        // No status column is checked here, so every parsed row becomes an entry.
        foreach (Dictionary<string, string> item in dictionary.Values)
        {
            DataFormMercenaryEvo data = new DataFormMercenaryEvo();

            data.merInfoNo = GameData.GetInt(item, "mercenary_info_no");
            data.needLevel = GameData.GetInt(item, "evolution_need_level");
            data.evoMerInfoNo = GameData.GetInt(item, "evolution_mercenary_info_no");
            data.evoMerLevel = GameData.GetInt(item, "evolution_result_level");
            data.needMer1InfoNo = GameData.GetInt(item, "evolution_need_mercenary_info_no_1");
            data.needMer1Level = GameData.GetInt(item, "evolution_need_mercenary_level_1");
            data.needMer2InfoNo = GameData.GetInt(item, "evolution_need_mercenary_info_no_2");
            data.needMer2Level = GameData.GetInt(item, "evolution_need_mercenary_level_2");
            data.goldCost = GameData.GetInt(item, "evolution_need_gold");

            mData.Add(data);
        }

        CompleteLoad();
        return true;
    }
}
