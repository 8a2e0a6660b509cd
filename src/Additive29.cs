/// <summary>
/// On an attack with targets that don't include this effect's actor, calls SetSendBack with that
/// actor on an addValue percent roll. Attacks already targeting the actor are left alone. Every
/// path returns false.
/// </summary>
public class Additive29:Additive
{
	//付与
	public Additive29()
	{
	}
	
	//付与
	public override void Add()
	{
		isBuff = true;
	}
	
	public override bool AttackBefore(ZALLEREX.IAction action)
	{
		ZALLEREX.Attack atack = action as ZALLEREX.Attack;
		if(atack == null)
			return false;
		
		//狙われていたら攻撃を失敗させる
		foreach(IActor obj in atack.targetList)
		{
			if(obj == targetActor)
			{
				return false;
			}
		}
		
		//攻撃対象が居なかった時
		if(atack.targetList.Count == 0)
		{
			return false;
		}

		if(UnityEngine.Random.value<addValue/100.0f)
			atack.SetSendBack(targetActor);
		return false;

	}
}
