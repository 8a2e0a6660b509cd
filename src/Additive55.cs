/*
 * Add only computes a TP_SPEED bonus of addValue percent of TP_SPEED_BASE. Update grants that
 * bonus while the target is at max HP and withdraws it otherwise, and nowApply records whether it
 * is currently applied.
 */
using System;

public class Additive55 : Additive
{
    private int _value;
    private bool nowApply;

    public Additive55()
    {
    }
    public override void Add()
    {
        if (addCategory == 3 && !(addRate > UnityEngine.Random.value * 100f))
        {
            return;
        }
        _value = (int)((float)targetActor.TP_SPEED_BASE * addValue / 100f);
    }
    public override void Remove()
    {
        if (nowApply)
        {
            targetActor.additive.TP_SPEED -= _value;
        }
    }
    public override void Update()
    {
        if (targetActor.IsMaxHP())
        {
            // The nowApply guard keeps repeated Update calls from stacking the bonus.
            if (!nowApply) { nowApply = true; targetActor.additive.TP_SPEED += _value; }
        }
        else if (nowApply) { nowApply = false; targetActor.additive.TP_SPEED -= _value; }

    }
}
