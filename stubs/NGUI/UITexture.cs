// Stand-in for NGUI's UITexture: a widget showing a whole texture; holds texture, material and shader as plain values.
using UnityEngine;

public class UITexture : UIWidget
{
	Shader mShader;

	/// Shader of the material made for the texture.
	public Shader shader
	{
		get
		{
			if (mShader == null)
			{
				// The material field, not the property: the property makes its material with this shader.
				if (mMat != null) mShader = mMat.shader;
				if (mShader == null) mShader = Shader.Find("Unlit/Texture");
			}
			return mShader;
		}
		set
		{
			if (mShader != value)
			{
				mShader = value;
				Material mat = material;
				if (mat != null) mat.shader = value;
			}
		}
	}

	/// Material the texture draws with; made on demand once a texture is set.
	public override Material material
	{
		get
		{
			if (mMat == null && mTex != null)
			{
				mMat = new Material(shader);
				mMat.mainTexture = mTex;
			}
			return mMat;
		}
		set { mMat = value; }
	}

	/// Texture shown by the widget.
	public override Texture mainTexture
	{
		get { return (mTex != null) ? mTex : ((mMat != null) ? mMat.mainTexture : null); }
		set
		{
			mTex = value;
			if (mMat == null) mMat = new Material(shader);
			mMat.mainTexture = value;
		}
	}

	/// Scales the widget to the pixel size of its texture.
	public override void MakePixelPerfect ()
	{
		Texture tex = mainTexture;
		if (tex == null || tex.width <= 0 || tex.height <= 0) return;
		Vector3 scale = cachedTransform.localScale;
		scale.x = tex.width;
		scale.y = tex.height;
		scale.z = 1f;
		cachedTransform.localScale = scale;
	}
}
