/*
 * Acts only in colosseum mode, and only when the owner is also this effect's attacker. In that
 * case Add calls MirrusSkill on the owner's _main for the owner. Remove and Run do nothing.
 */
using UnityEngine;

/// <summary>
/// 戦鬥時くHIT後有り時 戦鬥時有り 覺醒 SKILLがランダム発動 (コロシアムモード，自われ自身)
/// </summary>
public class Additive1703 : Additive
{
    public Additive1703()
    {
    }

    public override void Add()
    {
        if (!GlobalPlacement.Instance().isColosseum)
            return;

        if (targetActor != attacker)
            return;

        targetActor._main.MirrusSkill(targetActor);
    }

    public override void Remove()
    {
    }

    public override void Run()
    {
    }
}
