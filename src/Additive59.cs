/// <summary>
/// Raises AGGRO by addValue plus 90 and keeps the sum, so Remove subtracts exactly that amount and
/// then clears it.
/// </summary>
public class Additive59 : Additive
{
    private int _value;
    public Additive59()
    {
    }
    public override void Add()
    {
        _value = addValue + 90;
        targetActor.additive.AGGRO += _value;
    }
    public override void Remove()
    {
        targetActor.additive.AGGRO -= _value;
        _value = 0;
    }
}
