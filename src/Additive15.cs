/*
 * Raises max HP by addValue percent of max HP without the existing additive bonus, then refills HP
 * to the new max. Remove takes the bonus back and clamps HP.
 */
using UnityEngine;

/// <summary>
/// 對此角色适用/残留HP上限变化 <AddValue> </AddValue> % (Base数値前提/効果重复時 Base数値前提/有効果消失時恢复)
/// </summary>
public class Additive15 : Additive
{
    private int _value;

    public Additive15()
    {
    }

    public override void Add()
    {
        isBuff = true;

        // For example, HP_MAX 1200 with 200 of additive bonus and addValue 10 gives 100.
        _value = (int)((targetActor.HP_MAX - (int)targetActor.additive.HP_MAX) * addValue * 0.01f);
        targetActor.additive.HP_MAX += _value;

        // The heal is the whole missing HP after the raise.
        var healHP = targetActor.HP_MAX - targetActor.HP;

        targetActor.ChangeHp(healHP);
        targetActor.MakeHudHeal(healHP);
    }

    public override void Remove()
    {
        targetActor.additive.HP_MAX -= _value;
        // The clamp keeps HP from staying above the lowered maximum.
        if (targetActor.HP > targetActor.HP_MAX)
            targetActor.HP = targetActor.HP_MAX;

        _value = 0;
    }
}
