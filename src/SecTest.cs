/*
 * Logs round trips through SecInt and SecFloat: zero, a set value, and a value changed by
 * arithmetic on the decoded number and then stored again.
 */
using UnityEngine;

public class SecTest : MonoBehaviour
{
	void Start ()
	{
		SecInt coin = 0;
		int i = (int) coin;
		Debug.Log (i);

		coin = 100;
		i = (int) coin;
		Debug.Log (i);

		coin = (SecInt)((int)coin + 30); //(int)coin 즉, coin을 정수 100으로 간주해준다.
		i = (int) coin;
		Debug.Log (i);	

		SecFloat coinFloat = 0;
		float f = (float) coinFloat;
		Debug.Log (f);		
		
		coinFloat = 100.5f;
		f = (float) coinFloat;
		Debug.Log (f);	
		
		coinFloat = (SecFloat)((float)coinFloat + 30.568f);
		f = (float) coinFloat;
		Debug.Log (f);			
	}
	
	void Update ()
	{
	
	}
}
