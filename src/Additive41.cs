/// <summary>
/// With trigerDead set, Run damages each living actor on the opposing list by addValue percent of
/// the actor's PHYSICS_ATTACK, with no modifier applied. userList is the opposing list when the
/// actor isEnemy.
/// </summary>
public class Additive41 :Additive
{
	//付与
	public Additive41(){}
	
	//付与
	public override void Add()
	{
		trigerDead = true;
	}

	public override void Run()
	{
		if(addCategory == 3 && !(addRate > UnityEngine.Random.value*100.0f))
			return;
		
		var list = (targetActor.isEnemy) ? targetActor.main.actorListManager.userList : targetActor.main.actorListManager.npcList;
		int atk = (int)(targetActor.PHYSICS_ATTACK * addValue * 0.01f);
		
		foreach(var act in list)
		{
			if(act == targetActor || act.isDead)
				continue;
			act.ChangeHp( -atk );
			act.MakeHudDamage( atk );
		}
	}
}
