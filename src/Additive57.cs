/*
 * GetSkillDamage resets dmg to 0 and always returns false. With an addRate-percent chance against
 * a bleeding target, it gives the attacker TEMP_SKILL_ATTACK equal to addValue percent of
 * BLEEDING, removes additive 23 and zeroes TEMP_PHYSICS_DEF.
 */
using System;
using UnityEngine;

public class Additive57 : Additive
{
    public Additive57()
    {
    }
    public override void Add()
    {
        this.addList = false;
    }
    public static bool GetSkillDamage(IActor attacker, IActor target, int addRate, int addValue, ref int dmg)
    {
        dmg = 0;
        Debug.Log("sdfsdf  " + (int)target.additive.BLEEDING);
        if ((int)target.additive.BLEEDING > 0 && UnityEngine.Random.value < addRate * 0.01f)
        {
            attacker.TEMP_SKILL_ATTACK += (int)((float)(int)target.additive.BLEEDING * addValue * 0.01f);
            target.additive.RemoveByAddNo(23);
            target.TEMP_PHYSICS_DEF = 0;
        }
        return false;
    }
}
