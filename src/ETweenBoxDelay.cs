/*
 * Hides the target box, waits the delay in scaled game time, then reactivates the box, runs its
 * tweens and destroys this helper object.
 */
using UnityEngine;
using System.Collections;

public class ETweenBoxDelay : MonoBehaviour 
{
	public ETweenBox target;
	public float delay;

	public void Run () 
	{
		StartCoroutine (setDelay ());
	}
	private IEnumerator setDelay()
	{
		target.gameObject.SetActive (false);
		yield return new WaitForSeconds (delay);
		
		target.gameObject.SetActive (true);
		target.RunIgnoreDelay ();
		Destroy (gameObject);
	}
}
