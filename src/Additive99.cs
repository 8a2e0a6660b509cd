/*
 * Registers itself in the target's attackEffect list while active and unregisters itself on
 * Remove. When AddAttackEffect is called for a hit actor, an addRate-percent roll applies additive
 * 75 to that actor, with this holder as the attacker.
 */
using System;
using System.Collections.Generic;

public class Additive99 : Additive, IAdditiveAttackEffect
{
    public Additive99()
    {
    }
    public override void Add()
    {
        targetActor.additive.attackEffect.Add(this);
    }
    public override void Remove()
    {
        targetActor.additive.attackEffect.Remove(this);
    }
    public override void Run()
    {
    }
    public void AddAttackEffect(IActor target)
    {
        if (this.addRate > UnityEngine.Random.value * 100f)
        {
            target.additive.Add(Additive.GetAdditive(75, addTurn, addValue, 1, 100, target, targetActor, true));
        }
    }
}
