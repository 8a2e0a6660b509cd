// Stand-in for NGUI's ByteReader: reads the lines of a text file's bytes and parses "key = value" lines into a dictionary.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ByteReader
{
	byte[] mBuffer;
	int mOffset = 0;

	public ByteReader (byte[] bytes)
	{
		mBuffer = bytes;
		// A UTF-8 byte order mark is not part of the first line
		if (mBuffer != null && mBuffer.Length >= 3 && mBuffer[0] == 0xEF && mBuffer[1] == 0xBB && mBuffer[2] == 0xBF) mOffset = 3;
	}

	public ByteReader (TextAsset asset) : this(asset.bytes) { }

	/// Whether there is more to read.
	public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

	/// The next non-empty line (without its line break), or null at the end.
	public string ReadLine ()
	{
		int max = mBuffer.Length;

		// Skip invalid characters and empty lines
		while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;

		int end = mOffset;

		if (end < max)
		{
			for (;;)
			{
				if (end < max)
				{
					int ch = mBuffer[end++];
					if (ch != '\n' && ch != '\r') continue;
				}
				else ++end;

				string line = Encoding.UTF8.GetString(mBuffer, mOffset, end - mOffset - 1);
				mOffset = end;
				return line;
			}
		}
		mOffset = max;
		return null;
	}

	/// Reads "key = value" lines into a dictionary, skipping lines that start with "//" and
	/// lines without "="; "\n" in a value becomes a line break.
	public Dictionary<string, string> ReadDictionary ()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		char[] separator = new char[] { '=' };

		while (canRead)
		{
			string line = ReadLine();
			if (line == null) break;
			if (line.StartsWith("//")) continue;

			string[] split = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);

			if (split.Length == 2)
			{
				string key = split[0].Trim();
				string val = split[1].Trim().Replace("\\n", "\n");
				dict[key] = val;
			}
		}
		return dict;
	}
}
