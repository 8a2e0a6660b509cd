/*
 * Plays a skill cut-in on main's skillScreenEff sprite. It slides from x -640 to 0 while fading in
 * over 0.1 s, holds for 1 s, then slides to 640 while fading out. It then hides and calls
 * onSkillEffFinished once. Each stage starts from the onFinished callback of the previous position
 * tween, so the fades follow the slides without callbacks of their own.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class ScreenEffectManager 
	{
		public delegate void skillEffFinished();
		
		private BattleMain _main;
		
		public skillEffFinished onSkillEffFinished;
			
		private UISprite _chapter;
		
		public ScreenEffectManager( BattleMain main )
		{
			_main = main;
		}
		
		public void ShowSkillEff( SkillButton skill )
		{
			_chapter = _main.skillScreenEff;
			_chapter.alpha = 0;
			_chapter.gameObject.SetActive(true);
			// Starts off screen to the left at alpha 0 so the slide and the fade begin together.
			_chapter.gameObject.transform.localPosition = new Vector3(-640, 0, _chapter.gameObject.transform.localPosition.z);
			
			UITweener tween = TweenPosition.Begin(_chapter.gameObject, 0.1f, new Vector3(0, 0, _chapter.gameObject.transform.localPosition.z));
			tween.onFinished = finishedMotionStart;
			tween.enabled = false;
			tween.delay = 0f;
			tween.enabled = true;
			
			UITweener tweenAlpha = TweenAlpha.Begin(_chapter.gameObject, 0.1f, 1);
			tweenAlpha.enabled = false;
			tweenAlpha.delay = 0f;
			tweenAlpha.enabled = true;
		}
		
		private void finishedMotionStart(UITweener tween)
		{	
			UITweener tween2 = TweenPosition.Begin(_chapter.gameObject, 0.1f, new Vector3(640, 0, _chapter.gameObject.transform.localPosition.z));
			tween2.onFinished = finishedMotion;
			tween2.enabled = false;
			// The 1 s delay holds the cut-in at the centre, so the whole effect takes about 1.2 s.
			tween2.delay = 1f;
			tween2.enabled = true;
			
			UITweener tween3 = TweenAlpha.Begin(_chapter.gameObject, 0.1f, 0);
			tween3.enabled = false;
			tween3.delay = 1f;
			tween3.enabled = true;
		}
		
		/// <summary>
		/// The callback is cleared before running so it fires once per cut-in; a caller must set it
		/// again for the next one.
		/// </summary>
		private void finishedMotion(UITweener tween)
		{
			skillEffFinished callback = onSkillEffFinished;
			onSkillEffFinished = null;
			// Hiding comes before the callback, so a callback that starts a new cut-in is not
			// hidden afterwards.
			_chapter.gameObject.SetActive(false);
			if( callback != null )
			{
				callback();
			}
		}
	}
}
