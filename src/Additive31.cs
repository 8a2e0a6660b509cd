/// <summary>
/// Marked as a buff, this adds one count to DEBUFF_GUARD in Add and takes it back in Remove.
/// </summary>
public class Additive31:Additive
{
	public Additive31()
	{
	}
	
	public override void Add()
	{
		isBuff = true;
        targetActor.additive.DEBUFF_GUARD += (SecInt)1;
    }
	
	public override void Remove()
	{
        targetActor.additive.DEBUFF_GUARD -= (SecInt)1;
    }

	public override void Run()
	{
	}
}
