/*
 * Puts the owner into chaos. Add finds the owner in its side list, lets CHAOS_DEFENCE_RATE resist
 * by a roll, then sets isChaos, attaches a single effect object, raises the Chaos counter and
 * drops any additive 29. Remove lowers the counter and clears the state only when it reaches zero.
 */
using UnityEngine;

/// <summary>
/// CHAOS 攻撃 until <addRate>% | 無効果抵抗<addCategory>
/// </summary>
public class Additive173 : Additive
{
    public Additive173()
    {
        isDebuff = true;
    }

    public override void Add()
    {
        isDebuff = true;

        var team = targetActor.isEnemy ? targetActor.main.actorListManager.npcList : targetActor.main.actorListManager.userList;

        foreach (var actor in team)
        {
            if (actor == targetActor)
            {
                // For example, a rate of 40 resists when Random.value*100 is below 40. Resisting
                // clears addList before returning.
                if (actor.additive.CHAOS_DEFENCE_RATE > Random.value * 100)
                {
                    addList = false;
                    return;
                }

                // A dead owner returns here with nothing changed.
                if (actor.isDead)
                    return;

                actor.isChaos = true;

                // The effect object is made only once and shared across stacked chaos instances.
                // The counter decides when it is destroyed.
                if(actor.additiveEff173 == null)
                {
                    actor.additiveEff173 = targetActor.MakeEffectFX("e_11704_1");                
                    actor.additiveEff173.transform.parent = targetActor.transform;
                }
                
                // Each Add that gets this far counts once, and each Remove undoes one count.
                actor.additive.Chaos++;

                var existentAdditive29 = actor.additive.FindAdditive<Additive29>();
                if (existentAdditive29 != null)
                    actor.additive.RemoveByAddNo(29);

                return;
            }
        }        
    }

    public override void Remove()
    {
        targetActor.additive.Chaos--;

        if (targetActor.additive.Chaos <= 0)
        {
            // The floor at zero keeps the counter from going negative.
            targetActor.additive.Chaos = 0;
            targetActor.isChaos = false;
            if (targetActor.additiveEff173 != null)
            {
                Object.Destroy(targetActor.additiveEff173.gameObject);
                targetActor.additiveEff173 = null;
            }
        }
    }

    public override void Run()
    {
    }
}
