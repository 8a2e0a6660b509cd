/*
 * Adds addValue to the owner's STAGE_EFF_AMP while active.
 */
using UnityEngine;
using DOD.Skill;

/// <summary>
/// 舞台效果增幅增加 <AddValue> </AddValue>
/// </summary>
public class Additive1502 : Additive
{
    public Additive1502()
    {        
    }

    public override void Add()
    {
        targetActor.additive.STAGE_EFF_AMP += addValue;
    }

    public override void Remove()
    {
        // This subtracts addValue itself, so addValue must not change between Add and Remove.
        targetActor.additive.STAGE_EFF_AMP -= addValue;
    }
}
