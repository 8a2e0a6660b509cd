/// <summary>
/// Adds addValue to SPLASH_HORIZEN_RATE and stores it in _value, so Remove takes away exactly the
/// added amount and then resets the store.
/// </summary>
public class Additive38:Additive
{
	int _value;
	
	public Additive38()
	{ }
	
	public override void Add()
	{
		_value = addValue;
        targetActor.additive.SPLASH_HORIZEN_RATE += (SecInt)_value;
    }
	
	public override void Remove()
	{
        targetActor.additive.SPLASH_HORIZEN_RATE -= (SecInt)_value;
        _value = 0;
	}

	public override void Run()
	{ }
}
