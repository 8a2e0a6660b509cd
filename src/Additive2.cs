/// <summary>
/// Marked as a debuff, this lowers PHYSICS_ATTACK by addValue percent of its non-additive part. It
/// stores the amount so Remove restores exactly that.
/// </summary>
public class Additive2 :Additive
{
	private int _value;

	public Additive2()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		// Example: 900 with 100 additive and addValue 25 gives 200.
		_value =  (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * addValue / 100.0f);
		targetActor.additive.PHYSICS_ATTACK -= _value;
	}

	public override void Remove()
	{
		targetActor.additive.PHYSICS_ATTACK += _value;
		_value = 0;
	}

	public override void Run()
	{
	}
}
