// Stand-in for NGUI's UILabel: holds text, font, line limits and effect; its printed size is a plain estimate; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineWidth = 0;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] bool mMultiline = true;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;

	/// Font the label prints with.
	public UIFont font { get { return mFont; } set { mFont = value; } }

	/// Text of the label (null is kept as an empty string).
	public string text
	{
		get { return mText; }
		set { mText = string.IsNullOrEmpty(value) ? "" : value; }
	}

	/// Whether [RRGGBB] colour tags in the text are applied.
	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

	/// Which symbols of the font are used.
	public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }

	/// Width in pixels where the text wraps (0 = no wrapping).
	public int lineWidth { get { return mMaxLineWidth; } set { mMaxLineWidth = value; } }

	/// Whether the label may show more than one line.
	public bool multiLine { get { return mMultiline; } set { mMultiline = value; } }

	/// Maximum number of lines shown (0 = any).
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }

	/// Shadow or outline drawn around the text.
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }

	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	/// The text as it would print: "\n" escapes turned into line breaks and wrapped to lineWidth and maxLineCount.
	public string processedText
	{
		get
		{
			string s = mText.Replace("\\n", "\n");
			float scale = cachedTransform.localScale.x;
			if (scale == 0f) scale = 1f;

			if (mMaxLineWidth > 0 || mMaxLineCount > 0)
			{
				float width = (mMaxLineWidth > 0) ? mMaxLineWidth / scale : 100000f;
				s = UIFont.Wrap(s, width, mMaxLineCount, mEncoding);
			}
			else if (!mMultiline)
			{
				s = UIFont.Wrap(s, 100000f, 1, mEncoding);
			}
			return s;
		}
	}

	/// Printed size of the text in font-size units (multiply by the scale for pixels).
	public override Vector2 relativeSize
	{
		get
		{
			string s = processedText;
			Vector2 size = string.IsNullOrEmpty(s) ? Vector2.one : UIFont.PrintedSize(s, mEncoding);
			if (mMaxLineWidth > 0)
			{
				float scale = cachedTransform.localScale.x;
				if (scale != 0f) size.x = Mathf.Max(size.x, mMaxLineWidth / scale);
			}
			size.x = Mathf.Max(size.x, 1f);
			size.y = Mathf.Max(size.y, 1f);
			return size;
		}
	}
}
