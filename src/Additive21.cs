/// <summary>
/// With trigerDamagedAfter set in Add, Run heals every living teammate except the actor by addValue
/// percent of lastDamage. Each heal passes through that teammate's own ModifyHealDamage. The
/// addRate roll applies only when addCategory is 3.
/// </summary>
public class Additive21 :Additive
{
	//付与
	public Additive21()
	{
	}
	
	//付与
	public override void Add()
	{
		trigerDamagedAfter = true;
	}

	public override void Run()
	{
		if(addCategory == 3 && !(addRate > UnityEngine.Random.value*100.0f))
			return;

		var list = (!targetActor.isEnemy) ? targetActor.main.actorListManager.userList : targetActor.main.actorListManager.npcList;
		// Example: lastDamage 400 and addValue 10 give 40 before modification.
		int heal = (int)(targetActor.lastDamage * addValue * 0.01f);

		foreach(var act in list)
		{
			if(act == targetActor || act.isDead)
				continue;
			
			int power = act.additive.ModifyHealDamage( heal );
			act.ChangeHp(power);
			if(power >= 0)
			{
				act.MakeHudHeal(power);
			}
			else
			{
				act.MakeHudDamage(power);
			}
		}
	}
}
