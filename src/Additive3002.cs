/// <summary>
/// Scales the actor by addValue percent; for example, 150 gives 1.5 times. BIG_MODE_CNT makes only
/// the first Add and the last Remove tween, so stacked instances don't multiply the scale.
/// </summary>
public class Additive3002 :Additive
{
	public Additive3002()
	{
	}
	
	public override void Add()
	{
		if(targetActor.additive.BIG_MODE_CNT == 0)
			TweenScale.Begin(targetActor.gameObject, 1.0f, targetActor.transform.localScale * (addValue * 0.01f));
		targetActor.additive.BIG_MODE_CNT++;
	}

	public override void Remove()
	{
		targetActor.additive.BIG_MODE_CNT--;
		if(targetActor.additive.BIG_MODE_CNT == 0)
			TweenScale.Begin(targetActor.gameObject, 1.0f, targetActor.transform.localScale/(addValue * 0.01f));
	}
}
