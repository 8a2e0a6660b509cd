// Stand-in for NGUI's TweenScale: tweens the local scale of its object.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public bool updateTable = false;

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// Current local scale of the object.
	public Vector3 scale { get { return cachedTransform.localScale; } set { cachedTransform.localScale = value; } }

	protected override void OnUpdate (float factor, bool isFinished) { cachedTransform.localScale = from * (1f - factor) + to * factor; }

	/// Starts a tween from the current local scale to scale over duration seconds.
	public static TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		comp.EndIfInstant();
		return comp;
	}
}
