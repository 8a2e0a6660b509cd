/*
 * Runs once. Each living actor in the owner's side list gets a fresh additive 82, carrying this
 * effect's turns, value, category, rate and active flag. The owner is the source.
 */
using UnityEngine;
using DOD.Skill;

/// <summary>
/// ALL 反轉攻撃(治癒的威力变化) <AddValue> </AddValue> %
/// </summary>
public class Additive163 : Additive
{
    public Additive163()
    {
    }
    public override void Add()
    {
        addList = false;
        // The NPC list is used when the owner is isEnemy, else the user list. Dead actors are
        // skipped.
        var team = targetActor.isEnemy ? targetActor.main.actorListManager.npcList : targetActor.main.actorListManager.userList;

        foreach (var actor in team)
        {
            if (actor.isDead)
                continue;

            actor.additive.Add(Additive.GetAdditive(82, addTurn, addValue, addCategory, addRate, actor, targetActor, isActive));
        }
    }    
}
