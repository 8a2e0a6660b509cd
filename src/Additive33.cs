/// <summary>
/// With trigerDamagedAfter set, Run deals addValue percent of lastDamage back to lastAttacker, at
/// least 1.
/// </summary>
public class Additive33:Additive
{
	//付与
	public Additive33()
	{ }

	//付与
	public override void Add()
	{
		isBuff = true;
		trigerDamagedAfter = true;
	}

	//付与
	public override void Run()
	{
		if(addCategory == 3 && !(addRate > UnityEngine.Random.value*100.0f))
			return;
		
		// Example: lastDamage 50 and addValue 1 give 0.5, which truncates to 0 and is then raised
		// to 1.
		int dmg = UnityEngine.Mathf.Max(1, (int)(targetActor.lastDamage * addValue / 100.0f) );

		targetActor.lastAttacker.ChangeHp( -dmg );
		targetActor.lastAttacker.MakeHudDamage( dmg );
	}
}
