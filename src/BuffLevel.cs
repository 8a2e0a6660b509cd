/*
 * Shows a buff type badge and a "Lv cur/max" label, either on a direct SetData call or once on the
 * next Update after setData is raised.
 */
using UnityEngine;

/// <summary>
/// 길드 버프 레벨
/// </summary>
public class BuffLevel : MonoBehaviour {
	public UIImageButton btnUp;
	public UISprite mark;
	public UILabel level;

	public int buffType;
	public int curLevel;
	public int maxLevel;
	/// <summary>
	/// When true, Update reapplies the current field values through SetData and then clears the
	/// flag, so the refresh runs once per raise.
	/// </summary>
	public bool setData;

	public void SetData(int type, int cur, int max)
	{
		this.buffType     = type;
		this.curLevel     = cur;
		this.maxLevel     = max;
		this.mark.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", this.buffType);
		this.level.text = string.Format("Lv {0}/{1}", cur, max);
	}

	private void Update(){
		if(setData){
			SetData(buffType, curLevel, maxLevel);
			setData = false;
		}
	}
}
