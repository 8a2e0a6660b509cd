/// <summary>
/// With trigerWaveStart set in Add, Run grants roughly addValue SP on an addRate percent roll. The
/// grant needs a living teammate other than the actor who is a leader with a battleType other than
/// 1.
/// </summary>
public class Additive184 :Additive
{
	//付与
	public Additive184()
	{
	}
	
	//付与
	public override void Add()
	{
		trigerWaveStart = true;
	}
	
	public override void Run()
	{
		// An addRate of 0 or below never passes, because the roll is never negative.
		if(!(addRate > UnityEngine.Random.value*100.0f))
			return;
		
		var list = (!targetActor.isEnemy) ? targetActor.main.actorListManager.userList : targetActor.main.actorListManager.npcList;
		var isLeader = false;
		foreach(var act in list)
		{
			if(act.isDead)
				continue;
			
			if(act == targetActor)
				continue;
			
			if(act.isLeader && act.battleType != 1)
			{
				isLeader = true;
				break;
			}
		}

		if(isLeader)
		{
			targetActor.SP += (int)(100.0f * addValue * 0.01f);
		}
	}
}
