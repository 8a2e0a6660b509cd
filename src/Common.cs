/// <summary>
/// Shared codes of the achievement table.
/// </summary>
public static class Common
{
	/// <summary>
	/// achieve_info.achieve_type of the entries whose every row is checked on its own, rather than
	/// only the first open row of a run of the same type.
	/// </summary>
	public enum AchieveType : byte
	{
		DailyMission = 22,
		GameTutorial = 5,
		HexaMonsterTutorial = 6,
		HexaMonsterNormal = 8,
	}
}
