/// <summary>
/// Knocks the target out of battle: marks it outed, drops its HP to zero and shows a talk line.
/// </summary>
public class Additive65 : Additive
{
    public Additive65()
    {
    }
    public override void Add()
    {
        targetActor.isOuted = true;
        targetActor.ChangeHp(-targetActor.HP);
        targetActor.ShowTalk(ZALLEREX.TalkBoxManager.GetOut());
    }
}
