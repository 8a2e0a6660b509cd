/// <summary>
/// Field and stage kinds as the world map shows them.
/// </summary>
public class FieldUtil
{
	/// <summary>
	/// field_info.field_type, as Types.FIELD_TYPE_*.
	/// </summary>
	public enum eFieldType
	{
		MAIN = Types.FIELD_TYPE_NORMAL,
		DAILY = Types.FIELD_TYPE_DAILY,
		Special = Types.FIELD_TYPE_SPECIAL,
	}

	/// <summary>
	/// stage_info.stage_type, as Types.STAGE_TYPE_* (1 도전, 2 보스, 3 비밀, 4 준보스, 11~15 스페셜,
	/// 31~35 반복 스페셜).
	/// </summary>
	public enum eStageType
	{
		NORMAL = 1,
		BOSS = 2,
		BONUS = 3,
		ELITE = 4,
		NPC = 5,
		SPECIAL_0 = 11,
		SPECIAL_1 = 12,
		SPECIAL_2 = 13,
		SPECIAL_3 = 14,
		SPECIAL_4 = 15,
		SPECIAL_REPEAT_0 = 31,
		SPECIAL_REPEAT_1 = 32,
		SPECIAL_REPEAT_2 = 33,
		SPECIAL_REPEAT_3 = 34,
		SPECIAL_REPEAT_4 = 35,
	}
}
