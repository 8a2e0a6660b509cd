/*
 * Reads the dialogue text asset whose name comes from
 * GameData.Instance.GetStageDialogueLangFileName. Each row not marked "D" adds its int id and
 * textID string as a pair to DataLangDialogue, after Format has been called on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderStageLangDialogue : DBReader<DataLangDialogue>
{
	public DBReaderStageLangDialogue( DataLangDialogue data ) : base(data) {
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null) {
			return false;
		}
		mData.Format();
		
		Debug.LogWarning("DBReaderStageLangDialogue read file:" + GameData.Instance.GetStageDialogueLangFileName());
		var dataStream = loader.ExtracT<TextAsset>( GameData.Instance.GetStageDialogueLangFileName() );
		
		Dictionary<string , Dictionary<string , string>> dictionary = new Dictionary<string , Dictionary<string , string>>();
		GameData.LoadBytes(dataStream , "id" , ref dictionary);
		
		foreach (Dictionary<string , string> item in dictionary.Values) {
			// Only status "D" is skipped here; rows with an empty status are still added.
			if (GameData.GetValue(item , "status").Equals("D")) {
				continue;
			}
			
			int _id				= GameData.GetInt( item , "id" );
			string _textID		= GameData.GetValue( item , "textID" );

			mData.Add(_id , _textID);
		}
		
		dictionary = null;
		
		CompleteLoad();
		return true;
	}
}
