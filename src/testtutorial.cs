/*
 * Plays dialogue groups one after another for testing. Start sets the test language, loads game
 * data, starts sound preloading and creates a persistent DialogueManager if none exists. Update
 * waits for the data to load, then, once only, builds PlayGroupList from the tutorial or stage
 * dialogue table, finds StartGroup in it and begins that group. Each dialogue end moves seqCount
 * to the next group, with options to repeat the current group or wrap to the first, and the labels
 * show the current story and, for stage runs, its stage and point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class testtutorial : MonoBehaviour {


	public bool isAllLoopGroup = false;
	public bool isLoopCurrentGroup = false;

	public List<int> PlayGroupList = new List<int>();
	public UILabel CurrentPlayGroupLabel;

	public int StartGroup = 1;
	public DialogueManager.RunDataType runType= DialogueManager.RunDataType.STAGE_DIALOGUE;

	public GameData.Language TestLang;

	public UILabel CurrentStageLabel;
	int seqCount = 0;

	/// <summary>
	/// Guards Update so the list is built and the first group is started only once after the data
	/// loads.
	/// </summary>
	bool loadDataFinsh = false;

	// Use this for initialization
	void Start () {
		GameData.Instance.CurLanguage = TestLang;
		GameData.Instance.Load();

		ESoundManager.Instance.startPreLoadSoundAssetBundle();

		if(DialogueManager.instance == null)
		{
			GameObject go = new GameObject("DialogueManager");
			go.AddComponent<DialogueManager>();
			DontDestroyOnLoad(go);
		} 
	
	}
	
	// Update is called once per frame
	void Update () {
		if(GameData.Instance.isLoaded && loadDataFinsh == false)
		{
			if(runType == DialogueManager.RunDataType.MAIN_DIALOGUE)
			{
				LoadCheckTutorial();
			}else
			{
				LoadCheckStage();
			}
			
		}
	}

	void LoadCheckStage() {
		var t= GameData.Instance.mStageDialogueData.GetDictionary();
		// Adds each storyID once, in dictionary order; List.Find returns 0 when nothing matches,
		// which is taken to mean the ID is not yet listed.
		t.ToList().ForEach( obj => { if (PlayGroupList.Find( find_obj => {return find_obj == obj.Value.storyID ; }) == 0) PlayGroupList.Add(obj.Value.storyID);});

		int Idx =-1;
		// seqCount ends at the index of StartGroup; for example, the list 5,7,9 with StartGroup 7
		// gives seqCount 1. If StartGroup is absent, Idx stays -1 and seqCount equals the list
		// count.
		for (int i =0; i < PlayGroupList.Count; i++) {
			if( PlayGroupList[i] == StartGroup)
			{
				Idx = (int)PlayGroupList[i];
				break;
			}
			seqCount++;
		}
		if(Idx <= 0)
		{
			Debug.LogError(" 없는 그룹 번호입니다. : " + StartGroup);
		}else
		{
			SetCurrentPlayGroupLabel(PlayGroupList[seqCount]);
		
			DialogueManager.instance.Begin(StartGroup, new DialogueManager.DialogueDelegate(dialogueEnd), runType );	
		}

		
		loadDataFinsh = true;
	}
	void LoadCheckTutorial() {
		var t= GameData.Instance.mDialogue.GetDictionary();
		// Same steps as LoadCheckStage, reading the main dialogue table instead.
		t.ToList().ForEach( obj => { if (PlayGroupList.Find( find_obj => {return find_obj == obj.Value.storyID ; }) == 0) PlayGroupList.Add(obj.Value.storyID);});
		
		int Idx =-1;
		for (int i =0; i < PlayGroupList.Count; i++) {
			if( PlayGroupList[i] == StartGroup)
			{
				Idx = (int)PlayGroupList[i];
				break;
			}
			seqCount++;
		}
		if(Idx <= 0)
		{
			Debug.LogError(" 없는 그룹 번호입니다. : " + StartGroup);
		}else
		{
			SetCurrentPlayGroupLabel(PlayGroupList[seqCount]);
		
			DialogueManager.instance.Begin(StartGroup, new DialogueManager.DialogueDelegate(dialogueEnd), runType );	
		}
		
		loadDataFinsh = true;
	}


	void dialogueEnd()
	{
		seqCount++;

		if(seqCount >= PlayGroupList.Count)
			Debug.Log("그룹의 마지막입니다.! seqCount : " + seqCount);

		// isLoopCurrentGroup wins over isAllLoopGroup by undoing the increment, so the same group
		// replays. Otherwise, with 3 groups, seqCount 3 wraps to 0 only when all-group looping is
		// on.
		if(isLoopCurrentGroup)
			seqCount--;
		else if(isAllLoopGroup && seqCount >= PlayGroupList.Count)
			seqCount =0;

		if(seqCount >= PlayGroupList.Count)
			return;

		StartCoroutine(NextPlayBegin());
		
	}

	IEnumerator NextPlayBegin()
	{
		// Waits for the end of the frame, so the next Begin starts outside the dialogueEnd
		// callback.
		yield return new WaitForEndOfFrame();
		SetCurrentPlayGroupLabel(PlayGroupList[seqCount]);
		DialogueManager.instance.Begin(PlayGroupList[seqCount], new DialogueManager.DialogueDelegate(dialogueEnd), runType); 
	}

	private void SetCurrentPlayGroupLabel(int groupID)
	{
		CurrentPlayGroupLabel.text = string.Format("Play Story ID : {0}",groupID );

		if(runType ==DialogueManager.RunDataType.STAGE_DIALOGUE)
		{
			List<DataFormStageDialogue> stageD = GameData.Instance.mStageDialogueInfo.GetList();
			// Looks up the stage entry by PlayGroupList[seqCount], which equals groupID in each
			// call in this file; a point type other than the four listed leaves the point text
			// null.
			var findStoryGroupData = stageD.Find( obj => { return obj.storyID == PlayGroupList[seqCount] ; }  );

			string playPointType_Str = null;
			if(findStoryGroupData.pointType == DataFormStageDialogue.PointType.Battle_before)
			{
				playPointType_Str = "전투 시작전";
			}else
			if(findStoryGroupData.pointType == DataFormStageDialogue.PointType.Battle_Exit)
			{
				playPointType_Str = "전투 종료(승패무시)";
			}else
			if(findStoryGroupData.pointType == DataFormStageDialogue.PointType.Battle_lose)
			{
				playPointType_Str = "전투 패배시";
			}else
			if(findStoryGroupData.pointType == DataFormStageDialogue.PointType.Battle_Win)
			{
				playPointType_Str = "전투 승리 시";
			}

			
			CurrentStageLabel.text = string.Format("PlayStage : {0}\n[810000]PlayPoint : {1} ", findStoryGroupData.stageId,playPointType_Str);
		}
	}
	
}
