/// <summary>
/// Adds addValue to the target's BLEEDING_AGGRO on Add and subtracts the same amount on Remove.
/// </summary>
public class Additive58 : Additive
{
    public Additive58()
    {
    }
    public override void Add()
    {
        targetActor.additive.BLEEDING_AGGRO += this.addValue;
    }
    public override void Remove()
    {
        targetActor.additive.BLEEDING_AGGRO -= this.addValue;
    }
    public override void Run()
    {
    }
}
