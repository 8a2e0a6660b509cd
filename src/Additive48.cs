/// <summary>
/// With trigerEva set, Run adds a new effect built by Additive.GetAdditive with first argument 1,
/// passing on addTurn, addValue and addRate.
/// </summary>
public class Additive48:Additive
{
	//付与
	public Additive48()
	{
	}
	
	//付与
	public override void Add()
	{
		trigerEva = true;
	}

	public override void Run()
	{
		if(addCategory == 3 && !(addRate > UnityEngine.Random.value*100.0f))
			return;
		
		targetActor.additive.Add( Additive.GetAdditive(1,addTurn,addValue,1,addRate,targetActor,attacker,true));
	}
}
