/// <summary>
/// Adds one to both DEBUFF_GUARD and ABS_GUARD in Add and takes one from each in Remove.
/// Overlapping instances therefore stack by count.
/// </summary>
public class Additive32:Additive
{
	public Additive32()
	{
	}
	
	public override void Add()
	{
		isBuff = true;
        targetActor.additive.DEBUFF_GUARD += (SecInt)1;
        targetActor.additive.ABS_GUARD += (SecInt)1;
    }
	
	public override void Remove()
	{
        targetActor.additive.DEBUFF_GUARD -= (SecInt)1;
        targetActor.additive.ABS_GUARD -= (SecInt)1;
    }

	public override void Run()
	{
	}
}
