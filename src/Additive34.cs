/// <summary>
/// Adds addValue to COUNT_RATE and keeps it in _value, so Remove subtracts what was added even if
/// addValue changes later.
/// </summary>
public class Additive34:Additive
{
	int _value;
	
	public Additive34()
	{
	}
	
	public override void Add()
	{
		isBuff = true;
		_value = addValue;
        targetActor.additive.COUNT_RATE += (SecInt)_value;
    }
	
	public override void Remove()
	{
        targetActor.additive.COUNT_RATE -= (SecInt)_value;
        _value = 0;
	}
}
