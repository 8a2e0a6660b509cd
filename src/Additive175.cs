/// <summary>
/// With trigerWaveStart set in Add, Run grants the actor roughly addValue SP (100 * addValue *
/// 0.01) on an addRate percent roll. The grant needs a living teammate other than the actor who is
/// a leader with a battleType other than 4. The teammate list is userList for non-enemies and
/// npcList for enemies.
/// </summary>
public class Additive175 :Additive
{
    //付与
    public Additive175() { }

    //付与
    public override void Add()
    {
        trigerWaveStart = true;
    }

    public override void Run()
    {
        if (!(addRate > UnityEngine.Random.value * 100.0f))
            return;

        var list = (!targetActor.isEnemy) ? targetActor.main.actorListManager.userList : targetActor.main.actorListManager.npcList;
        var isLeader = false;
        foreach (var act in list)
        {
            if (act.isDead)
                continue;

            if (act == targetActor)
                continue;

            if (act.isLeader && act.battleType != 4)
            {
                isLeader = true;
                break;
            }
        }

        if (isLeader)
        {
            targetActor.SP += (int)(100.0f * addValue * 0.01f);
        }
    }
}
