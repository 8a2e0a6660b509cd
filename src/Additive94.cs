/*
 * Works only on the attacker's side. With an addRate-percent chance against a target at location j
 * 1, it returns addValue percent of dmg, and otherwise 0.
 */
using System;

public class Additive94 : Additive
{
    public Additive94()
    {
    }
    public override int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        if (!isAttacker)
        {
            return 0;
        }
        if (UnityEngine.Random.value < addRate / 100f && target.location.j == 1)
        {
            // For example, dmg 200 with addValue 30 gives 6000/100 = 60.
            return (int)(dmg * addValue / 100f);
        }
        return 0;
    }
}
