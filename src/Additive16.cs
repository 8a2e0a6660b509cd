/*
 * Adds addValue to the owner's SP_SPEED and stores it. Remove subtracts the stored amount and
 * clears it.
 */
using UnityEngine;

public class Additive16 : Additive
{
    private int _value;

    public Additive16()
    {
    }

    public override void Add()
    {
        isBuff = true;

        _value = addValue;
        targetActor.additive.SP_SPEED += _value;
    }

    public override void Remove()
    {
        targetActor.additive.SP_SPEED -= _value;
        _value = 0;
    }

    public override void Run()
    {
    }
}
