// Stand-in for NGUI's UIButtonScale: scales its target up while the button is pressed (with TweenScale).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted = false;

	void Init ()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		Init();
		Vector3 to = isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale;
		TweenScale.Begin(tweenTarget.gameObject, duration, to).method = UITweener.Method.EaseInOut;
	}
}
