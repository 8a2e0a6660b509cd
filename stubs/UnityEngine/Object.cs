// Stand-in for Unity's Object: name, destroyed-is-null comparisons, Instantiate (hierarchy clone), Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int sNextInstanceId;

		int mInstanceId = ++sNextInstanceId;
		string mName = "";
		internal bool mDestroyed;

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName() { return mName; }
		internal virtual void SetObjectName(string value) { mName = value ?? ""; }

		public int GetInstanceID() { return mInstanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && mDestroyed); }
		public override int GetHashCode() { return mInstanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			// allowDestroyingAssets is ignored here and the object goes to Engine.DestroyNow
			// either way. Unity refuses to destroy an asset unless this flag is true.
			Engine.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			// The flag is set on any GameObject, including one nested under a parent. Unity
			// applies DontDestroyOnLoad only to root GameObjects and warns for the others.
			if (go != null) go.mDontDestroyOnLoad = true;
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.EnumerateActiveObjects(type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.EnumerateActiveObjects(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (Object o in Engine.EnumerateActiveObjects(type)) list.Add(o);
			return list.ToArray();
		}
	}

	// Copies GameObject hierarchies the way Unity's Instantiate does: serialized fields (public or
	// [SerializeField]) are copied, references to objects inside the copied hierarchy are remapped.
	internal static class Cloner
	{
		internal static Object Clone(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp != null) srcGo = srcComp.gameObject;

			if (srcGo == null)
			{
				// A plain asset (material, texture, scriptable data): shallow copy of its serialized fields.
				Object copy = (Object)Engine.CreateInstance(original.GetType());
				Dictionary<Object, Object> none = new Dictionary<Object, Object>();
				CopySerializedFields(original, copy, none, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneObject(srcGo, null, map, pairs);
			root.mHidden = true;
			try
			{
				root.name = srcGo.name + "(Clone)";
				foreach (KeyValuePair<Component, Component> p in pairs)
				{
					CopySerializedFields(p.Key, p.Value, map, 0);
					Behaviour sb = p.Key as Behaviour;
					if (sb != null) ((Behaviour)p.Value).mEnabled = sb.mEnabled;
				}
				if (place)
				{
					root.transform.localPosition = position;
					root.transform.localRotation = rotation;
				}
			}
			finally
			{
				root.mHidden = false;
			}
			root.RefreshActiveState();

			if (srcComp != null)
			{
				Object mapped;
				return map.TryGetValue(srcComp, out mapped) ? mapped : null;
			}
			return root;
		}

		static GameObject CloneObject(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, true);
			map[src] = dst;
			dst.mTag = src.mTag;
			dst.mLayer = src.mLayer;
			dst.mActiveSelf = src.mActiveSelf;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			if (parent != null)
			{
				dt.AttachTo(parent.transform);
				dst.mHidden = false;
			}
			dt.mLocalPosition = st.mLocalPosition;
			dt.mLocalRotation = st.mLocalRotation;
			dt.mLocalScale = st.mLocalScale;
			foreach (Component c in src.ComponentList)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component copy = dst.AddComponentInternal(c.GetType(), false);
				if (copy == null) continue;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.ChildList)
			{
				if (child.mDestroyed) continue;
				CloneObject(child.gameObject, dst, map, pairs);
			}
			return dst;
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
			if (f.IsPublic) return true;
			return f.IsDefined(typeof(SerializeField), false);
		}

		// Unity's native components (the UnityEngine stand-ins: Camera, Collider, ...) keep their
		// state in plain fields and auto-properties, which Unity serializes natively: all their
		// fields are copied, except static, readonly, delegate and [NonSerialized] ones. Script
		// classes (game, NGUI) follow the public/[SerializeField] rule.
		static bool IsStandInStateField(FieldInfo f)
		{
			if (f.DeclaringType.Assembly != typeof(Object).Assembly || f.DeclaringType.Namespace != "UnityEngine") return false;
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
			return !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		internal static IEnumerable<FieldInfo> AllInstanceFields(Type t)
		{
			for (Type cur = t; cur != null && cur != typeof(Object) && cur != typeof(object); cur = cur.BaseType)
			{
				foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
			}
		}

		internal static void CopySerializedFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in AllInstanceFields(src.GetType()))
			{
				if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour)
					|| f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(GameObject) || f.DeclaringType == typeof(Transform))
					continue;
				if (!IsSerializedField(f) && !IsStandInStateField(f)) continue;
				object value = f.GetValue(src);
				bool ok;
				object copied = CopyValue(value, f.FieldType, map, depth, out ok);
				if (ok) f.SetValue(dst, copied);
			}
		}

		static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth, out bool ok)
		{
			ok = true;
			if (value == null) return null;
			Object uo = value as Object;
			if (uo != null)
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return value;
			if (t.IsValueType) return value;
			if (depth > 7) { ok = false; return null; }
			if (t.IsArray)
			{
				Array a = (Array)value;
				if (a.Rank != 1) { ok = false; return null; }
				Type et = t.GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					bool eok;
					object e = CopyValue(a.GetValue(i), et, map, depth + 1, out eok);
					if (eok) na.SetValue(e, i);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					bool eok;
					object e = CopyValue(item, et, map, depth + 1, out eok);
					nl.Add(eok ? e : null);
				}
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType)
			{
				object copy = Engine.CreateInstance(t);
				if (copy == null) { ok = false; return null; }
				CopySerializedFields(value, copy, map, depth + 1);
				return copy;
			}
			ok = false;
			return null;
		}
	}
}
