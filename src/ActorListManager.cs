/*
 * Tracks the battle's actors in shared lists: a turn list, a player team, an NPC team and a queue
 * of actors waiting to act. addTurnList sorts each actor into a team and records the player leader
 * and the NPC leader. The queue is filled with AddNextList and drained in FIFO order by
 * GetNextActor or GetNextSkillActor, and an actor's isWait flag stays true while it is queued. The
 * game-over and clear checks read the same lists and leaders.
 */
using System.Collections.Generic;

public class ActorListManager
{
    private List<IActor> _nextList = new List<IActor>();
    public List<IActor> turnList = new List<IActor>();
    public List<IActor> userList = new List<IActor>();
    public List<IActor> npcList;

    private IActor _hero;
    private IActor _npcLeader;

    public void addTurnList(IActor actor)
    {
        turnList.Add(actor);
        if (actor.isEnemy)
        {
            npcList.Add(actor);
            // The first enemy always becomes the NPC leader, and any later enemy flagged isLeader
            // replaces it.
            if (actor.isLeader || _npcLeader == null)
            {
                _npcLeader = actor;
            }
        }
        else
        {
            userList.Add(actor);
            if (actor.isLeader)
            {
                _hero = actor;
            }
        }
    }

    public List<IActor> GetMyTeam(bool isEnemy)
    {
        if (isEnemy)
        {
            return npcList;
        }
        return userList;
    }

    public List<IActor> GetEnemyTeam(bool isEnemy)
    {
        if (isEnemy)
        {
            return userList;
        }
        return npcList;
    }

    public IActor GetHero()
    {
        return _hero;
    }

    public IActor GetNpcLeader()
    {
        return _npcLeader;
    }

    /// <summary>
    /// Drops every NPC and rebuilds turnList from the player team only, leaving the hero reference
    /// untouched.
    /// </summary>
    public void RemoveNpcData()
    {
        npcList = new List<IActor>();
        turnList = new List<IActor>();
        foreach (IActor actor in userList)
        {
            turnList.Add(actor);
        }
    }

    public bool isGameOver()
    {
        if (_hero.isDead)
        {
            return true;
        }
        return false;
    }

    private bool isGameClear4Cls()
    {
        if (_npcLeader.isDead)
            return true;
        else
            return false;
    }

    /// <summary>
    /// In the colosseum, the battle is cleared once the NPC leader is dead; elsewhere, every NPC
    /// must be dead, so an empty npcList counts as cleared.
    /// </summary>
    public bool isGameClear()
    {
        //Colosseum clear
        if(GlobalPlacement.Instance().isColosseum)
            return isGameClear4Cls();
        //general clear
        else
        {
            foreach (IActor actor in npcList)
            {
                if (actor.isDead == false)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Returns true only if every living NPC has HP no greater than its lastDamage; dead NPCs are
    /// skipped. For example, an NPC with HP 40 and lastDamage 50 passes, while HP 60 fails. An
    /// empty list returns true.
    /// </summary>
    public bool CheckLastAttack()
    {
        //적마다 반복하면서 살아있는 적 중에 내가 때렸을 때 못 죽는 놈이 있나 확인합시다.
        foreach (IActor npc in npcList)
        {
            if (npc.isDead)
            {
                continue;
            }

            if (npc.HP > npc.lastDamage)
                return false;
        }

        return true;
    }

    public void AddNextList(IActor act)
    {
        // The isWait flag keeps an actor from being queued twice until one of the Get methods
        // dequeues it.
        if (!act.isWait)
        {
            _nextList.Add(act);
            act.isWait = true;
        }
    }

    public IActor GetNextSkillActor()
    {
        IActor act = null;
        // Only dequeues if the head actor has a reserved skill; otherwise it returns null and
        // leaves the queue unchanged.
        if (_nextList.Count > 0 && _nextList[0].reservedSkillData != null)
        {
            act = _nextList[0];
            _nextList.RemoveAt(0);
            act.isWait = false;
        }

        return act;
    }

    public IActor GetNextActor()
    {
        IActor act = null;
        if (_nextList.Count > 0)
        {
            act = _nextList[0];
            _nextList.RemoveAt(0);
            act.isWait = false;
        }

        return act;
    }

    /// <summary>
    /// Does not reset isWait, unlike the Get methods.
    /// </summary>
    public bool RemoveFromNextList(IActor act)
    {
        return _nextList.Remove(act);
    }
}
