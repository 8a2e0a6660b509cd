// Stand-in for the values set in Unity's inspector on scene and prefab objects: the "field=value" parts of a scenes.txt line.
using System;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		// "name=value" after a component type sets that field (public or not, of the class or its
		// bases) or settable property ("enabled=false") of the component: for a GameObject or
		// component type the value names an object, "." the entry's root or a path below it
		// ("notiObj/label"); any other type takes the text converted ("callWhenFinished=OnFinishTween",
		// "duration=0.5").
		static void SetSceneField(Component c, string assignment, GameObject root, string entry)
		{
			int eq = assignment.IndexOf('=');
			string name = assignment.Substring(0, eq).Trim();
			string value = assignment.Substring(eq + 1).Trim();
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
			object v;
			if (IsObjectType(ft))
			{
				Transform found = value == "." ? root.mTransform : root.mTransform.Find(value);
				v = found == null ? null : ft == typeof(GameObject) ? (object)found.mGameObject : found.mGameObject.GetComponent(ft);
				if (v == null)
				{
					Debug.LogError("scenes.txt: no " + ft.Name + " at '" + value + "' for '" + name + "' in '" + entry + "'");
					return;
				}
			}
			else if (ft == typeof(string)) v = value;
			else if (ft.IsEnum) v = Enum.Parse(ft, value);
			else v = Convert.ChangeType(value, ft, CultureInfo.InvariantCulture);
			if (f != null) f.SetValue(c, v);
			else p.SetValue(c, v);
		}
	}
}
