/*
 * A delayed kill. Each Run compares leaveTurn with addTurn and then increments it. Once leaveTurn
 * reaches addTurn, the target takes damage equal to its current HP and the additive removes
 * itself. With addTurn 0 this happens at once inside Add.
 */
using System.Collections.Generic;

public class Additive64 : Additive
{
    private int leaveTurn;

    public Additive64()
    {
        isDebuff = true;
    }
    public override void Add()
    {
        isDebuff = true;
        trigerTurnBefore = true;
        if (addTurn == 0)
        {
            Run();
            addList = false;
        }
    }
    public override void Run()
    {
        // With addTurn 2, the calls with leaveTurn 0 and 1 pass, and the third call fires.
        if (leaveTurn >= addTurn)
        {
            targetActor.MakeHudDamage(targetActor.HP);
            targetActor.ChangeHp(-targetActor.HP);
            isRemove = true;
            targetActor.additive.Remove(this);
        }
        leaveTurn++;
    }
}
