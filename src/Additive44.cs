/// <summary>
/// Adds addValue percent of PHYSICS_DEF_BASE to TIRED_PHYSICS_DEF and stores the amount, so Remove
/// subtracts exactly what was added.
/// </summary>
public class Additive44:Additive
{
	int _value;
	public Additive44(){}

	public override void Add()
	{
		_value = (int)(targetActor.PHYSICS_DEF_BASE * addValue * 0.01f);
        targetActor.additive.TIRED_PHYSICS_DEF += (SecInt)_value;
    }
	public override void Remove()
	{
        targetActor.additive.TIRED_PHYSICS_DEF -= (SecInt)_value;
    }
	public override void Run(){}
}
