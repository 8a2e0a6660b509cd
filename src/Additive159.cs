/*
 * After the owner is damaged, grants SP equal to 100 times lastDamage over HP_MAX, scaled by
 * addValue percent.
 */
using UnityEngine;

/// <summary>
/// 承受HIT後依受到傷害比例獲得 SP
/// </summary>
public class Additive159 : Additive
{
    public Additive159()
    {
    }

    public override void Add()
    {
        trigerDamagedAfter = true;
    }
    public override void Run()
    {
        // For example, 500 damage on 1000 max HP with addValue 100 gives 50 SP.
        var damagePercent = targetActor.lastDamage / (float)targetActor.HP_MAX * addValue * 0.01f;
        targetActor.SP += 100 * damagePercent;
    }
}
