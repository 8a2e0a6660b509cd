/// <summary>
/// Add does nothing. The static GetDrainValue returns 0 unless its rate roll passes, and otherwise
/// returns addValue percent of drain.
/// </summary>
public class Additive39:Additive
{
	public Additive39(){ }
	
	public override void Add()
	{
	}

	public static int GetDrainValue(int rate, int addValue, int drain)
	{
		if(!(rate > UnityEngine.Random.value*100.0f))
			return 0;
		
		return (int)(drain * addValue * 0.01f);
	}
	
}
