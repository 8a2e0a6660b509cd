/*
 * Fills a DataWorldStory from the "world_info" table with one entry per row keyed by "world_no".
 * Each row's "desc" value is resolved through DataString into a title and a body. Read returns
 * false and loads nothing when no data object was supplied.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DBReaderWorldStory : DBReader<DataWorldStory> {
	public DBReaderWorldStory(DataWorldStory data) : base(data) {
	}

	public override bool Read(ABManager.AssetLoader loader) {
		if (mData == null) {
			return false;
		}
		mData.Format();

		TextAsset txtAsset = loader.ExtracT<TextAsset>("world_info");
		Dictionary<string, Dictionary<string, string>> rec
			= new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(txtAsset, "world_no", ref rec);
		foreach (Dictionary<string, string> value in rec.Values) {
			DataFormWorldStory formStory = new DataFormWorldStory();
			formStory.worldStoryNo = GameData.GetInt(value, "world_no");
			SetStoryText(formStory, GameData.GetValue(value, "desc"));

			mData.Add(formStory);
		}

		CompleteLoad();
		return true;
	}

	void SetStoryText(DataFormWorldStory form, string filename) {
		string str = DataString.Get(filename);

		form.storyTitle = "Title None !!";
		form.storyText = "Description None !!";

		if (str != null) {
			// A count of 2 gives at most two parts, so "A\nB\nC" becomes title "A" and text
			// "B\nC". A string with no line break, or a missing string, keeps both placeholder
			// texts.
			string[] spl = str.Split(new string[] { "\n" }, 2, StringSplitOptions.None);
			if (spl != null && spl.Length > 1) {
				form.storyTitle = spl[0];
				StringBuilder builder = new StringBuilder();
				for (int i = 1; i < spl.Length; i++) {
					builder.Append(spl[i]);
				}
				form.storyText = builder.ToString();
			}
		}
	}
}
