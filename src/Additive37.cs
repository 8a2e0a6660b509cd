/// <summary>
/// Sets, rather than adds, DOUBLE_ATTACK_RATE to addValue and DOUBLE_ATTACK_COUNT to addTurn.
/// Remove zeroes both, so overlapping instances overwrite each other.
/// </summary>
public class Additive37:Additive
{
	public Additive37()
	{ }
	
	public override void Add()
	{
        targetActor.additive.DOUBLE_ATTACK_RATE = (SecInt)addValue;
        targetActor.additive.DOUBLE_ATTACK_COUNT = (SecInt)addTurn;
    }

    public override void Remove()
	{
        targetActor.additive.DOUBLE_ATTACK_RATE = (SecInt)0;
        targetActor.additive.DOUBLE_ATTACK_COUNT = (SecInt)0;
    }
	
}
