/// <summary>
/// Slows SP_SPEED by addValue percent of SP_SPEED_BASE. For example, base 200 with addValue 30
/// subtracts 60, which Remove adds back.
/// </summary>
public class Additive72 : Additive
{
    private int _value;
    public Additive72()
    {
        this.isDebuff = true;
    }
    public override void Add()
    {
        this.isDebuff = true;
        this._value = (int)((float)targetActor.SP_SPEED_BASE * addValue * 0.01f);
        targetActor.additive.SP_SPEED -= this._value;
    }
    public override void Remove()
    {
        targetActor.additive.SP_SPEED += this._value;
    }
    public override void Run()
    {
    }
}
