/*
 * Loads "stage_dialogue_info" into DataStageInfoDialogue, one DataFormStageDialogue per row whose
 * status is neither "D" nor empty. Each entry links a story id to a stage id with a point type and
 * a play type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderStageDialogueDataInfo : DBReader<DataStageInfoDialogue>
{
	public DBReaderStageDialogueDataInfo(DataStageInfoDialogue data) : base(data) {
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null) {
			return false;
		}
		mData.Format();
		
		var dataStream = loader.ExtracT<TextAsset>("stage_dialogue_info");
		
		Dictionary<string , Dictionary<string , string>> dictionary = new Dictionary<string , Dictionary<string , string>>();
		GameData.LoadBytes(dataStream , "id" , ref dictionary);

		Dictionary<int , string> dict = new Dictionary<int , string>();
		dict = GameData.Instance.mLangDialogue.GetDictionary();
		
		foreach (Dictionary<string , string> item in dictionary.Values) {
			if (GameData.GetValue(item , "status").Equals("D")) {
				continue;
			}
			
			if (GameData.GetValue(item , "status").Equals(string.Empty)) {
				continue;
			}
			
			DataFormStageDialogue	data = new DataFormStageDialogue();
			
			data.storyID	= GameData.GetInt( item , "storyID" );
			data.stageId	= GameData.GetInt( item , "stageId" );
			// The type and once columns are cast straight to the PointType and PlayType enums with
			// no range check, so a number outside either enum stays as that raw value.
			data.pointType	= (DataFormStageDialogue.PointType)GameData.GetInt( item , "type" );
			data.playType	= (DataFormStageDialogue.PlayType)GameData.GetInt( item , "once" );
			
			mData.Add( data );
		}

		dictionary = null;
		
		CompleteLoad();
		return true;
	}
}
