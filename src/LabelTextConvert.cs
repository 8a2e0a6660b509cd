/*
 * Loads a per-language "key|value" text table once into a static dictionary. Each label's own text
 * is used as a key and swapped for its entry, falling back to DataString for missing keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LabelTextConvert : MonoBehaviour 
{
	public UILabel mLabel;
	
	private static Dictionary<string, string> _textList = new Dictionary<string, string>();
		
	public static string GetString(string key)
	{
		if(_textList.ContainsKey(key) == false)
		{
			return DataString.Get(key);
		}
		
		return _textList[key];
	}
	
	public static void buildText()
	{
		// Once any entry is loaded, later calls return at once; an absent or empty file leaves the
		// count at 0, so the load is tried again.
		if(_textList.Count > 0)
			return;
		
		string code = GameData.Instance.GetNationalCode(GameData.Instance.CurLanguage);
		string path = "labeltext." + code;
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		
		if(asset == null)
		{
			Debug.LogWarning("Target LabelText is not exist.....");
			return;
		}
		
		StringReader stringReader = new StringReader(asset.text);
		
		while(true)
		{
			string line = stringReader.ReadLine();
			if(line == null)
				break;
			
			char[] delimiter = {'|'};
			string[] split = line.Split(delimiter);
			if(split.Length != 2)
				continue;
			
			split[1] = DataString.GetLineFeed(split[1]);
			// Lines without exactly one '|' are skipped; a repeated key makes Add throw.
			_textList.Add(split[0],split[1]);
		}
		stringReader.Close();
	}
	
	void Awake()
	{
		if(mLabel == null || _textList == null)
			return;
		
		mLabel.text = GetString(mLabel.text);
	}	
}
