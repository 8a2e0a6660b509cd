/*
 * Revives one fallen actor on the target's own side at addValue percent of that actor's HP_MAX,
 * for example HP_MAX 800 and addValue 25 give 200. Candidates must be dead, not outed, and have LP
 * above 0. If none qualify, nothing happens.
 */
using System.Collections.Generic;
using UnityEngine;

public class Additive61 : Additive
{
    public Additive61()
    {
    }
    public override void Add()
    {
        List<IActor> list;
        if (!targetActor.isEnemy)
        {
            list = targetActor.main.actorListManager.userList;
        }
        else
        {
            list = targetActor.main.actorListManager.npcList;
        }
        IActor actor = null;
        // The loop does not break, so when several actors qualify, the last one in the list is
        // revived.
        foreach (IActor current in list)
        {
            if (IsCanRevival(current))
            {
                actor = current;
            }
        }
        if (actor == null)
        {
            return;
        }
        MonoBehaviour monoBehaviour = actor;
        // The actor's game object is set active again before Revival is called.
        if (monoBehaviour)
        {
            monoBehaviour.gameObject.SetActive(true);
        }
        actor.Revival((int)((float)actor.HP_MAX * addValue / 100f));
    }
    public static bool IsCanRevival(IActor ac)
    {
        return ac.LP > 0 && !ac.isOuted && ac.isDead;
    }
}
