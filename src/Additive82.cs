/// <summary>
/// Raises HIT_RATE by addValue percent of its non-additive part. For example, HIT_RATE 110 with
/// additive 10 and addValue 20 adds 20.
/// </summary>
public class Additive82 : Additive
{
    private int _value;
    public Additive82()
    {
    }
    public override void Add()
    {
        isBuff = true;
        this._value = (int)(((float)targetActor.HIT_RATE - (int)targetActor.additive.HIT_RATE) * addValue / 100f);
        targetActor.additive.HIT_RATE += _value;
    }
    public override void Remove()
    {
        targetActor.additive.HIT_RATE -= _value;
        _value = 0;
    }
    public override void Run()
    {
    }
}
