/*
 * Raises SP_SPEED by addValue percent of SP_SPEED_BASE when another living actor on the target's
 * side has battleType 4. Unlike its siblings, it has no category-3 chance roll.
 */
using System.Collections.Generic;

public class Additive54 : Additive
{
    private int _value;
    public Additive54()
    {
    }
    public override void Add()
    {
        List<IActor> list;
        if (!targetActor.isEnemy)
        {
            list = targetActor.main.actorListManager.userList;
        }
        else
        {
            list = targetActor.main.actorListManager.npcList;
        }
        bool flag = false;
        foreach (IActor current in list)
        {
            if (!current.isDead && !(current == targetActor))
            {
                if (current.battleType == 4)
                {
                    flag = true;
                    break;
                }
            }
        }
        if (flag)
        {
            // For example, SP_SPEED_BASE 200 with addValue 10 adds 20, which Remove subtracts
            // again.
            this._value = (int)((float)targetActor.SP_SPEED_BASE * addValue * 0.01f);
            targetActor.additive.SP_SPEED += (int)_value;
        }
    }
    public override void Remove()
    {
        targetActor.additive.SP_SPEED -= (int)_value;
    }
    public override void Run()
    {
    }
}
