/// <summary>
/// Turns the target into a frog: it sets ATTACK_TYPE and RANGE to 1, scales HP_MAX and
/// INCREASE_STAT by addValue percent, shrinks the model to 0.6 and increments CanSkill. The
/// previous attack type and range are saved in fields, and Remove restores them and reverses each
/// scaling by division.
/// </summary>
public class Additive70 : Additive
{
    private int _attackType;
    private int _range;
    public Additive70()
    {
        isDebuff = true;
    }
    public override void Add()
    {
        isDebuff = true;
        // A second application does not stack; it only lengthens the existing one's addTurn.
        Additive70 additive = targetActor.additive.FindAdditive<Additive70>();
        if (additive != null)
        {
            this.addList = false;
            additive.addTurn += addTurn;
            return;
        }
        _attackType = targetActor.ATTACK_TYPE;
        _range = targetActor.RANGE;
        targetActor.ATTACK_TYPE = 1;
        targetActor.RANGE = 1;
        // For example, HP_MAX 1000 with addValue 50 becomes 500, and Remove divides by 0.5 to get
        // 1000.
        targetActor.HP_MAX = (int)((float)targetActor.HP_MAX * (addValue * 0.01f));
        targetActor.HP = targetActor.HP;
        targetActor.MakeEffectFX("e_10308");
        targetActor.additive.CanSkill++;
        targetActor.avatar.makeAvatar("frog");
        targetActor.additive.INCREASE_STAT *= (addValue * 0.01f);
        targetActor.transform.localScale = targetActor.transform.localScale * 0.6f;
    }
    public override void Remove()
    {
        targetActor.MakeEffectFX("e_10308");
        targetActor.ATTACK_TYPE = _attackType;
        targetActor.RANGE = _range;
        targetActor.HP_MAX = (int)((float)targetActor.HP_MAX / (addValue * 0.01f));
        targetActor.HP = targetActor.HP;
        targetActor.additive.CanSkill--;
        targetActor.avatar.makeAvatar(targetActor.avaid);
        targetActor.additive.INCREASE_STAT /= (addValue * 0.01f);
        targetActor.transform.localScale = targetActor.transform.localScale / 0.6f;
    }
}
