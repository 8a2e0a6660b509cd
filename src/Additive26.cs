/// <summary>
/// Adds one to CanSkill unless CANTSKILL_DEFENCE_RATE resists. All instances share one effect
/// object, additiveEff26. Remove counts down, clamps at 0 and destroys the effect when the count
/// reaches 0.
/// </summary>
public class Additive26 :Additive
{
	public Additive26()
	{
		isDebuff = true;
	}
	
	public override void Add()
	{
		isDebuff = true;

		//技不能耐性
		if((int)targetActor.additive.CANTSKILL_DEFENCE_RATE > UnityEngine.Random.value*100.0f)
		{
			// A resisted application clears addList and returns before touching CanSkill or
			// creating the effect.
			addList = false;
			targetActor.ShowTalk(ZALLEREX.TalkBoxManager.GetCantSkillDefence());
			return;
		}

		if(targetActor.additiveEff26 == null)
		{
			targetActor.additiveEff26 = targetActor.MakeEffectFX("e_9012");
			targetActor.additiveEff26.transform.parent = targetActor.transform;
		}
		
		++targetActor.additive.CanSkill;
	}
	
	public override void Remove()
	{
		--targetActor.additive.CanSkill;
		// The clamp keeps CanSkill from going below 0 if Remove runs more often than Add.
		if(targetActor.additive.CanSkill <= 0)
		{
			targetActor.additive.CanSkill = 0;
			if(targetActor.additiveEff26 != null)
			{
				UnityEngine.Object.Destroy(targetActor.additiveEff26.gameObject);
				targetActor.additiveEff26 = null;
			}
		}
	}

	public override void Run()
	{
	}
}
