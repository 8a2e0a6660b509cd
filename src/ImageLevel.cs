using UnityEngine;

/// <summary>
/// make number when you mapping 4 images(ui_base_status_lv_x)
/// 
/// How to use
/// 1 pinUpImage .prefab to GameObject for number
/// 2 add ImageLevel.cs
/// 3 sort each images. \nos array expect that 0 index is MSD. 2 index is LSD
/// </summary>
public class ImageLevel : MonoBehaviour {
	public UISprite tagLv; // remove obj
	public UISprite[] nosLv = new UISprite[3];
	public int maxLevel = 99;
	public string maxSpriteName = "ui_base_status_lv_max";
	public string prefixSpriteName = "ui_base_status_lv_";
	/// <summary>
	/// Levels at or above maxLevel show the single max sprite instead of digits.
	/// </summary>
	public void SetLevel (int lv) {
		if(lv >= maxLevel){
			makeMaxLevel();
		}else{
			makeNumber(lv);
		}
	}
	
	void makeMaxLevel(){
		nosLv[0].spriteName = maxSpriteName;
		nosLv[0].MakePixelPerfect();
		nosLv[0].gameObject.SetActive(true);
		
		for(int i = 0;i<nosLv.Length;++i){
			// The max sprite sits in slot 0, so the other digit slots are hidden.
			if(i == 0) continue;
			nosLv[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Pads with zeros to the digit count, so with three sprites level 7 is "007", and each sprite
	/// gets one digit from the left.
	/// </summary>
	void makeNumber(int lv){
		string format = string.Empty;
		int len = nosLv.Length;
		for(int i = 0;i<len;++i){
			format += "0";	
		}
		
		string lvString = lv.ToString(format);
		
		for(int i = 0;i<len;++i){
			nosLv[i].gameObject.SetActive(true);
			nosLv[i].spriteName = prefixSpriteName + lvString.Substring(i,1);
			nosLv[i].MakePixelPerfect();
		}
	}
	
	
}
