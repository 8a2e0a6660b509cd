using UnityEngine;

namespace Utils
{
	/// <summary>
	/// Full-screen colour overlay in front of every camera, kept across scenes. Its alpha is the
	/// fade amount: 1 covers the screen with the colour, 0 shows the scene. SceneManager clears it
	/// on every scene start; dialogues and cut-scenes darken and restore it.
	/// </summary>
	public static class CameraUtils
	{
		private static GameObject _fadeObject;
		private static UITexture _fadeTexture;

		/// <summary>
		/// Sets the overlay to from and tweens it to to over time seconds in black. A time of 0
		/// sets to at once, so FadeCamera(0, 0, 0) clears the screen and FadeCamera(1, 1, 0) covers
		/// it.
		/// </summary>
		public static void FadeCamera(float from, float to, float time)
		{
			FadeCamera(from, to, time, Color.black, iTween.EaseType.linear);
		}

		public static void FadeCamera(float from, float to, float time, Color color, iTween.EaseType easeType)
		{
			UITexture tex = GetFadeTexture();
			tex.color = new Color(color.r, color.g, color.b, from);

			// A fully clear overlay is switched off, so it takes no input.
			_fadeObject.SetActive(from > 0f || to > 0f);
			if (!_fadeObject.activeSelf)
				return;

			TweenAlpha tween = TweenAlpha.Begin(_fadeObject, time, to);
			tween.from = from;
			tween.method = GetMethod(easeType);
			if (time <= 0f)
				tex.alpha = to;
		}

		/// <summary>
		/// Shows or hides the overlay without changing its alpha; Dialogue.End hides it so the
		/// scene under the dialogue comes back.
		/// </summary>
		public static void SetActiveCameraFadeObject(bool active)
		{
			GetFadeTexture();
			_fadeObject.SetActive(active);
		}

		private static UITexture GetFadeTexture()
		{
			if (_fadeObject == null)
			{
				_fadeObject = new GameObject("CameraFade");
				Object.DontDestroyOnLoad(_fadeObject);
				// In front of the scene fader (-520) and behind the screen lock image (-700).
				_fadeObject.transform.localPosition = new Vector3(0, 0, -600);
				_fadeObject.transform.localScale = new Vector3(1280, 720, 1);
				_fadeTexture = _fadeObject.AddComponent<UITexture>();
				_fadeTexture.color = new Color(0, 0, 0, 0);
				_fadeObject.SetActive(false);
			}
			return _fadeTexture;
		}

		private static UITweener.Method GetMethod(iTween.EaseType easeType)
		{
			string name = easeType.ToString();
			if (name.Contains("Bounce"))
				return name.StartsWith("easeIn") && !name.StartsWith("easeInOut") ? UITweener.Method.BounceIn : UITweener.Method.BounceOut;
			if (name.StartsWith("easeInOut"))
				return UITweener.Method.EaseInOut;
			if (name.StartsWith("easeIn"))
				return UITweener.Method.EaseIn;
			if (name.StartsWith("easeOut"))
				return UITweener.Method.EaseOut;
			return UITweener.Method.Linear;
		}
	}
}
