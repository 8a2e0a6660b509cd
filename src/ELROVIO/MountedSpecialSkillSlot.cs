/*
 * Shows one special-skill slot. SetData stores the hero and skill, then shows the icon with a
 * battle-type colour sprite, or hides the sprite for an empty slot. A click either opens an
 * unmount popup, whose success reaches OnSkillUnMountSuccess and then OnStatusChange, or forwards
 * this slot to eventReciver by SendMessage.
 */
using UnityEngine;

namespace ELROVIO{
public class MountedSpecialSkillSlot : MonoBehaviour {
	public delegate void ResultHandler ();
	public SkillIcon skillIcon;
	public UISprite typeColor;
	public GameObject eventReciver;
	public string clickFunctionName ="OnMountClick";
	
	
	private SkillInfo _skill;
	private HeroInfo _hero;
    [HideInInspector] public ResultHandler OnStatusChange;
	[HideInInspector]public bool isUnMountMode;
	public SkillInfo skill { get { return _skill; } }
	
	public void SetData(HeroInfo hero, SkillInfo skill) {
		_skill = skill;
		_hero=hero;
		if (skill == null) {
			skillIcon.SetData(skill);
			typeColor.gameObject.SetActive(false);
			return;
		}
		
		skillIcon.SetData(skill);
		typeColor.gameObject.SetActive(true);
		// The battle type is appended to the sprite name, so battle type 2 gives
		// "itemset_subtitle_icon_deco02".
		typeColor.spriteName = "itemset_subtitle_icon_deco0"+skill.mForm.battleType;
	}
	
	#region OnClick EventHandler
	/// <summary>
	/// In unmount mode the popup calls back to this object instead of notifying eventReciver.
	/// </summary>
	void OnSkillIconClick(SkillIcon btn) {
		if(isUnMountMode){
			PopupSpecialSkillUnmout ps= PopupSpecialSkillUnmout.Show(_hero,_skill);
			ps.eventReciver=gameObject;
			ps.OnMountFunctionName="OnSkillUnMountSuccess";
			return;
		}
		if(eventReciver==null) return;
		eventReciver.SendMessage(clickFunctionName,this, SendMessageOptions.DontRequireReceiver);
	}
	#endregion
	#region OnUpgrade EventHandler
	void OnSkillUnMountSuccess() {
		if (OnStatusChange != null) OnStatusChange();
	}
	#endregion
	}
}
