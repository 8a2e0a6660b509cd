/*
 * Raises the target's physical and skill attack by addValue percent. This happens only if, when
 * Add runs, another living actor on the target's side has battleType 1. Both amounts are kept in
 * fields, so Remove takes back exactly what was added.
 */
using System;
using System.Collections.Generic;

public class Additive52 : Additive
{
    private int _valueAttack;
    private int _valueSkill;
    public Additive52()
    {
    }
    public override void Add()
    {
        // With category 3, a 0–100 roll must be beaten by addRate or nothing is applied.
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
                if (current.battleType == 1)
                {
                    flag = true;
                    break;
                }
            }
        }
        if (flag)
        {
            // The percentage applies to the stat minus its current additive part. For example,
            // PHYSICS_ATTACK 150, additive 50 and addValue 10 give (150-50)*0.1 = 10.
            this._valueAttack = (int)((float)(targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * addValue * 0.01f);
            this._valueSkill = (int)((float)(targetActor.SKILL_ATTACK - targetActor.additive.SKILL_ATTACK) * addValue * 0.01f);
            targetActor.additive.PHYSICS_ATTACK += _valueAttack;
            targetActor.additive.SKILL_ATTACK += _valueSkill;
        }
    }
    public override void Remove()
    {
        targetActor.additive.PHYSICS_ATTACK -= _valueAttack;
        targetActor.additive.SKILL_ATTACK -= _valueSkill;
    }
}
