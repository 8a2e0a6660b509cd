/// <summary>
/// A debuff that subtracts the flat addValue from EVA_RATE. Remove adds it back, so a paired Add
/// and Remove leave EVA_RATE unchanged.
/// </summary>
public class Additive9 : Additive
{
    public Additive9()
    {
    }
    public override void Add()
    {
        this.isDebuff = true;
        targetActor.additive.EVA_RATE = (int)(float)targetActor.additive.EVA_RATE - this.addValue;
    }
    public override void Remove()
    {
        targetActor.additive.EVA_RATE = (int)(float)targetActor.additive.EVA_RATE + this.addValue;
    }
}
