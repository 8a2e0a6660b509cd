/*
 * Builds stage dialogue lines from "stage_dialogue_Data", joining each row to its text through the
 * id-to-textID map from GameData.Instance.mLangStageDialogue. If that map is empty when this runs,
 * every row logs a warning and gets an empty textID. Rows with status "D" or an empty status are
 * skipped, and speaker ids become display names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderStageDialogueData : DBReader<DataDialogue>
{
	public DBReaderStageDialogueData( DataDialogue data ) : base( data )
    {
	}
	
	public override bool Read( ABManager.AssetLoader loader )
    {
		if( mData == null )
        {
			return false;
		}
		mData.Format();
		
		var dataStream = loader.ExtracT<TextAsset>( "stage_dialogue_Data" );
		
		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(dataStream, "id", ref dictionary);

		Dictionary<int, string> dict = new Dictionary<int, string>();
		dict = GameData.Instance.mLangStageDialogue.GetDictionary();
		
		foreach (Dictionary<string , string> item in dictionary.Values)
        {
			if (GameData.GetValue(item , "status").Equals("D"))
            {
				continue;
			}
			
			// An empty status also skips the row, so only rows with some other status than "D" are
			// read.
			if (GameData.GetValue(item , "status").Equals(string.Empty))
            {
				continue;
			}
			
			DataFormDialogue	data = new DataFormDialogue();
			
			data.id				= GameData.GetInt(item , "id");
			data.storyID		= GameData.GetInt(item , "storyID");
			data.playNo			= GameData.GetInt(item , "playNo");
			data.charNo			= GameData.GetInt(item , "charNo");
			data.speakerLeftID	= GameData.GetValue(item , "speakerLeftID");
			data.speakerRightID	= GameData.GetValue(item , "speakerRightID");
			data.speakerTarget	= GameData.GetInt(item , "speakerTarget");
			
            // The ids "empty" and "hero" are kept as the name itself, so "hero" stays "hero". Any
            // other id is looked up through DataString.Get.
            data.speakerLeftName = data.speakerLeftID.Equals("empty") || data.speakerLeftID.Equals("hero") ? data.speakerLeftID : DataString.Get(data.speakerLeftID);
            data.speakerRightName = data.speakerRightID.Equals("empty") || data.speakerRightID.Equals("hero") ? data.speakerRightID : DataString.Get(data.speakerRightID);

			// A missing id only logs a warning; the row is still added, and the next line gives it
			// string.Empty as textID.
			if (!dict.ContainsKey(data.id))
            {
				Debug.LogWarning("DBReaderStageDialogueData is not exist form.id : " +data.id);
			}
			
			data.textID			= dict.ContainsKey(data.id) ? dict[data.id] : string.Empty;
			data.entryType		= GameData.GetInt(item , "entryType");
			data.emoticonName	= GameData.GetValue(item , "emoticonName");			
			// The int is cast without a range check, so a value that matches no Command member is
			// kept as that number.
			data.command		= (DataFormDialogue.Command)GameData.GetInt( item , "command" );
			data.commandArg		= GameData.GetValue( item , "command_arg" );
			
			mData.Add( data );
		}

		dictionary = null;
		
		CompleteLoad();
		return true;
	}
}
