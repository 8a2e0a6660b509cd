/// <summary>
/// Marked as a debuff, this lowers PHYSICS_DEF by addValue percent of PHYSICS_DEF_BASE and Remove
/// restores it. Example: base 400 and addValue 15 give 60.
/// </summary>
public class Additive5:Additive
{
	private int _value;

	public Additive5()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		_value = (int)(targetActor.PHYSICS_DEF_BASE*addValue/100.0f);
		targetActor.additive.PHYSICS_DEF -= _value;
	}

	public override void Remove()
	{
		targetActor.additive.PHYSICS_DEF += _value;
		_value = 0;
	}

	public override void Run()
	{
	}
}
