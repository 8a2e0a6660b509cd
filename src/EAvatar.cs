using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sprite avatar of a hero or mercenary: frame animations ("acts") played from the avatar's atlas.
/// An avatar's atlas and act list are loaded once per avaid from the bundle "Avatar/&lt;avaid&gt;"
/// (texture &lt;avaid&gt;, TexturePacker sprite data json_&lt;avaid&gt; whose "data" holds the acts) and
/// shared until ResetAvatarData. Each act is {"frames": [frame...], "delay": seconds per frame};
/// a frame is a sprite name or {"name", "delay", "trigger"}. The base act loops; any other act
/// plays once, goes back to the base act and then calls onActFinished.
/// </summary>
public class EAvatar : MonoBehaviour, IAvatar
{
	public delegate void OnAvatarMaked();

	public const float DEFAULT_FRAME_TIME = 0.1f;
	/// <summary>
	/// Length of an act the avatar has no frames for, so that the act still ends.
	/// </summary>
	public const float DEFAULT_ACT_TIME = 0.5f;

	// avaid -> UIAtlas, avaid -> ArrayList of acts
	protected static Hashtable atlases = new Hashtable();
	protected static Hashtable actions = new Hashtable();
	private static List<string> loading = new List<string>();

	public UISprite mSpr;
	public OnAvatarMaked onAvatarMaked;
	public avatarTouchEvent onTouchEvent;
	public IActor.actFinished onActFinished;

	public int ACT_STAY { get { return 0; } }
	public int ACT_ATTACK { get { return 1; } }
	public int ACT_SKILL { get { return 2; } }
	public int ACT_DAMAGED { get { return 3; } }
	public int ACT_TIRED { get { return 4; } }
	public int ACT_DIE { get { return 5; } }
	public int ACT_INTRO { get { return 6; } }

	/// <summary>
	/// In a popup every act loops, so the chosen motion can be watched.
	/// </summary>
	public bool isPopup;

	private IActor _actor;
	private bool _isDone;
	private bool _isBack;
	private bool _mouseEnabled = true;
	private int _baseAct;
	private int _currentActNo;
	private List<List<Frame>> _acts = new List<List<Frame>>();
	private int _frame;
	private float _time;
	private float _actTime;

	private class Frame
	{
		public string name;
		public float delay;
		public string trigger;
	}

	IActor.actFinished IAvatar.onActFinished { get { return onActFinished; } set { onActFinished = value; } }
	avatarTouchEvent IAvatar.onTouchEvent { get { return onTouchEvent; } set { onTouchEvent = value; } }

	public IActor actor { get { return _actor; } set { _actor = value; } }

	public bool isDone { get { return _isDone; } }

	public int currentActNo { get { return _currentActNo; } }

	public int baseAct
	{
		get { return _baseAct; }
		set
		{
			// An avatar resting in the old base act moves to the new one at once.
			bool resting = _currentActNo == _baseAct;
			_baseAct = value;
			if (resting) {
				StartAct(_baseAct);
			}
		}
	}

	/// <summary>
	/// Facing: a back avatar is drawn mirrored.
	/// </summary>
	public bool isBack
	{
		get { return _isBack; }
		set
		{
			_isBack = value;
			ApplyFacing();
		}
	}

	public float alpha
	{
		get { return GetSprite().alpha; }
		set { GetSprite().alpha = value; }
	}

	/// <summary>
	/// Drops every loaded avatar atlas; scenes call this on entry so the next avatars load fresh.
	/// </summary>
	public static void ResetAvatarData()
	{
		foreach (DictionaryEntry pair in atlases) {
			UIAtlas atlas = pair.Value as UIAtlas;
			if (atlas != null) {
				Destroy(atlas.gameObject);
			}
		}
		atlases.Clear();
		actions.Clear();
		loading.Clear();
	}

	/// <summary>
	/// Loads the atlases of all listed avatars, one after the other, on runner.
	/// </summary>
	public static IEnumerator makeAtlasFromList(MonoBehaviour runner, List<string> avaids)
	{
		foreach (string avaid in avaids) {
			if (atlases.ContainsKey(avaid) || loading.Contains(avaid)) {
				continue;
			}
			yield return runner.StartCoroutine(LoadAtlas(runner, avaid));
		}
	}

