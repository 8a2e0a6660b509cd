/*
 * A static helper for actors whose isTired is set. It rolls rate percent, and on success raises
 * dmg by addValue percent.
 */
using UnityEngine;

/// <summary>
/// 機殖的 XXX 時 [Common.COMMON_STATUS_110]一定機率[Common.COMMON_STATUS_110]覺醒時,物理技能的威力up
/// </summary>
public class Additive140
{
    public Additive140()
    {
    }

    public static int ModifySkillDamage(IActor attacker, int addValue, int rate, int dmg)
    {
        // For example, dmg 1000 with addValue 20 returns 1200.
        if (attacker.isTired && rate * 0.01f > Random.value)
            return dmg + (int)(dmg * addValue * 0.01f);

        return dmg;
    }
}
