/*
 * Raises the owner's CANTSKILL_DEFENCE_RATE by addValue while active. Remove subtracts the same
 * addValue.
 */
using UnityEngine;

/// <summary>
/// 增加抵禦禁止必殺機率
/// </summary>
public class Additive1602 : Additive
{
    public Additive1602()
    {
    }

    public override void Add()
    {
        isBuff = true;

        targetActor.additive.CANTSKILL_DEFENCE_RATE += addValue;
    }

    public override void Remove()
    {
        targetActor.additive.CANTSKILL_DEFENCE_RATE -= addValue;
    }
}
