/// <summary>
/// With trigerTurnBefore set, Run deals addValue percent of HP_MAX as damage, unless
/// POISON_DEFENCE_RATE resists it in Add. All instances share one effect object, additiveEff22. It
/// is made by the first instance and destroyed by Remove once no Additive22 remains on the actor.
/// </summary>
public class Additive22 :Additive
{
    private int _value;

    public Additive22()
    {
        isDebuff = true;
    }

    public override void Add()
    {
        trigerTurnBefore = true;
        isDebuff = true;

        // A resist clears addList, shows the defence talk and returns before any effect object is
        // made.
        if ((int)targetActor.additive.POISON_DEFENCE_RATE > UnityEngine.Random.value * 100.0f)
        {
            addList = false;
            targetActor.ShowTalk(ZALLEREX.TalkBoxManager.GetPoisonDefence());
            return;
        }

        if (targetActor.additiveEff22 == null)
        {
            targetActor.additiveEff22 = targetActor.MakeEffectFX("e_9013");
            targetActor.additiveEff22.transform.parent = targetActor.transform;
        }
    }

    public override void Remove()
    {
        // Counting the remaining Additive22 instances keeps the shared effect while other stacks
        // still exist.
        if (targetActor.additive.FindAdditives<Additive22>().Count <= 0 && targetActor.additiveEff22 != null)
        {
            UnityEngine.Object.Destroy(targetActor.additiveEff22.gameObject);
            targetActor.additiveEff22 = null;
        }
    }

    public override void Run()
    {
        if(addCategory == 3 && !(addRate > UnityEngine.Random.value*100.0f))
            return;
        
        // Example: HP_MAX 2000 and addValue 5 deal 100 per run.
        _value = (int)(targetActor.HP_MAX * addValue * 0.01f);
        targetActor.ChangeHp( -_value );
        targetActor.MakeHudDamage( _value );
    }
}
