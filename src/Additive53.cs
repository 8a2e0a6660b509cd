/*
 * Raises the target's HEAL_POWER by addValue percent of its non-additive part. This happens only
 * if, when Add runs, another living actor on its side has battleType 3. The amount is stored for
 * Remove.
 */
using System;
using System.Collections.Generic;

public class Additive53 : Additive
{
    private int _value;
    public Additive53()
    {
    }
    public override void Add()
    {
        if (addCategory == 3 && !(addRate > UnityEngine.Random.value * 100f))
        {
            return;
        }
        List<IActor> list;
        if (!targetActor.isEnemy)
        {
            list = targetActor.main.actorListManager.userList;
        }
        else
        {
            list = targetActor.main.actorListManager.npcList;
        }
        bool flag = false;
        foreach (IActor current in list)
        {
            // The target itself never counts, and dead actors are skipped.
            if (!current.isDead && !(current == targetActor))
            {
                if (current.battleType == 3)
                {
                    flag = true;
                    break;
                }
            }
        }
        if (flag)
        {
            // For example, HEAL_POWER 120 with additive 20 and addValue 15 gives (120-20)*0.15 =
            // 15.
            _value = (int)((float)(targetActor.HEAL_POWER - (int)targetActor.additive.HEAL_POWER) * addValue * 0.01f);
            targetActor.additive.HEAL_POWER += _value;
        }
    }
    public override void Remove()
    {
        targetActor.additive.HEAL_POWER -= _value;
    }
    public override void Run()
    {
    }
}
