/// <summary>
/// Marked as a buff, this uses addValue as a pool that soaks up an attacker's TEMP_PHYSICS_ATTACK,
/// or its TEMP_SKILL_ATTACK for physical skills. Each Apply plays an effect chosen by
/// GlobalPlacement's isBossRaid flag. Once the pool is used up, Remove35 flags the effect and
/// removes it from the actor.
/// </summary>
public class Additive35:Additive
{
	public Additive35()
	{
	}
	
	public override void Add()
	{
		isBuff = true;
		isRemove = false;
	}
	
	public void Apply( IActor target )
	{
		// After Remove35 has run, further Apply calls do nothing, even if a caller still holds
		// this instance.
		if( isRemove ) return;
		
		if(!GlobalPlacement.Instance().isBossRaid)
        {
            targetActor.MakeEffectFX("e_9015");
        }
        else
        {
            targetActor.MakeEffectFX("e_9015_b");
        }
		
		// Example: a pool of 80 against 80 soaks all of it, leaving the pool at 0 and removing the
		// effect. Against 100, the attack keeps 20.
		if( target.TEMP_PHYSICS_ATTACK <= addValue )
		{
			addValue -= target.TEMP_PHYSICS_ATTACK;
			target.TEMP_PHYSICS_ATTACK = 0;
			if( addValue <= 0 )
			{
				Remove35();
			}
		}
		else
		{
			target.TEMP_PHYSICS_ATTACK -= addValue;
			addValue = 0;
			Remove35();
		}
	}
	
	public void Apply( IActor target, SkillInfo skill )
	{
		if( isRemove ) return;
		if( skill.h_dmg > 0 || skill.p_dmg <= 0) return; //物理系のときのみ

        if(!GlobalPlacement.Instance().isBossRaid)
        {
            targetActor.MakeEffectFX("e_9015");
        }
        else
        {
            targetActor.MakeEffectFX("e_9015_b");
        }

        if( target.TEMP_SKILL_ATTACK <= addValue )
		{
			addValue -= target.TEMP_SKILL_ATTACK;
			target.TEMP_SKILL_ATTACK = 0;
			if( addValue <= 0 )
			{
				Remove35();
			}
		}
		else
		{
			target.TEMP_SKILL_ATTACK -= addValue;
			addValue = 0;
			Remove35();
		}
	}

	void Remove35()
	{
		isRemove = true;
		targetActor.additive.Remove( this );
	}
}
