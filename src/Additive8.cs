/// <summary>
/// A buff that adds the flat addValue to EVA_RATE. Remove subtracts it again, so a paired Add and
/// Remove leave EVA_RATE as it was.
/// </summary>
public class Additive8 : Additive
{
    public Additive8()
    {
    }
    public override void Add()
    {
        this.isBuff = true;
        targetActor.additive.EVA_RATE = (int)(float)targetActor.additive.EVA_RATE + this.addValue;
    }
    public override void Remove()
    {
        targetActor.additive.EVA_RATE = (int)(float)targetActor.additive.EVA_RATE - this.addValue;
    }
}
