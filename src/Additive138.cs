/*
 * When the owner dies, this may first roll an addRate chance. It then picks a random living actor
 * from one side's list and damages every living actor that shares that actor's location.j. The
 * damage is a share of the owner's physical attack.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 大回復反轉(即死亡) 戰鬥時，每 N%(addRate) 機會倒下後得到效果:我方全體 <AddValue> </AddValue>%最大物理攻撃力 攻撃力的對位置攻撃 1 回合
/// </summary>
public class Additive138 : Additive
{
    public Additive138()
    {
    }

    public override void Add()
    {
        trigerDead = true;
    }
    public override void Run()
    {
        // Only category 3 rolls. With addRate 30, it goes on only when Random.value*100 is below
        // 30. Every other category always goes on.
        if (addCategory == 3 && addRate <= Random.value * 100)
        {
            return;
        }

        // The user list is used when the owner is flagged isEnemy. Otherwise the NPC list is used.
        var team = targetActor.isEnemy ? targetActor.main.actorListManager.userList : targetActor.main.actorListManager.npcList;
        List<IActor> aliveList = new List<IActor>();

        foreach (var actor in team)
        {
            if (actor.isDead)
                continue;

            aliveList.Add(actor);
        }

        if (aliveList.Count <= 0)
            return;

        //用陣法隨機找一個人
        var target = aliveList[(int)(aliveList.Count * Random.value)];
        // Example: PHYSICS_ATTACK 2000 with addValue 50 gives 1000 damage, truncated to int.
        var damage = (int)(targetActor.PHYSICS_ATTACK * addValue * 0.01f);

        foreach (var unit in aliveList)
        {
            if (target.location.j != unit.location.j)
                continue;

            unit.ChangeHp(-damage);            
            unit.MakeHudDamage(damage);
        }
    }
}
