/// <summary>
/// battle_type of heroes, mercenaries, skills and items (Types.BATTLE_TYPE_*). NONE on a skill
/// means it applies to every type. AGI and INT are the back-line types.
/// </summary>
public static class BattleType
{
	public const int NONE = 0;
	public const int ATTACK = Types.BATTLE_TYPE_ATTACK;
	public const int DEFENCE = Types.BATTLE_TYPE_DEFENCE;
	public const int RECOVARY = Types.BATTLE_TYPE_RECOVARY;
	public const int SUPPORT = Types.BATTLE_TYPE_SUPPORT;
	public const int SPATTACK = Types.BATTLE_TYPE_SPECIAL;

	public const int AGI = SUPPORT;
	public const int INT = SPATTACK;
}
