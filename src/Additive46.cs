/// <summary>
/// Lowers TIRED_AGGRO by addValue in Add and raises it back by addValue in Remove.
/// </summary>
public class Additive46:Additive
{
	public Additive46(){}
	
	public override void Add()
	{
        targetActor.additive.TIRED_AGGRO -= (SecInt)addValue;
    }
	
	public override void Remove()
	{
        targetActor.additive.TIRED_AGGRO += (SecInt)addValue;
    }

	public override void Run(){}
}
