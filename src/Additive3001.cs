/// <summary>
/// Scales the actor by addValue percent and adds PHYSICS_DEF. BIG_MODE_CNT counts stacks, so the
/// scale tween runs only on the first Add and on the Remove that brings the count back to 0.
/// </summary>
public class Additive3001 :Additive
{
	int _value;

	public Additive3001()
	{
	}
	
	public override void Add()
	{
		if(targetActor.additive.BIG_MODE_CNT == 0)
			TweenScale.Begin(targetActor.gameObject, 1.0f, targetActor.transform.localScale * (addValue * 0.01f));
		
		// The bonus is 100 times PHYSICS_DEF_BASE (10000 * 0.01) and does not depend on addValue.
		_value = (int)(targetActor.PHYSICS_DEF_BASE * 10000.0f * 0.01f);
		targetActor.additive.PHYSICS_DEF += _value;

		targetActor.additive.BIG_MODE_CNT++;
	}
	
	public override void Remove()
	{
		targetActor.additive.BIG_MODE_CNT--;
		if(targetActor.additive.BIG_MODE_CNT == 0)
			TweenScale.Begin(targetActor.gameObject, 1.0f, targetActor.transform.localScale/(addValue * 0.01f));
		
		targetActor.additive.PHYSICS_DEF -= _value;
	}
}
