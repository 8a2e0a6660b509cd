/*
 * Sums stargrade over the owner's side list, skipping friend and leader actors, then clamps the
 * sum. The owner's PHYSICS_DEF then rises by that many percent of PHYSICS_DEF_BASE until removed.
 */
using UnityEngine;

/// <summary>
/// 戦鬥時く有り時 DEF up * 我隊生命等級合計
/// </summary>
public class Additive1701 : Additive
{
    private int _value;
    /// <summary>
    /// This is the summed grade, used as a percentage.
    /// </summary>
    private int _grade_value;

    public Additive1701()
    {        
    }

    public override void Add()
    {
        isBuff = true;

        var team = targetActor.isEnemy ? targetActor.main.actorListManager.npcList : targetActor.main.actorListManager.userList;

        foreach (var actor in team)
        {
            if (actor.isFriend || actor.isLeader)
                continue;

            if (actor != null)
                _grade_value += actor.stargrade;
        }

        // The sum is raised to at least 10. Outside colosseum it is also capped at 20.
        if(_grade_value < 10)
            _grade_value = 10;

        if(!GlobalPlacement.Instance().isColosseum && _grade_value > 20)
            _grade_value = 20;


        // For example, grades summing to 25 become 20 outside colosseum. With PHYSICS_DEF_BASE
        // 500, that adds 100.
        _value = (int)(targetActor.PHYSICS_DEF_BASE * _grade_value * 0.01f);
        targetActor.additive.PHYSICS_DEF += _value;
    }

    public override void Remove()
    {
        targetActor.additive.PHYSICS_DEF -= _value;
        _value = 0;
    }

    public override void Run()
    {
    }
}
