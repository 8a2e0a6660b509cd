// Stand-in for NGUI's UIFont: a bitmap font with no glyph data; wraps and measures text with a plain estimate (half an em a narrow character, one em a wide one).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	[SerializeField] int mSize = 24;

	/// Pixel height of a line of the font.
	public int size { get { return mSize; } set { mSize = value; } }

	/// Size the text prints at, in font-size units (width in ems, height in lines).
	public Vector2 CalculatePrintedSize (string text, bool encoding, SymbolStyle symbolStyle)
	{
		return PrintedSize(text, encoding);
	}

	/// Breaks text into lines no wider than maxWidth (in font-size units) and keeps at most
	/// maxLineCount lines (0 = any).
	public string WrapText (string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle)
	{
		return Wrap(text, maxWidth, maxLineCount, encoding);
	}

	/// Width of a character in ems: narrow scripts half an em, CJK and full-width forms one em.
	internal static float CharWidth (char ch)
	{
		if (ch < 0x1100) return 0.5f;
		if (ch >= 0xFF61 && ch <= 0xFFDC) return 0.5f;	// half-width katakana and hangul
		return 1f;
	}

	/// Length of the colour tag ([RRGGBB] or [-]) at offset, or 0 when there is none.
	internal static int ParseSymbol (string text, int offset)
	{
		int length = text.Length;
		if (offset + 2 < length && text[offset] == '[' && text[offset + 1] == '-' && text[offset + 2] == ']') return 3;
		if (offset + 7 < length && text[offset] == '[' && text[offset + 7] == ']')
		{
			for (int i = 1; i < 7; ++i)
			{
				if (!System.Uri.IsHexDigit(text[offset + i])) return 0;
			}
			return 8;
		}
		return 0;
	}

	internal static Vector2 PrintedSize (string text, bool encoding)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float maxX = 0f;
		float x = 0f;
		int lines = 1;

		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (c == '\n')
			{
				if (x > maxX) maxX = x;
				x = 0f;
				++lines;
				continue;
			}
			if (c < ' ') continue;
			if (encoding && c == '[')
			{
				int n = ParseSymbol(text, i);
				if (n > 0) { i += n - 1; continue; }
			}
			x += CharWidth(c);
		}
		if (x > maxX) maxX = x;
		return new Vector2(maxX, lines);
	}

	internal static string Wrap (string text, float maxWidth, int maxLineCount, bool encoding)
	{
		if (string.IsNullOrEmpty(text)) return "";
		if (maxWidth <= 0f) return text;

		List<string> lines = new List<string>();
		StringBuilder line = new StringBuilder();
		float width = 0f;
		int lastSpace = -1;
		bool full = false;

		for (int i = 0; i < text.Length && !full; ++i)
		{
			char c = text[i];

			if (c == '\n')
			{
				lines.Add(line.ToString());
				line.Length = 0;
				width = 0f;
				lastSpace = -1;
				full = (maxLineCount > 0 && lines.Count >= maxLineCount);
				continue;
			}
			if (c < ' ') continue;

			if (encoding && c == '[')
			{
				int n = ParseSymbol(text, i);
				if (n > 0)
				{
					line.Append(text, i, n);
					i += n - 1;
					continue;
				}
			}

			float w = CharWidth(c);

			if (width + w > maxWidth && line.Length > 0)
			{
				string rest;
				if (c == ' ')
				{
					lines.Add(line.ToString());
					rest = "";
				}
				else if (lastSpace >= 0)
				{
					lines.Add(line.ToString(0, lastSpace));
					rest = line.ToString(lastSpace + 1, line.Length - lastSpace - 1) + c;
				}
				else
				{
					lines.Add(line.ToString());
					rest = c.ToString();
				}
				line.Length = 0;
				line.Append(rest);
				width = PrintedSize(rest, encoding).x;
				lastSpace = -1;
				full = (maxLineCount > 0 && lines.Count >= maxLineCount);
				continue;
			}

			if (c == ' ') lastSpace = line.Length;
			line.Append(c);
			width += w;
		}

		if (!full) lines.Add(line.ToString());
		return string.Join("\n", lines.ToArray());
	}
}
