/*
 * Sets the owner's DOUBLE_ATTACK_RATE to 100 and DOUBLE_ATTACK_COUNT to addValue while active.
 * Remove zeroes both.
 */
using UnityEngine;

/// <summary>
/// 瞬殺 & 連破 攻撃 xN 次
/// </summary>
public class Additive172 : Additive
{
    public Additive172()
    {
    }

    public override void Add()
    {
        isBuff = true;

        //連破
        targetActor.additive.RemoveByAddNo(172);
        targetActor.additive.DOUBLE_ATTACK_RATE = 100;
        targetActor.additive.DOUBLE_ATTACK_COUNT = addValue;
    }

    public override void Remove()
    {
        targetActor.additive.DOUBLE_ATTACK_RATE = 0;
        targetActor.additive.DOUBLE_ATTACK_COUNT = 0;
    }
}
