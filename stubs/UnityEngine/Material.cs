// Stand-in for Unity's Material: shader, textures, colors and floats held by property name.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Material : Object
	{
		Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();
		Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		Dictionary<string, float> mFloats = new Dictionary<string, float>();
		Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> mScales = new Dictionary<string, Vector2>();

		public Shader shader { get; set; }
		/// <summary>
		/// Fixed at 3000 whatever the shader; Unity's getter reports the shader's queue unless it
		/// was overridden.
		/// </summary>
		public int renderQueue { get; set; } = 3000;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			CopyPropertiesFromMaterial(source);
			if (source != null)
			{
				shader = source.shader;
				name = source.name;
			}
		}

		/// <summary>
		/// contents is ignored and shader stays null; Unity built a shader from this source text.
		/// </summary>
		public Material(string contents)
		{
			name = "";
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		/// <summary>
		/// True only for textures, colors or floats already set on this object; Unity asks the
		/// shader whether it declares the property.
		/// </summary>
		public bool HasProperty(string propertyName)
		{
			return mTextures.ContainsKey(propertyName) || mColors.ContainsKey(propertyName) || mFloats.ContainsKey(propertyName);
		}

		public void SetTexture(string propertyName, Texture texture) { mTextures[propertyName] = texture; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return mTextures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return mColors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
		public float GetFloat(string propertyName)
		{
			float f;
			return mFloats.TryGetValue(propertyName, out f) ? f : 0f;
		}
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }

		public void SetVector(string propertyName, Vector4 vector) { SetColor(propertyName, vector); }
		public Vector4 GetVector(string propertyName) { return GetColor(propertyName); }

		public void SetTextureOffset(string propertyName, Vector2 offset) { mOffsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return mOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}
		public void SetTextureScale(string propertyName, Vector2 scale) { mScales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return mScales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) return;
			mTextures = new Dictionary<string, Texture>(mat.mTextures);
			mColors = new Dictionary<string, Color>(mat.mColors);
			mFloats = new Dictionary<string, float>(mat.mFloats);
			mOffsets = new Dictionary<string, Vector2>(mat.mOffsets);
			mScales = new Dictionary<string, Vector2>(mat.mScales);
			renderQueue = mat.renderQueue;
		}
	}
}
