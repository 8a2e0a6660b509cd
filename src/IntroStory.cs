/*
 * Starts the scene with background music, then loads the village level when the animation
 * completes or Exit is called.
 */
using UnityEngine;

public class IntroStory : SceneManager
{
	// Use this for initialization
	void Start ()
	{
		InitScene ();

		ESoundManager.Instance.PlayBgm ("bgm_8");
	}

	private void CompleteAni (UITweener tween)
	{
		StartCoroutine (SceneChanger.LoadLevel (this, "village"));
	}

	private void Exit ()
	{
		CompleteAni (null);
	}
   
}
