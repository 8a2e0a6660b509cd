/// <summary>
/// battle_type of heroes, mercenaries, skills and items (Types.BATTLE_TYPE_*). NONE on a skill
/// means it applies to every type. AGI and INT are the back-line types.
/// </summary>
public static class BattleType
{
	public const int NONE = 0;
	public const int ATTACK = 1;
	public const int DEFENCE = 2;
	public const int RECOVARY = 3;
	public const int SUPPORT = 4;
	public const int SPATTACK = 5;

	public const int AGI = SUPPORT;
	public const int INT = SPATTACK;
}
