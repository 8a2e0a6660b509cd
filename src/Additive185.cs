/// <summary>
/// The static GetSkillDamage raises the attacker's TEMP_SKILL_ATTACK by addValue percent of the
/// target's HP_MAX. It leaves dmg untouched and returns false.
/// </summary>
public class Additive185:Additive
{
	public Additive185()
	{ }
	
	public override void Add()
	{
		addList = false;
	}

    public static bool GetSkillDamage(IActor attacker, IActor target, int addValue, ref int dmg)
    {
        attacker.TEMP_SKILL_ATTACK += (int)(target.HP_MAX * addValue * 0.01f);
        return false;
    }
}
