using UnityEngine;
using FENVALIO;

/// <summary>
/// Runs the action tutorial that ATDataMaker describes. The tutorial is a list of steps
/// (ATContent), each tied to one scene and made of sub-steps (ATSubContent) shown one after the
/// other through an ATControler: a scene calls Show with its name, and the step waiting for that
/// scene starts; the game calls ShowSubContent when a highlighted button has done its work; the
/// controler itself moves on for touches, auto-completing sub-steps and dialogue ends. The step
/// reached is saved per account under PlayerPrefsString.GetActionTutorial() (1-based, 0 when
/// there is no tutorial), so a restart resumes it.
/// </summary>
public class ATManager
{
	public delegate void Function(SceneManager scene);

	private const string CONTROLER_PREFAB = "ATControler";
	/// <summary>
	/// In front of the popups, so their buttons can be highlighted, behind the scene fader.
	/// </summary>
	private const float CONTROLER_Z = -500f;
	private const string SCENE_LOADING = "loading";
	private const string SCENE_BATTLE = "battleMain";

	private static ATManager _instance;
	public static ATManager getInstance()
	{
		if (_instance == null)
			_instance = new ATManager();
		return _instance;
	}

	private ATContent[] _contents;
	/// <summary>
	/// Step waiting or running; -1 when no tutorial is on.
	/// </summary>
	private int _contentIndex = -1;
	/// <summary>
	/// Next sub-step of the running step.
	/// </summary>
	private int _subIndex = 0;
	private bool _isPlaying = false;
	private string _scene = string.Empty;
	private SceneManager _owner;
	private ATControler _controler;

	private ATManager()
	{
		new ATDataMaker().Make(ref _contents);
	}

	/// <summary>
	/// Reads the saved step of the account that just logged in (UserInfo.mUserNo calls it), or
	/// of the account just registered, whose step RegisterManager set to 1.
	/// </summary>
	public void MakeDefault()
	{
		CloseControler();
		_isPlaying = false;
		_subIndex = 0;
		_owner = null;

		int step = PlayerPrefs.GetInt(PlayerPrefsString.GetActionTutorial());
		_contentIndex = (step > 0 && step <= _contents.Length) ? step - 1 : -1;
	}

	/// <summary>
	/// Logout and restart: no tutorial until the next login reads the saved step.
	/// </summary>
	public void Format()
	{
		CloseControler();
		_contentIndex = -1;
		_subIndex = 0;
		_isPlaying = false;
		_owner = null;
	}

	public bool IsTutorialMode()
	{
		return _contentIndex >= 0 && _contentIndex < _contents.Length;
	}

	/// <summary>
	/// True while a step is running in the current scene.
	/// </summary>
	public bool IsTutorialPlaying()
	{
		return IsTutorialMode() && _isPlaying;
	}

	/// <summary>
	/// Starts the step waiting for this scene. Returns true while the tutorial is on, so the scene
	/// leaves its own guides and offers out (a tutorial battle's result goes back to the village),
	/// false when no tutorial is on (the scene then runs normally). "loading" resumes the
	/// tutorial: it loads the scene of the saved step. A step left waiting in another scene is
	/// passed over when it allows that (skipIfAlone). Calling it again while the step runs only
	/// returns true.
	/// </summary>
	public bool Show(string scene, SceneManager owner)
	{
		if (!IsTutorialMode())
			return false;

		if (scene == SCENE_LOADING)
		{
			Resume(owner);
			return true;
		}

		// A step that led the player to the scene of the next step is done; any other step cut off
		// by a scene change starts over when its scene comes back.
		if (_isPlaying && (_owner == null || _scene != scene))
		{
			if (_scene != scene && _contentIndex + 1 < _contents.Length && _contents[_contentIndex + 1].sceneLevel == scene)
				CompleteContent();
			CloseControler();
			_isPlaying = false;
		}

		while (!_isPlaying && IsTutorialMode() && _contents[_contentIndex].sceneLevel != scene && _contents[_contentIndex].skipIfAlone)
			CompleteContent();

		if (!IsTutorialMode() || _contents[_contentIndex].sceneLevel != scene)
			return IsTutorialMode();

		_owner = owner;
		if (_isPlaying)
			return true;

		_scene = scene;
		_isPlaying = true;
		_subIndex = 0;
		PrepareContent(_contents[_contentIndex]);
		ShowNextSubContent();
		return true;
	}

	/// <summary>
	/// The game's side of a highlighted button: shows the next sub-step of a running step. True
	/// while the tutorial is on, as Show answers; false when it is off, so the caller goes on
	/// normally.
	/// </summary>
	public bool ShowSubContent()
	{
		if (!IsTutorialPlaying())
			return IsTutorialMode();
		ShowNextSubContent();
		return true;
	}

	/// <summary>
	/// A battle of the tutorial is over: its step ends even if sub-steps are left.
	/// </summary>
	public void CheckCompleteSubContent()
	{
		if (IsTutorialPlaying())
			CompleteContent();
	}

