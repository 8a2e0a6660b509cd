/*
 * Copies each row of "monster_book_group_info" into a DataFormMonBook holding its group number,
 * reward number, and a book item number with its count, then adds it to DataMonBook.
 */
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderMonBook : DBReader<DataMonBook>
{
	public DBReaderMonBook(DataMonBook data) : base(data)
	{
	}

	/// <summary>
	/// mData is used here with no null check and no Format call beforehand, and no row is skipped.
	/// </summary>
	public override bool Read(ABManager.AssetLoader loader)
	{
		var dataStream = loader.ExtracT<TextAsset>("monster_book_group_info");

		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(dataStream, "monster_book_group_info_no", ref dictionary);

		foreach (Dictionary<string, string> item in dictionary.Values)
		{
			DataFormMonBook data = new DataFormMonBook();

			data.groupInfoNo = GameData.GetInt(item, "monster_book_group_info_no");
			data.rewardInfoNo = GameData.GetInt(item, "reward_info_no");
			data.itemInfoNo = GameData.GetInt(item, "book_item_info_no");
			data.itemCnt = GameData.GetInt(item, "book_item_info_cnt");

			mData.Add(data);
		}

		CompleteLoad();
		return true;
	}
}
