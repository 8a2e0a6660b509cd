/// <summary>
/// Skill aiType values (skill_info.ai_type), matching Types.SKILL_AI_TYPE_*.
/// </summary>
public enum AI_TYPE
{
	FRIENDLY = Types.SKILL_AI_TYPE_HEAL,		// 힐계열 : 아군에게 쓰는 스킬
}
