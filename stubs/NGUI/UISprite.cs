// Stand-in for NGUI's UISprite: a sprite of an atlas; holds atlas, spriteName and fillAmount, and sizes itself from the atlas data.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;

	/// Atlas the sprite comes from.
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	/// Name of the sprite within the atlas.
	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = string.IsNullOrEmpty(value) ? "" : value; }
	}

	/// How much of the sprite is shown (0 to 1), as a gauge would.
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// The atlas entry for spriteName, or null when the atlas does not have it.
	public UIAtlas.Sprite GetAtlasSprite ()
	{
		return (mAtlas != null && !string.IsNullOrEmpty(mSpriteName)) ? mAtlas.GetSprite(mSpriteName) : null;
	}

	/// The atlas material.
	public override Material material { get { return (mAtlas != null) ? mAtlas.spriteMaterial : null; } set { } }

	/// Scales the sprite to the pixel size of its atlas entry.
	public override void MakePixelPerfect ()
	{
		UIAtlas.Sprite sp = GetAtlasSprite();
		if (sp == null) return;
		Vector3 scale = cachedTransform.localScale;
		scale.x = Mathf.RoundToInt(sp.outer.width);
		scale.y = Mathf.RoundToInt(sp.outer.height);
		scale.z = 1f;
		cachedTransform.localScale = scale;
	}
}
