using UnityEngine;
using System.Collections;

/// <summary>
/// Sound effects, background music and the logo video. Created on first access and kept across
/// scenes. The on/off switches follow the Option flags in PlayerPrefs ("BGM" and "Sound" set to 1
/// mean off); clips come from the "sound" asset bundle once startPreLoadSoundAssetBundle has run.
/// </summary>
public class ESoundManager : MonoBehaviour
{
	private const string SOUND_BUNDLE = "sound";
	private const string LOGO_VIDEO = "logo.mp4";

	private static ESoundManager _instance;
	public static ESoundManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ESoundManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ESoundManager>();
			}
			return _instance;
		}
	}

	private bool _isBgmOn = true;
	private bool _isSoundOn = true;
	private float _volume = 1.0f;

	private AssetBundle _soundBundle;
	private bool _isPreLoading = false;

	/// <summary>
	/// Name of the music asked for last; it is kept while the music is switched off, so turning
	/// it back on resumes the same track.
	/// </summary>
	private string currentBgm;
	private bool isBgmPlaying;
	private string lastSound;
	private string lastVideo;

	void Awake()
	{
		_isBgmOn = PlayerPrefs.GetInt(PlayerPrefsString.GetBGM()) != 1;
		_isSoundOn = PlayerPrefs.GetInt(PlayerPrefsString.GetSound()) != 1;
	}

	/// <summary>
	/// Loads the sound bundle once; later calls do nothing. Sounds asked for before it is loaded
	/// are only logged.
	/// </summary>
	public void startPreLoadSoundAssetBundle()
	{
		if (_isPreLoading || _soundBundle != null)
			return;
		_isPreLoading = true;
		StartCoroutine(PreLoadSoundAssetBundle());
	}

	IEnumerator PreLoadSoundAssetBundle()
	{
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		yield return StartCoroutine(loader.LoadAsset(SOUND_BUNDLE));
		while (!loader.isDone)
			yield return 0;

		_isPreLoading = false;
		if (!string.IsNullOrEmpty(loader.error))
		{
			Debug.LogWarning("ESoundManager sound bundle : " + loader.error);
			yield break;
		}
		// The loader is not unloaded: the bundle stays open for the clips played later.
		_soundBundle = loader.getAssetBundle();
	}

	private Object GetClip(string name)
	{
		if (_soundBundle == null)
			return null;
		return _soundBundle.Load(name, typeof(Object));
	}

	public void Play(string name)
	{
		if (!_isSoundOn)
			return;
		lastSound = name;
		Debug.Log("ESoundManager Play : " + name + (GetClip(name) == null ? " (no clip)" : string.Empty));
	}

	/// <summary>
	/// Asking for the track already playing does not restart it.
	/// </summary>
	public void PlayBgm(string name)
	{
		if (currentBgm == name && isBgmPlaying)
			return;
		currentBgm = name;
		isBgmPlaying = _isBgmOn;
		if (isBgmPlaying)
			Debug.Log("ESoundManager PlayBgm : " + name + (GetClip(name) == null ? " (no clip)" : string.Empty));
	}

	public void StopBgm()
	{
		isBgmPlaying = false;
	}

	public void SetBgm(bool isOn)
	{
		_isBgmOn = isOn;
		if (!isOn)
			StopBgm();
		else if (!string.IsNullOrEmpty(currentBgm))
			PlayBgm(currentBgm);
	}

	public void SetSound(bool isOn)
	{
		_isSoundOn = isOn;
	}

	/// <summary>
	/// Master volume from 0 to 1; cut-scenes ramp it down and set it back to 1 at the end.
	/// </summary>
	public void SetVolume(float volume)
	{
		_volume = Mathf.Clamp01(volume);
	}

	/// <summary>
	/// The splash video, played full screen after the logo.
	/// </summary>
	public void PlayVideo()
	{
		lastVideo = LOGO_VIDEO;
		Debug.Log("ESoundManager PlayVideo : " + LOGO_VIDEO);
	}
}
