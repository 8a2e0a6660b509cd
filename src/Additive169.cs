/*
 * Runs once. Each living actor in the owner's side list whose tribeType is LIFE gets a fresh
 * additive 1, carrying this effect's turns, value, category, rate and active flag.
 */
using UnityEngine;
using DOD.Skill;

/// <summary>
/// 假設變更戦鬥 屬性是機械時，對手生物全体 ATK ＋N%/颍瑞
/// </summary>
public class Additive169 : Additive
{
    public Additive169()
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

            // Actors of any other tribe type are passed over.
            if (actor.tribeType != DOD.eTribeType.LIFE)
                continue;

            actor.additive.Add(Additive.GetAdditive(1, addTurn, addValue, addCategory, addRate, actor, targetActor, isActive));
        }
    }    
        
}
