/*
 * Loads hero_info into DataHero, skipping rows with status "D". Each kept row becomes a
 * DataFormHero carrying identity fields, base stats, per-stat *_w values, combat and level-up
 * types, sound names, an atlas index and three stat slots. Several form fields take a sheet column
 * with a different name, noted where they are assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderHero : DBReader<DataHero>
{
    public DBReaderHero(DataHero data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("hero_info");
        Dictionary<string, Dictionary<string,string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "hero_info_no", ref tirecsv);

        foreach(Dictionary<string, string> item in tirecsv.Values)
        {
            if (GameData.GetValue(item, "status").Equals("D")) { continue; }

            var formheroinfo = new DataFormHero();

            formheroinfo.heroInfoNo = GameData.GetInt(item , "hero_info_no");
            formheroinfo.avaid = GameData.GetValue(item, "avaid");
            formheroinfo.face = GameData.GetValue(item, "face");
            formheroinfo.immuneType = GameData.GetInt(item , "immune_type");
            formheroinfo.heroType = GameData.GetInt(item , "hero_type");
            formheroinfo.battleType = GameData.GetInt(item , "battle_type");
            formheroinfo.tribeType = GameData.GetInt(item , "tribe_type");
            // grade is read from star_grade.
            formheroinfo.grade = GameData.GetInt(item , "star_grade");
            // name holds the text that DataString.Get returns for name_id, while stringId keeps
            // the raw string_id column unresolved.
            formheroinfo.name = DataString.Get(GameData.GetValue(item , "name_id"));
            formheroinfo.stringId = GameData.GetValue(item, "string_id");

            formheroinfo.maxLv = GameData.GetInt(item , "max_level");
            // limitBreakMaxCnt comes from max_limit_breaker_cnt.
            formheroinfo.limitBreakMaxCnt = GameData.GetInt(item, "max_limit_breaker_cnt");

            formheroinfo.baseHp = GameData.GetInt(item , "hp");
            formheroinfo.baseSp = GameData.GetInt(item , "sp");
            formheroinfo.baseStr = GameData.GetInt(item , "str");
            formheroinfo.baseDef = GameData.GetInt(item , "def");
            formheroinfo.baseInt = GameData.GetInt(item , "int");
            formheroinfo.baseDex = GameData.GetInt(item , "dex");
            formheroinfo.baseSpd = GameData.GetInt(item, "spd");
            // baseCount comes from the counter column.
            formheroinfo.baseCount = GameData.GetInt(item, "counter");

            // The *_w columns fill the matching base*W fields, one per stat. counter has no *_w
            // counterpart.
            formheroinfo.baseHpW = GameData.GetInt(item, "hp_w");
            formheroinfo.baseSpW = GameData.GetInt(item , "sp_w");
            formheroinfo.baseStrW = GameData.GetInt(item , "str_w");
            formheroinfo.baseDefW = GameData.GetInt(item , "def_w");
            formheroinfo.baseIntW = GameData.GetInt(item , "int_w");
            formheroinfo.baseDexW = GameData.GetInt(item , "dex_w");
            formheroinfo.baseSpdW = GameData.GetInt(item , "spd_w");

            formheroinfo.attackType = GameData.GetInt(item , "attack_type");
            formheroinfo.rangeType = GameData.GetInt(item , "range_type");
            // spe_type1 and spe_type2 fill specialType1 and specialType2, and lv_up_pattern fills
            // levelUpPattern.
            formheroinfo.specialType1 = GameData.GetInt(item , "spe_type1");
            formheroinfo.specialType2 = GameData.GetInt(item , "spe_type2");
            formheroinfo.levelUpPattern = GameData.GetInt(item , "lv_up_pattern");
            formheroinfo.levelUpExpRate = GameData.GetInt(item , "level_up_exp_rate");

            // Only snd1 and snd3 are read, mapped to sndAttack and sndDead.
            formheroinfo.sndAttack = GameData.GetValue(item , "snd1");
            formheroinfo.sndDead = GameData.GetValue(item , "snd3");
            formheroinfo.atlas_index = GameData.GetInt(item, "atlas_index");

            formheroinfo.stat1 = GameData.GetInt(item, "stat1");
            formheroinfo.stat2 = GameData.GetInt(item, "stat2");
            formheroinfo.stat3 = GameData.GetInt(item, "stat3");

            mData.Add(formheroinfo);
        }

        CompleteLoad();
        return true;
    }

}
