/// <summary>
/// Calls RemoveAllDeBuff on the actor within Add, then clears addList.
/// </summary>
public class Additive28 :Additive
{
	//付与
	public Additive28()
	{
	}
	
	//付与
	public override void Add()
	{
		targetActor.additive.RemoveAllDeBuff();
		addList = false;
	}
}
