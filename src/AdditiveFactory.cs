/// <summary>
/// Additive ids that a skill resolves itself instead of through Additive.GetAdditive (the factory
/// returns null or a helper class for them). Compared with skill add1/add2.
/// </summary>
public static class AdditiveFactory
{
	public const int DRAIN = 39;				// Additive39.GetDrainValue
	public const int MOD_DAMAGE = 56;			// Additive56.ModifySkillDamage
	public const int DAMAGE_65_100 = 57;		// Additive57.GetSkillDamage
	public const int DAMAGE_HP = 66;			// Additive66.GetSkillDamage
	public const int CRITICAL_MAX_SKILL = 139;	// Additive139.ModifyCri
	public const int TRIBE_ADD = 140;			// Additive140.ModifySkillDamage
	public const int DAMAGE_RATE = 185;			// Additive185.GetSkillDamage
}
