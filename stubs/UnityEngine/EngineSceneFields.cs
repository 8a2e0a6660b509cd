// Stand-in for the values set in Unity's inspector on scene and prefab objects: the "field=value" parts of a scenes.txt line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		// Fields set to "null", which FillFields leaves empty.
		static readonly HashSet<KeyValuePair<Component, FieldInfo>> sLeftEmpty = new HashSet<KeyValuePair<Component, FieldInfo>>();

		// "name=value" after a component type sets that field (public or not, of the class or its
		// bases) or settable property ("enabled=false") of the component: for a GameObject or
		// component type the value names an object, "." the entry's root or a path below it
		// ("notiObj/label"), else a prefab entry or a file under assets/Resources ("Battle/hud"); an
		// array or list of objects takes "a+b"; "null" leaves the field empty (no blank object);
		// another asset type (TextAsset) takes that file; any other type takes the text converted
		// ("callWhenFinished=OnFinishTween", "duration=0.5").
		static void SetSceneField(Component c, string assignment, GameObject root, string entry)
		{
			int eq = assignment.IndexOf('=');
			string name = assignment.Substring(0, eq).Trim();
			string value = assignment.Substring(eq + 1).Trim();
			if (name.IndexOf('.') > 0 && c != null) { SetSceneFieldPath(c, name, value, root, entry); return; }
			FieldInfo f = null;
			PropertyInfo p = null;
			for (Type t = c != null ? c.GetType() : null; t != null && f == null && p == null; t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				f = t.GetField(name, flags);
				if (f == null) p = t.GetProperty(name, flags);
				if (p != null && !p.CanWrite) p = null;
			}
			if (f == null && p == null)
			{
				Debug.LogError("scenes.txt: nothing named '" + name + "' to set in '" + entry + "'");
				return;
			}
			Type ft = f != null ? f.FieldType : p.PropertyType;
			Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
			object v;
			// "null" leaves an object field empty (None in the inspector), with no blank object.
			if (value == "null" && !ft.IsValueType)
			{
				v = null;
				if (f != null) sLeftEmpty.Add(new KeyValuePair<Component, FieldInfo>(c, f));
			}
			else if (et != null && (IsObjectType(et) || typeof(Component).IsAssignableFrom(et)))
			{
				// An array or list of objects: "a+b" names its entries in order.
				string[] items = value.Split('+');
				IList list = ft.IsArray ? (IList)Array.CreateInstance(et, items.Length) : (IList)Activator.CreateInstance(ft);
				for (int i = 0; i < items.Length; i++)
				{
					object item = SceneObject(et, items[i].Trim(), root);
					if (item == null)
					{
						Debug.LogError("scenes.txt: no " + et.Name + " at '" + items[i].Trim() + "' for '" + name + "' in '" + entry + "'");
						return;
					}
					if (ft.IsArray) list[i] = item;
					else list.Add(item);
				}
				v = list;
			}
			else if (IsObjectType(ft) || typeof(Component).IsAssignableFrom(ft))
			{
				// (An abstract component type, UITweener, takes the component of the object named.)
				v = SceneObject(ft, value, root);
				if (v == null)
				{
					Debug.LogError("scenes.txt: no " + ft.Name + " at '" + value + "' for '" + name + "' in '" + entry + "'");
					return;
				}
			}
			else if (typeof(Object).IsAssignableFrom(ft)) v = Resources.Load(value, ft);
			else if (ft == typeof(string)) v = value;
			else if (ft.IsEnum) v = Enum.Parse(ft, value);
			else v = Convert.ChangeType(value, ft, CultureInfo.InvariantCulture);
			if (f != null) f.SetValue(c, v);
			else p.SetValue(c, v);
		}

		// The object of a "field=value" part: "." the root or a path below it, else a prefab entry
		// or an asset file, as an inspector names a prefab; null if none.
		static object SceneObject(Type ft, string value, GameObject root)
		{
			Transform found = value == "." ? root.mTransform : root.mTransform.Find(value);
			object v = found == null ? null : ft == typeof(GameObject) ? (object)found.mGameObject : found.mGameObject.GetComponent(ft);
			if (v == null) v = Resources.Load(value, ft);
			return v;
		}
	}
}