	/// <summary>
	/// The controler of the running step, made in the current scene if needed; null when no step
	/// runs and none is shown.
	/// </summary>
	public ATControler GetControler()
	{
		if (_controler == null && IsTutorialPlaying())
		{
			GameObject prefab = ABManager.Instans.Get<GameObject>(ABManager.FOLDER_UI_LV1, CONTROLER_PREFAB);
			GameObject go = NGUITools.AddChild(GameObject.Find("Camera"), prefab);
			go.transform.localPosition = new Vector3(0, 0, CONTROLER_Z);
			go.transform.localScale = Vector3.one;
			_controler = go.GetComponent<ATControler>();
			_controler.onCompleteContent = OnCompleteSubContent;
		}
		return _controler;
	}

	/// <summary>
	/// Shows or hides the touch mark, e.g. while a result animation plays.
	/// </summary>
	public void SetTargetMark(bool show)
	{
		if (_controler != null)
			_controler.goTouchMark.SetActive(show);
	}

	/// <summary>
	/// Battle steps are never resumed on their own: a restart goes back to the field step that
	/// starts the battle.
	/// </summary>
	private void Resume(SceneManager owner)
	{
		CloseControler();
		_isPlaying = false;
		_subIndex = 0;
		while (_contentIndex > 0 && _contents[_contentIndex].sceneLevel == SCENE_BATTLE)
			_contentIndex--;
		SaveStep(_contentIndex + 1);
		owner.LoadScene(_contents[_contentIndex].sceneLevel);
	}

	/// <summary>
	/// Gives the account what the step needs (units, items, gold) and sets up a scripted battle:
	/// its stage, and the hero alone in the middle of the back row, where the tutorial units
	/// leave room.
	/// </summary>
	private void PrepareContent(ATContent con)
	{
		UserInfo user = GameInfo.Instance.mUserInfo;

		if (con.needMons != null)
		{
			foreach (int merInfoNo in con.needMons)
			{
				if (user.GetMercenaryByInfoNo(merInfoNo) == null)
					user.AddMercenary(-merInfoNo, merInfoNo);
			}
		}
		if (con.needItems != null)
		{
			foreach (int itemInfoNo in con.needItems)
			{
				if (user.GetItemByItemInfoNo(itemInfoNo) == null)
					user.AddItem(-itemInfoNo, itemInfoNo, 1);
			}
		}
		if (user.mGold < con.needGold)
			user.mGold = con.needGold;

		if (con.loadStateNo > 0)
			GlobalStageSetting.Instance().MakeStageTutorial(con.loadStateNo);
		if (con.needBattleAutoPlacement)
		{
			GlobalPlacement.Instance().Format();
			if (user.GetCurrentHero() != null)
				GlobalPlacement.Instance().AddLocation(1, 1, null, user.GetCurrentHero(), null, null);
		}
	}

	/// <summary>
	/// The sub-step's function runs first, then the controler shows it; an auto-completing
	/// sub-step comes straight back here through OnCompleteSubContent. After the last sub-step
	/// the step is complete.
	/// </summary>
	private void ShowNextSubContent()
	{
		if (!IsTutorialPlaying())
			return;

		ATContent con = _contents[_contentIndex];
		if (_subIndex >= con.subs.Length)
		{
			CompleteContent();
			return;
		}

		ATSubContent sub = con.subs[_subIndex++];
		int contentIndex = _contentIndex;
		int subIndex = _subIndex;

		// The step is saved as done already, so a restart does not repeat an action the server
		// has carried out (a level-up, an evolution, a draw).
		if (sub.increaseContentIndex)
			SaveStep(_contentIndex + 2);

		if (sub.function != null)
			sub.function(_owner);

		// The function may have moved the tutorial on already (a dialogue that ended at once).
		if (!_isPlaying || contentIndex != _contentIndex || subIndex != _subIndex)
			return;

		GetControler().SetData(sub, _scene);
	}

	private void OnCompleteSubContent(bool showNext)
	{
		if (showNext)
			ShowNextSubContent();
	}

	private void CompleteContent()
	{
		ATContent con = _contents[_contentIndex];
		CloseControler();
		_isPlaying = false;
		_subIndex = 0;
		_contentIndex++;

		if (_contentIndex >= _contents.Length)
		{
			_contentIndex = -1;
			SaveStep(0);
			// The tutorial battles skip the placement scene, so its guide is shown on the first
			// placement after the tutorial.
			PlayerPrefs.SetInt(PlayerPrefsString.GetUserGuide1(), 1);
			PlayerPrefs.Save();
			if (con.needCompleteEvent)
				GameInfo.Instance.SendTutorialComplete();
		}
		else if (!_contents[_contentIndex].ignoreStepSave)
		{
			SaveStep(_contentIndex + 1);
		}
	}

	private void SaveStep(int step)
	{
		PlayerPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), step);
		PlayerPrefs.Save();
	}

	private void CloseControler()
	{
		if (_controler != null)
		{
			_controler.UnLoadBtn();
			Object.Destroy(_controler.gameObject);
		}
		_controler = null;
	}
}
