// Stand-in for NGUI's UIAtlas: a material and a list of named sprite rectangles (filled by NGUIJson.LoadSpriteData); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
		public bool rotated = false;

		public float paddingLeft = 0f;
		public float paddingRight = 0f;
		public float paddingTop = 0f;
		public float paddingBottom = 0f;

		public bool hasPadding { get { return paddingLeft != 0f || paddingRight != 0f || paddingTop != 0f || paddingBottom != 0f; } }
	}

	public enum Coordinates
	{
		Pixels,
		TexCoords,
	}

	[SerializeField] Material material;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] Coordinates mCoordinates = Coordinates.Pixels;

	/// Material of the atlas (a blank one until the atlas is given its own).
	public Material spriteMaterial
	{
		get
		{
			if (material == null) material = new Material(Shader.Find("Unlit/Transparent Colored"));
			return material;
		}
		set { material = value; }
	}

	/// Sprite entries of the atlas.
	public List<Sprite> spriteList { get { return sprites; } set { sprites = value; } }

	public Coordinates coordinates { get { return mCoordinates; } set { mCoordinates = value; } }

	public Texture texture { get { return (material != null) ? material.mainTexture : null; } }

	/// The entry with the given name, or null.
	public Sprite GetSprite (string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				Sprite s = sprites[i];
				if (!string.IsNullOrEmpty(s.name) && name == s.name) return s;
			}
		}
		return null;
	}

	/// Names of all the sprites, sorted.
	public List<string> GetListOfSprites ()
	{
		List<string> list = new List<string>();
		for (int i = 0, imax = sprites.Count; i < imax; ++i)
		{
			Sprite s = sprites[i];
			if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
		}
		list.Sort();
		return list;
	}
}
