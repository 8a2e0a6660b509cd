/*
 * Applies one of five debuffs at random, passing on this additive's turns, value, target and
 * attacker. Each outcome covers a 0.2 slice of Random.value, so ids 22 to 26 each have a 20%
 * chance. Remove and Run are empty, so all of its effect lies in the additive it adds during Add.
 */
using System;

public class Additive69 : Additive
{
    public Additive69()
    {
        this.isDebuff = true;
    }
    public override void Add()
    {
        this.addList = false;
        this.isDebuff = true;
        float random = UnityEngine.Random.value;
        // For example, a roll of 0.45 fails the first two tests and selects id 24.
        if (random < 0.2f)
        {
            targetActor.additive.Add(Additive.GetAdditive(22, this.addTurn, this.addValue, 1, 100, this.targetActor, this.attacker, true));
        }
        else if (random < 0.4f)
        {
            targetActor.additive.Add(Additive.GetAdditive(23, this.addTurn, this.addValue, 1, 100, this.targetActor, this.attacker, true));
        }
        else if (random < 0.6f)
        {
            targetActor.additive.Add(Additive.GetAdditive(24, this.addTurn, this.addValue, 1, 100, this.targetActor, this.attacker, true));
        }
        else if (random < 0.8f)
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
