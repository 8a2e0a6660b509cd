/// <summary>
/// Holds two stat effects. Additive180 grants SP once in Add when target and applier have different
/// avaid values. Additive181 raises PHYSICS_ATTACK, SKILL_ATTACK and PHYSICS_DEF, lowers TP_SPEED
/// and tweens the model's scale. It keeps each amount so Remove can take off exactly what Add
/// applied.
/// </summary>
public class Additive180:Additive
{
	//付与
	public Additive180(){ }
	
	//付与
	public override void Add()
	{
		// No SP is given when the effect lands on an actor with the same avaid as its applier,
		// which includes applying it to oneself.
		if(targetActor.avaid != attacker.avaid)
		{
			targetActor.SP += (int)(100.0f * addValue * 0.01f);
		}
	}
	
}

public class Additive181:Additive
{
    /// <summary>
    /// Amounts applied in Add, kept so Remove subtracts the same values even if the base stats
    /// change in between.
    /// </summary>
    private int _value1;
    private int _value2;
    private int _value3;
    private int _value4;

    //付与
    public Additive181() { }

    //付与
    public override void Add()
    {
        // The percent is taken of the stat minus its current additive part, so other bonuses don't
        // compound. Example: PHYSICS_ATTACK 1200 with 200 additive and addValue 50 gives 500.
        _value1 = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * addValue / 100.0f);
        targetActor.additive.PHYSICS_ATTACK += _value1;

        _value2 = (int)((targetActor.SKILL_ATTACK - targetActor.additive.SKILL_ATTACK) * addValue / 100.0f);
        targetActor.additive.SKILL_ATTACK += _value2;

        _value3 = (int)((targetActor.PHYSICS_DEF - targetActor.additive.PHYSICS_DEF) * addValue / 100.0f);
        targetActor.additive.PHYSICS_DEF += _value3;

        // This amount is a percent of TP_SPEED_BASE, not of the current TP_SPEED.
        _value4 = (int)(targetActor.TP_SPEED_BASE * addValue / 100.0f);
        targetActor.additive.TP_SPEED -= _value4;

        TweenScale.Begin(targetActor.gameObject, 1, targetActor.transform.localScale * 1.25f);
    }

    //削除
    public override void Remove()
    {
        // TP_SPEED is restored here along with the other stats.
        targetActor.additive.PHYSICS_ATTACK -= _value1;
        targetActor.additive.SKILL_ATTACK -= _value2;
        targetActor.additive.PHYSICS_DEF -= _value3;
        targetActor.additive.TP_SPEED += _value4;

        _value1 = 0;
        _value2 = 0;
        _value3 = 0;
        _value4 = 0;

        TweenScale.Begin(targetActor.gameObject, 1, targetActor.transform.localScale / 1.5f);
    }

    //付与
    public override void Run()
    {
    }
}