	public static bool checkCompleteLoad(List<string> avaids)
	{
		foreach (string avaid in avaids) {
			if (!atlases.ContainsKey(avaid)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// An avatar whose bundle cannot be read gets an empty atlas and no acts, so it still counts
	/// as loaded (a blank avatar whose acts run on DEFAULT_ACT_TIME).
	/// </summary>
	private static IEnumerator LoadAtlas(MonoBehaviour runner, string avaid)
	{
		loading.Add(avaid);

		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		yield return runner.StartCoroutine(loader.LoadAsset(ABManager.FOLDER_AVATAR + "/" + avaid));
		while (!loader.isDone) {
			yield return null;
		}

		GameObject go = new GameObject("atlas_" + avaid);
		UIAtlas atlas = go.AddComponent<UIAtlas>();
		atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		ArrayList acts = new ArrayList();

		if (loader.error != null) {
			Debug.LogWarning("EAvatar : cannot load avatar " + avaid + " : " + loader.error);
		} else {
			Texture2D tex = loader.ExtracT<Texture2D>(avaid);
			if (tex != null) {
				atlas.spriteMaterial.SetTexture("_MainTex", tex);
			}
			TextAsset json = loader.ExtracT<TextAsset>("json_" + avaid);
			if (json != null) {
				Hashtable data = NGUIJson.LoadSpriteData(atlas, json.text);
				if (data != null && data["data"] is ArrayList) {
					acts = data["data"] as ArrayList;
				}
			}
		}
		loader.Unload();

		// A ResetAvatarData while loading drops this result.
		if (!loading.Contains(avaid)) {
			Destroy(go);
			yield break;
		}
		loading.Remove(avaid);
		atlases[avaid] = atlas;
		actions[avaid] = acts;
	}

	public void makeAvatar(string avaid)
	{
		_isDone = false;
		GetSprite();
		ApplyFacing();
		if (atlases.ContainsKey(avaid)) {
			SetAvatar(avaid);
		} else {
			StartCoroutine(MakeAvatarAsync(avaid));
		}
	}

	private IEnumerator MakeAvatarAsync(string avaid)
	{
		// Another avatar may be loading the same atlas already; then this one waits for it.
		while (!atlases.ContainsKey(avaid)) {
			if (!loading.Contains(avaid)) {
				yield return StartCoroutine(LoadAtlas(this, avaid));
			} else {
				yield return null;
			}
		}
		SetAvatar(avaid);
	}

	private void SetAvatar(string avaid)
	{
		mSpr.atlas = atlases[avaid] as UIAtlas;
		setAniData(actions[avaid] as ArrayList);
		if (GetComponent<Collider>() == null) {
			NGUITools.AddWidgetCollider(gameObject);
		}
		SetMoudeEnabeld(_mouseEnabled);
		_isDone = true;
		if (onAvatarMaked != null) {
			onAvatarMaked();
		}
	}

	/// <summary>
	/// Village avatar: shadow (the atlas' "chara_shadow" sprite) is put under the avatar once it
	/// is made. Village avatars are not touched.
	/// </summary>
	public void makeVillageAvatar(string avaid, GameObject shadow)
	{
		_mouseEnabled = false;
		onAvatarMaked = delegate() {
			if (shadow == null) {
				return;
			}
			shadow.transform.parent = transform.parent;
			UISprite shadowSpr = shadow.GetComponent<UISprite>();
			if (shadowSpr != null) {
				shadowSpr.atlas = mSpr.atlas;
				shadowSpr.spriteName = "chara_shadow";
				shadowSpr.depth = mSpr.depth - 1;
			}
		};
		makeAvatar(avaid);
	}

	/// <summary>
	/// Avatar on a friend's profile slot; the slot itself takes the touches.
	/// </summary>
	public void MakeFriendProfileAvatar(string avaid)
	{
		_mouseEnabled = false;
		makeAvatar(avaid);
	}

	public void SetMoudeEnabeld(bool enable)
	{
		_mouseEnabled = enable;
		Collider col = GetComponent<Collider>();
		if (col != null) {
			col.enabled = enable;
		}
	}

	/// <summary>
	/// Reads the act list (see the class comment) and restarts the base act.
	/// </summary>
	public void setAniData(ArrayList data)
	{
		GetSprite();
		_acts = new List<List<Frame>>();
		if (data != null) {
			foreach (object act in data) {
				_acts.Add(ReadAct(act as Hashtable));
			}
		}
		StartAct(_baseAct);
	}

	private List<Frame> ReadAct(Hashtable act)
	{
		List<Frame> frames = new List<Frame>();
		if (act == null || !(act["frames"] is ArrayList)) {
			return frames;
		}
		float delay = ToFloat(act["delay"], DEFAULT_FRAME_TIME);
		foreach (object f in (ArrayList)act["frames"]) {
			Frame frame = new Frame();
			frame.delay = delay;
			Hashtable table = f as Hashtable;
			if (table != null) {
				frame.name = table["name"] as string;
				frame.delay = ToFloat(table["delay"], delay);
				frame.trigger = table["trigger"] as string;
			} else {
				frame.name = f as string;
			}
			if (frame.name != null) {
				frames.Add(frame);
			}
		}
		return frames;
	}

	private static float ToFloat(object value, float def)
	{
		if (value is double) {
			return (float)(double)value;
		}
		return def;
	}

	public void act(int actNo)
	{
		if (actNo < 0) {
			actNo = _baseAct;
		}
		// Going to the base act ends nothing, so a callback left from before is dropped.
		if (actNo == _baseAct && !isPopup) {
			onActFinished = null;
		}
		StartAct(actNo);
	}

	private void StartAct(int actNo)
	{
		_currentActNo = actNo;
		_frame = 0;
		_time = 0f;
		_actTime = 0f;
		List<Frame> frames = GetFrames(actNo);
		if (frames.Count > 0) {
			ShowFrame(frames[0]);
		}
	}

	private List<Frame> GetFrames(int actNo)
	{
		if (actNo >= 0 && actNo < _acts.Count) {
			return _acts[actNo];
		}
		return new List<Frame>();
	}

	private void ShowFrame(Frame frame)
	{
		mSpr.spriteName = frame.name;
		mSpr.MakePixelPerfect();
		ApplyFacing();
		if (frame.trigger != null && _actor != null) {
			_actor.OnTrigger(frame.trigger, transform);
		}
	}

	void Update()
	{
		bool loop = _currentActNo == _baseAct || isPopup;
		List<Frame> frames = GetFrames(_currentActNo);

		if (frames.Count == 0) {
			if (loop) {
				return;
			}
			_actTime += Time.deltaTime;
			if (_actTime >= DEFAULT_ACT_TIME) {
				EndAct();
			}
			return;
		}

		_time += Time.deltaTime;
		while (_time >= frames[_frame].delay) {
			_time -= frames[_frame].delay;
			_frame++;
			if (_frame >= frames.Count) {
				if (!loop) {
					EndAct();
					return;
				}
				_frame = 0;
			}
			ShowFrame(frames[_frame]);
			if (frames[_frame].delay <= 0f) {
				break;
			}
		}
	}

	private void EndAct()
	{
		StartAct(_baseAct);
		IActor.actFinished fn = onActFinished;
		onActFinished = null;
		if (fn != null) {
			fn();
		}
	}

	public void OnClick()
	{
		if (onTouchEvent != null) {
			onTouchEvent(this);
		}
	}

	public GameObject GameObject()
	{
		return gameObject;
	}

	public Transform Transform()
	{
		return transform;
	}

	/// <summary>
	/// The sprite sits on the avatar's own object; one is added when none was given.
	/// </summary>
	private UISprite GetSprite()
	{
		if (mSpr == null) {
			mSpr = GetComponent<UISprite>();
			if (mSpr == null) {
				mSpr = gameObject.AddComponent<UISprite>();
			}
		}
		return mSpr;
	}

	private void ApplyFacing()
	{
		if (mSpr == null) {
			return;
		}
		Vector3 scale = mSpr.transform.localScale;
		scale.x = _isBack ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		mSpr.transform.localScale = scale;
	}
}
