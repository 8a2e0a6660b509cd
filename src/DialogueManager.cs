using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts story, stage and tutorial dialogues. Begin collects the rows of one story group in play
/// order and hands them to a Dialogue window; the window calls End when the group is over, which
/// destroys it and runs the caller's delegate. A tutorial dialogue also completes the current
/// action tutorial step.
/// </summary>
public class DialogueManager : MonoBehaviour
{
	public delegate void DialogueDelegate();

	public enum RunDataType
	{
		MAIN_DIALOGUE,
		STAGE_DIALOGUE,
		TUTORIAL_DIALOGUE,
	}

	private const string DIALOGUE_PREFAB = "Dialogue/etm_dialogue";
	/// <summary>
	/// In front of the camera fade overlay, which darkens the scene behind the dialogue.
	/// </summary>
	private const float DIALOGUE_Z = -650f;

	private static DialogueManager _instance;
	/// <summary>
	/// Made on first use and kept across scenes.
	/// </summary>
	public static DialogueManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("DialogueManager");
				DontDestroyOnLoad(go);
				go.AddComponent<DialogueManager>();
			}
			return _instance;
		}
	}

	private DialogueDelegate _onEnd;
	private bool _isTuto;
	private GameObject _dialogueGo;

	void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	public void Begin(int groupID, DialogueDelegate onEnd, RunDataType runType)
	{
		Begin(groupID, onEnd, runType, false);
	}

	/// <summary>
	/// Tutorial steps start their dialogue here; its end moves the action tutorial on.
	/// </summary>
	public void BeginTuto(int groupID, RunDataType runType, DialogueDelegate onEnd)
	{
		Begin(groupID, onEnd, runType, true);
	}

	private void Begin(int groupID, DialogueDelegate onEnd, RunDataType runType, bool isTuto)
	{
		_onEnd = onEnd;
		_isTuto = isTuto;

		GroupDialogue group = MakeGroup(groupID, runType);
		if (group.list.Count == 0)
		{
			Debug.LogWarning("DialogueManager no dialogue group : " + groupID + " " + runType);
			End(null);
			return;
		}

		if (runType == RunDataType.STAGE_DIALOGUE)
			MarkPlayed(groupID);

		GameObject prefab = Resources.Load(DIALOGUE_PREFAB) as GameObject;
		GameObject parent = GameObject.Find("Camera");
		_dialogueGo = parent != null ? NGUITools.AddChild(parent, prefab) : Instantiate(prefab) as GameObject;
		_dialogueGo.transform.localPosition = new Vector3(0, 0, DIALOGUE_Z);
		_dialogueGo.transform.localScale = Vector3.one;

		Dialogue dialogue = _dialogueGo.GetComponent<Dialogue>();
		dialogue.Play(group);
	}

	/// <summary>
	/// Called by the Dialogue window when its group is over.
	/// </summary>
	public void End(GameObject dialogueGo)
	{
		if (dialogueGo != null)
			Destroy(dialogueGo);
		if (dialogueGo == _dialogueGo)
			_dialogueGo = null;

		DialogueDelegate onEnd = _onEnd;
		_onEnd = null;
		if (onEnd != null)
			onEnd();

		bool isTuto = _isTuto;
		_isTuto = false;
		if (isTuto)
		{
			FENVALIO.ATControler controler = ATManager.getInstance().GetControler();
			if (controler != null)
				controler.OnCompleteContent();
		}
	}

	private static GroupDialogue MakeGroup(int groupID, RunDataType runType)
	{
		DataDialogue data = runType == RunDataType.STAGE_DIALOGUE ? GameData.Instance.mStageDialogueData : GameData.Instance.mDialogue;

		GroupDialogue group = new GroupDialogue();
		foreach (DataFormDialogue form in data.GetDictionary().Values)
		{
			if (form.storyID == groupID)
				group.list.Add(form);
		}
		group.list.Sort((a, b) => a.playNo != b.playNo ? a.playNo.CompareTo(b.playNo) : a.id.CompareTo(b.id));
		return group;
	}

	#region Stage dialogue
	/// <summary>
	/// The story group linked to the current stage at this point of the battle, or 0. A group
	/// played once is not offered again.
	/// </summary>
	public static int getCurStageDialogGruopID(DataFormStageDialogue.PointType pointType)
	{
		DataFormStage stage = GlobalStageSetting.Instance().GetStage();
		if (stage == null)
			return 0;

		foreach (DataFormStageDialogue info in GameData.Instance.mStageDialogueInfo.GetList())
		{
			if (info.stageId != stage.stageNo || info.pointType != pointType)
				continue;
			if (info.playType == DataFormStageDialogue.PlayType.Once && IsPlayed(info.storyID))
				continue;
			return info.storyID;
		}
		return 0;
	}

	public static bool isRunStageDialogue(DataFormStageDialogue.PointType pointType)
	{
		return getCurStageDialogGruopID(pointType) > 0;
	}

	private static string GetPlayedKey(int storyID)
	{
		return PlayerPrefsString.userNo + "StageDialogue" + storyID;
	}

	private static bool IsPlayed(int storyID)
	{
		return PlayerPrefs.GetInt(GetPlayedKey(storyID)) == 1;
	}

	private static void MarkPlayed(int storyID)
	{
		PlayerPrefs.SetInt(GetPlayedKey(storyID), 1);
		PlayerPrefs.Save();
	}
	#endregion
}
