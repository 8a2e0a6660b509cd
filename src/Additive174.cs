/*
 * Gives the actor held in attacker a chance to hand off an attack aimed at it. AttackBefore checks
 * the attack's target list. On a roll below addValue percent, SetInsteadHitMer picks a random
 * living actor from userList, other than attacker, and passes it to SetInsteadSendBack. alivelist
 * is refilled for each pick and cleared afterwards. AttackBefore returns false on every path.
 */
using System.Collections.Generic;

public class Additive174 :Additive
{
    /// <summary>
    /// Scratch list reused across calls: SetAliveUser appends to it and SetInsteadHitMer clears it,
    /// so it holds candidates only during one pick.
    /// </summary>
    List<IActor> alivelist = new List<IActor>();

    //付与
    public Additive174() { }

    //付与
    public override void Add()
    {
        isBuff = true;
    }

    //攻撃
    public override bool AttackBefore(ZALLEREX.IAction action)
    {
        ZALLEREX.Attack atack = action as ZALLEREX.Attack;
        if (atack == null) return false;
        //攻撃対象が居なかった時
        if (atack.targetList.Count == 0)
        {
            return false;
        }

        //狙われていたら
        foreach (IActor obj in atack.targetList)
        {
            // Only fires when attacker itself is targeted while isTired and not isChaos. If it
            // appears several times in targetList, each entry gets its own roll.
            if (obj == attacker && !obj.isChaos && obj.isTired)
            {
                //一定確率で身代わり成功
                if (UnityEngine.Random.value < addValue / 100.0f)
                {
                    SetInsteadHitMer(atack);
                }
            }
        }

        return false;
    }

    private void SetInsteadHitMer(ZALLEREX.Attack close)
    {
        SetAliveUser();

        if (alivelist.Count == 0)
            return;

        bool chk = false;
        while (!chk)
        {
            int rnd = UnityEngine.Random.Range(0, alivelist.Count);

            IActor act = alivelist[rnd];
            if (act != null)
            {
                chk = true;
                close.SetInsteadSendBack(act);
            }
        }

        alivelist.Clear();
    }

    private void SetAliveUser()
    {
        // Candidates always come from userList, whichever side this effect sits on, and skip dead
        // actors and attacker.
        foreach (IActor act in targetActor.main.actorListManager.userList)
        {
            if (!act.isDead && act != attacker) alivelist.Add(act);
        }
    }
}
