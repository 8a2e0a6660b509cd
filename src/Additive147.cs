/*
 * When the owner dies, this picks a random living actor from the side list chosen by the owner's
 * isEnemy flag. Every living actor sharing its location.j gets its own additive 23 with addTurn
 * and addValue. Category 3 first rolls addRate.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 能力值下降(物攻) 戰鬥時，每 N%(addRate) 機會倒下後得到效果:我方全體 物理攻撃力泰 <AddValue> </AddValue>%
/// </summary>
public class Additive147 : Additive
{
    public Additive147()
    {
    }

    public override void Add()
    {
        trigerDead = true;
    }
    public override void Run()
    {
        // Category 3 goes on only when Random.value*100 is below addRate.
        if (addCategory == 3 && addRate <= Random.value * 100)
        {
            return;
        }

        //取得我方生存列表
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

        // The picked actor matches itself, so at least one actor always receives the effect.
        foreach (var actor in aliveList)
        {
            // Each receiver gets a separate instance built for it as target.
            if (target.location.j == actor.location.j)
                actor.additive.Add(Additive.GetAdditive(23, addTurn, addValue, 1, 100, actor, targetActor, true));
        }
    }    
}
