/// <summary>
/// Marked as a buff, this adds addValue percent of PHYSICS_DEF_BASE to PHYSICS_DEF and Remove
/// undoes it. Example: base 300 and addValue 20 give 60.
/// </summary>
public class Additive4:Additive
{
	int _value;

	public Additive4()
	{
	}
	
	public override void Add()
	{
		isBuff = true;
		_value = (int)(targetActor.PHYSICS_DEF_BASE * addValue * 0.01f);
		targetActor.additive.PHYSICS_DEF += _value;
	}
	
	public override void Remove()
	{
		targetActor.additive.PHYSICS_DEF -= _value;
		_value = 0;
	}

	public override void Run()
	{
	}
}
