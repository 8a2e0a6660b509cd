/*
 * Shows a page by activating it and fading its alpha from 0.1 to 1 over 0.1 seconds; Off hides it
 * at once.
 */
using UnityEngine;

public class TutorialContent : MonoBehaviour
{
	public void On()
	{
		this.gameObject.SetActive(true);
		var tweenAlphaComponent = TweenAlpha.Begin(gameObject, 0.1f, 1);
		tweenAlphaComponent.from = 0.1f;
	}
	public void Off()
	{
		this.gameObject.SetActive(false);
	}

}
