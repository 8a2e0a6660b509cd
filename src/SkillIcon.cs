/*
 * Shows one skill. SetData stores the skill and hides the icon and level for null or form-less
 * data; otherwise it sets the sprite, the level text and the tint. OnClick sends this icon to
 * eventReciver by SendMessage, using "OnSkillIconClick" unless changed.
 */
using UnityEngine;

public class SkillIcon : MonoBehaviour {
    #region Values
    public UISprite icon;
    public UILabel txtLv;
	private bool isLeaderSkill=false;
    private SkillInfo _skill;
    public GameObject eventReciver;
    public string clickFunctionName = "OnSkillIconClick";
    #endregion

	public bool IsLeaderSkill { get { return isLeaderSkill; } }

	void OnClick() {
        if (eventReciver == null) return;
        eventReciver.SendMessage(clickFunctionName, this, SendMessageOptions.DontRequireReceiver);
    }
    public SkillInfo skill { get { return _skill; } }
    /// <summary>
    /// By default the skill is treated as mounted and not a leader skill.
    /// </summary>
    public void SetData(SkillInfo data) {
		SetData (data, true,false);
	}
	public void SetData(SkillInfo data, bool isMounte) {
		SetData (data, isMounte,false);
	}
	public void SetData(SkillInfo data, bool isMounted, bool isLeaderSkill){
        _skill = data;
        if (data == null || data.mForm == null) {
            icon.gameObject.SetActive(false);
            txtLv.text = string.Empty;
            return;
        }
        icon.gameObject.SetActive(true);
        thumbnailLoader.setIconAtlas(ref icon);
        icon.spriteName = data.mForm.icon;
		this.isLeaderSkill = isLeaderSkill;
		if (isLeaderSkill) {
			// Leader skills show "Lv MAX" from level 1 up and nothing at level 0.
			txtLv.text = data.mLevel < 1 ? string.Empty : "Lv MAX";
		}else{
			txtLv.text = "Lv" + data.mLevel;
		}
		// Full colour only when HeroUtil reports the skill usable and it is mounted; otherwise it
		// is tinted 50% grey.
		if(HeroUtil.IsSkillUseable (_skill) && isMounted){
		   icon.color=Color.white;
		}else{
		   icon.color=new Color(.5f,.5f,.5f,1);
		}
    }
}
