// Stand-in for iTween: Hash and ValueTo tweens a float over simulated time, sending it to the "onupdate" method each frame; Stop ends every tween.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		punch
	}

	private static readonly List<iTween> sTweens = new List<iTween>();

	private float mFrom;
	private float mTo;
	private float mTime;
	private float mDelay;
	private float mElapsed;
	private EaseType mEase = EaseType.easeOutExpo;
	private string mOnUpdate;
	private GameObject mOnUpdateTarget;
	private string mOnComplete;
	private GameObject mOnCompleteTarget;
	private object mOnCompleteParams;
	private bool mDone;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>
	/// Only from, to, time, delay, easetype and the update and complete handlers and targets are
	/// read. Keys such as looptype, onstart, speed or ignoretimescale are ignored here, whereas
	/// iTween honours them.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mFrom = ToFloat(args["from"]);
		tween.mTo = ToFloat(args["to"]);
		tween.mTime = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
		tween.mDelay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
		if (args.ContainsKey("easetype"))
			tween.mEase = args["easetype"] is string ? (EaseType)System.Enum.Parse(typeof(EaseType), (string)args["easetype"]) : (EaseType)args["easetype"];
		tween.mOnUpdate = args["onupdate"] as string;
		tween.mOnUpdateTarget = args.ContainsKey("onupdatetarget") ? (GameObject)args["onupdatetarget"] : target;
		tween.mOnComplete = args["oncomplete"] as string;
		tween.mOnCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
		tween.mOnCompleteParams = args["oncompleteparams"];
		sTweens.Add(tween);
	}

	public static void Stop()
	{
		foreach (iTween tween in sTweens.ToArray())
			tween.Finish(false);
	}

	private static float ToFloat(object value)
	{
		return value == null ? 0f : System.Convert.ToSingle(value);
	}

	void Update()
	{
		if (mDone)
			return;
		if (mDelay > 0f)
		{
			mDelay -= Time.deltaTime;
			return;
		}
		mElapsed += Time.deltaTime;
		float t = mTime <= 0f ? 1f : Mathf.Clamp01(mElapsed / mTime);
		float value = mFrom + (mTo - mFrom) * Ease(mEase, t);
		if (!string.IsNullOrEmpty(mOnUpdate) && mOnUpdateTarget != null)
			mOnUpdateTarget.SendMessage(mOnUpdate, value, SendMessageOptions.DontRequireReceiver);
		if (t >= 1f)
			Finish(true);
	}

	void OnDestroy()
	{
		sTweens.Remove(this);
	}

	private void Finish(bool complete)
	{
		mDone = true;
		sTweens.Remove(this);
		Destroy(this);
		if (complete && !string.IsNullOrEmpty(mOnComplete) && mOnCompleteTarget != null)
		{
			if (mOnCompleteParams != null)
				mOnCompleteTarget.SendMessage(mOnComplete, mOnCompleteParams, SendMessageOptions.DontRequireReceiver);
			else
				mOnCompleteTarget.SendMessage(mOnComplete, SendMessageOptions.DontRequireReceiver);
		}
	}

	private static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			// Bounce, back, elastic, spring and punch run as a plain smooth step from 0 to 1.
			default: return t * t * (3f - 2f * t);
		}
	}
}
