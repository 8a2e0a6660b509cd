/*
 * Heals addValue percent of HP_MAX once in Add and again on each later Run. With addTurn 0, it
 * heals only once. If ModifyHealDamage returns a negative amount, damage text is shown instead of
 * heal text.
 */
using System;

public class Additive84 : Additive
{
    public Additive84()
    {
    }
    public override void Add()
    {
        Run();
        if (addTurn == 0)
        {
            addList = false;
            return;
        }

        trigerTurnBefore = true;
    }
    public override void Remove()
    {
    }
    public override void Run()
    {
        if (addCategory == 3 && !(addRate > UnityEngine.Random.value * 100f))
        {
            return;
        }
        // For example, HP_MAX 1200 with addValue 5 gives 60 before modification.
        int hp = (int)((float)targetActor.HP_MAX * addValue * 0.01f);
        hp = targetActor.additive.ModifyHealDamage(hp);
        targetActor.ChangeHp(hp);
        if (hp >= 0)
        {
            targetActor.MakeHudHeal(hp);
            return;
        }
        targetActor.MakeHudDamage(hp);
    }
}
