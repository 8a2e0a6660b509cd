using UnityEngine;

/// <summary>
/// Battle skill button's target kind. eTargetType follows the skill form's type column
/// (Types.SKILL_TYPE_*): passive skills take no target and cannot be fired from a button.
/// </summary>
public class SkillTargetBtn : MonoBehaviour
{
	public enum eTargetType
	{
		Active = Types.SKILL_TYPE_ACTIVE,
		Passive = Types.SKILL_TYPE_PASSIVE,
		Special = Types.SKILL_TYPE_SPECIAL,
	}
}
