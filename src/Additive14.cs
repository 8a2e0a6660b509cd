/*
 * Raises the owner's TP_SPEED by addValue percent of TP_SPEED_BASE while active.
 */
using UnityEngine;

/// <summary>
/// 對此角色的攻撃速度 アソートスピードant <AddValue> </AddValue> % up (原始数値依存)
/// </summary>
public class Additive14 : Additive
{
    private int _value;

    public Additive14()
    {
    }

    public override void Add()
    {
        isBuff = true;

        // The amount is stored so Remove takes back exactly this amount. For example, base 200
        // with addValue 15 gives 30.
        _value = (int)(targetActor.TP_SPEED_BASE * addValue / 100f);
        targetActor.additive.TP_SPEED += _value;
    }

    public override void Remove()
    {
        targetActor.additive.TP_SPEED -= _value;
        _value = 0;
    }

    public override void Run()
    {
    }
}
