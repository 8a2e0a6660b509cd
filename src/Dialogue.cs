/*
 * Plays a scripted dialogue group on an NGUI panel. On first use, Play loads the "Dialogue" bundle
 * and preloads the portrait atlases and the emoticon object, then calls PlayDialogue. PlayDialogue
 * lets DialogueCommander run each entry's command until one must stop, and SetData then shows the
 * speakers and types the wrapped, paged text. Clicks finish typing, turn pages, or call Play again
 * for the next entry once the next marker is shown. A background change goes through SetMap
 * instead, which holds progress through isPlayingScreenFX until its fades end; play_Index is the
 * shared cursor into the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class Dialogue : MonoBehaviour {
	private const string PREFAB_RES_DIR = "Dialogue/etm_dialogue.prefab";

	/// <summary>
	/// These patterns derive texture names from a bundle asset name: "etm_dialogue_1" gives
	/// "etm_dialogue_1_tex" and "etm_dialogue_1_tex_alpha".
	/// </summary>
	private const string PREFIX_TEX = "{0}_tex";
	private const string PREFIX_ALPHA = "{0}_tex_alpha";
	private const string PREFIX_MAT = "{0}_mat";
	private const string PREFIX_EMOTICON = "emoticon_";

	/// <summary>
	/// SetMap serves these two background names from the linked Texture2D fields instead of loading
	/// them from a bundle.
	/// </summary>
	private const string STRING_TEX_VILLAGE = "mimg_village_bg"; //마을 입구
	private const string STRING_TEX_BATTLE_RESULT = "mimg_battle_result_bg";//엘멘보스 결과창

	public DialogueContainer targetDataContainer = null;
	public GameObject container_bottomObj;
	GroupDialogue groupDialogue = null;
	bool initCompleted = false;
	private string targetText = null;
	private string currentText = null;
	/// <summary>
	/// Index of the next entry in groupDialogue.list. RunCommand advances it for skipped entries,
	/// it moves on after each shown entry, and the log view reads it.
	/// </summary>
	int play_Index = 0;
	public GameObject bgGo = null;
	UITexture texBg = null;

	public GameObject emoticonObject = null;
	DialogueCommander commander;

	public Texture2D tex_village_bg = null;
	public Texture2D tex_battle_result_bg = null;
	public Texture2D tex_default_bg = null;

	private bool usePosfx = true;
	private bool useColorfx = true;
	private Color spriteActiveColor = Color.white;
	private Color spriteDeActiveColor = Color.gray;
	private float typeWriterfxDelay = 0.015f;

	List<UISprite> illustList = new List<UISprite>();
	List<string> charSayAppearLogList = new List<string>();

	/// <summary>
	/// True while SetMap is changing the background. During that time PlayDialogue shows nothing
	/// and leaves advancing to SetMap.
	/// </summary>
	bool isPlayingScreenFX = false;


	//출력방식 다른 패널에 카피해서 쓰는 방식
	int MaxPage;
	/// <summary>
	/// Paging state: m_DivText holds every wrapped line and mText the current page. mOffset equals
	/// the page length once the page is fully shown, and curPage counts from 1.
	/// </summary>
	int mOffset;
	List<string> m_DivText;
	string mText = null;
	int curPage = 1;

	#region UNITY
	void Awake() {
		Initialize();
	}
	#endregion

	/// <summary>
	/// Runs from Awake, so the "bg" child with a UITexture and targetDataContainer must exist
	/// before Play. The text container starts hidden until SetData shows it.
	/// </summary>
	private void Initialize() {
		initCompleted = false;
		currentText = string.Empty;

		bgGo = transform.FindChild("bg").gameObject;
		texBg = bgGo.GetComponent<UITexture>();

		targetDataContainer.Initialize();
		targetDataContainer.gameObject.SetActive(false);

		commander = gameObject.GetComponent<DialogueCommander>();

		Utils.CameraUtils.FadeCamera(1, 1f, 0f);
	}

	/// <summary>
	/// Speakers are set first. Assigning TargetText then wraps the text and starts typing it.
	/// </summary>
	public void SetData(DataFormDialogue dataFormDialogue) {
		ESoundManager.Instance.Play("event_20");
		SetSpeakerSlot(dataFormDialogue);
		TargetText = dataFormDialogue.textID;

		targetDataContainer.gameObject.SetActive(true);
	}
	/// <summary>
	/// charNo picks the layout. 0 is narration in orange with no name and no portraits, 1 shows one
	/// centered portrait, and 2 shows both sides with the speaker lit and the other gray. Any other
	/// value only resets the label color and shows the name object, leaving the portraits as they
	/// were.
	/// </summary>
	public void SetSpeakerSlot(DataFormDialogue dataFormDialogue) {

		targetDataContainer.setNameGo(true);
		targetDataContainer.LabelMent.color = Color.white;

		if (dataFormDialogue.charNo == 0) { //나레이션
			targetDataContainer.LabelMent.color = new Color(1, 0.4f, 0);
			targetDataContainer.LabelName.text = string.Empty;
			targetDataContainer.setNameGo(false);

			//초상화 Entry 모두 비활성화
			targetDataContainer.pcLeft.entryGo.SetActive(false);
			targetDataContainer.pcCenter.entryGo.SetActive(false);
			targetDataContainer.pcRight.entryGo.SetActive(false);

		} else if (dataFormDialogue.charNo == 1) { //한명의 스피커
			//화자 위치에 따라 그림 및 이름 출력
			//좌,우 Entry Object는 비활성화, 중앙 Entry Object만 활성화
			targetDataContainer.pcLeft.entryGo.SetActive(false);
			targetDataContainer.pcCenter.entryGo.SetActive(true);
			targetDataContainer.pcRight.entryGo.SetActive(false);

			string targetSpriteName = string.Empty;
			if (dataFormDialogue.speakerTarget == 1) {
				targetSpriteName = dataFormDialogue.speakerLeftID;
				targetDataContainer.LabelName.text = dataFormDialogue.speakerLeftName;
			} else if (dataFormDialogue.speakerTarget == 0) {
				targetSpriteName = dataFormDialogue.speakerLeftID;
				targetDataContainer.LabelName.text = dataFormDialogue.speakerLeftName.Equals("empty") ? dataFormDialogue.speakerRightName : dataFormDialogue.speakerLeftName;
			} else {
				targetSpriteName = dataFormDialogue.speakerRightID;
				targetDataContainer.LabelName.text = dataFormDialogue.speakerRightName;
			}
			setillust(ref targetDataContainer.pcCenter.portraitSprite, targetSpriteName);
			PlayPosAnimation(targetDataContainer.pcCenter.animGo, targetSpriteName);
			targetDataContainer.SetEmoticon(targetDataContainer.pcCenter.emoticonEntryGo, emoticonObject, dataFormDialogue.emoticonName);

		} else if (dataFormDialogue.charNo == 2) {//두명의 스피커
			//좌,우 Entry Object는 활성화, 중앙 Entry Object 비활성화
			targetDataContainer.pcLeft.entryGo.SetActive(true);
			targetDataContainer.pcCenter.entryGo.SetActive(false);
			targetDataContainer.pcRight.entryGo.SetActive(true);

			//좌,우 초상화 세팅
			setillust(ref targetDataContainer.pcLeft.portraitSprite, dataFormDialogue.speakerLeftID);
			setillust(ref targetDataContainer.pcRight.portraitSprite, dataFormDialogue.speakerRightID);

			//화자 위치에 따라 음영 및 이름 출력
			if (dataFormDialogue.speakerTarget == 1) {
				targetDataContainer.pcLeft.portraitSprite.color = spriteActiveColor;
				targetDataContainer.pcRight.portraitSprite.color = spriteDeActiveColor;
				targetDataContainer.LabelName.text = dataFormDialogue.speakerLeftName;

				PlayPosAnimation(targetDataContainer.pcLeft.animGo, dataFormDialogue.speakerLeftID);

				targetDataContainer.SetEmoticon(targetDataContainer.pcLeft.emoticonEntryGo, emoticonObject, dataFormDialogue.emoticonName);
			} else {
				targetDataContainer.pcLeft.portraitSprite.color = spriteDeActiveColor;
				targetDataContainer.pcRight.portraitSprite.color = spriteActiveColor;
				targetDataContainer.LabelName.text = dataFormDialogue.speakerRightName;

				PlayPosAnimation(targetDataContainer.pcRight.animGo, dataFormDialogue.speakerRightID);

				targetDataContainer.SetEmoticon(targetDataContainer.pcRight.emoticonEntryGo, emoticonObject, dataFormDialogue.emoticonName);
			}
		}
	}

	/// <summary>
	/// Each preloaded atlas that contains the sprite is applied in turn, so the last match in
	/// illustList wins. With no match, the sprite keeps its current atlas and image.
	/// </summary>
	private void setillust(ref UISprite targetSprite, string sprName) {
		foreach (UISprite sprite in illustList) {
			UIAtlas.Sprite ssM = sprite.atlas.GetSprite(sprName);
			if (ssM != null) {
				targetSprite.atlas = sprite.atlas;
				ExtendUtil.SpriteChage(targetSprite, sprName);
			}
		}
	}

	/// <summary>
	/// Unlike the ref overload, this returns and changes the matching illustList sprite itself, or
	/// returns null when no atlas has the name.
	/// </summary>
	private UISprite setillust(string sprName) {
		UISprite targetSprite = null;
		foreach (UISprite sprite in illustList) {
			UIAtlas.Sprite ssM = sprite.atlas.GetSprite(sprName);
			if (ssM != null) {
				targetSprite = sprite;
				targetSprite.atlas = sprite.atlas;
				ExtendUtil.SpriteChage(targetSprite, sprName);
			}
		}
		return targetSprite;
	}

	/// <summary>
	/// Loads etm_dialogue_1, etm_dialogue_2 and so on until a name is missing, so the numbering
	/// must be continuous. Each copy is parented here and kept inactive, and its atlas gets a
	/// material combining the "_tex" and "_tex_alpha" textures.
	/// </summary>
	private void PreLoadillustList(ABManager.AssetLoader loader) {
		int cnt = 1;
		while (true) {
			String base_name = string.Format("etm_dialogue_{0}", cnt);

			Object temp = loader.ExtracT<Object>(base_name);
			if (temp == null) {
				break;
			}
			Debug.Log(temp.name);

			GameObject gobj = loader.ExtracT<GameObject>(base_name);
			if (gobj != null) {
				//모델 초상화 붙일 패널
				GameObject newUiRoot = Instantiate(gobj) as GameObject;
				newUiRoot.transform.parent = gameObject.transform;
				newUiRoot.SetActive(false);

				UISprite illist = newUiRoot.GetComponent<UISprite>();

				Texture commonTex = (Texture)loader.ExtracT<Texture>(string.Format(PREFIX_TEX, base_name));
				Texture commonAlphaTex = (Texture)loader.ExtracT<Texture>(string.Format(PREFIX_ALPHA, base_name));

				illist.atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
				illist.atlas.spriteMaterial.SetTexture("_MainTex", commonTex);
				illist.atlas.spriteMaterial.SetTexture("_AlphaTex", commonAlphaTex);

				illustList.Add(illist);
			}
			cnt++;
		}
	}

	/// <summary>
	/// Copies emoticon_base under this object and gives each child named emotion_1_spr to
	/// emotion_50_spr a material built from etm_emoticon_tex and its alpha texture. Children
	/// numbered past 50 are not matched, and the copy stays hidden until SetEmoticon uses it.
	/// </summary>
	private void PreLoadEmoticon(ABManager.AssetLoader loader) {
		string baseObj = "emoticon_base";

		string base_name = "etm_emoticon";

		Object temp = loader.ExtracT<Object>(baseObj);
		Debug.Log(temp.name);

		GameObject gObj = loader.ExtracT<GameObject>(baseObj);
		if (gObj != null) {

			emoticonObject = ExtendUtil.AddCopyGameObjectAll(gObj, gameObject);

			//이모티콘 스프라이트에 이모지 이미지 집어넣기
			Transform[] trTrans = emoticonObject.GetComponentsInChildren<Transform>();
			foreach (Transform tr in trTrans) {
				for (int i = 0; i < 50/*개수넘기면문제*/; i++) {
					string spriteName = string.Format("emotion_{0}_spr", i + 1);

					if (tr.name.Equals(spriteName)) {
						UISprite newBack = tr.gameObject.GetComponentInChildren<UISprite>();

						Texture emoticonTex = loader.ExtracT<Texture>(string.Format(PREFIX_TEX, base_name));
						Texture emoticonTexAlpha = loader.ExtracT<Texture>(string.Format(PREFIX_ALPHA, base_name));

						newBack.atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
						newBack.atlas.spriteMaterial.SetTexture("_MainTex", emoticonTex);
						newBack.atlas.spriteMaterial.SetTexture("_AlphaTex", emoticonTexAlpha);

						break;
					}
				}
			}

			emoticonObject.SetActive(false);
		}
	}

	private void SetBg(ABManager.AssetLoader loader, string mapName) {
		texBg.mainTexture = loader.ExtracT<Texture2D>(mapName);
		texBg.material.renderQueue = 1000;
	}

	public void Play(GroupDialogue targetGroupDialogue) {
		StartCoroutine(IEPlay(targetGroupDialogue));
	}

	/// <summary>
	/// Only the first call assigns groupDialogue; after initCompleted is set, later calls continue
	/// the stored group and ignore the argument. If the bundle reports an error, nothing is shown
	/// and initCompleted stays false.
	/// </summary>
	private IEnumerator IEPlay(GroupDialogue targetGroupDialogue) {
		yield return new WaitForEndOfFrame();

		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();

		if (!initCompleted) {
			yield return StartCoroutine(loader.LoadAsset("Dialogue"));

			while (!loader.isDone) {
				yield return new WaitForEndOfFrame();
			}

			if (loader.error == null || loader.error == string.Empty) {
				PreLoadillustList(loader);
				PreLoadEmoticon(loader);

				loader.Unload();

				yield return new WaitForEndOfFrame();

				initCompleted = true;

				groupDialogue = targetGroupDialogue;
				PlayDialogue();
			}
		} else {
			PlayDialogue();
		}
	}

	/// <summary>
	/// Example: with entries [Shake_Low with textID "0", Empty with textID "t5"] and play_Index 0,
	/// the shake runs and that entry is skipped. play_Index stops at 1, entry 1 is shown, and
	/// play_Index becomes 2.
	/// </summary>
	private void PlayDialogue() {

		List<DataFormDialogue> dialogues = groupDialogue.list;

		RunCommand(dialogues, ref play_Index);

		if (!isPlayingScreenFX) {
			if (play_Index < dialogues.Count) {
				SetData(dialogues[play_Index]);
				play_Index++;
			} else {//Ending
				End();
			}

		} else {
			// During a background change, SetMap shows the entry at play_Index itself, so here the
			// group only ends when no entry is left.
			if(play_Index >= dialogues.Count) {
				End();
			}
		}

	}

	/// <summary>
	/// Runs each entry's command and skips the entry while CheckCommand returns false. It stops
	/// without advancing at the first entry that has text or a SetBG command.
	/// </summary>
	private void RunCommand(List<DataFormDialogue> dialogues, ref int _play_Index) {
		for (int i = _play_Index; i < dialogues.Count; i++) {
			if (commander.CheckCommand(dialogues[i])) {
				break;
			} else {
				_play_Index++;
			}
		}
	}

	/// <summary>
	/// Destroys the emoticon and portrait copies made during preload and clears the bounce log, so
	/// entrance bounces play again next time.
	/// </summary>
	public void End() {
		Debug.Log("### End Dialogue ###");

		DestroyObject(emoticonObject);

		for (int i = illustList.Count - 1; i >= 0; i--) {
			DestroyObject(illustList[i].gameObject);
		}
		illustList.Clear();
		charSayAppearLogList.Clear();
		Utils.CameraUtils.SetActiveCameraFadeObject(false);
		DialogueManager.instance.End(gameObject);
	}

	public void EndFadeCallBack() {

		Utils.CameraUtils.SetActiveCameraFadeObject(false);
		DialogueManager.instance.End(gameObject);

	}

	/// <summary>
	/// While the page is still typing, a click shows the whole page. On a finished page,
	/// SetNextPageText either loads the next page, which is then typed, or reports with true that
	/// no page is left, and TypewriterPlay then moves to the next entry.
	/// </summary>
	void OnClick() {
		if (mText != null) {
			if (mOffset >= mText.Length) { //현재 페이지가 끝까지 출력됬을때 다음 씬으로 넘어가든 다음 페이지로 넘어가든 해야함.
				if (SetNextPageText()) {//다음페이지가 있으면 전개시작.
					TypewriterPlay();
				} else {
					StartCoroutine(PlayTypewriterEffect());
				}
			}else {
				TypewriterPlay();
			}
		} else {
			Debug.LogWarning("Not exist mText Object");
		}
	}
	/// <summary>
	/// The log shows entries up to play_Index, and the bottom container stays hidden until
	/// onLogExit runs.
	/// </summary>
	void OnClickLog() {
		List<DataFormDialogue> dialogues = groupDialogue.list;
		Dialogue_Logs logs = gameObject.GetComponent<Dialogue_Logs>();
		logs.ShowLogs(dialogues, play_Index, new Dialogue_Logs.ExitLog(onLogExit));

		container_bottomObj.SetActive(false);
	}

	void onLogExit() {
		container_bottomObj.SetActive(true);
	}
	/// <summary>
	/// nextGo is only active after a page has been fully typed, so it separates a finished page
	/// from one still typing. Showing the full page also ends the running typewriter loop at its
	/// next check, and that loop then shows nextGo.
	/// </summary>
	private void TypewriterPlay() {
		if (targetDataContainer.nextGo.activeInHierarchy) {
			if (groupDialogue != null) {
				Play(groupDialogue);
			}
		} else {
			currentText = (string)mText;
			mOffset = mText.Length;
			targetDataContainer.LabelMent.text = currentText;
		}
	}
	

			
    /// <summary>
    /// Plays once per character name until End clears the log: the portrait moves up by 10 over
    /// 0.25 s, then back to zero over 0.15 s.
    /// </summary>
    private void PlayPosAnimation(GameObject go, string charName) {
		if (usePosfx) {
			//한번만 연출하므로 검사과정 필요..
			if (!charSayAppearLogList.Contains(charName)) {
				charSayAppearLogList.Add(charName);

				TweenPosition.Begin(go, 0.25f, new Vector3(0, 10, 0)).onFinished = delegate (UITweener UITweener) {
					TweenPosition.Begin(go, 0.15f, Vector3.zero);
				};
			}
		}
	}

	/// <summary>
	/// Adds one character per typeWriterfxDelay, so a 40-character page takes at least 0.6 s.
	/// Setting mOffset to the length at the end marks the page as complete for OnClick.
	/// </summary>
	public IEnumerator PlayTypewriterEffect() {
		currentText = string.Empty;

		targetDataContainer.nextGo.SetActive(false); //마지막 넘어가야 하는 'v' 표시 잠깐 숨기기 02.18.

		while (currentText.Length < mText.Length) {
			currentText = (string)mText.Substring(0, currentText.Length + 1);
			targetDataContainer.LabelMent.text = currentText;
			yield return new WaitForSeconds(typeWriterfxDelay);
		}
		mOffset = mText.Length; //맞춰줌 출력이 끝났다는 의미 텍스트를 스킵하기 위함.
		targetDataContainer.nextGo.SetActive(true); //마지막 넘어가야 하는 'v' 표시 다시 표시. 02.18. 이후 클릭시 Play()로 커맨드 처리
	}
	
	#region Screen FX Part
	/// <summary>
	/// The flag is set before the coroutine starts. PlayDialogue, which reached this through the
	/// commander, therefore sees it at once and does not show the entry.
	/// </summary>
	public void SetMap(string mapName, bool isFadeImmediate) {
		isPlayingScreenFX = true;

		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();

		StartCoroutine(SetMap(loader, mapName, isFadeImmediate));
	}

	/// <summary>
	/// Order: hide the text, fade out, wait two frames, swap the background, fade in, continue. "0"
	/// clears and hides the background, and the two named backgrounds use the linked textures. Any
	/// other name loads from "Map/source/" as a .png, and a load error keeps the old texture.
	/// </summary>
	private IEnumerator SetMap(ABManager.AssetLoader loader, string mapName, bool isFadeImmediate) {
		targetDataContainer.gameObject.SetActive(false);

		float delay = 0;
		delay = commander.MakeFader(true, isFadeImmediate);
		yield return new WaitForSeconds(delay);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if (mapName == "0") {
			texBg.mainTexture = null;
			bgGo.SetActive(false);
		} else {
			if (mapName == STRING_TEX_VILLAGE) {
				if (tex_village_bg == null) {
					Debug.LogWarning("not linked tex_village_bg object");
				}else {
					texBg.mainTexture = (Texture)tex_village_bg;
					texBg.material.renderQueue = 1000;
				}
			}else if (mapName == STRING_TEX_BATTLE_RESULT) {
				if (tex_battle_result_bg == null) {
					Debug.LogWarning("not linked tex_battle_result_bg object");
				}else {
					texBg.mainTexture = (Texture)tex_battle_result_bg;
					texBg.material.renderQueue = 1000;
				}
			} else {
				yield return StartCoroutine(loader.LoadAsset("Map/source/" + mapName, ".png"));

				while (!loader.isDone) {
					yield return new WaitForSeconds(0);
				}

				if (loader.error == null || loader.error == string.Empty) {
					SetBg(loader, mapName);

					loader.Unload();
				}else {
					Debug.LogWarning("loader.error : " + loader.error);
				}
			}
			bgGo.SetActive(true);
		}

		delay = commander.MakeFader(false, isFadeImmediate);
		yield return new WaitForSeconds(delay);

		// play_Index still points at the SetBG entry. Its own text is shown if textID is neither
		// "0" nor empty; otherwise the entry is skipped and Play continues with the next ones.
		List<DataFormDialogue> dialogues = groupDialogue.list;

		if (play_Index < dialogues.Count) {
			bool isCheckText = dialogues[play_Index].textID.Equals("0") || dialogues[play_Index].textID == string.Empty ? false : true;

			isPlayingScreenFX = false;

			if(isCheckText) {
				targetDataContainer.gameObject.SetActive(true);
				SetData(dialogues[play_Index]);
				play_Index++;
			} else {
				targetDataContainer.gameObject.SetActive(false);
				play_Index++;
					if (groupDialogue != null) {
						Play(groupDialogue);
					}
			}
		} else {
			End();
		}
	}

	#endregion

	public string TargetText {
		get {
			return targetText;
		}
		set {
			targetText = value;

			#region 작업 페이지 절삭 후 출력 방식
			SetText(targetText);
			StartCoroutine(PlayTypewriterEffect());
			#endregion
		}
	}

	#region 출력방식 다른 패널에 카피해서 쓰는 방식
	/// <summary>
	/// Wraps the text to the label width divided by its x scale and splits it into lines. The page
	/// count is lines divided by maxLineCount, rounded up: 7 lines at 3 per page give 3 pages.
	/// mText is then built from the first page, with each line followed by "\n".
	/// </summary>
	public void SetText(string text) {
		curPage = 1;
		mOffset = 0;
		m_DivText = new List<string>();
		UILabel pLable = targetDataContainer.LabelMent;

		mText = pLable.font.WrapText(text,
										pLable.lineWidth / pLable.cachedTransform.localScale.x,
										100, false,
										UIFont.SymbolStyle.None);
		Debug.LogWarning("mText :" + mText);
		char[] delimit = { '\n' };
		foreach (string ms in mText.Split(delimit)) {
			m_DivText.Add(ms);
		}

		MaxPage = m_DivText.Count / pLable.maxLineCount;
		if (MaxPage * pLable.maxLineCount < m_DivText.Count) MaxPage++;
		mText = null;
		for (int i = 0; i < pLable.maxLineCount; i++) {
			if (i >= m_DivText.Count) break;
			if (m_DivText[i] != null) mText += m_DivText[i] + "\n";
		}
	}

	private bool SetNextPageText() {
		UILabel pLable = targetDataContainer.LabelMent;
		bool complet = false;
		if (curPage < MaxPage) {
			mText = null;
			mOffset = 0;
			int startIdx = curPage * pLable.maxLineCount;
			for (int i = startIdx; i < pLable.maxLineCount+startIdx; i++) {
				if (i >= m_DivText.Count) continue;
				if (m_DivText[i] != null) mText += m_DivText[i] + "\n";
			}
			curPage++;
		} else {
			complet = true;
		}
		return complet;
	}
	#endregion

}
