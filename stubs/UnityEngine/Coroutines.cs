// Stand-in for Unity's yield instructions: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine (run by Engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Resumes next frame here, like null, not after FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Child }

		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal bool mDone;
		internal bool mRunning;
		internal Wait mWait;
		internal double mResumeAt;
		internal int mResumeFrame;
		internal Coroutine mChild;
		internal List<Coroutine> mWaiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			mOwner = owner;
			mRoutine = routine;
			mMethodName = methodName;
		}
	}
}
