/*
 * Reads "skillUp" into DataSkillUp, one DataFormSkillUp per row with no status filter. Each entry
 * holds the skill number, p_dmg and h_dmg, and the rate, value and turn of two additional effects.
 * The column names are mapped to fields with the same add_rate1 to add1_rate swap as in
 * DBReaderSkill.
 */
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderSkillUp : DBReader<DataSkillUp>
{
    public DBReaderSkillUp(DataSkillUp data) : base(data)
    {
    }
    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null)
            return false;
        mData.Format();

        var dataStream = loader.ExtracT<TextAsset>("skillUp");

        Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(dataStream, "skill_info_no", ref dictionary);

        foreach (Dictionary<string, string> item in dictionary.Values)
        {
            DataFormSkillUp data = new DataFormSkillUp();

            data.skillInfoNo = GameData.GetInt(item, "skill_info_no");
            data.p_dmg = GameData.GetInt(item, "p_dmg");
            data.h_dmg = GameData.GetInt(item, "h_dmg");
            data.add1_rate = GameData.GetInt(item, "add_rate1");
            data.add1_value = GameData.GetInt(item, "add_value1");
            data.add1_turn = GameData.GetInt(item, "add_turn1");
            data.add2_rate = GameData.GetInt(item, "add_rate2");
            data.add2_value = GameData.GetInt(item, "add_value2");
            data.add2_turn = GameData.GetInt(item, "add_turn2");

            mData.Add(data);
        }

        CompleteLoad();
        return true;
    }
}
