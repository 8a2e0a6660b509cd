/*
 * Runs once. Each living actor in the owner's side list gets a fresh additive 16, carrying this
 * effect's turns, value, category, rate and active flag. The owner is its source.
 */
using UnityEngine;
using DOD.Skill;

/// <summary>
/// ALL EVASION ＋N%/颍瑞
/// </summary>
public class Additive166 : Additive
{
    public Additive166()
    {
    }
    public override void Add()
    {
        addList = false;
        // The NPC list is used when the owner is isEnemy, else the user list.
        var team = targetActor.isEnemy ? targetActor.main.actorListManager.npcList : targetActor.main.actorListManager.userList;

        foreach (var actor in team)
        {
            if (actor.isDead)
                continue;

            actor.additive.Add(Additive.GetAdditive(16, addTurn, addValue, addCategory, addRate, actor, targetActor, isActive));
        }
    }    
}
