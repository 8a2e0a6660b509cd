/*
 * Builds the stage table from "stage_info". Each row not marked "D" becomes a DataFormStage
 * carrying its field, map name, previous stage, hero level and AP needs, and time limits. It also
 * carries first-clear rewards, berserk settings, monster and boss levels, two property blocks, an
 * entry item cost, ten wave numbers and a capture level. Read checks mData, calls Format, parses,
 * then calls CompleteLoad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderStage : DBReader<DataStage>
{
	public DBReaderStage(DataStage data) : base(data) {
	}
	
	public override bool Read( ABManager.AssetLoader loader )
	{
		if (mData == null) {
			return false;
		}
		mData.Format();

		// 임시 파서.
		var dataStream = loader.ExtracT<TextAsset>("stage_info");

		Dictionary<string , Dictionary<string , string>> dictionary = new Dictionary<string , Dictionary<string , string>>();
		GameData.LoadBytes(dataStream , "stage_info_no" , ref dictionary);
		
		foreach (Dictionary<string , string> item in dictionary.Values) {
			if (GameData.GetValue(item , "status").Equals("D")) {
				continue;
			}

			DataFormStage data = new DataFormStage();
			
			data.stageNo = GameData.GetInt(item , "stage_info_no");
			data.fieldNo = GameData.GetInt(item , "field_info_no");
			data.map = GameData.GetValue(item , "map_name");
            data.preStage = GameData.GetInt(item , "pre_stage");
            data.needLv = GameData.GetInt(item , "need_hero_level");
			data.stageAp = GameData.GetInt(item , "need_ap");			
			data.limitTime = GameData.GetInt(item , "clear_limit_time");
			data.type = GameData.GetInt(item , "stage_type");
			data.firstClearItem = GameData.GetInt(item , "first_clear_item_info_no");
			data.firstClearItemCnt = GameData.GetInt(item , "first_clear_item_cnt");
			data.firstClearMerNo = GameData.GetInt(item , "first_clear_mercenary_info_no");
			data.firstClearMerLv = GameData.GetInt(item , "first_clear_mercenary_level");
			data.berserkTime = GameData.GetInt(item , "berserk_limit_time");
			// Only 0 leaves berserkState off; any other value, negative included, turns it on, so
			// a cell of 2 gives true.
			int berserkState = GameData.GetInt(item , "berserk_limit_time_on");

			if (berserkState == 0) {
				data.berserkState = false;
			}
			else {
				data.berserkState = true;
			}

			data.monLv = GameData.GetInt(item , "normal_mercenary_level");
			data.bossLv = GameData.GetInt(item , "boss_mercenary_level");
			data.waveCnt = GameData.GetInt(item , "wave_cnt");

			// The two property blocks share one layout: a battle type plus two add slots, with
			// value1 paired to add1 and value2 to add2.
			data.property1_battleType = GameData.GetInt(item , "property_type1");
			data.property1_add1 = GameData.GetInt(item , "property_type1_add1");
			data.property1_add1_value = GameData.GetInt(item , "property_type1_value1");
			data.property1_add2 = GameData.GetInt(item , "property_type1_add2");
			data.property1_add2_value = GameData.GetInt(item , "property_type1_value2");

			data.property2_battleType = GameData.GetInt(item , "property_type2");
			data.property2_add1 = GameData.GetInt(item , "property_type2_add1");
			data.property2_add1_value = GameData.GetInt(item , "property_type2_value1");
			data.property2_add2 = GameData.GetInt(item , "property_type2_add2");
			data.property2_add2_value = GameData.GetInt(item , "property_type2_value2");

			data.needItemInfoNo = GameData.GetInt(item , "need_item_info_no");
			data.needItemCnt = GameData.GetInt(item , "need_item_cnt");

			// Columns wave_info_no_1 to _10 fill indexes 0 to 9, so waves must hold at least ten
			// elements. waveCnt is read separately, and nothing here ties it to how many of the
			// ten are nonzero.
			data.waves[0] = GameData.GetInt(item , "wave_info_no_1");
			data.waves[1] = GameData.GetInt(item , "wave_info_no_2");
			data.waves[2] = GameData.GetInt(item , "wave_info_no_3");
			data.waves[3] = GameData.GetInt(item , "wave_info_no_4");
			data.waves[4] = GameData.GetInt(item , "wave_info_no_5");
			data.waves[5] = GameData.GetInt(item , "wave_info_no_6");
			data.waves[6] = GameData.GetInt(item , "wave_info_no_7");
			data.waves[7] = GameData.GetInt(item , "wave_info_no_8");
			data.waves[8] = GameData.GetInt(item , "wave_info_no_9");
			data.waves[9] = GameData.GetInt(item , "wave_info_no_10");

			data.mon_capture_level = GameData.GetInt(item , "capture_result_level");

			mData.Add(data);
		}
		
		CompleteLoad();
		return true;
	}
}
