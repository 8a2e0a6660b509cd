/*
 * Reads "wave_info" into DataWave. Each row not marked "D" becomes a DataFormWave holding its wave
 * number, wave type and eight mercenary numbers. mData is checked for null, but Format is not
 * called before rows are added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderWave : DBReader<DataWave>
{
	public DBReaderWave( DataWave data) : base(data) {
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null) {
			return false;
		}
		
		// 임시 파서.
		var dataStream = loader.ExtracT<TextAsset>( "wave_info" );
		
		Dictionary<string , Dictionary<string , string>> dictionary = new Dictionary<string , Dictionary<string , string>>();
		GameData.LoadBytes( dataStream , "wave_info_no" , ref dictionary );
		
		foreach (Dictionary<string , string> item in dictionary.Values) {
			if (GameData.GetValue( item , "status" ).Equals("D")) {
				continue;
			}

			DataFormWave data = new DataFormWave();

			data.waveNo = GameData.GetInt( item , "wave_info_no" );
			data.waveType = GameData.GetInt( item , "wave_type" );
			// Columns mercenary_info_no_1 to _8 fill indexes 0 to 7, so mons must hold at least
			// eight elements.
			data.mons[0] = GameData.GetInt( item , "mercenary_info_no_1" );
			data.mons[1] = GameData.GetInt( item , "mercenary_info_no_2" );
			data.mons[2] = GameData.GetInt( item , "mercenary_info_no_3" );
			data.mons[3] = GameData.GetInt( item , "mercenary_info_no_4" );
			data.mons[4] = GameData.GetInt( item , "mercenary_info_no_5" );
			data.mons[5] = GameData.GetInt( item , "mercenary_info_no_6" );
			data.mons[6] = GameData.GetInt( item , "mercenary_info_no_7" );
			data.mons[7] = GameData.GetInt( item , "mercenary_info_no_8" );
			
			mData.Add( data );
		}
		
		CompleteLoad();
		return true;
	}
}
