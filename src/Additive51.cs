/*
 * Raises the target's physical defense by addValue percent of its PHYSICS_DEF_BASE. The bonus is
 * granted only if, when Add runs, another living actor on the target's own side has battleType 2;
 * the user list is searched for non-enemies and the NPC list for enemies. Remove subtracts the
 * stored _value, which stays 0 if the bonus was never granted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Additive51 : Additive
{
    private int _value;
    public Additive51()
    {
    }
    public override void Add()
    {
        // With category 3, the effect goes ahead only when addRate beats a roll of 0–100, so
        // addRate 30 passes about 30% of the time.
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
            if (!current.isDead && !(current == targetActor))
            {
                if (current.battleType == 2)
                {
                    flag = true;
                    break;
                }
            }
        }
        if (flag)
        {
            // For example, PHYSICS_DEF_BASE 80 with addValue 25 gives 80*25*0.01 = 20.
            this._value = (int)((float)targetActor.PHYSICS_DEF_BASE * addValue * 0.01f);
            targetActor.additive.PHYSICS_DEF += _value;
        }
    }
    public override void Remove()
    {
        targetActor.additive.PHYSICS_DEF -= _value;
    }
    public override void Run()
    {
    }
}
