/// <summary>
/// With trigerDead set, Run heals every other living teammate by addValue percent of the actor's
/// own HP_MAX. Each heal passes through that teammate's ModifyHealDamage. The addRate roll applies
/// only when addCategory is 3.
/// </summary>
public class Additive40 :Additive
{
	//付与
	public Additive40(){}
	
	//付与
	public override void Add()
	{
		trigerDead = true;
	}

	public override void Run()
	{
		if(addCategory == 3 && !(addRate > UnityEngine.Random.value*100.0f))
			return;
		
		var list = (!targetActor.isEnemy) ? targetActor.main.actorListManager.userList : targetActor.main.actorListManager.npcList;
		// Example: HP_MAX 3000 and addValue 10 give 300 per teammate before modification.
		var heal = (int)(targetActor.HP_MAX * addValue * 0.01f);
		
		foreach(var act in list)
		{
			if(act == targetActor || act.isDead)
				continue;
			var power = act.additive.ModifyHealDamage( heal );
			act.ChangeHp( power );
			if( power >= 0 )
			{
				act.MakeHudHeal( power );
			}
			else
			{
				act.MakeHudDamage( power );
			}
		}
	}
}
