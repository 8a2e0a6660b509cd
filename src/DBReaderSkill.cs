/*
 * Builds the skill table from "skill_info". Each row not marked "D" becomes a DataFormSkill with
 * its texts, type and damage values, two additional-effect groups, and the action, effect and
 * sound names. name_id and desc are resolved through DataString.Get, while icon and the eff and
 * snd columns stay raw strings. Read checks mData, calls Format, fills it, then calls
 * CompleteLoad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderSkill : DBReader<DataSkill>
{
    public DBReaderSkill(DataSkill data) : base(data)
    {
    }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null)
            return false;
        mData.Format();

        var dataStream = loader.ExtracT<TextAsset>("skill_info");

        Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(dataStream, "skill_info_no", ref dictionary);

        foreach (Dictionary<string, string> item in dictionary.Values)
        {
            if (GameData.GetValue(item, "status").Equals("D"))
                continue;

            DataFormSkill data = new DataFormSkill();

            data.skillInfoNo = GameData.GetInt(item, "skill_info_no");
            data.name = DataString.Get(GameData.GetValue(item, "name_id"));
            data.icon = GameData.GetValue(item, "icon");
            data.desc = DataString.Get(GameData.GetValue(item, "desc"));
            data.type = GameData.GetInt(item, "type");
            data.aiType = GameData.GetInt(item, "ai_type");
            data.p_dmg = GameData.GetInt(item, "p_dmg");
            // The column is read as "H_dmg" with a capital H, while DBReaderSkillUp reads "h_dmg"
            // from its own asset.
            data.h_dmg = GameData.GetInt(item, "H_dmg");
            data.sp = GameData.GetInt(item, "sp");
            data.range = GameData.GetInt(item, "range");
            data.who = GameData.GetInt(item, "who");
            data.battleType = GameData.GetInt(item, "battle_type");
            data.tribeType = GameData.GetInt(item, "tribe_type");
            data.hit = GameData.GetInt(item, "hit");
            data.add1 = GameData.GetInt(item, "add1");
            data.add1_category = GameData.GetInt(item, "add1_category");
            // The columns are named add_rate1, add_value1 and add_turn1, while the fields are
            // add1_rate, add1_value and add1_turn. The second group follows the same swap.
            data.add1_rate = GameData.GetInt(item, "add_rate1");
            data.add1_value = GameData.GetInt(item, "add_value1");
            data.add1_turn = GameData.GetInt(item, "add_turn1");
            data.add2 = GameData.GetInt(item, "add2");
            data.add2_category = GameData.GetInt(item, "add2_category");
            data.add2_rate = GameData.GetInt(item, "add_rate2");
            data.add2_value = GameData.GetInt(item, "add_value2");
            data.add2_turn = GameData.GetInt(item, "add_turn2");
            data.actAttack = GameData.GetInt(item, "act1");
            data.actDamage = GameData.GetInt(item, "act2");
            data.effAttack = GameData.GetValue(item, "eff1");
            data.effDamage = GameData.GetValue(item, "eff2");
            data.effCenter = GameData.GetValue(item, "eff3");
            data.effWhole = GameData.GetValue(item, "eff4");
            // eff_delay is stored in tenths: a cell of 5 gives an effDelay of 0.5, and 12 gives
            // 1.2.
            data.effDelay = GameData.GetFloat(item, "eff_delay") * 0.1f;
            data.sndAttack = GameData.GetValue(item, "snd1");
            data.sndDamage = GameData.GetValue(item, "snd2");
            data.sndEffCenter = GameData.GetValue(item, "snd3");
            data.sndEffWhole = GameData.GetValue(item, "snd4");

            mData.Add(data);
        }

        dictionary = null;
        CompleteLoad();
        return true;
    }
}
