// Stand-in for Unity's MonoBehaviour: coroutines, Invoke and the life cycle driven by Engine's frame loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;
		// OnEnable was called and OnDisable not yet.
		internal bool mLive;
		internal int mOrder;

		public bool useGUILayout { get; set; } = true;

		// Calls OnEnable/OnDisable when enabled && activeInHierarchy changes.
		internal void RefreshEnabledState()
		{
			bool should = !mDestroyed && mAwoken && mEnabled && mGameObject != null && mGameObject.mLiveActive;
			if (should == mLive) return;
			mLive = should;
			Engine.CallLifecycle(this, should ? "OnEnable" : "OnDisable");
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutineNamed(methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutineNamed(methodName, value, true);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		Coroutine StartCoroutineNamed(string methodName, object value, bool hasValue)
		{
			MethodInfo m = Messages.FindMethod(GetType(), methodName, value, hasValue);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + GetType().Name);
				return null;
			}
			IEnumerator routine = (IEnumerator)Messages.Invoke(this, m, value, hasValue);
			if (routine == null) return null;
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName, null, null); }
		public void StopCoroutine(IEnumerator routine) { if (routine != null) Engine.StopCoroutines(this, null, routine, null); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(this, null, null, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		// ---- invoke ----

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
