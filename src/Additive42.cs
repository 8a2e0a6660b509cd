/// <summary>
/// Adds addValue to TIRED_CRI_RATE and subtracts addValue again in Remove, so addValue must stay
/// fixed in between.
/// </summary>
public class Additive42:Additive
{
	public Additive42(){}

	public override void Add()
	{
        targetActor.additive.TIRED_CRI_RATE += (SecInt)addValue;
    }
	public override void Remove()
	{
        targetActor.additive.TIRED_CRI_RATE -= (SecInt)addValue;
	}
	public override void Run(){}
}
