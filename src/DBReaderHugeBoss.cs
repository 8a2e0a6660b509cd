/*
 * Adds boss rows from boss_info to the same DataMercenary container that DBReaderMerc fills, as
 * DataFormMercenary objects. Format is not called here, so the rows already in that container stay
 * alongside the bosses. Fields with no boss column get fixed values: zero for types and rates,
 * empty sound names, and int.MaxValue for maxLv and lpMax.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderHugeBoss : DBReader<DataMercenary>
{
    public DBReaderHugeBoss(DataMercenary data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        var file = loader.ExtracT<TextAsset>("boss_info");
        Dictionary<string, Dictionary<string, string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "boss_info_no", ref tirecsv);
        Debug.Log(file);

        foreach (Dictionary<string, string> item in tirecsv.Values)
        {
            if (GameData.GetValue(item, "status").Equals("D")) { continue; }

            var form = new DataFormMercenary();

            // The boss number goes into merInfoNo, so boss and mercenary entries share one number
            // field in the container.
            form.merInfoNo = GameData.GetInt(item , "boss_info_no");
            form.avaid = GameData.GetValue(item , "avaid");
            form.face = GameData.GetValue(item , "face");
            form.bossType = 0;
            form.immuneType = GameData.GetInt(item , "immune_type");
            form.battleType = GameData.GetInt(item , "battle_type");
            form.tribeType = 0;
            form.name = DataString.Get(GameData.GetValue(item , "name_id"));
            form.grade = GameData.GetInt(item , "star_grade");

            // maxLv is set to int.MaxValue instead of being read from the sheet, and lpMax below
            // is set the same way.
            form.maxLv = int.MaxValue;

            // Boss column names differ from hero_info: base_hp here, the capitalised Spd and
            // Spd_w, and hp_rate for the HP weight.
            form.baseHp = GameData.GetInt(item , "base_hp");
            form.baseSp = GameData.GetInt(item , "sp");
            form.baseStr = GameData.GetInt(item , "str");
            form.baseDef = GameData.GetInt(item , "def");
            form.baseInt = GameData.GetInt(item , "int");
            form.baseDex = GameData.GetInt(item , "dex");
            form.baseSpd = GameData.GetInt(item , "Spd");
            form.baseCount = GameData.GetInt(item, "counter");
            form.lpMax = int.MaxValue;

            form.baseHpW = GameData.GetInt(item, "hp_rate");
            form.baseSpW = GameData.GetInt(item, "sp_w");
            form.baseStrW = GameData.GetInt(item, "str_w");
            form.baseDefW = GameData.GetInt(item, "def_w");
            form.baseIntW = GameData.GetInt(item, "int_w");
            form.baseDexW = GameData.GetInt(item, "dex_w");
            form.baseSpdW = GameData.GetInt(item , "Spd_w");

            form.attackType = GameData.GetInt(item , "attack_type");
            form.rangeType = GameData.GetInt(item , "range_type");
            // levelUpPattern reads level_up_pattern_info_no, the same column that
            // DBReaderLevelUpParttern stores as patternNo.
            form.levelUpPattern = GameData.GetInt(item , "level_up_pattern_info_no");
            form.levelUpExpRate = 0;
            form.evoType = 0;
            form.sndAttack = string.Empty;
            form.sndDead = string.Empty;
            // boss_position, boss_debuff_icon and boss_debuff_type are read only for boss rows.
            form.bossPosition = GameData.GetInt(item, "boss_position");
            form.debuffIcon = GameData.GetValue(item, "boss_debuff_icon");
            form.bossDebuffType = GameData.GetInt(item, "boss_debuff_type");

            mData.Add(form);
        }

        CompleteLoad();
        return true;
    }

}
