public class Additive2302 :Additive
{
	int _value;
	
	public Additive2302()
	{
	}

	public override void Add()
	{
		isBuff = true;
		// Uses the base heal power, and lowers HEAL_POWER even though it is marked as a buff.
		_value = (int)(targetActor.HEAL_POWER_BASE * addValue * 0.01f);
        targetActor.additive.HEAL_POWER -= (SecInt)_value;
    }

	public override void Remove()
	{
        targetActor.additive.HEAL_POWER += (SecInt)_value;
        _value = 0;
    }
}
