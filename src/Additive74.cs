/// <summary>
/// Lowers TP_SPEED by the flat addValue rather than a percentage, and adds the same amount back on
/// Remove.
/// </summary>
public class Additive74 : Additive
{
    public Additive74()
    {
        this.isDebuff = true;
    }
    public override void Add()
    {
        this.isDebuff = true;
        targetActor.additive.TP_SPEED -= this.addValue;
    }
    public override void Remove()
    {
        targetActor.additive.TP_SPEED += this.addValue;
    }
    public override void Run()
    {
    }
}
