/*
 * Reads the "MercSkill" asset into DataMercSkill, one DataFormMercSkill per row that names a
 * skill. Each entry holds its mercenary number, a zero-based slot, the skill number and nine up_lv
 * values for levels 2 through 10.
 */
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderMercSkill : DBReader<DataMercSkill>
{
	public DBReaderMercSkill(DataMercSkill data) : base(data)
	{
	}
	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
			return false;
		mData.Format();
			
		var dataStream = loader.ExtracT<TextAsset>( "MercSkill" );

		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		// LoadBytes keys the rows by their position, so each of a mercenary's skill rows is read.
		GameData.LoadBytes(dataStream, "mer_no", ref dictionary);

		foreach (Dictionary<string, string> item in dictionary.Values)
		{
			int skillInfoNo = GameData.GetInt(item, "skill_no");
			// A row whose skill_no is 0 adds nothing, and none of its other columns are read.
			if( skillInfoNo == 0 )
				continue;

			DataFormMercSkill data = new DataFormMercSkill();
			data.merNo = GameData.GetInt(item, "mer_no");
			data.slotNo = GameData.GetInt(item, "slot_no") - 1; // 1,2,3 -> 0,1,2
			data.skillInfoNo = skillInfoNo;
			data.upLv2 = GameData.GetInt(item, "up_lv2");
			data.upLv3 = GameData.GetInt(item, "up_lv3");
			data.upLv4 = GameData.GetInt(item, "up_lv4");
			data.upLv5 = GameData.GetInt(item, "up_lv5");
			data.upLv6 = GameData.GetInt(item, "up_lv6");
			data.upLv7 = GameData.GetInt(item, "up_lv7");
			data.upLv8 = GameData.GetInt(item, "up_lv8");
			data.upLv9 = GameData.GetInt(item, "up_lv9");
			data.upLv10 = GameData.GetInt(item, "up_lv10");
			
			mData.Add(data);
		}
		
		CompleteLoad();
		return true;
	}
}
