using UnityEngine;
using System.Collections;

/// <summary>
/// 3D avatar of a huge boss: the model prefab &lt;id&gt; of the bundle "avatar3d/&lt;id&gt;" under this
/// object. Acts run for fixed times; the model's Boss3D cues (attack hit, effects, sounds, zoom,
/// fades) go to the actor's OnTrigger. Attack and skill acts send the "atk" cue half-way through,
/// which lets the waiting attack deal its damage.
/// </summary>
public class EAvatar3D : MonoBehaviour, IAvatar
{
	public const float ACT_TIME = 1.0f;
	public const float INTRO_TIME = 2.0f;

	private IActor _actor;
	private Boss3D _boss;
	private GameObject _model;
	private bool _isBack;
	private float _alpha = 1f;
	private int _baseAct;
	private int _currentActNo;
	private float _time;
	private float _actLength;
	private bool _hitSent;
	private bool _actDone;

	public int ACT_STAY { get { return 0; } }
	public int ACT_ATTACK { get { return 1; } }
	public int ACT_SKILL { get { return 2; } }
	public int ACT_DAMAGED { get { return 3; } }
	public int ACT_TIRED { get { return 4; } }
	public int ACT_DIE { get { return 5; } }
	public int ACT_INTRO { get { return 6; } }

	public IActor actor { get { return _actor; } set { _actor = value; } }
	public int currentActNo { get { return _currentActNo; } }
	public bool isBack { get { return _isBack; } set { _isBack = value; } }
	public float alpha { get { return _alpha; } set { _alpha = value; } }
	public IActor.actFinished onActFinished { get; set; }
	public avatarTouchEvent onTouchEvent { get; set; }

	public int baseAct
	{
		get { return _baseAct; }
		set
		{
			bool resting = _currentActNo == _baseAct;
			_baseAct = value;
			if (resting) {
				_currentActNo = _baseAct;
			}
		}
	}

	public void makeAvatar(string id)
	{
		StartCoroutine(MakeAvatarAsync(id));
	}

	/// <summary>
	/// Ends when the model is in place (or known to be missing, which leaves a bare avatar).
	/// </summary>
	public IEnumerator MakeAvatarAsync(string id)
	{
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		yield return StartCoroutine(loader.LoadAsset(ABManager.FOLDER_AVATAR3D + "/" + id));
		while (!loader.isDone) {
			yield return null;
		}

		GameObject prefab = loader.error == null ? loader.ExtracT<GameObject>(id) : null;
		if (prefab == null) {
			Debug.LogWarning("EAvatar3D : cannot load boss model " + id);
		} else {
			if (_model != null) {
				Destroy(_model);
			}
			_model = Instantiate(prefab) as GameObject;
			_model.transform.parent = transform;
			_model.transform.localPosition = Vector3.zero;
			_model.transform.localScale = prefab.transform.localScale;
			_boss = _model.GetComponentInChildren<Boss3D>();
			if (_boss != null) {
				_boss.RegisterUserTriggerDelegate(OnUserTrigger);
			}
		}
		loader.Unload();
		act(_baseAct);
	}

	private void OnUserTrigger(Boss3D.UserTriggerEvent e)
	{
		if (_actor != null) {
			_actor.OnTrigger(e.tag, e.target);
		}
	}

	public void act(int actNo)
	{
		_currentActNo = actNo;
		_time = 0f;
		_hitSent = false;
		_actDone = false;
		_actLength = actNo == ACT_INTRO || actNo == ACT_DIE ? INTRO_TIME : ACT_TIME;
		if (actNo == _baseAct) {
			onActFinished = null;
		}
	}

	void Update()
	{
		if (_currentActNo == _baseAct || _actDone) {
			return;
		}
		_time += Time.deltaTime;

		if (!_hitSent && IsAttackAct(_currentActNo) && _time >= _actLength * 0.5f) {
			_hitSent = true;
			if (_boss != null) {
				_boss.SendMessage("onAtk");
			} else {
				OnUserTrigger(new Boss3D.UserTriggerEvent(null, "atk"));
			}
		}

		if (_time >= _actLength) {
			// The boss stays down after dying.
			if (_currentActNo == ACT_DIE) {
				_actDone = true;
			} else {
				_currentActNo = _baseAct;
			}
			IActor.actFinished fn = onActFinished;
			onActFinished = null;
			if (fn != null) {
				fn();
			}
		}
	}

	/// <summary>
	/// Every act but the rest, damage, death and intro acts is a strike (skills name their own act
	/// numbers).
	/// </summary>
	private bool IsAttackAct(int actNo)
	{
		return actNo != ACT_STAY && actNo != ACT_TIRED && actNo != ACT_DAMAGED && actNo != ACT_DIE && actNo != ACT_INTRO;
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
}
