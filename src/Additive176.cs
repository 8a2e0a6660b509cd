/// <summary>
/// With trigerTurnBefore set in Add, Run heals the actor once by addValue percent of its HP_MAX, if
/// a living teammate other than itself is a leader with battleType 2. The addRate roll applies only
/// when addCategory is 3.
/// </summary>
public class Additive176 :Additive
{
	//付与
	public Additive176()
	{
	}

	//付与
	public override void Add()
	{
		trigerTurnBefore = true;
	}

	public override void Run()
	{
		if (addCategory == 3 && !(addRate > UnityEngine.Random.value * 100.0f))
			return;

		int heal = (int)(targetActor.HP_MAX * addValue * 0.01f);

		var list = (!targetActor.isEnemy) ? targetActor.main.actorListManager.userList : targetActor.main.actorListManager.npcList;

		foreach (var act in list)
		{
			if (act.isDead)
				continue;

			if (act == targetActor)
				continue;

			if (act.isLeader && act.battleType == 2)
			{
				targetActor.ChangeHp(heal);
				targetActor.MakeHudHeal(heal);
				break;
			}
		}
	}
}
