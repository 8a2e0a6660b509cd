using UnityEngine;
using System.Collections;

/// <summary>
/// A player's profile picture. Pictures are fetched once per url and kept in GameData; until one
/// arrives (or when it cannot be fetched) the default picture is shown.
/// </summary>
public class ProfileTexture : MonoBehaviour
{
	public UITexture picture;

	private string _url = string.Empty;

	public void LoadPicture(string url)
	{
		_url = url == null ? string.Empty : url;

		Texture2D tex = GameData.Instance.GetProfileTexture(_url);
		if (tex != null) {
			SetTexture(tex);
			return;
		}

		SetTexture(GameData.Instance.GetDefaultProfileTexture());
		if (_url != string.Empty && gameObject.activeInHierarchy) {
			StartCoroutine(Download(_url));
		}
	}

	private IEnumerator Download(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null || www.texture == null) {
			yield break;
		}
		GameData.Instance.SetProfileTexture(url, www.texture);
		// A newer LoadPicture on this slot wins over an older download.
		if (url == _url) {
			SetTexture(www.texture);
		}
	}

	private void SetTexture(Texture2D tex)
	{
		UITexture target = picture != null ? picture : GetComponent<UITexture>();
		if (target != null) {
			target.mainTexture = tex;
		}
	}
}
