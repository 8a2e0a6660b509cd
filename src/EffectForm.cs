/*
 * Each frame, once the sprite animation has stopped, raises Onfinished and destroys the effect
 * object. SetLocation does nothing.
 */
using UnityEngine;

public class EffectForm : MonoBehaviour {

	public Finished Onfinished;
	public UISpriteAnimation animationForLength;

	public delegate void Finished(EffectForm eff);

	public void SetLocation(IActor target)
	{
	}


	// Update is called once per frame
	void Update () {
		if(!animationForLength.isPlaying)
		{
			if(Onfinished != null) 
			{
				Onfinished(this);
			}
			Destroy (gameObject);
		}
	}
}
