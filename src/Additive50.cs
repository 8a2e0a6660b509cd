/// <summary>
/// With trigerCri set, Run adds a new effect from Additive.GetAdditive with first argument 13,
/// passing 100 where Additive48 passes addRate. The addRate roll gates it only when addCategory is
/// 3.
/// </summary>
public class Additive50 :Additive
{
	//付与
	public Additive50()
	{
	}
	
	//付与
	public override void Add()
	{
		trigerCri = true;
	}
	
	//削除
	public override void Remove()
	{
	}
	
	public override void Run()
	{
		if(addCategory == 3 && !(addRate > UnityEngine.Random.value*100.0f))
			return;
		
		targetActor.additive.Add( Additive.GetAdditive(13,addTurn,addValue,1,100,targetActor,attacker,true));
	}
}
