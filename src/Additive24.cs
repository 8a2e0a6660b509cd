/// <summary>
/// Adds one to CanTurn unless CANTTURN_DEFENCE_RATE resists. All instances share one effect object,
/// additiveEff24. Remove counts down, clamps at 0 and destroys the effect when the count reaches 0.
/// </summary>
public class Additive24 :Additive
{
	public Additive24()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;

		//行動不能耐性
		if((int)targetActor.additive.CANTTURN_DEFENCE_RATE > UnityEngine.Random.value*100.0f)
		{
			// A resisted application clears addList and returns before touching CanTurn or
			// creating the effect.
			addList = false;
			targetActor.ShowTalk(ZALLEREX.TalkBoxManager.GetCantTurnDefence());
			return;
		}

		if(targetActor.additiveEff24 == null)
		{
			targetActor.additiveEff24 = targetActor.MakeEffectFX("e_9010");
			targetActor.additiveEff24.transform.parent = targetActor.transform;
		}
		
		++targetActor.additive.CanTurn;
	}

	public override void Remove()
	{
		--targetActor.additive.CanTurn;
		// The clamp keeps CanTurn from going below 0 if Remove is called more often than Add.
		if(targetActor.additive.CanTurn <= 0)
		{
			targetActor.additive.CanTurn = 0;
			if(targetActor.additiveEff24 != null)
			{
				UnityEngine.Object.Destroy(targetActor.additiveEff24.gameObject);
				targetActor.additiveEff24 = null;
			}
		}
	}

	public override void Run()
	{
	}
}
