/*
 * Loads "skill_info_cost" into DataSkillUpCost, giving each skill number ten product codes, one
 * for each level step from 0To1 up to 9To10. The codes stay strings, and only the text "NULL" is
 * rewritten to "0". Every row is kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderSkillUpCost : DBReader<DataSkillUpCost>
{
    public DBReaderSkillUpCost(DataSkillUpCost data) : base(data)
    {

    }
    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null)
            return false;
        mData.Format();

        var dataStream = loader.ExtracT<TextAsset>("skill_info_cost");

        Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(dataStream, "skill_info_no", ref dictionary);

        foreach (Dictionary<string, string> item in dictionary.Values)
        {
            DataFormSkillUpCost data = new DataFormSkillUpCost();

            data.skillInfoNo = GameData.GetInt(item, "skill_info_no");
            // Index n holds the code for going from level n to n+1, so productCodeByLv needs at
            // least ten elements. Replace swaps every occurrence of the substring "NULL", not only
            // a whole cell, so a cell "NULL" becomes "0". Replace is called directly on GetValue's
            // result, so that result must not be null.
            data.productCodeByLv[0] = GameData.GetValue(item, "skill_up_product_code_0To1").Replace("NULL", "0");
            data.productCodeByLv[1] = GameData.GetValue(item, "skill_up_product_code_1To2").Replace("NULL", "0");
            data.productCodeByLv[2] = GameData.GetValue(item, "skill_up_product_code_2To3").Replace("NULL", "0");
            data.productCodeByLv[3] = GameData.GetValue(item, "skill_up_product_code_3To4").Replace("NULL", "0");
            data.productCodeByLv[4] = GameData.GetValue(item, "skill_up_product_code_4To5").Replace("NULL", "0");
            data.productCodeByLv[5] = GameData.GetValue(item, "skill_up_product_code_5To6").Replace("NULL", "0");
            data.productCodeByLv[6] = GameData.GetValue(item, "skill_up_product_code_6To7").Replace("NULL", "0");
            data.productCodeByLv[7] = GameData.GetValue(item, "skill_up_product_code_7To8").Replace("NULL", "0");
            data.productCodeByLv[8] = GameData.GetValue(item, "skill_up_product_code_8To9").Replace("NULL", "0");
            data.productCodeByLv[9] = GameData.GetValue(item, "skill_up_product_code_9To10").Replace("NULL", "0");

            mData.Add(data);
        }

        CompleteLoad();
        return true;
    }
}
