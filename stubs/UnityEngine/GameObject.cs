// Stand-in for Unity's GameObject: active flags with OnEnable/OnDisable, component list, Find, tag and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal string mTag = "Untagged";
		internal int mLayer;
		internal bool mActiveSelf = true;
		// Set while the object is an asset template or is still being built: it is then never
		// active and never found.
		internal bool mHidden;
		internal bool mIsAsset;
		// activeInHierarchy as last announced to the components through Awake/OnEnable/OnDisable.
		internal bool mLiveActive;
		internal bool mDontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false)
		{
			RefreshActiveState();
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			RefreshActiveState();
			if (components != null)
				foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool hidden)
		{
			this.name = name;
			mHidden = hidden;
			mTransform = new Transform(this);
			mComponents.Add(mTransform);
			Engine.RegisterGameObject(this);
		}

		internal List<Component> ComponentList { get { return mComponents; } }

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return mTag; }
			// This stub stores any tag string and turns null or empty into Untagged, while Unity
			// rejects a tag that is not defined in its tag manager with an error.
			set { mTag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		/// <summary>
		/// This stub only compares strings, so an undefined tag simply gives false here, while
		/// Unity logs an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return mTag == tag; }

		public int layer
		{
			get { return mLayer; }
			// This stub stores any int, while Unity takes only layers 0 to 31 and logs an error
			// for any other value.
			set { mLayer = value; }
		}

		public bool isStatic { get; set; }

		// ---- activation ----

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				// A destroyed object reads as inactive in this stub, while Unity throws a
				// MissingReferenceException when a destroyed object is accessed.
				if (mDestroyed) return false;
				GameObject g = this;
				while (g != null)
				{
					if (!g.mActiveSelf || g.mHidden) return false;
					Transform p = g.mTransform.mParent;
					g = p == null ? null : p.mGameObject;
				}
				return true;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (mDestroyed || mActiveSelf == value) return;
			mActiveSelf = value;
			RefreshActiveState();
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in mTransform.ChildList.ToArray()) t.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		// Brings the components of this object and its children in line with activeInHierarchy:
		// Awake the first time, then OnEnable/OnDisable on each change.
		internal void RefreshActiveState()
		{
			if (mDestroyed) return;
			bool now = activeInHierarchy;
			if (now != mLiveActive)
			{
				mLiveActive = now;
				foreach (Component c in mComponents.ToArray())
				{
					if (mDestroyed || mLiveActive != now) break;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.mDestroyed) continue;
					if (now && !mb.mAwoken)
					{
						mb.mAwoken = true;
						Engine.CallLifecycle(mb, "Awake");
						if (mDestroyed || mLiveActive != now) break;
					}
					mb.RefreshEnabledState();
					if (!now) Engine.StopCoroutines(mb);
				}
			}
			if (mDestroyed) return;
			foreach (Transform ch in mTransform.ChildList.ToArray())
				if (!ch.mDestroyed) ch.mGameObject.RefreshActiveState();
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponentInternal(typeof(T), true);
		}

		public Component AddComponent(Type componentType)
		{
			return AddComponentInternal(componentType, true);
		}

		public Component AddComponent(string className)
		{
			return AddComponentInternal(Engine.FindType(className), true);
		}

		internal Component AddComponentInternal(Type t, bool lifecycle)
		{
			if (mDestroyed) return null;
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
			{
				Debug.LogError("AddComponent: " + (t == null ? "null" : t.FullName) + " is not a component type that can be added");
				return null;
			}
			if (t == typeof(Transform)) return mTransform;
			foreach (Type req in Engine.RequiredComponents(t))
			{
				if (req != null && req != t && GetComponent(req) == null) AddComponentInternal(req, lifecycle);
			}
			Component c = Engine.CreateComponent(t, this);
			if (c == null) return null;
			mComponents.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Engine.RegisterBehaviour(mb);
				if (lifecycle && mLiveActive && activeInHierarchy)
				{
					mb.mAwoken = true;
					Engine.CallLifecycle(mb, "Awake");
					if (!mb.mDestroyed) mb.RefreshEnabledState();
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in mComponents)
				if (!c.mDestroyed && c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			foreach (Component c in mComponents)
				if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
			{
				if (c.mDestroyed) continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type || t.FullName == type) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in mComponents)
				if (!c.mDestroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in mComponents)
				if (!c.mDestroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component c = GetComponentInChildren(typeof(T), includeInactive);
			return c == null ? default(T) : (T)(object)c;
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
			{
				Component c = GetComponent(type);
				if (c != null) return c;
			}
			foreach (Transform ch in mTransform.ChildList)
			{
				if (ch.mDestroyed) continue;
				Component c = ch.mGameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (!t.mGameObject.activeInHierarchy) continue;
				T c = t.mGameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> all = new List<Component>();
			CollectInChildren(all, includeInactive);
			return all.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
			{
				foreach (Component c in mComponents)
					if (!c.mDestroyed && c is T) list.Add((T)(object)c);
			}
			foreach (Transform ch in mTransform.ChildList)
				if (!ch.mDestroyed) ch.mGameObject.CollectInChildren(list, includeInactive);
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in Engine.LiveGameObjects())
					if (go.name == name && go.activeInHierarchy) return go;
				return null;
			}
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in Engine.LiveGameObjects())
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (rooted && go.mTransform.mParent != null) continue;
				if (string.IsNullOrEmpty(rest)) return go;
				Transform t = go.mTransform.Find(rest);
				if (t != null && t.mGameObject.activeInHierarchy) return t.mGameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveGameObjects())
				if (go.mTag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveGameObjects())
				if (go.mTag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		// ---- messages ----

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }

		public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Broadcast(this, methodName, parameter, true, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, null, false, options); }

		public void SendMessageUpwards(string methodName) { Messages.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { Messages.Upwards(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Upwards(this, methodName, value, true, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Upwards(this, methodName, null, false, options); }
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
