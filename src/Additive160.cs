/*
 * After the owner is damaged, grants TP equal to 100 times lastDamage over HP_MAX, scaled by
 * addValue percent.
 */
using UnityEngine;

/// <summary>
/// 受到攻撃時 依受到傷害比例獲得 TP
/// </summary>
public class Additive160 : Additive
{
    public Additive160()
    {
    }

    public override void Add()
    {
        trigerDamagedAfter = true;
    }
    public override void Run()
    {
        // For example, 300 damage on 1000 max HP with addValue 50 gives 15 TP.
        var damagePercent = targetActor.lastDamage / (float)targetActor.HP_MAX * addValue * 0.01f;
        targetActor.TP += 100 * damagePercent;
    }
}
