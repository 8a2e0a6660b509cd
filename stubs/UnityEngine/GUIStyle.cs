// Stand-in for Unity's GUIStyle: immediate-mode GUI style settings held as values.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public bool stretchWidth = true;
		public bool stretchHeight;
		public float fixedWidth;
		public float fixedHeight;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();

		public GUIStyle() { }

		/// <summary>
		/// This stub copies none of the GUIStyleState fields, so normal, hover, active and focused
		/// start fresh, while Unity copies them along with the rest of the style.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }
	}
}
