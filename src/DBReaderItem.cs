/*
 * Loads item_info into DataItem, skipping rows with status "D". Each kept row becomes a
 * DataFormItem with prices, level, grade, stats, targeting, two additive-effect slots, and effect
 * and sound names. The name and description go through DataString.Get, and many fields take a
 * column with a different name, noted at the assignments.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderItem : DBReader<DataItem>
{
    public DBReaderItem(DataItem data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        var file = loader.ExtracT<TextAsset>("item_info");
        Dictionary<string, Dictionary<string, string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "item_info_no", ref tirecsv);

        foreach (Dictionary<string,string> item in tirecsv.Values)
        {
            if (GameData.GetValue(item, "status").Equals("D")) { continue; }

            var formitem = new DataFormItem();

            formitem.itemNo = GameData.GetInt(item , "item_info_no");
            formitem.cashYN = GameData.GetInt(item , "cash_yn");
            formitem.itemType = GameData.GetInt(item , "item_type");
            // battleType reads stat_up_battle_type.
            formitem.battleType = GameData.GetInt(item , "stat_up_battle_type");

            formitem.name = DataString.Get(GameData.GetValue(item , "name_id"));
            formitem.desc = DataString.Get(GameData.GetValue(item , "desc"));
            formitem.icon = GameData.GetValue(item , "icon");
            // There are three prices: primeGold from prime_gold, buyGold from sale_gold and
            // sellGold from resale_gold.
            formitem.primeGold = GameData.GetInt(item , "prime_gold");
            formitem.buyGold = GameData.GetInt(item , "sale_gold");
            formitem.sellGold = GameData.GetInt(item , "resale_gold");
            // reqLevl comes from usable_level and grade from grade_type.
            formitem.reqLevl = GameData.GetInt(item , "usable_level");
            formitem.grade = GameData.GetInt(item , "grade_type");

            formitem.sellYN = GameData.GetInt(item , "sell_yn");
            formitem.accrue = GameData.GetInt(item , "accrue");
            formitem.exp = GameData.GetInt(item , "exp");
            formitem.lp = GameData.GetInt(item , "lp");

            // hp reads max_hp and sp reads recover_sp.
            formitem.hp = GameData.GetInt(item , "max_hp");
            formitem.sp = GameData.GetInt(item , "recover_sp");
            formitem.str = GameData.GetInt(item , "str");
            formitem.def = GameData.GetInt(item , "def");
            // The int stat is read under the table-qualified key "item_info.int", while the other
            // stats use bare names.
            formitem.intel = GameData.GetInt(item , "item_info.int");
            formitem.dex = GameData.GetInt(item , "dex");
            formitem.spd = GameData.GetInt(item , "spd");

            formitem.rangeType = GameData.GetInt(item , "range_type");
            // who comes from target_type, and targetting from targeting.
            formitem.who = GameData.GetInt(item , "target_type");
            formitem.targetting = GameData.GetInt(item , "targeting");

            // There are two parallel effect slots, each with an id, category, rate, value and turn
            // count. The sheet names the last three add_rate1, add_value1 and add_turn1, not
            // add1_rate and so on.
            formitem.add1 = GameData.GetInt(item , "add1");
            formitem.add1_category = GameData.GetInt(item , "add1_category");
            formitem.add1_rate = GameData.GetInt(item , "add_rate1");
            formitem.add1_value = GameData.GetInt(item , "add_value1");
            formitem.add1_turn = GameData.GetInt(item , "add_turn1");

            formitem.add2 = GameData.GetInt(item , "add2");
            formitem.add2_category = GameData.GetInt(item , "add2_category");
            formitem.add2_rate = GameData.GetInt(item , "add_rate2");
            formitem.add2_value = GameData.GetInt(item , "add_value2");
            formitem.add2_turn = GameData.GetInt(item , "add_turn2");

            formitem.eff = GameData.GetValue(item , "eff");
            formitem.snd = GameData.GetValue(item , "snd");

            // exchange_cnt fills exchnageCnt.
            formitem.exchnageCnt = GameData.GetInt(item, "exchange_cnt");

            mData.Add(formitem);
        }

        CompleteLoad();
        return true;
    }

}
