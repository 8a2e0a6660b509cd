/*
 * Cuts normal and skill damage the owner takes from MACHINE battleType attackers by returning a
 * negative adjustment.
 */
using UnityEngine;

/// <summary>
/// 自身戰鬥屬性是機械時，對此角色 屬性自創物特別攻撃的傷害減 <AddValue> </AddValue> ％
/// </summary>
public class Additive1402 : Additive
{
    public Additive1402()
    {
    }

    public override int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        // 0 means no change. Nothing applies while the owner is the attacker.
        if (isAttacker)
            return 0;
        
        if(attacker.battleType == (int)eAttackElement.MACHINE)
            return (int)(-dmg * addValue * 0.01f);

        return 0;
    }

    public override int ModifySkillDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        return ModifyDamage(target, attacker, dmg, isAttacker);
    }
}
