/// <summary>
/// Lowers TP_SPEED by addValue percent of TP_SPEED_BASE. It stores the amount, so Remove restores
/// exactly that and then resets it to 0.
/// </summary>
public class Additive75 : Additive
{
    private int _value;
    public Additive75()
    {
        isDebuff = true;
    }
    public override void Add()
    {
        isDebuff = true;
        _value = (int)((float)targetActor.TP_SPEED_BASE * addValue / 100f);
        targetActor.additive.TP_SPEED -= _value;
    }
    public override void Remove()
    {
        targetActor.additive.TP_SPEED += _value;
        _value = 0;
    }
}
