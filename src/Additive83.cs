/// <summary>
/// A debuff that lowers HIT_RATE by addValue percent of its non-additive part. For example,
/// HIT_RATE 90 with additive -10 and addValue 10 subtracts 10.
/// </summary>
public class Additive83 : Additive
{
    private int _value;
    public Additive83()
    {
        this.isDebuff = true;
    }
    public override void Add()
    {
        this.isDebuff = true;
        this._value = (int)(((float)targetActor.HIT_RATE - (int)targetActor.additive.HIT_RATE) * addValue / 100f);
        targetActor.additive.HIT_RATE -= this._value;
    }
    public override void Remove()
    {
        targetActor.additive.HIT_RATE += this._value;
        _value = 0;
    }
    public override void Run()
    {
    }
}
