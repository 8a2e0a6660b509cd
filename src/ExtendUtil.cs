using UnityEngine;

/// <summary>
/// Small helpers for building NGUI objects at run time.
/// </summary>
public class ExtendUtil
{
	/// <summary>
	/// Colour from 0-255 channels and a 0-1 alpha, e.g. (255, 0, 0, 1f) is opaque red.
	/// </summary>
	public static Color GetColorRGBA(int r, int g, int b, float a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a);
	}

	/// <summary>
	/// A new empty object named name under parent, on the parent's layer with an identity local
	/// transform.
	/// </summary>
	public static GameObject AddEmptyChildToParentTypeNGUI(string name, GameObject parent)
	{
		GameObject go = NGUITools.AddChild(parent);
		go.name = name;
		return go;
	}

	/// <summary>
	/// Instantiates the prefab at the Resources path under parent, keeping the prefab's own local
	/// position, rotation and scale. Null when there is no such prefab.
	/// </summary>
	public static GameObject AddChildToParentTypeNGUIAllTransformCopy(string path, GameObject parent)
	{
		GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
		if (prefab == null) {
			Debug.Log("ExtendUtil : no prefab " + path);
			return null;
		}
		return AddCopyGameObjectAll(prefab, parent);
	}

	/// <summary>
	/// A copy of src under parent with src's local transform and parent's layer.
	/// </summary>
	public static GameObject AddCopyGameObjectAll(GameObject src, GameObject parent)
	{
		GameObject go = Object.Instantiate(src) as GameObject;
		go.name = src.name;
		go.transform.parent = parent.transform;
		go.transform.localPosition = src.transform.localPosition;
		go.transform.localRotation = src.transform.localRotation;
		go.transform.localScale = src.transform.localScale;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>
	/// Switches the sprite and sizes it to the new sprite.
	/// </summary>
	public static void SpriteChage(UISprite sprite, string spriteName)
	{
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
	}
}
