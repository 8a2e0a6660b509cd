/*
 * Adds addValue percent of 100 TP once to every actor in the owner's side list, dead ones
 * included. That list is the NPC list when isEnemy is set.
 */
using UnityEngine;

/// <summary>
/// 我方全體 TP 增加一定數量
/// </summary>
public class Additive1501 : Additive
{
    public Additive1501()
    {
    }

    public override void Add()
    {
        // addList is cleared here, as in the other one-shot effects.
        addList = false;

        var team = targetActor.isEnemy ? targetActor.main.actorListManager.npcList : targetActor.main.actorListManager.userList;

        foreach (var actor in team)
        {
            actor.TP += 100 * addValue * 0.01f;            
        }
    }
}
