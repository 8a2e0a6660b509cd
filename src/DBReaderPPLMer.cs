/*
 * Reads "load_merc" into the static array DataPPLMer.list rather than into mData. Each row becomes
 * a DataFormPPLMer with a mercenary number, a nick text and hunt, gacha and evo values.
 */
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderPPLMer : DBReader<DataPPLMer>
{
	public DBReaderPPLMer(DataPPLMer data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		var dataStream = loader.ExtracT<TextAsset>("load_merc");

		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(dataStream, "mercenary_info_no", ref dictionary);

		DataPPLMer.list = null;
		// The array is sized to the parsed row count and every row is written with no filter, so
		// index ends equal to the length and no slot stays null.
		DataPPLMer.list = new DataFormPPLMer[dictionary.Count];

		int index = 0;
		foreach (Dictionary<string, string> item in dictionary.Values)
		{
			DataFormPPLMer res = new DataFormPPLMer();

			res.merInfoNo = GameData.GetInt(item, "mercenary_info_no");
			// nick holds a string id that DataString.Get resolves to text.
			res.nick = DataString.Get(GameData.GetValue(item, "nick"));
			res.hunt = GameData.GetInt(item, "hunt");
			res.gacha = GameData.GetInt(item, "gacha");
			res.evo = GameData.GetInt(item, "evo");

			DataPPLMer.list[index++] = res;
		}

		CompleteLoad();
		return true;
	}
}
