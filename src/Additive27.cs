/// <summary>
/// Calls RemoveAllBuff on the actor within Add, then clears addList.
/// </summary>
public class Additive27 :Additive
{
	//付与
	public Additive27()
	{
	}
	
	//付与
	public override void Add()
	{
		targetActor.additive.RemoveAllBuff();
		addList = false;
	}
}
