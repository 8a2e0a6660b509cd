/// <summary>
/// Uses addValue as a pool that soaks up an attacker's TEMP_PHYSICS_ATTACK, or its
/// TEMP_SKILL_ATTACK for physical skills. Each Apply takes what it can from the pool. Once the pool
/// is used up, Remove182 flags the effect and removes it from the actor.
/// </summary>
public class Additive182 :Additive
{
	//付与
	public Additive182()
	{
	}
	
	//付与
	public override void Add()
	{
		trigerWaveStart = true;
		isRemove = false;
	}

	public void Apply( IActor target )
	{
		// After Remove182 has run, further Apply calls do nothing, even if a caller still holds
		// this instance.
		if( isRemove ) return;

		targetActor.MakeEffectFX( "e_9015" );

		// Example: a pool of 300 against 120 leaves the pool at 180 and the attack at 0. Against
		// 500 it leaves the attack at 200 and removes the effect.
		if( target.TEMP_PHYSICS_ATTACK <= addValue )
		{
			addValue -= target.TEMP_PHYSICS_ATTACK;
			target.TEMP_PHYSICS_ATTACK = 0;
			if( addValue <= 0 )
			{
				Remove182();
			}
		}
		else
		{
			target.TEMP_PHYSICS_ATTACK -= addValue;
			addValue = 0;
			Remove182();
		}
	}
	public void Apply( IActor target, SkillInfo skill )
	{
		if( isRemove ) return;
		if( skill.h_dmg > 0 || skill.p_dmg <= 0) return; //物理系のときのみ

		targetActor.MakeEffectFX( "e_9015" );

		if( target.TEMP_SKILL_ATTACK <= addValue )
		{
			addValue -= target.TEMP_SKILL_ATTACK;
			target.TEMP_SKILL_ATTACK = 0;
			if( addValue <= 0 )
			{
				Remove182();
			}
		}
		else
		{
			target.TEMP_SKILL_ATTACK -= addValue;
			addValue = 0;
			Remove182();
		}
	}

	void Remove182()
	{
		isRemove = true;
		targetActor.additive.Remove( this );
	}
	
}
