/*
 * At each wave start, checks whether the owner's enemy team holds any LIFE tribe actor. It removes
 * the additive 1 it added the wave before, and if such an actor exists adds a fresh one with
 * addValue.
 */
using UnityEngine;

/// <summary>
/// 對手有生物時 ATK up
/// </summary>
public class Additive171 : Additive
{
    private Additive havenAdditive;

    public Additive171()
    {        
    }

    public override void Add()
    {
        //每次波次開始觸發
        trigerWaveStart = true;
    }

    public override void Run()
    {
        bool isHaven = false;


        // The loop stops at the first LIFE actor found.
        foreach (var enemy in targetActor.main.actorListManager.GetEnemyTeam(targetActor.isEnemy))
        {
            if (enemy.tribeType == DOD.eTribeType.LIFE)
            {
                isHaven = true;
                break;
            }
        }

        // The previous bonus is removed before any new one is added, so no more than one bonus
        // from this effect is on at a time.
        if (havenAdditive != null)
        {
            havenAdditive.isRemove = true;
            targetActor.additive.Remove(havenAdditive);
        }

        
        if (isHaven)
        {
            //ATK UP！
            havenAdditive = Additive.GetAdditive(1, -1, addValue, 2, 100, targetActor, targetActor, false);
            // Both flags are cleared after building, leaving the bonus neither buff nor debuff.
            havenAdditive.isBuff = false;
            havenAdditive.isDebuff = false;
            targetActor.additive.Add(havenAdditive);
        }
    }
}
