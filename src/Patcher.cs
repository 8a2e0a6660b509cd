using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Brings the local bundle cache up to the CDN's list. mUrl holds "bundles.txt", one line
/// "name version" per bundle file; a bundle kept as a folder lists each of its files as
/// "bundle/file version". Downloaded files go under getBundlePath(name), and "versions.txt" in the
/// cache records the version of each, so only missing or older files are fetched again.
/// </summary>
public class Patcher : MonoBehaviour {

	public enum PatchState { STOP, CHECK, CHECK_ERROR, PATCH, PATCH_ERROR, COMPLETE }

	const string LIST_FILE = "bundles.txt";
	const string VERSION_FILE = "versions.txt";

	public static string mUrlRoot = string.Empty;
	public static string mUrl = string.Empty;

	public PatchState mState = PatchState.STOP;
	public int mPercent;

	int mPatchDone;
	int mPatchTotal;

	public static string getBundlePath(string name) {
		return Path.Combine(GetCachePath(), name);
	}

	static string GetCachePath() {
		return Path.Combine(Application.persistentDataPath, "bundles");
	}

	/// <summary>
	/// Files downloaded so far of those this patch needs, e.g. " (3/10)".
	/// </summary>
	public string GetPatchCount() {
		return " (" + mPatchDone + "/" + mPatchTotal + ")";
	}

	public IEnumerator StartPatch() {
		mState = PatchState.CHECK;
		mPercent = 0;
		mPatchDone = 0;
		mPatchTotal = 0;

		WWW www = new WWW(mUrl + LIST_FILE);
		yield return www;

		if (www.error != null) {
			Debug.LogError("Patcher check error : " + www.error);
			mState = PatchState.CHECK_ERROR;
			yield break;
		}

		Dictionary<string, string> remote = ReadVersions(www.text);
		string versionPath = Path.Combine(GetCachePath(), VERSION_FILE);
		Dictionary<string, string> local = ReadVersions(File.Exists(versionPath) ? File.ReadAllText(versionPath) : string.Empty);

		List<string> patchList = new List<string>();
		foreach (KeyValuePair<string, string> pair in remote) {
			if (!local.ContainsKey(pair.Key) || !File.Exists(getBundlePath(pair.Key)) || IsOlder(local[pair.Key], pair.Value)) {
				patchList.Add(pair.Key);
			}
		}

		mPatchTotal = patchList.Count;
		mState = PatchState.PATCH;

		foreach (string name in patchList) {
			www = new WWW(mUrl + name);
			yield return www;

			if (www.error != null) {
				Debug.LogError("Patcher patch error : " + name + " " + www.error);
				mState = PatchState.PATCH_ERROR;
				yield break;
			}

			try {
				string path = getBundlePath(name);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, www.bytes);

				// Recorded file by file, so a broken patch resumes where it stopped.
				local[name] = remote[name];
				WriteVersions(versionPath, local);
			}
			catch (System.Exception e) {
				Debug.LogError("Patcher write error : " + name + " " + e.Message);
				mState = PatchState.PATCH_ERROR;
				yield break;
			}

			++mPatchDone;
			mPercent = 100 * mPatchDone / mPatchTotal;
		}

		mPercent = 100;
		mState = PatchState.COMPLETE;
	}

	/// <summary>
	/// Blank lines, lines starting with '#' and names leaving the cache folder are skipped.
	/// </summary>
	static Dictionary<string, string> ReadVersions(string text) {
		Dictionary<string, string> ret = new Dictionary<string, string>();
		foreach (string line in text.Replace("\r\n", "\n").Split('\n')) {
			string[] cols = line.Trim().Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (cols.Length < 2 || cols[0].StartsWith("#")) {
				continue;
			}
			if (Path.IsPathRooted(cols[0]) || System.Array.IndexOf(cols[0].Split('/', '\\'), "..") >= 0) {
				continue;
			}
			ret[cols[0]] = cols[1];
		}
		return ret;
	}

	static void WriteVersions(string path, Dictionary<string, string> versions) {
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		foreach (KeyValuePair<string, string> pair in versions) {
			builder.Append(pair.Key).Append(' ').Append(pair.Value).Append('\n');
		}
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, builder.ToString());
	}

	/// <summary>
	/// Numeric versions compare as numbers ("9" is older than "10"); any other text is older when
	/// it differs.
	/// </summary>
	static bool IsOlder(string localVersion, string remoteVersion) {
		int l, r;
		if (int.TryParse(localVersion, out l) && int.TryParse(remoteVersion, out r)) {
			return l < r;
		}
		return localVersion != remoteVersion;
	}
}
