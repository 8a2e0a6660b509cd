/*
 * Raises the owner's CANTTURN_DEFENCE_RATE by addValue while active. Remove subtracts the same
 * addValue.
 */
using UnityEngine;

/// <summary>
/// 增加抵禦禁止行動機率
/// </summary>
public class Additive1603 : Additive
{

    public Additive1603()
    {
    }

    public override void Add()
    {
        isBuff = true;

        targetActor.additive.CANTTURN_DEFENCE_RATE += addValue;
    }

    public override void Remove()
    {
        targetActor.additive.CANTTURN_DEFENCE_RATE -= addValue;
    }
}
