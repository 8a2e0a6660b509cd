/*
 * While active, this sits in the owner's spDecrease list, so DecreaseSp can scale SP costs down by
 * addValue percent. Remove takes it out of the list.
 */
using UnityEngine;

/// <summary>
/// 攻撃行動時 SP 消費變更 - <AddValue> </AddValue> ％
/// </summary>
public class Additive17 : Additive, IAdditiveSpDecrease
{
    public Additive17()
    {
    }

    public override void Add()
    {        
        targetActor.additive.spDecrease.Add(this);
    }

    public override void Remove()
    {
        targetActor.additive.spDecrease.Remove(this);
    }

    public override void Run()
    {
    }

    public int DecreaseSp(int sp)
    {
        // Category 3 rolls addRate on every call. A failed roll returns sp unchanged.
        if (addCategory == 3 && addRate <= Random.value * 100)
        {
            return sp;
        }

        // For example, sp 100 with addValue 30 gives 70, truncated to int.
        sp = (int)(sp * (1 - addValue / 100f));
        return sp;
    }
}
