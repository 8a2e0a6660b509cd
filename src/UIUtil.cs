/*
 * Static helpers for NGUI screens that read version fields, drive digit sprites and stat labels,
 * format second counts as text, check strings, hash text and shorten the device identifier. The
 * methods share no state and need no call order: each reads only its arguments, the static
 * `Version` fields, `DataString` lookups or Unity's `SystemInfo`. The digit-sprite methods all
 * build a zero-padded number string as wide as the sprite array and give each sprite one
 * character, suffixed to a name prefix. The time formatters split a second count into days, hours,
 * minutes and seconds with integer division and join the parts with localized unit labels.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class UIUtil {
	public static Color redNumColor = new Color(0.92156863f, 0.21568628f, 0);
	public static Color darkbrownNumColor = new Color(0.36862746f, 0.2f, 0.14901961f);
	public static Color darkblueNumColor = new Color(0.011764706f, 0.3137255f, 0.6862745f);

	public static int GetBundleCode() {
		return Version.bundleVerCode;
	}

	public static string GetResVer() {
		return Version.resVersion;
	}

	/// <summary>
	/// Packs the three version parts into one integer, for example 1.2.3 gives 123; a part of 10 or
	/// more carries into the next place, so 1.10.0 and 2.0.0 both give 200.
	/// </summary>
	public static int GetVersionNumber() {
		return Version.version1 * 100 + Version.version2 * 10 + Version.version3;
	}

	public static string GetVersionName() {
		return string.Format("{0}.{1}.{2}", Version.version1, Version.version2, Version.version3);
	}

	public static void SetLimitUpIcon(UISprite sprite, BaseStat stat) {
		SetLimitUpIcon(sprite, stat.limitBreakCount);
	}

	/// <summary>
	/// A count of 3 selects sprite "limit_count03"; zero or a negative count hides the sprite.
	/// </summary>
	public static void SetLimitUpIcon(UISprite sprite, int limitBreakCount) {
		if (limitBreakCount > 0) {
			sprite.gameObject.SetActive(true);
			sprite.spriteName = "limit_count" + limitBreakCount.ToString("00");
		} else {
			sprite.gameObject.SetActive(false);
		}
	}

	public static string GetLimitUpName(string name, BaseStat stat) {
		return GetLimitUpName(name, stat.limitBreakCount);
	}

	public static string GetLimitUpName(string name, int limitBreakCount) {
		if (limitBreakCount == 0) {
			return name;
		}
		return name + " +" + limitBreakCount;
	}

	public static void SetNumber(UISprite[] nos, int value, int maxValue, string noName) {
		SetNumber(nos, value, noName);
	}

	public static void SetNumberAndColor(UISprite[] nos, int value, int maxValue, string noName, Color _color) {
		SetNumberAndColor(nos, value, noName, _color);
	}

	/// <summary>
	/// The format string holds one '0' per sprite, so 42 with four sprites gives "0042" and the
	/// sprites get prefix+"0", "0", "4", "2". A value with more digits than sprites shows only its
	/// leading characters (12345 with three sprites shows 123), and a negative value puts '-' in
	/// the first sprite.
	/// </summary>
	public static void SetNumberAndColor(UISprite[] nos, int value, string noName, Color _color) {
		string s = string.Empty;
		int digit = nos.Length;
		for (int i = 0; i < digit; i++) {
			s += "0";
		}
		string param = value.ToString(s);
		for (int i = 0; i < digit; i++) {
			nos[i].gameObject.SetActive(true);
			nos[i].spriteName = noName + param.Substring(i, 1);
			nos[i].color = _color;
			nos[i].MakePixelPerfect();
		}
	}

	/// <summary>
	/// With v1 = 10 and v2 = 7, l2 shows "(-3)"; equal values show "(+0)".
	/// </summary>
	public static void SetAddStatLabel2(UILabel l1, UILabel l2, int v1, int v2) {
		l1.text = v1.ToString();
		int n = v2 - v1;

		if (n < 0) {
			l2.text = "(" + n.ToString() + ")";
		} else {
			l2.text = "(+" + n.ToString() + ")";
		}
	}

	public static void SetNumber(UISprite[] nos, int value, string noName) {
		string s = string.Empty;
		int digit = nos.Length;
		for (int i = 0; i < digit; i++) {
			s += "0";
		}
		string param = value.ToString(s);
		for (int i = 0; i < digit; i++) {
			nos[i].gameObject.SetActive(true);
			nos[i].spriteName = noName + param.Substring(i, 1);
			nos[i].MakePixelPerfect();
		}
	}

	/// <summary>
	/// Works on the absolute value and hides the leading padding sprites: 42 with four sprites
	/// gives dis = 2, so sprites 0 and 1 are hidden and the last two show "4" and "2". When the
	/// value is wider than the array, dis is negative and every sprite is shown.
	/// </summary>
	public static void SetNumberDeactiveZero(UISprite[] nos, int value, string noName) {
		string s = string.Empty;
		value = Mathf.Abs(value);
		int digit = nos.Length;
		int dis = digit - value.ToString().Length;
		for (int i = 0; i < digit; i++) {
			s += "0";
		}
		string param = value.ToString(s);
		for (int i = 0; i < digit; i++) {
			if (i < dis) {
				nos[i].gameObject.SetActive(false);
			} else {
				nos[i].gameObject.SetActive(true);
				nos[i].spriteName = noName + param.Substring(i, 1);
				nos[i].MakePixelPerfect();
			}
		}
	}

	public static void SetAddStatLabel(UILabel l1, UILabel l2, int v1, int v2) {
		l1.text = v1.ToString();
		int n = v2 - v1;

		if (n < 0) {
			l2.text = "(" + n.ToString() + ")";
		} else {
			l2.text = "(+" + n.ToString() + ")";
		}
		// Puts l2 10 units past the right edge of l1, whose width is its relative size times its x
		// scale, on the same y and z.
		l2.transform.localPosition = new Vector3(l1.transform.localPosition.x + l1.relativeSize.x * l1.transform.localScale.x + 10.0f , l1.transform.localPosition.y, l1.transform.localPosition.z);
	}

	/// <summary>
	/// 3725 seconds gives 1, 2 and 5 with the localized hour, minute and second labels between
	/// them.
	/// </summary>
	public static String GetTimeStringKor(int sec) {
		int nHour = (sec / 60) / 60;
		int nMinute = ( sec / 60) % 60;
		int nSecond;
		string nRet = string.Empty;

		nSecond = sec % 60;

		nRet += nHour + DataString.Get("UI_HOUR") + " " + nMinute + DataString.Get("UI_MINITUE") + " " + nSecond + DataString.Get("UI_SEC");

		return nRet;
	}

	/// <summary>
	/// Returns only the largest whole unit, truncated: 90000 gives 1 day, 5400 gives 1 hour, and
	/// anything under 60 seconds gives 0 minutes.
	/// </summary>
	public static string GetTimeStringShort(int sec) {
		int nMinute = (sec % 3600) / 60;
		int nHour = sec / 3600;
		int day = nHour / 24;

		if (day > 0) {
			return day.ToString() + DataString.Get("UI_DAY");
		}
		if (nHour > 0) {
			return nHour + DataString.Get("UI_HOUR");
		}
		return nMinute + DataString.Get("UI_MINITUE");
	}

	/// <summary>
	/// 90000 gives 1 day 1 hour, 3725 gives 1 hour 2 minutes, and under one hour the result is
	/// "MM:SS", so 125 gives "02:05".
	/// </summary>
	public static string GetTimeStringMiddle(int sec) {
		int nMinute = (sec % 3600) / 60;
		int nHour = sec / 3600;

		int day = nHour / 24;
		sec %= 60;
		nHour %= 24;

		if (day > 0) {
			return day.ToString() + DataString.Get("UI_DAY") + nHour + DataString.Get("UI_HOUR");
		}
		if (nHour > 0) {
			return nHour + DataString.Get("UI_HOUR") + nMinute + DataString.Get("UI_MINITUE");
		}
		return nMinute.ToString("00") + ":" + sec.ToString("00");
	}

	/// <summary>
	/// Parts are not zero-padded and each colon is followed by a space, so 3725 gives "1: 2: 5".
	/// </summary>
	public static string GetTimeStringSpecialTime(int sec) {
		int nHour = (sec / 60) / 60;
		int nMinute = (sec / 60) % 60;
		int nSecond;
		string nRet = string.Empty;

		nSecond = sec % 60;

		nRet += nHour + ":";
		nRet += " " + nMinute + ":";
		nRet += " " + nSecond;

		return nRet;
	}

	/// <summary>
	/// Hours are discarded, so 3725 gives "02:05".
	/// </summary>
	public static string GetTimeStringMMSS(int sec) {
		int nMinute = (sec % 3600) / 60;
		sec %= 60;
		return nMinute.ToString("00") + ":" + sec.ToString("00");
	}

	/// <summary>
	/// The output holds only the time within a day, so 90061 (one day and 3661 seconds) gives
	/// "01:01:01".
	/// </summary>
	public static string GetTimeStringHHMMSS(long t) {
		long day, hour, min, sec;
		day = t / 86400;
		hour = (t % 86400) / 3600; // (3600 = 60 * 60)
		min = ((t % 86400) % 3600) / 60;
		sec = ((t % 86400) % 3600) % 60;

		return hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
	}

	/// <summary>
	/// The sprite's local scale is taken as its pixel size; when it is taller than height it is
	/// shrunk keeping its aspect ratio, so 200 x 100 with height 50 becomes 100 x 50.
	/// </summary>
	public static void SetIconStaticSize(int height, UISprite sprite) {
		sprite.MakePixelPerfect();
		if (sprite.transform.localScale.y > height) {
			float over = height / sprite.transform.localScale.y;
			Vector3 s = new Vector3( sprite.transform.localScale.x * over, height, 1.0f);
			sprite.transform.localScale = s;
		}
	}

	/// <summary>
	/// Loads the prefab from the Resources folder "effect_FX", instantiates it under parent and
	/// offsets it by -10 on local z.
	/// </summary>
	public static GameObject MakeEffectFX(string effName, GameObject parent) {
		GameObject eff = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;
		GameObject effObj = UnityEngine.Object.Instantiate(eff) as GameObject;
		effObj.transform.parent = parent.transform;
		effObj.transform.localPosition = new Vector3(0, 0, -10);
		return effObj;
	}

	/// <summary>
	/// Adds the seconds to the Unix epoch with no time-zone conversion and formats "yyyy.MM.dd"; 0
	/// gives "1970.01.01".
	/// </summary>
	public static string GetTimeString(int unix) {
		DateTime baseDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		baseDate = baseDate.AddSeconds(unix);
		return "" + baseDate.Year + "." + baseDate.Month.ToString("00") + "." + baseDate.Day.ToString("00");
	}

	public static string GetBuffName(int type) {
		return DataString.Get("GUILD_BUFF_" + type);
	}

	/// <summary>
	/// True only when the string has at least one ASCII letter and at least one ASCII digit: "abc1"
	/// is true, "abc" and "123" are false.
	/// </summary>
	public static bool IsHaveAlphaNumber(string src) {
		char[] charArray = src.ToCharArray();
		bool alpha = false;
		for (int i = 0; i < charArray.Length; i++) {
			char c = charArray[i];
			if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z')) {
				alpha = true;
				break;
			}
		}
		if (alpha == false) {
			return false;
		}
		for (int i = 0; i < charArray.Length; i++) {
			char c = charArray[i];
			if (c >= '0' && c <= '9') {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks only that an '@' and a '.' both appear somewhere, in any order, in a string of at
	/// least three characters, so "a.b@c" passes.
	/// </summary>
	public static bool IsEmailType(string src) {
		if (src.Length < 3) { return false; }
		char[] charArray = src.ToCharArray();
		bool at = false;
		for (int i = 0; i < charArray.Length; i++) {
			char c = charArray[i];
			if (c == '@') {
				at = true;
				break;
			}
		}
		for (int i = 0; i < charArray.Length; i++) {
			char c = charArray[i];
			if (c == '.') {
				if (at) {
					return true;
				} else {
					return false;
				}
			}
		}
		return false;
	}

	public static int GetUnixTime() {
		DateTime dateTime = System.DateTime.UtcNow;
		// DateTime.UtcNow is UTC, so the result does not depend on the device's UTC offset.
		int unixTicks = (int)(dateTime - new DateTime(1970, 01, 01)).TotalSeconds;
		return unixTicks;
	}

	public static string MakeSHA1(string src) {
		SHA1Managed sha = new SHA1Managed();
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		byte[] hash;
		
		// Each hash byte becomes two lowercase hex digits, giving 40 characters.
		hash = sha.ComputeHash(System.Text.Encoding.Default.GetBytes(src));
		
		for (int i=0; i<hash.Length; i++) {
			builder.Append(hash[i].ToString("x2"));
		}
		
		string changeString = builder.ToString();
		
		return changeString;
	}

	public static string GetMyUUID() {
		string str = SystemInfo.deviceUniqueIdentifier;
		str = str.Replace("-", string.Empty);
		
		// For an identifier of 20 or more characters, the first character that parses as a digit d
		// cuts the string to 20 - d characters: a first digit of 3 leaves 17 and 0 leaves 20.
		// Without any digit, or when the identifier is shorter, it is returned unchanged.
		if(str.Length >= 20)
		{
			for(int i= 0; i < str.Length; ++ i)
			{
				string t = str.Substring(i, 1);
				Debug.Log ("t >>>" + t);
				int check = 0;
				bool contain = int.TryParse(t, out check);
				
				if(contain)
				{
					str = str.Substring(0, 20 - check);
					Debug.Log("My GuestID Cut >>" + check);
					break;
				}
			}
		}
		Debug.Log("My GuestID >>" + str);
		Debug.Log("My GuestID Lenth>>" + str.Length);
		return str;
	}
}
