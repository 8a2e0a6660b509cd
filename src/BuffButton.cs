/*
 * Shows one guild buff's battle-type badge and a "Lv cur/max" label, and keeps the type and both
 * levels in fields that other code can read.
 */
using UnityEngine;

/// <summary>
/// 길드 버프 버튼
/// </summary>
public class BuffButton : MonoBehaviour
{
    public UISprite battleTypeBadge;
    public UILabel labelLevel;

    [HideInInspector] public int battleType;
    [HideInInspector] public int level;
    [HideInInspector] public int maxLevel;

    public void SetType(int type)
    {
    	this.battleType = type;
    	// The badge sprite name comes from MercenaryUtil, given the fixed prefix and this type
    	// number.
    	this.battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", battleType);
	}
    
    public void SetLevel(int lv, int max)
    {
    	this.level = lv;
    	this.maxLevel = max;
    	this.labelLevel.text = "Lv " + lv + "/" + max;
    }
}
