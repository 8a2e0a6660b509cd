// Stand-in for Unity's Texture2D: keeps the image bytes, reads PNG/JPEG sizes, pixels as a plain array.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31,
		PVRTC_RGB4 = 32,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34,
		ATC_RGB4 = 35,
		ATC_RGBA8 = 36,
	}

	public partial class Texture2D : Texture
	{
		byte[] mImage;
		Color[] mPixels;

		public TextureFormat format { get; private set; }
		public int mipmapCount { get { return 1; } }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			mWidth = width;
			mHeight = height;
			this.format = format;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		/// Takes PNG or JPEG bytes; the size comes from the image header. Returns false for anything else.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ReadImageSize(data, out w, out h)) return false;
			mImage = (byte[])data.Clone();
			mWidth = w;
			mHeight = h;
			mPixels = null;
			return true;
		}

		public void LoadRawTextureData(byte[] data) { mImage = data; }

		public byte[] EncodeToPNG() { return mImage; }

		public Color GetPixel(int x, int y)
		{
			if (mPixels == null || mWidth <= 0 || mHeight <= 0) return Color.white;
			x = Mathf.Clamp(x, 0, mWidth - 1);
			y = Mathf.Clamp(y, 0, mHeight - 1);
			return mPixels[y * mWidth + x];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			return GetPixel((int)(u * mWidth), (int)(v * mHeight));
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= mWidth || y >= mHeight) return;
			EnsurePixels();
			mPixels[y * mWidth + x] = color;
		}

		public Color[] GetPixels()
		{
			EnsurePixels();
			return (Color[])mPixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			EnsurePixels();
			Array.Copy(colors, mPixels, Math.Min(colors.Length, mPixels.Length));
		}

		public Color32[] GetPixels32()
		{
			EnsurePixels();
			Color32[] result = new Color32[mPixels.Length];
			for (int i = 0; i < result.Length; i++) result[i] = mPixels[i];
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			EnsurePixels();
			for (int i = 0; i < colors.Length && i < mPixels.Length; i++) mPixels[i] = colors[i];
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			mWidth = width;
			mHeight = height;
			mPixels = null;
			return true;
		}

		void EnsurePixels()
		{
			int n = Math.Max(0, mWidth) * Math.Max(0, mHeight);
			if (mPixels == null || mPixels.Length != n)
			{
				mPixels = new Color[n];
				for (int i = 0; i < n; i++) mPixels[i] = Color.white;
			}
		}

		static bool ReadImageSize(byte[] d, out int w, out int h)
		{
			w = 0;
			h = 0;
			if (d == null) return false;
			// PNG: signature, then the IHDR chunk holds width and height (big-endian)
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			// JPEG: walk the segments to the first start-of-frame
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					if (marker == 0xFF) { i++; continue; }
					int len = (d[i + 2] << 8) | d[i + 3];
					bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
					if (sof)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}
}
