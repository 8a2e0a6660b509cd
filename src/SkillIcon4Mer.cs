using UnityEngine;

/// <summary>
/// Skill icon of the mercenary and member info panels: icon and level, a selection frame, and a
/// tap forwarded by SendMessage (clickFunctionName, with this icon) to eventReciver.
/// </summary>
public class SkillIcon4Mer : MonoBehaviour
{
	public UISprite icon;
	public UILabel txtLv;
	public GameObject selectMark;
	public GameObject eventReciver;
	public string clickFunctionName = "OnSkillIconClick";

	private SkillInfo _skill;

	public SkillInfo skill { get { return _skill; } }

	/// <summary>
	/// A null skill (or one without a form) leaves the slot empty.
	/// </summary>
	public void SetData(SkillInfo data)
	{
		_skill = data;
		if (selectMark != null)
			selectMark.SetActive(false);

		if (data == null || data.mForm == null)
		{
			icon.gameObject.SetActive(false);
			txtLv.text = string.Empty;
			return;
		}

		icon.gameObject.SetActive(true);
		thumbnailLoader.setIconAtlas(ref icon);
		icon.spriteName = data.mForm.icon;
		txtLv.text = "Lv" + data.mLevel;

		// A skill the mercenary has not reached yet is drawn half grey.
		icon.color = (data.mLevel > 0) ? Color.white : new Color(.5f, .5f, .5f, 1);
	}

	public void SetSelect(bool select)
	{
		if (selectMark != null)
			selectMark.SetActive(select);
	}

	void OnClick()
	{
		if (eventReciver == null || _skill == null)
			return;
		eventReciver.SendMessage(clickFunctionName, this, SendMessageOptions.DontRequireReceiver);
	}
}
