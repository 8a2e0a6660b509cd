/// <summary>
/// achieve_info.quest_type : 0 = achievement, 1 = daily quest.
/// </summary>
public enum ACHIEVE_QUEST_TYPE
{
	DEFAULT = 0,
	DAILY_QUEST = 1,
}
