/*
 * Loads hero_per_skill_info into DataHeroSkill, skipping rows with status "D". Each kept row links
 * a hero number to a skill number, with a slot, an opening level, and a prerequisite skill and its
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderHeroSkill : DBReader<DataHeroSkill>
{
    public DBReaderHeroSkill(DataHeroSkill data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("hero_per_skill_info");
        Dictionary<string, Dictionary<string,string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "hero_per_skill_info_no", ref tirecsv);

        foreach(Dictionary<string, string> item in tirecsv.Values)
        {
            if (GameData.GetValue(item, "status").Equals("D")) { continue; }

            var form = new DataFormHeroSkill();

            form.heroSkillNo = GameData.GetInt(item, "hero_per_skill_info_no");
            // heroNo reads the hero_info_no column, the same name DBReaderHero reads into
            // heroInfoNo.
            form.heroNo = GameData.GetInt(item, "hero_info_no");
            // slotNo is sort_no minus one. For example, sort_no 1 gives slot 0 and sort_no 3 gives
            // slot 2.
            form.slotNo = GameData.GetInt(item, "sort_no") - 1;
            form.skillInfoNo = GameData.GetInt(item, "skill_info_no");
            form.openLv = GameData.GetInt(item, "skill_open_lv");
            form.preSkill = GameData.GetInt(item, "pre_skill");
            form.preSkillLv = GameData.GetInt(item, "pre_skill_lv");

            mData.Add(form);
        }

        CompleteLoad();
        return true;
    }

}
