// Stand-in for the Unity player loop: Engine boots, loads scenes and runs frames (Start, Update, coroutines, LateUpdate, OnGUI, destroys) on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Engine
	{
		// ---- public state ----

		public static string AssetsPath { get; private set; }
		public static string CurrentScene { get; private set; }
		public static readonly List<string> SceneHistory = new List<string>();
		public static readonly List<string> RequestedScenes = new List<string>();
		public static event Action<string> SceneLoaded;
		public static bool QuitRequested { get; set; }
		// The scene that Application.LoadLevel asked for; loaded at the end of the current frame
		// (or at the start of the next Frame when asked between frames).
		public static string PendingScene { get; private set; }

		// Exceptions thrown by game callbacks (logged and swallowed, as Unity does).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		// Debug.LogError/LogException calls since Boot.
		public static int ErrorCount;
		// When true an exception in a game callback is rethrown out of Frame()/the call.
		public static bool ThrowExceptions;

		// ---- internal state ----

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static readonly List<DestroyEntry> sDestroyQueue = new List<DestroyEntry>();
		static bool sInFrame;
		static bool sInEndOfFrame;
		static bool sQuitNotified;
		static int sBehaviourOrder;
		internal static double sLevelLoadTime;

		const double Eps = 1e-6;

		class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public double Due;
			public float Repeat;
			public bool Removed;
		}

		struct DestroyEntry
		{
			public Object Target;
			public double Due;
		}

		// ---- boot and run ----

		// Resets every piece of engine state (all objects, DontDestroyOnLoad ones too, silently),
		// then reads scenes.txt and hosts.txt from assetsDir.
		public static void Boot(string assetsDir)
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				foreach (Component c in go.mComponents)
				{
					c.mDestroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) mb.mLive = false;
				}
				go.mDestroyed = true;
				go.mLiveActive = false;
			}
			sObjects.Clear();
			sBehaviours.Clear();
			foreach (Coroutine co in sCoroutines) co.mDone = true;
			sCoroutines.Clear();
			sInvokes.Clear();
			sDestroyQueue.Clear();
			sInFrame = false;
			sInEndOfFrame = false;
			sQuitNotified = false;
			sLevelLoadTime = 0;
			Time.Reset();
			PlayerPrefs.DeleteAll();
			Resources.sFileCache.Clear();
			Application.OpenedUrls.Clear();
			WWW.RequestLog.Clear();
			SceneHistory.Clear();
			RequestedScenes.Clear();
			Exceptions.Clear();
			ErrorCount = 0;
			SceneLoaded = null;
			CurrentScene = null;
			PendingScene = null;
			QuitRequested = false;
			ResetTempFolder();

			AssetsPath = Path.GetFullPath(assetsDir);
			ReadScenes(Path.Combine(AssetsPath, "scenes.txt"));
			ReadHosts(Path.Combine(AssetsPath, "hosts.txt"));
		}

		// Runs one frame: pending scene load, Start, FixedUpdate, Update, Invoke, coroutines,
		// LateUpdate, OnGUI, end-of-frame coroutines, deferred destroys, requested scene load;
		// then the clock moves one step of 1/30 s (scaled by Time.timeScale).
		public static void Frame()
		{
			if (sInFrame) throw new InvalidOperationException("Engine.Frame called from inside a frame");
			sInFrame = true;
			try
			{
				if (PendingScene != null) LoadScene(PendingScene);
				StartPhase();
				// FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero
				// or more times per frame depending on the fixed timestep.
				CallAll("FixedUpdate");
				CallAll("Update");
				RunInvokes();
				RunCoroutines();
				CallAll("LateUpdate");
				// OnGUI runs once per frame here, unlike Unity, which calls it once per GUI event,
				// usually several times a frame.
				CallAll("OnGUI");
				sInEndOfFrame = true;
				RunEndOfFrame();
				sInEndOfFrame = false;
				ProcessDestroyQueue();
				if (PendingScene != null) LoadScene(PendingScene);
				if (QuitRequested && !sQuitNotified)
				{
					sQuitNotified = true;
					CallAll("OnApplicationQuit", false);
				}
				Compact();
			}
			finally
			{
				sInFrame = false;
				sInEndOfFrame = false;
			}
			Time.sTime += Time.deltaTime;
			Time.sRealTime += Time.Step;
			Time.sFrameCount++;
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		// Runs as many frames as the given simulated (unscaled) seconds take.
		public static void RunSeconds(float s)
		{
			RunFrames((int)Math.Ceiling(s / Time.Step - 1e-4));
		}

		// Runs frames until done() holds (checked before each frame); false if it still does not
		// after maxFrames frames.
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Frame();
			}
			return done();
		}

		// Tells every running script the application was paused or resumed (OnApplicationPause).
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (!mb.mLive || mb.mDestroyed) continue;
				MethodInfo m = Messages.FindMethod(mb.GetType(), "OnApplicationPause", paused, true);
				if (m != null) Messages.Invoke(mb, m, paused, true);
			}
		}

		// ---- phases ----

		static void StartPhase()
		{
			for (int round = 0; round < 20; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in sBehaviours.ToArray())
				{
					if (mb.mStarted || !mb.mLive || mb.mDestroyed) continue;
					mb.mStarted = true;
					any = true;
					CallLifecycle(mb, "Start");
				}
				if (!any) break;
			}
		}

		static void CallAll(string name) { CallAll(name, true); }

		static void CallAll(string name, bool startedOnly)
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (mb.mDestroyed || (startedOnly && (!mb.mLive || !mb.mStarted))) continue;
				MethodInfo m = Messages.FindMethod(mb.GetType(), name, null, false);
				if (m != null) Messages.Invoke(mb, m, null, false);
			}
		}

		internal static void CallLifecycle(MonoBehaviour mb, string name)
		{
			MethodInfo m = Messages.FindMethod(mb.GetType(), name, null, false);
			if (m == null) return;
			object r = Messages.Invoke(mb, m, null, false);
			IEnumerator routine = r as IEnumerator;
			if (routine != null && !mb.mDestroyed) StartCoroutine(mb, routine, name);
		}

		internal static void ReportException(Exception e, string where)
		{
			Exceptions.Add(e);
			Debug.LogException(new Exception("in " + where + ": " + e.Message, e));
			if (ThrowExceptions) ExceptionRethrow(e);
		}

		static void ExceptionRethrow(Exception e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
		}

		// ---- registries ----

		internal static void RegisterGameObject(GameObject go) { sObjects.Add(go); }

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			mb.mOrder = ++sBehaviourOrder;
			sBehaviours.Add(mb);
		}

		// Live (not destroyed) game objects in creation order; tolerates objects created meanwhile.
		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			for (int i = 0; i < sObjects.Count; i++)
			{
				GameObject go = sObjects[i];
				if (!go.mDestroyed) yield return go;
			}
		}

		internal static IEnumerable<Object> EnumerateActiveObjects(Type type)
		{
			for (int i = 0; i < sObjects.Count; i++)
			{
				GameObject go = sObjects[i];
				if (go.mDestroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.mComponents.ToArray())
					if (!c.mDestroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		static void Compact()
		{
			sObjects.RemoveAll(g => g.mDestroyed);
			sBehaviours.RemoveAll(b => b.mDestroyed);
			sCoroutines.RemoveAll(c => c.mDone);
			sInvokes.RemoveAll(i => i.Removed || i.Owner.mDestroyed);
		}

		internal static object CreateInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e, t.Name + " constructor");
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		internal static Component CreateComponent(Type t, GameObject owner)
		{
			GameObject previous = Component.sPendingOwner;
			Component.sPendingOwner = owner;
			try
			{
				Component c = CreateInstance(t) as Component;
				if (c != null) c.mGameObject = owner;
				return c;
			}
			finally
			{
				Component.sPendingOwner = previous;
			}
		}

		internal static IEnumerable<Type> RequiredComponents(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (r.m_Type0 != null) yield return r.m_Type0;
				if (r.m_Type1 != null) yield return r.m_Type1;
				if (r.m_Type2 != null) yield return r.m_Type2;
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			sDestroyQueue.Add(new DestroyEntry { Target = obj, Due = Time.sTime + Math.Max(0f, t) });
		}

		static void ProcessDestroyQueue()
		{
			if (sDestroyQueue.Count == 0) return;
			List<DestroyEntry> due = new List<DestroyEntry>();
			for (int i = sDestroyQueue.Count - 1; i >= 0; i--)
			{
				if (sDestroyQueue[i].Due <= Time.sTime + Eps)
				{
					due.Insert(0, sDestroyQueue[i]);
					sDestroyQueue.RemoveAt(i);
				}
			}
			foreach (DestroyEntry e in due) DestroyNow(e.Target);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.mDestroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null) { DestroyComponent(c); return; }
			obj.mDestroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.mLive)
				{
					mb.mLive = false;
					CallLifecycle(mb, "OnDisable");
				}
				StopCoroutines(mb);
				CancelInvoke(mb, null);
				if (mb.mAwoken && !mb.mDestroyed) CallLifecycle(mb, "OnDestroy");
			}
			c.mDestroyed = true;
			if (c.mGameObject != null) c.mGameObject.mComponents.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.mDestroyed) return;
			DisableTree(go);
			DestroyTree(go);
			Transform p = go.mTransform.mParent;
			if (p != null) p.mChildren.Remove(go.mTransform);
		}

		static void DisableTree(GameObject go)
		{
			go.mLiveActive = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				if (mb.mLive)
				{
					mb.mLive = false;
					CallLifecycle(mb, "OnDisable");
				}
				StopCoroutines(mb);
			}
			foreach (Transform ch in go.mTransform.mChildren.ToArray()) DisableTree(ch.mGameObject);
		}

		static void DestroyTree(GameObject go)
		{
			if (go.mDestroyed) return;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.mDestroyed)
				{
					CancelInvoke(mb, null);
					StopCoroutines(mb);
					if (mb.mAwoken) CallLifecycle(mb, "OnDestroy");
				}
				c.mDestroyed = true;
			}
			foreach (Transform ch in go.mTransform.mChildren.ToArray()) DestroyTree(ch.mGameObject);
			go.mDestroyed = true;
		}

		// ---- coroutines ----

		static int NextFrameIndex() { return sInFrame ? Time.sFrameCount + 1 : Time.sFrameCount; }

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (mb == null || mb.mDestroyed) return null;
			if (mb.mGameObject == null || !mb.mGameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + (mb.mGameObject == null ? "" : mb.mGameObject.name) + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(mb, routine, methodName);
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.mDone || co.mRunning) return;
			bool more;
			co.mRunning = true;
			try
			{
				more = co.mRoutine.MoveNext();
			}
			catch (Exception e)
			{
				more = false;
				co.mRunning = false;
				co.mDone = true;
				ReportException(e, co.mOwner.GetType().Name + " coroutine " + (co.mMethodName ?? co.mRoutine.GetType().Name));
			}
			finally
			{
				co.mRunning = false;
			}
			if (co.mDone) return;
			if (!more)
			{
				Finish(co);
				return;
			}
			object y = co.mRoutine.Current;
			co.mWait = Coroutine.Wait.NextFrame;
			co.mResumeFrame = NextFrameIndex();
			if (y == null) return;
			if (y is WaitForSeconds)
			{
				co.mWait = Coroutine.Wait.Seconds;
				co.mResumeAt = Time.sTime + ((WaitForSeconds)y).mSeconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				co.mWait = Coroutine.Wait.EndOfFrame;
				co.mResumeFrame = sInFrame && sInEndOfFrame ? Time.sFrameCount + 1 : Time.sFrameCount;
			}
			else if (y is Coroutine)
			{
				WaitOn(co, (Coroutine)y);
			}
			else if (y is IEnumerator)
			{
				Coroutine child = StartCoroutine(co.mOwner, (IEnumerator)y, null);
				if (child != null) WaitOn(co, child);
			}
		}

		static void WaitOn(Coroutine co, Coroutine child)
		{
			if (child.mDone) return;
			co.mWait = Coroutine.Wait.Child;
			co.mChild = child;
			if (child.mWaiters == null) child.mWaiters = new List<Coroutine>();
			child.mWaiters.Add(co);
		}

		// A coroutine that ran to its end resumes the ones waiting on it at once.
		static void Finish(Coroutine co)
		{
			co.mDone = true;
			if (co.mWaiters == null) return;
			foreach (Coroutine w in co.mWaiters.ToArray())
			{
				if (w.mDone || w.mChild != co) continue;
				w.mChild = null;
				w.mWait = Coroutine.Wait.None;
				Step(w);
			}
		}

		static bool OwnerRunning(Coroutine co)
		{
			MonoBehaviour mb = co.mOwner;
			return !mb.mDestroyed && mb.mGameObject != null && !mb.mGameObject.mDestroyed && mb.mGameObject.mLiveActive;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				if (!OwnerRunning(co)) { co.mDone = true; continue; }
				switch (co.mWait)
				{
					case Coroutine.Wait.NextFrame:
						if (Time.sFrameCount >= co.mResumeFrame) Step(co);
						break;
					case Coroutine.Wait.Seconds:
						if (Time.sFrameCount >= co.mResumeFrame && Time.sTime >= co.mResumeAt - Eps) Step(co);
						break;
				}
			}
		}

		static void RunEndOfFrame()
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone || co.mWait != Coroutine.Wait.EndOfFrame || Time.sFrameCount < co.mResumeFrame) continue;
				if (!OwnerRunning(co)) { co.mDone = true; continue; }
				Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in sCoroutines)
				if (co.mOwner == mb) co.mDone = true;
		}

		internal static void StopCoroutines(MonoBehaviour mb, string methodName, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in sCoroutines)
			{
				if (co.mOwner != mb) continue;
				if ((methodName != null && co.mMethodName == methodName) || (routine != null && co.mRoutine == routine) || (coroutine != null && co == coroutine))
					co.mDone = true;
			}
		}

		// ---- invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			sInvokes.Add(new InvokeEntry { Owner = mb, Method = method, Due = Time.sTime + Math.Max(0f, time), Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			foreach (InvokeEntry e in sInvokes)
				if (e.Owner == mb && (method == null || e.Method == method)) e.Removed = true;
		}

		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			foreach (InvokeEntry e in sInvokes)
				if (!e.Removed && e.Owner == mb && (method == null || e.Method == method)) return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in sInvokes.ToArray())
			{
				if (e.Removed) continue;
				if (e.Owner.mDestroyed) { e.Removed = true; continue; }
				if (Time.sTime < e.Due - Eps) continue;
				if (e.Repeat > 0f) e.Due += e.Repeat;
				else e.Removed = true;
				MethodInfo m = Messages.FindMethod(e.Owner.GetType(), e.Method, null, false);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
					e.Removed = true;
					continue;
				}
				Messages.Invoke(e.Owner, m, null, false);
			}
		}

		// ---- temp folder for Application paths ----

		static string TempRoot
		{
			get { return Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId); }
		}

		static void ResetTempFolder()
		{
			try
			{
				if (Directory.Exists(TempRoot)) Directory.Delete(TempRoot, true);
			}
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
		}

		internal static string TempFolder(string name)
		{
			string dir = Path.Combine(TempRoot, name);
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
