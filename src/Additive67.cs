/*
 * Raises a non-leader's SHAREHP_RATE by addValue and adds it to its side's leader's shareHp list.
 * The leader is the hero for user actors and the NPC leader for enemies. Remove lowers the rate
 * but unlinks the actor only when the rate returns to 0. Stacked copies therefore keep the actor
 * linked until the last one is removed.
 */
using System.Collections.Generic;

public class Additive67 : Additive
{
    private IActor leader;
    public Additive67()
    {
    }
    public override void Add()
    {
        if (targetActor.isLeader)
        {
            return;
        }
        targetActor.additive.SHAREHP_RATE += addValue;
        if (!targetActor.isEnemy)
        {
            leader = targetActor.main.actorListManager.GetHero();
        }
        else
        {
            leader = targetActor.main.actorListManager.GetNpcLeader();
        }
        if (leader == null)
        {
            return;
        }
        // An actor already in shareHp is not added twice, though its rate has still been raised.
        using (List<IActor>.Enumerator enumerator = leader.shareHp.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                IActor current = enumerator.Current;
                if (current == targetActor)
                {
                    return;
                }
            }
        }
        leader.shareHp.Add(targetActor);
    }
    public override void Remove()
    {
        targetActor.additive.SHAREHP_RATE -= addValue;
        // For example, two copies of 10 give 20, and removing one leaves 10, so the link stays.
        if ((int)targetActor.additive.SHAREHP_RATE != 0)
        {
            return;
        }
        if (leader == null)
        {
            return;
        }
        List<IActor> shareHp = leader.shareHp;
        // Only the first matching entry is removed.
        for (int i = 0; i < shareHp.Count; i++)
        {
            if (shareHp[i] == targetActor)
            {
                shareHp.RemoveAt(i);
                break;
            }
        }
    }
    public override void Run()
    {
    }
}
