using UnityEngine;

/// <summary>
/// 受到對 副宮 HP-<AddValue> </AddValue>
/// </summary>
public class Additive157 : Additive
{
    public Additive157()
    {
    }

    public override void Add()
    {
        // This is a one-off flat HP loss that is not kept in the list.
        addList = false;

        targetActor.ChangeHp(-addValue);
        targetActor.MakeHudDamage(addValue);
    }
}
