/// <summary>
/// 금칙어. words는 채팅과 이름에, recommand_words는 이름(닉네임, 길드명)에만 쓴다.
/// </summary>
public class DataBadWord {
	public static string[] words = null;
	public static string[] recommand_words = null;

	/// <summary>
	/// True when the text contains a word of either list, ignoring case. Lists not loaded yet
	/// count as empty.
	/// </summary>
	public static bool hasBadWord(string text)
	{
		return FindWord(words, text) || FindWord(recommand_words, text);
	}

	/// <summary>
	/// Every bad word in the text becomes as many '*', e.g. "abc" in "xabcx" gives "x***x".
	/// </summary>
	public static string GetFilteredString(string text)
	{
		if (words == null || string.IsNullOrEmpty(text)) {
			return text;
		}

		foreach (string w in words) {
			string word = w.Trim();
			if (word.Length == 0) {
				continue;
			}

			int idx = text.IndexOf(word, System.StringComparison.OrdinalIgnoreCase);
			while (idx >= 0) {
				text = text.Substring(0, idx) + new string('*', word.Length) + text.Substring(idx + word.Length);
				idx = text.IndexOf(word, idx + word.Length, System.StringComparison.OrdinalIgnoreCase);
			}
		}
		return text;
	}

	static bool FindWord(string[] list, string text)
	{
		if (list == null || string.IsNullOrEmpty(text)) {
			return false;
		}

		foreach (string w in list) {
			string word = w.Trim();
			if (word.Length > 0 && text.IndexOf(word, System.StringComparison.OrdinalIgnoreCase) >= 0) {
				return true;
			}
		}
		return false;
	}
}
