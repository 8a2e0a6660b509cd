/// <summary>
/// With trigerWaveStart set in Add, Run raises the actor's PHYSICS_ATTACK and SKILL_ATTACK by
/// addValue percent. It does so when a living teammate other than the actor is a leader with
/// battleType 3. The applied amounts are kept in _value1 and _value2.
/// </summary>
public class Additive183 :Additive
{
    private int _value1;
    private int _value2;
    private bool isRun = false;

    //付与
    public Additive183() { }

    //付与
    public override void Add()
    {
        trigerWaveStart = true;
    }

    //付与
    public override void Run()
    {
        // isRun limits the check to the first Run of this instance, so later runs neither re-check
        // the leader nor stack the bonus.
        if (!isRun)
        {
            isRun = true;
            var list = (!targetActor.isEnemy) ? targetActor.main.actorListManager.userList : targetActor.main.actorListManager.npcList;
            var isLeader = false;
            foreach (var act in list)
            {
                if (act.isDead)
                    continue;

                if (act == targetActor)
                    continue;

                if (act.isLeader && act.battleType == 3)
                {
                    isLeader = true;
                    break;
                }
            }
            if (isLeader)
            {
                // The percent is taken of the stat minus its additive part. Example: 1000 with 200
                // additive and addValue 10 gives 80.
                _value1 = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * addValue / 100.0f);
                targetActor.additive.PHYSICS_ATTACK += _value1;

                _value2 = (int)((targetActor.SKILL_ATTACK - targetActor.additive.SKILL_ATTACK) * addValue / 100.0f);
                targetActor.additive.SKILL_ATTACK += _value2;
            }
        }
    }
}
