// Stand-in for NGUI's IgnoreTimeScale: a MonoBehaviour that measures unscaled time between its updates.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mRealTime = 0f;
	float mTimeStart = 0f;
	float mRealDelta = 0f;
	bool mTimeStarted = false;

	/// Real time when the last update ran.
	public float realTime { get { return mRealTime; } }

	/// Real time that passed between the last two updates.
	public float realTimeDelta { get { return mRealDelta; } }

	protected virtual void OnEnable ()
	{
		mTimeStarted = true;
		mRealDelta = 0f;
		mTimeStart = Time.realtimeSinceStartup;
	}

	/// Measures the real time since the previous call (at most one second).
	protected float UpdateRealTimeDelta ()
	{
		mRealTime = Time.realtimeSinceStartup;

		if (mTimeStarted)
		{
			float delta = mRealTime - mTimeStart;
			mRealDelta = Mathf.Clamp(delta, 0f, 1f);
		}
		else
		{
			mTimeStarted = true;
			mRealDelta = 0f;
		}
		mTimeStart = mRealTime;
		return mRealDelta;
	}
}
