/// <summary>
/// Add fixes a per-run damage of addValue percent of lastDamage and adds it to BLEEDING, unless
/// BLEEDING_DEFENCE_RATE resists. Run deals that amount. Remove subtracts it again, clamps BLEEDING
/// at 0 and then destroys the shared additiveEff23.
/// </summary>
public class Additive23 :Additive
{
    int _value;

    public Additive23()
    {
        isDebuff = true;
    }

    public override void Add()
    {
        isDebuff = true;
        trigerTurnBefore = true;

        //出血耐性
        if ((int)targetActor.additive.BLEEDING_DEFENCE_RATE > UnityEngine.Random.value * 100.0f)
        {
            addList = false;
            targetActor.ShowTalk(ZALLEREX.TalkBoxManager.GetBleedingDefence());
            return;
        }
        // Example: lastDamage 400 and addValue 25 give 100 per run. The amount is fixed at Add
        // time and does not follow later damage.
        _value = (int)(targetActor.lastDamage * addValue * 0.01f);
        targetActor.additive.BLEEDING += (SecInt)_value;

        if (targetActor.additiveEff23 == null)
        {
            targetActor.additiveEff23 = targetActor.MakeEffectFX("e_9014");
            targetActor.additiveEff23.transform.parent = targetActor.transform;
        }
    }

    public override void Remove()
    {
        targetActor.additive.BLEEDING -= _value;
        // The effect object is destroyed only at zero, so it stays while other instances still add
        // to BLEEDING.
        if ((int)targetActor.additive.BLEEDING <= 0)
        {
            targetActor.additive.BLEEDING = (SecInt)0;
            if (targetActor.additiveEff23 != null)
            {
                UnityEngine.Object.Destroy(targetActor.additiveEff23.gameObject);
                targetActor.additiveEff23 = null;
            }
        }
    }

    //起動
    public override void Run()
    {
        // Unlike Additive22's Run, there is no addRate roll here.
        targetActor.ChangeHp(-_value);
        targetActor.MakeHudDamage(_value);
    }
}
