/// <summary>
/// Marks itself a buff and adds addValue to the target's TARGETTING_HP, subtracting the same amount
/// on Remove.
/// </summary>
public class Additive60 : Additive
{
    public Additive60()
    {
    }
    public override void Add()
    {
        this.isBuff = true;
        targetActor.additive.TARGETTING_HP += addValue;
    }
    public override void Remove()
    {
        targetActor.additive.TARGETTING_HP -= addValue;
    }
    public override void Run()
    {
    }
}
