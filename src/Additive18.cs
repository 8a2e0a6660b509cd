/// <summary>
/// With trigerTurnBefore set in Add, Run heals the actor by addValue percent of the applier's
/// HEAL_POWER, passed through the target's ModifyHealDamage. A negative result is shown as damage
/// instead.
/// </summary>
public class Additive18 :Additive
{
	//付与
	public Additive18()
	{
	}
	
	//付与
	public override void Add()
	{
		trigerTurnBefore = true;
	}

	//付与
	public override void Remove()
	{
	}

	public override void Run()
	{
		if(addCategory == 3 && !(addRate > UnityEngine.Random.value*100.0f))
			return;
		
		// Example: HEAL_POWER 500 and addValue 20 give 100 before modification.
		int heal = (int)(attacker.HEAL_POWER * addValue * 0.01f);
		heal = targetActor.additive.ModifyHealDamage( heal );
		
		targetActor.ChangeHp( heal );
		if( heal >= 0 )
		{
			targetActor.MakeHudHeal( heal );
		}
		else
		{
			targetActor.MakeHudDamage( heal );
		}
	}
}
