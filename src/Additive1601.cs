/*
 * Raises the owner's CANTATTACK_DEFENCE_RATE by addValue while active. Remove subtracts the same
 * addValue.
 */
using UnityEngine;

/// <summary>
/// 增加抵禦禁止攻撃機率
/// </summary>
public class Additive1601 : Additive
{

    public Additive1601()
    {
    }

    public override void Add()
    {
        isBuff = true;

        targetActor.additive.CANTATTACK_DEFENCE_RATE += addValue;
    }

    public override void Remove()
    {
        targetActor.additive.CANTATTACK_DEFENCE_RATE -= addValue;
    }
}
