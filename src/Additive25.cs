/// <summary>
/// Adds one to CanAttack unless CANTATTACK_DEFENCE_RATE resists. All instances share one effect
/// object, additiveEff25. Remove counts down, clamps at 0 and destroys the effect when the count
/// reaches 0.
/// </summary>
public class Additive25 :Additive
{
	public Additive25()
	{
		isDebuff = true;
	}
	
	public override void Add()
	{
		isDebuff = true;

		//攻撃不能耐性
		if((int)targetActor.additive.CANTATTACK_DEFENCE_RATE > UnityEngine.Random.value*100.0f)
		{
			// A resisted application clears addList and returns before touching CanAttack or
			// creating the effect.
			addList = false;
			targetActor.ShowTalk(ZALLEREX.TalkBoxManager.GetCantAttackDefence());
			return;
		}

		if(targetActor.additiveEff25 == null)
		{
			targetActor.additiveEff25 = targetActor.MakeEffectFX("e_9011");
			targetActor.additiveEff25.transform.parent = targetActor.transform;
		}
		
		++targetActor.additive.CanAttack;
	}
	
	public override void Remove()
	{
		--targetActor.additive.CanAttack;
		// The clamp keeps CanAttack from going below 0 if Remove runs more often than Add.
		if(targetActor.additive.CanAttack <= 0)
		{
			targetActor.additive.CanAttack = 0;
			if(targetActor.additiveEff25 != null)
			{
				UnityEngine.Object.Destroy(targetActor.additiveEff25.gameObject);
				targetActor.additiveEff25 = null;
			}
		}
	}
}
