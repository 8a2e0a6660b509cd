/*
 * Loads the string table named by GameData.Instance.GetLangFileName from a binary asset into the
 * static DataString.list, then calls TalkBoxManager.InitTalkData and CompleteLoad. The list is
 * emptied before the asset is fetched, so a missing asset leaves it empty and returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ABResources;
using ZALLEREX;
using UnityEngine;
using Utility;

public class DBReaderString : DBReader<DataString>
{
	public DBReaderString( DataString data ) : base(data) {
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		Debug.LogWarning("DBReaderString read file:" + GameData.Instance.GetLangFileName());

        if (DataString.list == null)
        {
            DataString.list = new Dictionary<string, string>();
        }
        else
        {
			DataString.list.Clear();
		}
		
        var dataStream = loader.ExtracT<TextAsset>( GameData.Instance.GetLangFileName() );
        if (dataStream == null)
        {
			Debug.LogError("DBReaderString error.. can not found language data !!!");
            return false;
        }

        var data = new MemoryStream(dataStream.bytes);
        var reader = new BinaryReader(data);

		try {
	        // string : string 순서로 기록됨
	        int nSize = System.Convert.ToInt32(reader.ReadString());
	        for (int i = 0; i < nSize; ++i)
	        {
	            string key = reader.ReadString();
	            string value = reader.ReadString();
				
	            value = DataString.GetLineFeed(value);
	            DataString.Add(key , value);
	        }
		}
		catch (EndOfStreamException e) {
			Debug.LogError(e.GetType().Name + "caught and ignored. Using default values.");
		}
		finally {
		    data.Close();
		    reader.Close();
		}
		
		TalkBoxManager.InitTalkData();
		
		CompleteLoad();
		return true;
	}
}
