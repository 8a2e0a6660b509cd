/*
 * When added, it sets trigerWaveStart; under category 3 this needs a passing addRate roll, and a
 * failed roll clears addList instead. Run sets the TP of every member of the target's team to 100.
 */
using System;
using System.Collections.Generic;

public class Additive96 : Additive
{
    public Additive96()
    {
    }
    public override void Add()
    {
        if (addCategory == 3 && !(addRate > UnityEngine.Random.value * 100f))
        {
            addList = false;
            return;
        }
        trigerWaveStart = true;
    }
    public override void Run()
    {
        List<IActor> myTeam = targetActor.main.actorListManager.GetMyTeam(targetActor.isEnemy);
        foreach (IActor current in myTeam)
        {
            current.TP = 100f;
        }
    }
}
