/*
 * Lowers the owner's AGGRO by addValue while active. Remove adds the same addValue back.
 */
using UnityEngine;

/// <summary>
/// 自身敵對心 -<AddValue> </AddValue>
/// </summary>
public class Additive156 : Additive
{
    public Additive156()
    {
    }

    public override void Add()
    {
        targetActor.additive.AGGRO -= addValue;
    }

    public override void Remove()
    {
        targetActor.additive.AGGRO += addValue;
    }
}
