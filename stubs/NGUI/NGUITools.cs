// Stand-in for NGUI's NGUITools: builds child objects and widgets, finds components up the hierarchy and switches objects on and off.
using UnityEngine;

public static class NGUITools
{
	/// Adds an empty child object to parent, at the parent's origin with unit scale.
	public static GameObject AddChild (GameObject parent)
	{
		return PutUnder(parent, new GameObject());
	}

	/// Adds a copy of prefab under parent, at the parent's origin with unit scale.
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		return PutUnder(parent, Object.Instantiate(prefab));
	}

	static GameObject PutUnder (GameObject parent, GameObject go)
	{
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// Adds a child object carrying a new T, named after the type.
	public static T AddChild<T> (GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = GetName<T>();
		return go.AddComponent<T>();
	}

	/// Name NGUI gives an object made for T ("UILabel" becomes "Label").
	public static string GetName<T> () where T : Component
	{
		string s = typeof(T).ToString();
		if (s.StartsWith("UI")) s = s.Substring(2);
		else if (s.StartsWith("UnityEngine.")) s = s.Substring(12);
		return s;
	}

	/// Depth one above the highest widget under go.
	public static int CalculateNextDepth (GameObject go)
	{
		int depth = -1;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		for (int i = 0, imax = widgets.Length; i < imax; ++i) depth = Mathf.Max(depth, widgets[i].depth);
		return depth + 1;
	}

	/// Adds a child widget of type T above the others, scaled 100 by 100.
	public static T AddWidget<T> (GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T widget = AddChild<T>(go);
		widget.depth = depth;

		Transform t = widget.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = new Vector3(100f, 100f, 1f);
		widget.gameObject.layer = go.layer;
		return widget;
	}

	/// Adds a child sprite showing spriteName of atlas (a sliced sprite when the atlas entry has a border).
	public static UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName)
	{
		UIAtlas.Sprite sp = (atlas != null) ? atlas.GetSprite(spriteName) : null;
		UISprite sprite = (sp == null || sp.inner == sp.outer) ? AddWidget<UISprite>(go) : (UISprite)AddWidget<UISlicedSprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// Gives go a box collider (so it takes taps), replacing another kind of collider.
	public static BoxCollider AddWidgetCollider (GameObject go)
	{
		if (go == null) return null;
		Collider col = go.GetComponent<Collider>();
		BoxCollider box = col as BoxCollider;

		if (box == null)
		{
			if (col != null) Object.Destroy(col);
			box = go.AddComponent<BoxCollider>();
		}
		return box;
	}

	/// The first T on go or on one of its parents, or null.
	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		T comp = go.GetComponent<T>();

		if (comp == null)
		{
			Transform t = go.transform.parent;

			while (t != null && comp == null)
			{
				comp = t.gameObject.GetComponent<T>();
				t = t.parent;
			}
		}
		return comp;
	}

	/// Path of obj in the hierarchy, e.g. "UI Root\Camera\Panel".
	public static string GetHierarchy (GameObject obj)
	{
		string path = obj.name;

		while (obj.transform.parent != null)
		{
			obj = obj.transform.parent.gameObject;
			path = obj.name + "\\" + path;
		}
		return path;
	}

	/// Destroys obj, taking a GameObject out of its parent at once.
	public static void Destroy (Object obj)
	{
		if (obj != null)
		{
			GameObject go = obj as GameObject;
			if (go != null) go.transform.parent = null;
			Object.Destroy(obj);
		}
	}

	/// Whether go is active in the hierarchy.
	public static bool GetActive (GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	public static void SetActiveSelf (GameObject go, bool state)
	{
		go.SetActive(state);
	}

	/// Switches go on or off. Switching on also switches on its children when none of them is on.
	public static void SetActive (GameObject go, bool state)
	{
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate (Transform t)
	{
		SetActiveSelf(t.gameObject, true);

		for (int i = 0, imax = t.childCount; i < imax; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf) return;
		}

		for (int i = 0, imax = t.childCount; i < imax; ++i)
		{
			Activate(t.GetChild(i));
		}
	}
}
