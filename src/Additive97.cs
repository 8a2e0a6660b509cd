/*
 * Applies one of three debuffs at random, passing on this additive's turns, value, target and
 * attacker. Remove and Run are empty, so all of its effect is the additive added during Add.
 */
using System;

public class Additive97 : Additive
{
    public Additive97()
    {
        this.isDebuff = true;
    }
    public override void Add()
    {
        this.addList = false;
        this.isDebuff = true;
        float random = UnityEngine.Random.value;
        // Ids 24 and 25 each take a 0.33 slice of the roll, and id 26 takes the remaining 0.34.
        if (random < 0.33f)
        {
            targetActor.additive.Add(Additive.GetAdditive(24, this.addTurn, this.addValue, 1, 100, this.targetActor, this.attacker, true));
        }
        else if (random < 0.66f)
        {
            targetActor.additive.Add(Additive.GetAdditive(25, this.addTurn, this.addValue, 1, 100, this.targetActor, this.attacker, true));
        }
        else
        {
            targetActor.additive.Add(Additive.GetAdditive(26, this.addTurn, this.addValue, 1, 100, this.targetActor, this.attacker, true));
        }
    }
    public override void Remove()
    {
    }
    public override void Run()
    {
    }
}
