/*
 * GetSkillDamage, with an addValue-percent chance, zeroes the target's TEMP_PHYSICS_DEF. It leaves
 * dmg untouched and always returns false.
 */
using System;

public class Additive66 : Additive
{
    public Additive66()
    {
    }
    public override void Add()
    {
        this.addList = false;
    }
    public static bool GetSkillDamage(IActor attacker, IActor target, SkillInfo skill, int addValue, ref int dmg)
    {
        if (UnityEngine.Random.value < addValue * 0.01f)
        {
            target.TEMP_PHYSICS_DEF = 0;
        }
        return false;
    }
}
