public class Additive2302 :Additive
{
	int _value;
	
	public Additive2302()
	{
	}

	public override void Add()
	{
		isBuff = true;
		// The bonus is a percent of HEAL_POWER_BASE, as in Additive111.
		_value = (int)(targetActor.HEAL_POWER_BASE * addValue * 0.01f);
        targetActor.additive.HEAL_POWER += (SecInt)_value;
    }

	public override void Remove()
	{
        targetActor.additive.HEAL_POWER -= (SecInt)_value;
        _value = 0;
    }
}
