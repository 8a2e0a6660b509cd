/// <summary>
/// Adds addValue to SPLASH_VERTICAL_RATE. Remove subtracts addValue directly, so addValue must not
/// change while the effect is applied.
/// </summary>
public class Additive36:Additive
{
	public Additive36()
	{
	}
	
	public override void Add()
	{
        targetActor.additive.SPLASH_VERTICAL_RATE += (SecInt)addValue;
    }

	public override void Remove()
	{
        targetActor.additive.SPLASH_VERTICAL_RATE -= (SecInt)addValue;
    }

	public override void Run()
	{
	}
}
