/*
 * Runs one battle scene from loading to exit. Start picks a core for the mode (colosseum, boss
 * raid or normal), loads the map, hooks the core's callbacks and starts the battle. The core then
 * calls back into InitBattle, OnWaveClear and OnBattleComplete. Every frame, Update advances
 * CURRENT_STATE, and most states wait until chapterManager is back in STAY before taking the next
 * step. The START state waits for three setup completions in isUserSettingCmpt before the timer
 * and first wave begin. Each wave ends in one of two ways: it loops back to the next wave, or it
 * goes through SendBattleComplete to the reward screens and OutBattle.
 */
using ZALLEREX;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class BattleMain : SceneManager, IBattleMain
{
	// status
	private enum STATE
	{
		/// <summary>
		/// STAY is the idle state, in which Update does nothing. It is set whenever control waits
		/// on a coroutine, the core or the network.
		/// </summary>
		STAY = 0,
		START,
		WAVE_CLEAR,
		HERO_LV_UP,
		GAME,
		CLEAR,
		GAME_OVER,

		/// <summary>
		/// The two reward states always run in this order after CLEAR or a colosseum/boss-raid
		/// level-up. Each one waits for its chapter to finish.
		/// </summary>
		REWARD_CLEAR_MER,
		REWARD_CAPTURE_MER,
	}

	/// <summary>
	/// Read every frame by Update. IsPossiblePause returns false only while this is STAY.
	/// </summary>
	private STATE CURRENT_STATE;

    /// <summary>
    /// Returns the mapEff shake effect assigned in the inspector.
    /// </summary>
    public ZALLEREX.ShakeEffect GetShaker()
    {
        return mapEff;
    }

	// value -----------------------------
	public bool pause = false;
	public UiButtons uiButtons;
	public GameObject light4Boss = null;
	public TweenOrthoSize startCamTween;
	public UITexture map = null;
	public ZALLEREX.ShakeEffect mapEff = null;

	/// <summary>
	/// Created fresh in Start; all actor lookups in this class go through it.
	/// </summary>
	private ActorListManager _actorListManager = null;

	public GameObject prefabChar;
	public GameObject prefabChar2;

	public GameObject actorBox;
	public GameObject effectBox4FX;

	public SkillButtonManager skillBtnManager = null;
	public ItemButtonManager itemBtnManager = null;
	public ActorInfoManager actorInfoManager = null;
	public TopInfoWindowManager topInfoWindow = null;

	public ChapterManager chapterManager;
	public BattleNetManaer netManager;

	private GameMain _gMain = null;

	/// <summary>
	/// Read-only view of _battleTime. The pause, resume and stop calls in this class go through
	/// either name.
	/// </summary>
	public BattleTime battleTime{ get { return _battleTime; } }
	public BattleTime _battleTime;

	public GameObject GetHudDamage()
	{
		return hudDamamge;
	}
	
	
	public GameObject GetHudHeal()
	{
		return hudHeal;
	}
	
	public ETweenBox effCritical;
	public ETweenBox effEva;
	public ETweenBox effCount;
	public ETweenBox effCountType;
	public ETweenBox effSpRecovery;

	/// <summary>
	/// Zero-based wave index. The currentWave setter shows it as one-based.
	/// </summary>
	private int _currentWave = 0;
	private int _waveMaxCnt = 0;


	public GameObject hudDamamge = null;
	public GameObject hudCriDamamge = null;
	public GameObject hudHeal;
	public UISprite currentWave0;
	public UISprite currentWave1;
	public UISprite totalWave0;
	public UISprite totalWave1;
	public BattleCamera battleCam = null;
	public UITexture curtain = null;

		public GameObject goTimeInfo;
		public GameObject goBossInfo;
		public BossInfoManager bossInfoManager;
		public GameObject gridEtm;
		public BoostBox boosterItem;
		public BoostBox boosterGold;
		public BoostBox boosterMonster;
		public BoostBox boosterExp;

		public GameObject guildBuff;
		public BoostBox buffType1;
		public BoostBox buffType2;
		public BoostBox buffType3;
		public BoostBox buffType4;
		public BoostBox buffType5;

		public GameObject enemyGuildBuff;
		public BoostBox enemyBuffType1;
		public BoostBox enemyBuffType2;
		public BoostBox enemyBuffType3;
		public BoostBox enemyBuffType4;
		public BoostBox enemyBuffType5;

		public TextAsset minf_common;

	public GameObject _questMark;
	public GameObject _achieveMark;
	private Presetter _preset = null;

	private UserInfo _userInfo = null;
	private BattleCore  _core = null;

	private DataFormField _fieldData = null;
	/// <summary>
	/// Filled during the battle. SendMerDead clears saveAllMer, and SendBattleComplete records
	/// clearTime.
	/// </summary>
	[HideInInspector]public RewardManager _reward = new RewardManager();
	[HideInInspector]public int battleNo = 0;
	[HideInInspector]public int isFistBattle = 0;

	public bool isError = false;
	/// <summary>
	/// Counts the three setup steps: the screen start motion, the user entry and the first NPC
	/// entry. START fires once it equals exactly 3, then sets it to -1 so it can't fire again.
	/// </summary>
	private int isUserSettingCmpt = 0;

	/// <summary>
	/// Public flag checked when a wave clears or the battle clears. It shows the hero level-up
	/// chapter once and is then reset.
	/// </summary>
	[HideInInspector]public bool _isHeroLvUp = false;
	/// <summary>
	/// Set by StartNextWaveWidthDelay on wave index 1 when the auto tutorial has sub content.
	/// UserEnterMotionFinished then starts the game instead of running skills.
	/// </summary>
	private bool _isTutorialaMode = false;

	public UISprite skillScreenEff;

	public Camera uiCamera;

	[HideInInspector]public bool giveUp = false;

	/// <summary>
	/// Captured once in Start; it picks which of the two Update paths runs for the whole scene.
	/// </summary>
	private bool IsTutorialMode = false;

	// property -------------------------
	[HideInInspector]
	public int currentWave
	{
		get
		{
			return _currentWave;
		}
		// Displays value + 1 as two digit sprites. For example, 4 becomes "05", giving
		// battle_info_count0 and battle_info_count5. Only the first two characters are used, so 99
		// shows as "10".
		set
		{
			_currentWave = value;
			int val = value + 1;
			string str = val.ToString("00");
			currentWave0.spriteName = "battle_info_count"+str.Substring(0,1);
			currentWave1.spriteName = "battle_info_count"+str.Substring(1,1);
			currentWave1.MakePixelPerfect();
			currentWave0.MakePixelPerfect();
		}
	}

	public ActorListManager actorListManager
	{
		get
		{
			return _actorListManager;
		}
	}

	[HideInInspector]
	public GameMain gMain
	{
		get
		{
			return _gMain;
		}
	}
	public Transform bossDebuffTr;
	public List<GameObject> bossDebuffObj;
	public List<Transform> bossPosition;
	public int waveMaxCnt
	{
		get
		{
			return _waveMaxCnt;
		}
		set
		{
			// Unlike currentWave, the count is shown as is: 3 becomes "03".
			_waveMaxCnt = value;
			string str = value.ToString("00");
			totalWave0.spriteName = "battle_info_count"+str.Substring(0,1);
			totalWave1.spriteName = "battle_info_count"+str.Substring(1,1);
			totalWave0.MakePixelPerfect();
			totalWave1.MakePixelPerfect();
		}
	}

	public Presetter preset
	{
		get
		{
			return _preset;
		}
	}

	public BattleCore core
	{
		get
		{
			return _core;
		}
	}

	public DataFormField fieldData
	{
		get
		{
			return _fieldData;
		}
	}


	/// <summary>
	/// With 3 waves, this is true when currentWave is 2.
	/// </summary>
	public bool IsLastWave()
	{
		return waveMaxCnt == currentWave + 1;
	}

	/// <summary>
	/// Each multiplier is in tenths, and 10 (x1.0) hides its badge. For example, exp 15 shows
	/// "x1.5".
	/// </summary>
	public void ShowBooster(JsonData data)
	{
		boosterExp.gameObject.SetActive((int)data["exp"] != 10);
		boosterGold.gameObject.SetActive((int)data["gold"] != 10);
		boosterMonster.gameObject.SetActive((int)data["capture"] != 10);
		boosterItem.gameObject.SetActive((int)data["drop"] != 10);

		// Visible badges are laid out left to right from x = 8. Each is centred at i + half its
		// mark width, and i then advances by width + 3. With 20-wide marks, the first sits at 18,
		// i becomes 31, and the second sits at 41.
		int i = 8;
		
		if(boosterExp.gameObject.activeSelf)
		{
			boosterExp.txt.text = "x"+((int)data["exp"]/10f).ToString("0.0");
			boosterExp.transform.localPosition = new Vector3(i + boosterExp.mark.transform.localScale.x/2, boosterExp.transform.localPosition.y, boosterExp.transform.localPosition.z);
			i += (int)boosterExp.mark.transform.localScale.x + 3;
		}
		if(boosterGold.gameObject.activeSelf)
		{
			boosterGold.txt.text = "x"+((int)data["gold"]/10f).ToString("0.0");
			boosterGold.transform.localPosition = new Vector3(i + boosterGold.mark.transform.localScale.x/2, boosterGold.transform.localPosition.y, boosterGold.transform.localPosition.z);
			i += (int)boosterGold.mark.transform.localScale.x + 3;
		}
		if(boosterMonster.gameObject.activeSelf)
		{
			boosterMonster.txt.text = "x"+((int)data["capture"]/10f).ToString("0.0");				
			boosterMonster.transform.localPosition = new Vector3(i + boosterMonster.mark.transform.localScale.x/2, boosterMonster.transform.localPosition.y, boosterMonster.transform.localPosition.z);
			i += (int)boosterMonster.mark.transform.localScale.x + 3;
		}
		if(boosterItem.gameObject.activeSelf)
		{
			boosterItem.txt.text = "x"+((int)data["drop"]/10f).ToString("0.0");
			boosterItem.transform.localPosition = new Vector3(i + boosterItem.mark.transform.localScale.x/2, boosterItem.transform.localPosition.y, boosterItem.transform.localPosition.z);
			i += (int)boosterItem.mark.transform.localScale.x + 3;
		}				
		// The container is shown only if at least one badge advanced i.
		if(i > 8)
			gridEtm.SetActive(true);
		else
			gridEtm.SetActive(false);
	}
	
			/// <summary>
			/// Shows the player's guild buff slots, and in colosseum also the enemy's. It reads
			/// _core, so it can only run after Start has created the core.
			/// </summary>
			public void ShowGuildBuff(){
		
				GuildInfo guild = GameInfo.Instance.mUserInfo.mGuild;
				// No guild, or a guild whose status is not 1, hides the whole container.
				if(guild == null || guild.status != 1)
				{
					guildBuff.SetActive(false);
				}
				else
				{
				// Everything is hidden first. Each of the five buff levels above zero then
				// re-enables the container and its own slot, labelled with the GUILD_SLOT_LEVEL
				// string plus the level.
				guildBuff.SetActive(false);
				buffType1.gameObject.SetActive(false);
				buffType2.gameObject.SetActive(false);
				buffType3.gameObject.SetActive(false);
				buffType4.gameObject.SetActive(false);
				buffType5.gameObject.SetActive(false);
				if(guild.mBuff.bufLevel[0] > 0){
						guildBuff.SetActive(true);
						buffType1.gameObject.SetActive(true);	
						buffType1.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),guild.mBuff.bufLevel[0].ToString());				
				}
				if(guild.mBuff.bufLevel[1] > 0){
						guildBuff.SetActive(true);
						buffType2.gameObject.SetActive(true);
						buffType2.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),guild.mBuff.bufLevel[1].ToString());
				}
				if(guild.mBuff.bufLevel[2] > 0){
						guildBuff.SetActive(true);
						buffType3.gameObject.SetActive(true);
						buffType3.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),guild.mBuff.bufLevel[2].ToString());
				}
				if(guild.mBuff.bufLevel[3] > 0){
						guildBuff.SetActive(true);
						buffType4.gameObject.SetActive(true);
						buffType4.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),guild.mBuff.bufLevel[3].ToString());
				}
				if(guild.mBuff.bufLevel[4] > 0){
						guildBuff.SetActive(true);
						buffType5.gameObject.SetActive(true);
						buffType5.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),guild.mBuff.bufLevel[4].ToString());
				}
				// Asks the UIGrid to re-lay out, so the shown slots close up with no gaps.
				guildBuff.GetComponent<UIGrid>().repositionNow = true;
				}
				if(GlobalPlacement.Instance().isColosseum)
				{
					// An enemy guild number of 0 means no enemy guild, so the enemy panel stays
					// hidden.
					if(_core.clsEnemyHero.guildNo == 0){
						enemyGuildBuff.SetActive(false);
						return;						
					}
					// As on our side, the enemy container is switched back on below only when at
					// least one of its slots is shown.
					enemyGuildBuff.SetActive(false);
					enemyBuffType1.gameObject.SetActive(false);
					enemyBuffType2.gameObject.SetActive(false);
					enemyBuffType3.gameObject.SetActive(false);
					enemyBuffType4.gameObject.SetActive(false);
					enemyBuffType5.gameObject.SetActive(false);

					if(_core.clsEnmeyGuildBuff.bufLevel[0] > 0)
					{
						enemyBuffType1.gameObject.SetActive(true);
						enemyBuffType1.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),_core.clsEnmeyGuildBuff.bufLevel[0].ToString());
					}
					if(_core.clsEnmeyGuildBuff.bufLevel[1] > 0)
					{
						enemyBuffType2.gameObject.SetActive(true);
						enemyBuffType2.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),_core.clsEnmeyGuildBuff.bufLevel[1].ToString());
					}
					if(_core.clsEnmeyGuildBuff.bufLevel[2] > 0)
					{
						enemyBuffType3.gameObject.SetActive(true);
						enemyBuffType3.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),_core.clsEnmeyGuildBuff.bufLevel[2].ToString());
					}
					if(_core.clsEnmeyGuildBuff.bufLevel[3] > 0)
					{
						enemyBuffType4.gameObject.SetActive(true);
						enemyBuffType4.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),_core.clsEnmeyGuildBuff.bufLevel[3].ToString());
					}
					if(_core.clsEnmeyGuildBuff.bufLevel[4] > 0)
					{
						enemyBuffType5.gameObject.SetActive(true);
						enemyBuffType5.txt.text = string.Format("{0}{1}",DataString.Get("GUILD_SLOT_LEVEL"),_core.clsEnmeyGuildBuff.bufLevel[4].ToString());
					}						
					enemyGuildBuff.SetActive(enemyBuffType1.gameObject.activeSelf || enemyBuffType2.gameObject.activeSelf || enemyBuffType3.gameObject.activeSelf || enemyBuffType4.gameObject.activeSelf || enemyBuffType5.gameObject.activeSelf);
					enemyGuildBuff.GetComponent<UIGrid>().repositionNow = true;
				}else{
						// Outside colosseum there is no enemy guild panel.
						enemyGuildBuff.SetActive(false);
				}
			}	
	/// <summary>
	/// Scene entry coroutine. It sets up managers, picks the core, loads the map and starts the
	/// battle. The screen stays locked until the first wave starts in StartNextWave.
	/// </summary>
	IEnumerator Start ()
	{
		isError = false;
		bossDebuffTr.gameObject.SetActive(false);
			IsTutorialMode = ATManager.getInstance().IsTutorialMode();
			ScreenLock.Instance.LockWithoutImg();
		
		InitScene();
		EAvatar.ResetAvatarData();
		GameInfo.Instance.isBattleScene = true;
		// Keeps the device awake during the battle.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		FadeOutImmediate();

		CURRENT_STATE = STATE.STAY;
		_userInfo = GameInfo.Instance.mUserInfo;
		_actorListManager = new ActorListManager();
		_preset = new Presetter();
		_gMain = new GameMain();
		// Init Sub Managers
		skillBtnManager.Init();
		itemBtnManager.Init();
		itemBtnManager.SetItemButtons();
		BattleActorClickManager.Instance().SetBattleMain(this);

		bool onBgm = false;

		// Each mode sets its own camera base FOV, core type and music. SetZoomOut later returns to
		// this FOV.
		if(GlobalPlacement.Instance().isColosseum)
		{
			BattleCamera.baseFOV = 1.1f;
			_core = gameObject.AddComponent<CoreCls>();
			light4Boss.SetActive(false);
			startCamTween.enabled = true;
			ESoundManager.Instance.PlayBgm("bgm_6");
			onBgm = true;
		}
		else if(GlobalPlacement.Instance().isBossRaid)
		{
			BattleCamera.baseFOV = 1.3f;
			_core = gameObject.AddComponent<CoreBossRaid>();
			light4Boss.SetActive(true);

			if (GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE)
			{
				ESoundManager.Instance.PlayBgm("bgm_10");
			}
			else
			{
				ESoundManager.Instance.PlayBgm("bgm_6");
			}
			
			onBgm = true;
		}
		else
		{
			// In normal mode, the music is chosen below, once field data is known.
			_core = gameObject.AddComponent<CoreNormal>();
			light4Boss.SetActive(false);
		}

		// The core gets its back-reference before GetStageData, the first call made on it.
		_core.main = this;
		_core.GetStageData();

		// Without stage data, fieldData stays null.
		if(_core.stageData != null)
		{
			_fieldData = GameData.Instance.mField.Get(_core.stageData.fieldNo);
		}
		else
		{
			_fieldData = null;
		}

		if(!onBgm)
		{
			// Fields with worldNo 100 or more use a different track.
			if(_fieldData != null && _fieldData.worldNo >= 100)
			{
				ESoundManager.Instance.PlayBgm("bgm_7");
			}else{
				ESoundManager.Instance.PlayBgm("bgm_5");
			}
		}

		Debug.Log("map load start");
		
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		
		// Loads the map image named from the core's map name, then polls until the loader reports
		// done. WaitForSeconds(0) just yields to a later frame.
		yield return StartCoroutine(loader.LoadAsset("Map/source/mimg_"+_core.GetMapName(), ".png"));

		while(!loader.isDone)
		{
			yield return new WaitForSeconds(0.0f);
		};
		Debug.Log("map load done");
		// Preset must read the loaded assets before Unload releases the loader.
		_preset.preset(this, loader, _core.GetMapName());
		loader.Unload();
		
		if(GlobalPlacement.Instance().isColosseum)
		{
			WeatherManager.Instance.SetWeather("fire_dust");
		}
		ATManager.getInstance().Show("battleMain", this);
		// Callbacks are hooked before StartBattle, so the core's start, wave and completion
		// results reach this class.
		_core.completeStartBattle 					= new BattleCore.CompleteStartBattle(InitBattle);
		_core.completeGetNextWave					= new BattleCore.CompleteGetNextWave(OnWaveClear);
		_core.completeBattleComplete				= new BattleCore.CompleteBattleComplete(OnBattleComplete);
		_core.MakeFriend();
		_core.StartBattle();
		// Only normal battles record the last visited field.
		if(!GlobalPlacement.Instance().isBossRaid && !GlobalPlacement.Instance().isColosseum)
		{
			SetCurrentField();
		}	
		// Start event for the analytics pair. The matching "_ge_" event is sent in
		// OnBattleComplete.
		Growthy.Growthy.trackSequentialEvent("_gs_", "_gl_");
		Growthy.Growthy.flushAllEvents();
	}
	
	/// <summary>
	/// These three methods pass boss-raid requests straight through to the core.
	/// </summary>
	public void GetRaidData()
	{
		_core.GetRaidData();
	}
	
	public void RefreshBossHp()
	{
		_core.RefreshBossHp();
	}
	
	public void AddHugeBossDamage(int damage)
	{
		_core.AddHugeBossDamage(damage);
	}
	
	public void OutBattleByError()
	{
		// Leaves for whatever scene GlobalPlacement records as the way back.
		StartCoroutine(SceneChanger.LoadLevel(this, GlobalPlacement.Instance().backScene));
	}

	/// <summary>
	/// Core callback after StartBattle finishes. It starts the fade-in, which sets START and plays
	/// the opening chapter, and it starts the opening camera motion.
	/// </summary>
	void InitBattle()
	{
		Debug.Log("InitBattle");
		StartCoroutine(SetFadeIn());
		Debug.Log("InitBattle - end SetFadeIn");
		if(GlobalPlacement.Instance().isBossRaid)
		{
			// Boss raid skips the camera tween and completes the screen motion step at once.
			startCamTween.enabled = false;
			OnScreenStartMotionComplete(null);
			if(GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE)
			{
				if(BossRaid.raidInfo.debuffType.Count >0)
				{
					bossDebuffTr.gameObject.SetActive(true);
				
					// Debuff slot i is shown only when the raid has an i-th debuff. It gets that
					// debuff's icon and "LV" plus its level; extra slots are hidden.
					for(int i=0;i<bossDebuffObj.Count;i++)
					{
						if(i < BossRaid.raidInfo.debuffType.Count)
						{
							bossDebuffObj[i].SetActive(true);
							bossDebuffObj[i].GetComponentInChildren<UISprite>().spriteName = RaidInfo.GetDebuffIcon(BossRaid.raidInfo.debuffType[i]);
							bossDebuffObj[i].GetComponentInChildren<UILabel>().text = string.Format("LV{0}",BossRaid.raidInfo.debuffLevel[i]);
						}
						else
						{
							bossDebuffObj[i].SetActive(false);
						}
					}
				}else{
					bossDebuffTr.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// The camera eases from its current orthographic size to 1.1 over 2.5 s after a 1 s
			// delay.
			startCamTween.Reset();
			startCamTween.duration = 2.5f;
			startCamTween.ignoreTimeScale = false;
			startCamTween.from = battleCam.camera.orthographicSize;
			startCamTween.to = 1.1f;
			startCamTween.delay = 1f;
			startCamTween.eventReceiver = gameObject;
			// The finish callback is looked up by this string, so renaming
			// OnScreenStartMotionComplete would silently break the setup count.
			startCamTween.callWhenFinished = "OnScreenStartMotionComplete";
			startCamTween.enabled = true;
			startCamTween.Play(true);
			Debug.Log("startCamTween["+startCamTween.enabled+"]");
		}
		ESoundManager.Instance.Play("event_27");
	}

	/// <summary>
	/// Tween callback when the user side finishes entering. In tutorial mode it starts the game.
	/// Otherwise it applies passives, both special skills, passive items and stage attributes, then
	/// counts one setup step.
	/// </summary>
	public void UserEnterMotionFinished(UITweener tween)
	{
		if(_isTutorialaMode)
		{
			CURRENT_STATE = STATE.GAME;
			_gMain.StartGame(this);
		}
		else
		{
			_preset.RunPassiveSkill(actorListManager.userList);
			_preset.RunSpecialSKill(GameInfo.Instance.mUserInfo.GetCurrentHero(), actorListManager.userList, actorListManager.GetHero());
			_preset.RunSpecialSKill(_core.friend, actorListManager.userList, _preset.friendActor);
            _preset.RunPassiveItem();
            _preset.SetStageAttribute(actorListManager.userList, _core.stageData);
			isUserSettingCmpt++;
		}
	}
	

	/// <summary>
	/// Tween callback when NPCs finish entering. It resumes from berserk first, runs NPC passives,
	/// then starts play for later waves or counts the first-wave setup step.
	/// </summary>
	public void NpcEnterMotionFinished(UITweener tween)
	{
		if(isBerserk)
		{
			ResumeGame();
			
		}
		
		_core.RunNpcPassive();
		if(_currentWave > 0)
		{
			StartNextWaveWidthDelay();
		}
		else
		{
			isUserSettingCmpt++;
		}
	}
	
	/// <summary>
	/// Reached from the camera tween or directly from InitBattle in boss raid. It places the user
	/// team, with the guild buff only for an active (status 1) guild, parses the first wave and
	/// counts one setup step.
	/// </summary>
	private void OnScreenStartMotionComplete(UITweener tween)
	{
		Debug.Log("OnScreenStartMotionComplete");

		GuildInfo guild = _userInfo.mGuild;
		
		if(guild != null && guild.status == 1)
		{
			_preset.SetUsers(GlobalPlacement.Instance().GetLocations(), false, GameInfo.Instance.mUserInfo.mGuild.mBuff);
		}
		else
		{
			_preset.SetUsers(GlobalPlacement.Instance().GetLocations(), false, null);
		}

		_core.NextWaveParse();

		isUserSettingCmpt++;
	}
	
	/// <summary>
	/// Waits for the fade-in length returned by FadeIn before entering START, so Update only checks
	/// the chapter after it has started.
	/// </summary>
	private IEnumerator SetFadeIn()
	{
			ChatManager.Instance.Init();
			yield return new WaitForSeconds(FadeIn());

			CURRENT_STATE = STATE.START;
			HeroInfo hero = _userInfo.GetCurrentHero();

		if(GlobalPlacement.Instance().isColosseum)
		{	
			// Colosseum shows the enemy hero's battle points.
			chapterManager.RunStartClsChapter(hero, _userInfo.mBp, _core.clsEnemyHero, _core.clsEnemyHero.friendBattlePoint);
		}
		else if( _core.friend != null && _core.friend.isRecommendFriend == 0)
		{
			// A real (non-recommended) friend is shown with avatar and special skill. Otherwise
			// the friend slot gets an empty avatar and no skill.
			chapterManager.RunStartChapter(_preset.usedPassiveItem, _reward.limitTime, hero.mForm.avaid, HeroUtil.GetSpecialSkill(hero), _core.friend.mForm.avaid, HeroUtil.GetSpecialSkill(_core.friend));
		}
		else
		{
			chapterManager.RunStartChapter(_preset.usedPassiveItem, _reward.limitTime, hero.mForm.avaid, HeroUtil.GetSpecialSkill(hero), string.Empty, null);
		}
	}
	
	/// <summary>
	/// Core callback after GetNextWave. Update handles the rest once the clear chapter ends.
	/// </summary>
	private void OnWaveClear()
	{
		CURRENT_STATE = STATE.WAVE_CLEAR;
		ESoundManager.Instance.Play("event_28");
	}
	
	private void ShowHeroLvUp()
	{
		CURRENT_STATE = STATE.HERO_LV_UP;
		
		HeroInfo heroInfo = _userInfo.GetCurrentHero();
		
		chapterManager.RunHeroLvUp(heroInfo.mForm.avaid, heroInfo.mForm.name, heroInfo.mLevel);
	}
	
	/// <summary>
	/// isWin is 1 for a win, 0 for game over and -1 for giving up. Input, timer and screen are
	/// frozen before reporting to the core.
	/// </summary>
	private void SendBattleComplete(int isWin)
	{
		uiButtons.SetEnable(false);
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetVibe()) == 1)
		{
			Handheld.Vibrate();
		}
		_core.battleCompleteType = isWin;
		battleTime.StopTime();
		
		_reward.clearTime = battleTime.time;
		CURRENT_STATE = STATE.STAY;
		battleTime.PauseTimeCountByNet();
		ScreenLock.Instance.Lock();
		//debug
		
		if(netManager.itemSendSum != 0 || netManager.npcSendSum != 0)
		{
			Debug.Log("Error    itemSendSum error "+netManager.itemSendSum +"     NpcSendSum error "+netManager.npcSendSum);
			netManager.onComplete = _core.SendBattleComplete;
		}else{
			_core.SendBattleComplete();
		}
	}
	
	/// <summary>
	/// Core callback after the battle result is sent. Type 1 is a clear; any other value is game
	/// over.
	/// </summary>
	private void OnBattleComplete(int type)
	{
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetVibe()) == 1)
		{
			Handheld.Vibrate();
		}

		ESoundManager.Instance.StopBgm();
		
		if(type == 1)
		{
			_reward.isClear = true;
			CURRENT_STATE = STATE.CLEAR;
			chapterManager.RunClearChapter();
			// The social record is set only for normal stages outside world types 100 and 200, and
			// not for field types 2, 3 or 5.
			if(!GlobalPlacement.Instance().isBossRaid && !GlobalPlacement.Instance().isColosseum && GlobalStageSetting.Instance().worldType != 200 && GlobalStageSetting.Instance().worldType != 100)
			{
				DataFormField field = GameData.Instance.mField.Get(GlobalStageSetting.Instance().GetStage().fieldNo);
				if(field.fieldType != 3 && field.fieldType != 2 && field.fieldType != 5)
				{
					string stageNo = GlobalStageSetting.Instance().GetStage().stageNo.ToString();
					SocialFriendHelper.Instance.SetMyRecord(stageNo);
				}
			}
			
			ESoundManager.Instance.Play("event_32");
		}
		else
		{
			_reward.isClear = false;
			CURRENT_STATE = STATE.GAME_OVER;
			chapterManager.RunGameOverChapter();
			ESoundManager.Instance.Play("event_34");
		}

		Growthy.Growthy.trackSequentialEvent("_ge_", "_gl_");
		Growthy.Growthy.flushAllEvents();
	}
	
	private void ShowClearMer()
	{
		CURRENT_STATE = STATE.REWARD_CLEAR_MER;
		chapterManager.RunRewardMer(_reward.clearMer);
	}
	
	private void ShowCaptureMer()
	{
		CURRENT_STATE = STATE.REWARD_CAPTURE_MER;
		chapterManager.RunRewardMer(_reward.captureMer);
	}

	/// <summary>
	/// Holds STAY during the delay so Update doesn't act while actors move out.
	/// </summary>
	private IEnumerator StartNextWave(float delay)
	{
		CURRENT_STATE = STATE.STAY;

		yield return new WaitForSeconds(delay);

		StartNextWave();
	}
	
	/// <summary>
	/// Triggers wave-start effects on every living actor in the turn order, then either plays entry
	/// motions for a later wave or starts the first wave directly.
	/// </summary>
	private void StartNextWave()
	{
		foreach (IActor actor in actorListManager.turnList)
		{
			if (	actor.isDead	)	continue;
			actor.additive.RunWaveStart();
		}
		
		if(_currentWave > 0)
		{
			FadeInAfterWave();
			
			// enterCnt is reset, grows with user entries and then gets 2 more before NPCs enter.
			// Only the last NPC is flagged: with 3 NPCs, cnt goes 2, 1, 0 and the third gets true.
			_preset.enterCnt = 0;

			foreach (IActor actor in actorListManager.userList)
			{
				if (	actor.isDead	)	continue;
				_preset.ShowEnterMotion(actor, false);
			}
			
			_preset.enterCnt += 2;
			
			int cnt = actorListManager.npcList.Count;
			foreach (IActor actor in actorListManager.npcList)
			{
				_preset.ShowEnterMotion(actor,--cnt == 0);
			}
		}

		else
		{
			// On the first wave the game starts at once and the screen lock from Start is
			// released.
			StartNextWaveWidthDelay();
			
			ScreenLock.Instance.UnLockWithoutImg();
			
			
			// When the tutorial shows, this overrides the buttons enabled a few lines earlier.
			if(ATManager.getInstance().Show("battleMain", this))
			{
				uiButtons.SetEnable(false);
			}else{
				uiButtons.SetEnable(true);
			}
		}	
	}

	/// <summary>
	/// On wave index 1 with auto-tutorial sub content, play start is deferred to
	/// UserEnterMotionFinished. Otherwise the game starts now.
	/// </summary>
	private void StartNextWaveWidthDelay()
	{
		if(currentWave == 1 && ATManager.getInstance().ShowSubContent()) // Auto Tutorial
		{
			_isTutorialaMode = true;
		}
		else
		{
			_isTutorialaMode = false;
			CURRENT_STATE = STATE.GAME;
			_gMain.StartGame(this);	
		}

		uiButtons.SetEnable(true);
	}
	
	private void OnStartDirectionComplete()
	{
		// The start delay scales with the enemy count: 5 NPCs wait 1.0 s.
		StartCoroutine(StartNextWave(_actorListManager.npcList.Count * 0.2f));

		battleTime.StartTime();

		Debug.Log("time 2 : "+Time.realtimeSinceStartup); 
	}
	
	/// <summary>
	/// Manual tutorial. It is ignored while the auto tutorial runs, and it pauses battle time until
	/// completion.
	/// </summary>
	public void ShowTutorial(bool isAuto)
	{
		if(ATManager.getInstance().IsTutorialMode())
			return;

				TutorialBase tut = TutorialBase.Show("battleMain");
				tut.onCompleteTutorial = OnTutorialComplete;
				tut.SetAnchoCamera(uiCamera);
				battleTime.PauseTime();
	}

	private void OnTutorialComplete()
	{
		// Time resumes only if the menu isn't open, so closing the tutorial doesn't unpause a
		// menu-paused game.
		if(!uiButtons.menu.gameObject.activeInHierarchy)
		{
			battleTime.ResumeTime();
		}
	}
	
	private void OnTutorialCompleteByAuto()
	{
		OnStartDirectionComplete();
	}

	/// <summary>
	/// The two paths run the same state machine. Only the basic one also handles the Escape key
	/// during play.
	/// </summary>
	void Update()
	{
		if (IsTutorialMode)
		{
			BattleToturialUpdate();
		}
		else
		{
			BattleBasicUpdate();
		}
	}
	
	/// <summary>
	/// 튜토리얼용
	/// </summary>
	private void BattleToturialUpdate()
	{
		// While paused, no state advances.
		if(pause)
			return;
			
		// Giving up clears the GameMain flag first, so the result is sent only once.
		if(_gMain != null && _gMain.CURRENT_STATE == GameMain.STATE.GIVE_UP)
		{
			_gMain.CURRENT_STATE = GameMain.STATE.STAY;
			CURRENT_STATE = STATE.STAY;
			SendBattleComplete(-1);
			return;
		}
		
		switch(CURRENT_STATE)
		{
		case STATE.STAY:
			break;
			
		case STATE.START:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				chapterManager.OffBg();
				// The setup count reaching 3 is the one moment the battle timer and first wave
				// start.
				if(isUserSettingCmpt == 3)
				{
					isUserSettingCmpt = -1;
					OnStartDirectionComplete();
				}
			}
			break;
			
		case STATE.WAVE_CLEAR:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				// A pending hero level-up is shown before moving on. HERO_LV_UP then continues the
				// same decision.
				if(_isHeroLvUp)
				{
					ShowHeroLvUp();
					_isHeroLvUp = false;
				}else
				if(_core.NextWaveParse())
				{
					// When NextWaveParse returns true, living users exit, the screen fades over
					// 0.5 s and the next wave starts after 1 s. When it returns false, the battle
					// is won.
					chapterManager.OffBg();
					_preset.exitCnt = 0;
					
					foreach (IActor actor in actorListManager.userList)
					{
						if (	actor.isDead	)	continue;
						_preset.ShowExitMotion(actor);
					}
					
					FadeOut(0.5f);
					
					StartCoroutine(StartNextWave(1.0f));
				}
				else
				{
					SendBattleComplete(1);
				}
			}
			break;
			
		case STATE.HERO_LV_UP:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				// Colosseum and boss raid have no further waves after a level-up and go straight
				// to rewards.
				if(GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isBossRaid)
				{
					ShowClearMer();
				}else
				if(_core.NextWaveParse())
				{
					chapterManager.OffBg();
					_preset.exitCnt = 0;
					
					foreach (IActor actor in actorListManager.userList)
					{
						if (	actor.isDead	)	continue;
						_preset.ShowExitMotion(actor);
					}
					
					FadeOut(0.5f);
					
					StartCoroutine(StartNextWave(1.0f));
				}
				else
				{
					SendBattleComplete(1);
				}
			}
			break;
			
		case STATE.GAME:
			// GameMain runs the fight itself; this only watches for wave clear or game over.
			_gMain.updateByBattleMain();
				
			if(_gMain.CURRENT_STATE == GameMain.STATE.WAVE_CLEAR)
			{
				// STAY prevents repeat handling while the core fetches the next wave. When one
				// exists, the core calls OnWaveClear.
				CURRENT_STATE = STATE.STAY;
				
				if(!_core.GetNextWave())
				{
					SendBattleComplete(1);
				}
			}
			else
			if(_gMain.CURRENT_STATE == GameMain.STATE.GAMEOVER)
			{
				SendBattleComplete(0);
			}

			break;
			
		case STATE.CLEAR:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				if(_isHeroLvUp)
				{
					ShowHeroLvUp();
					_isHeroLvUp = false;
				}
				else
				{
					ShowClearMer();
				}
			}
			break;
			
		case STATE.GAME_OVER:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				OutBattle();
			}
			break;
			
		case STATE.REWARD_CLEAR_MER:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				ShowCaptureMer();
			}
			break;
			
		case STATE.REWARD_CAPTURE_MER:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				OutBattle();
			}
			break;
		}
	}
	
	/// <summary>
	/// 튜토리얼 안 도는 곳에서 처리되는 로직
	/// </summary>
	private void BattleBasicUpdate()
	{
		// The same transitions as BattleToturialUpdate; only the GAME state differs.
		if(pause)
			return;
			
		if(_gMain != null && _gMain.CURRENT_STATE == GameMain.STATE.GIVE_UP)
		{
			_gMain.CURRENT_STATE = GameMain.STATE.STAY;
			CURRENT_STATE = STATE.STAY;
			
			SendBattleComplete(-1);
			
			return;
		}
		
		switch(CURRENT_STATE)
		{
		case STATE.STAY:
			break;
			
		case STATE.START:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				chapterManager.OffBg();
				if(isUserSettingCmpt == 3)
				{
					isUserSettingCmpt = -1;
					OnStartDirectionComplete();
				}
			}
			break;
			
		case STATE.WAVE_CLEAR:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				if(_isHeroLvUp)
				{
					ShowHeroLvUp();
					_isHeroLvUp = false;
				}else
				if(_core.NextWaveParse())
				{
					chapterManager.OffBg();
					_preset.exitCnt = 0;
					
					foreach (IActor actor in actorListManager.userList)
					{
						if (	actor.isDead	)	continue;
						_preset.ShowExitMotion(actor);
					}
					
					FadeOut(0.5f);
					
					StartCoroutine(StartNextWave(1.0f));
				}
				else
				{
					SendBattleComplete(1);
				}
			}
			break;
			
		case STATE.HERO_LV_UP:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				if(GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isBossRaid)
				{
					ShowClearMer();
				}else
				if(_core.NextWaveParse())
				{
					chapterManager.OffBg();
					_preset.exitCnt = 0;
					
					foreach (IActor actor in actorListManager.userList)
					{
						if (	actor.isDead	)	continue;
						_preset.ShowExitMotion(actor);
					}
					
					FadeOut(0.5f);
					
					StartCoroutine(StartNextWave(1.0f));
				}
				else
				{
					SendBattleComplete(1);
				}
			}
			break;
			
		case STATE.GAME:
			_gMain.updateByBattleMain();
				
			if(_gMain.CURRENT_STATE == GameMain.STATE.WAVE_CLEAR)
			{
				CURRENT_STATE = STATE.STAY;
				
				if(!_core.GetNextWave())
				{
					SendBattleComplete(1);
				}
			}
			else
			if(_gMain.CURRENT_STATE == GameMain.STATE.GAMEOVER)
			{
				SendBattleComplete(0);
			}
			else
			{
				if (!ATManager.getInstance().IsTutorialMode())
				{
					// This scene is pushed on the popup stack every frame. Escape opens the menu
					// only when this scene is topmost and no other escape event is pending.
					ScreenLock.PushPopupStack(this);
					if(Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
					{
						GameInfo.Instance.PressedEscapeKey();
						uiButtons.menu.OnPopup();
					}
				}
			}

			break;
			
		case STATE.CLEAR:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				if(_isHeroLvUp)
				{
					ShowHeroLvUp();
					_isHeroLvUp = false;
				}
				else
				{
					ShowClearMer();
				}
			}
			break;
			
		case STATE.GAME_OVER:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				OutBattle();
			}
			break;
			
		case STATE.REWARD_CLEAR_MER:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				ShowCaptureMer();
			}
			break;
			
		case STATE.REWARD_CAPTURE_MER:
			if(chapterManager.CURRENT_STATE == ChapterManager.STATE.STAY)
			{
				OutBattle();
			}
			break;
		}
	}
	
	/// <summary>
	/// Parents the clone under actorBox. The prefab's local scale is copied after reparenting, and
	/// the rotation is set in world space.
	/// </summary>
	public GameObject addInstance(GameObject go, Vector3 position, Quaternion rotation)
	{
		GameObject obj = Instantiate(go) as GameObject;
		obj.transform.parent = actorBox.transform;
		obj.transform.localScale = go.transform.localScale;
		obj.transform.localPosition = position;
		obj.transform.rotation = rotation;
		return obj;
	}

	/// <summary>
	/// The prefab's own local position acts as an offset from the given point.
	/// </summary>
	public GameObject addFXEffect(GameObject go, Vector3 position)
	{
		GameObject obj = Instantiate(go) as GameObject;
		obj.transform.parent = effectBox4FX.transform;;
		obj.transform.localPosition = position + go.transform.localPosition;
		return obj;
	}

	public GameObject addFXEffect(GameObject go, Transform at, bool attach)
	{
		GameObject obj = Instantiate(go) as GameObject;

		if(attach)
		{
			// This is at's own origin in its local space, so an attached effect sits at the
			// prefab's local offset under at.
			Vector3 pos = at.worldToLocalMatrix.MultiplyPoint(at.position); 
			obj.transform.parent = at;
			obj.transform.localPosition = pos  + go.transform.localPosition;
			if(go.transform.rotation == Quaternion.identity)
			{
				obj.transform.localRotation = Quaternion.identity;
			}
		}else{
			// When not attached, the effect goes under effectBox4FX at at's current position and
			// doesn't follow it.
			Vector3 pos = effectBox4FX.transform.worldToLocalMatrix.MultiplyPoint(at.position); 
			obj.transform.parent = effectBox4FX.transform;
			obj.transform.localPosition = pos + go.transform.localPosition;
		}
		return obj;
	}
	
	/// <summary>
	/// Attaches the effect to the target with a fixed local offset of z = 6.
	/// </summary>
	public GameObject AddBerserkFXEffect(GameObject go, Transform at)
	{
		GameObject obj = Instantiate(go) as GameObject;
		obj.transform.parent = at;
		obj.transform.localPosition = new Vector3(0,0,6);
		return obj;
	}

	public GameObject addInstance(GameObject go)
	{
		GameObject obj = Instantiate(go) as GameObject;
		obj.transform.parent = actorBox.transform;
		obj.transform.localScale = go.transform.localScale;
		return obj;
	}
	
	
	public void RemoveInstance(GameObject go)
	{
		Destroy(go);
	}
	
	/// <summary>
	/// STAY is set first so Update stops before cleanup and the core's exit.
	/// </summary>
	private void OutBattle()
	{
		CURRENT_STATE = STATE.STAY;
		
		OnDestroyBattle();

		GameInfo.Instance.isBattleScene = false;
		
		_core.OutBattle();
	}

	private void OnDestroyBattle()
	{
		Debug.Log("======= battle main destroyd ========");
		BattleActorClickManager.Format();
		battleTime.ResetSpeed();
	}

	/// <summary>
	/// Always zooms with a fixed option of 0.95.
	/// </summary>
	public void SetZoomIn(Transform target, float duration)
	{
		battleCam.Eff_ZoomIn(new BattleCamera.ZoomOption(false, 0.95f));
	}
	
	public void SetZoomOut(float duration, float delay)
	{
		StartCoroutine(StartZoomOut(duration, delay));
	}
	
	private IEnumerator StartZoomOut(float duration, float delay)
	{
		// A non-positive delay zooms out at once, back to the mode's base FOV from Start.
		if(delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		battleCam.Eff_ZoomOut(new BattleCamera.ZoomOption(false, BattleCamera.baseFOV));
	}
	
	/// <summary>
	/// A no-op without a curtain. It fades from alpha 0 to the target alpha; with autoRelease it
	/// then fades back out over 0.5 s.
	/// </summary>
	public void SetCurtain(Color clr, float alpha, float duration, bool autoRelease)
	{
		if(curtain == null)
		{
			return;
		}
			
		curtain.gameObject.SetActive(true);
		curtain.color = clr;
		curtain.alpha = 0;
		UITweener tween = TweenAlpha.Begin(curtain.gameObject, duration, alpha);
		if(autoRelease)
		{
			tween.onFinished = onAutoRelease;
		}
	}
	
	public void onAutoRelease(UITweener tween)
	{
		ReleaseCurtain(0.5f);
	}
	
	/// <summary>
	/// Fades the curtain to 0, then deactivates it in onReleasedCurtain.
	/// </summary>
	public void ReleaseCurtain(float duration)
	{
		if(curtain == null)
		{
			return ;
		}
		UITweener tween = TweenAlpha.Begin(curtain.gameObject, duration,0);
		tween.onFinished = onReleasedCurtain;
	}
	
	void onReleasedCurtain(UITweener tween)
	{
		tween.gameObject.SetActive(false);
	}

	/// <summary>
	/// Any mercenary death marks the reward as not saving all mercenaries before notifying the
	/// server.
	/// </summary>
	public void SendMerDead(int merNo)
	{
		_reward.saveAllMer = false;
		netManager.SendMerDead(merNo);
	}
	
	public void SendUseItem(ItemInfo item)
	{
		netManager.SendUseItem(item);
	}
	
	private void enableChat(GameObject go)
	{
    	ChatManager.Instance.EnableChat();
	}

	public void MakeHeroSp()
	{
		actorListManager.GetHero().SP = 100.0f;
	}
	
	public void OffBurningMode()
	{
		gMain.burningMode = false;
	}
	
	public void OnTutoBurningMode(float maxburnTime)
	{
		gMain.burningMode = true;
		gMain._burningTIme = 0.0f;
		gMain.Tutorial_MaxBurningTime = maxburnTime;
	}
	
	/// <summary>
	/// Fills SP for the whole team and turns off auto AI.
	/// </summary>
	public void FullSp()
	{
		List<IActor> _actorlist = actorListManager.GetMyTeam(false);
		_actorlist.ForEach(delegate(IActor obj)
		{
			obj.SP = 100.0f;
			obj.autoAi = false;
		});
	}
	
	/// <summary>
	/// Places tutorial mercenaries by array position: slot (cnt % 3, cnt / 3), so index 4 goes to
	/// (1, 1). A zero entry leaves its slot empty but still uses it.
	/// </summary>
	public void MakeTutorialMer(int[] merIdx)
	{
		int cnt = 0;

		foreach (int i in merIdx)
		{
			if(merIdx[cnt] == 0 )
			{
				cnt = cnt + 1;
				continue;
			}
			MercenaryInfo mer = new MercenaryInfo(merIdx[cnt],GameData.Instance.mMercenaries.GetMercenary(i));
			mer.mLevel = 10;
			mer.mLp = 1;
			mer.mAddHp =10000;
			GlobalPlacement.Instance().AddLocation(cnt % 3, cnt / 3, mer);
			cnt = cnt + 1;
		}
		
		BattleActorClickManager.Instance().SetUserClickEvent(actorListManager);
	}
	
	/// <summary>
	/// Places three fixed level-99 mercenaries across row 0, adds a fixed additive to the hero and
	/// fills the team's SP.
	/// </summary>
	public void MakeHelpMer4AT()
	{
		List<BattleLocationInfo> bl = new List<BattleLocationInfo>();
		
		MercenaryInfo mer = new MercenaryInfo(-1,GameData.Instance.mMercenaries.GetMercenary(19986));
		mer.mLevel = 99;
		mer.mLp = 1;

		bl.Add(new BattleLocationInfo(0, 0, mer));
		
		mer = new MercenaryInfo(-1,GameData.Instance.mMercenaries.GetMercenary(19926));
		mer.mLevel = 99;
		mer.mLp = 1;

		bl.Add(new BattleLocationInfo(1, 0, mer));
		
		mer = new MercenaryInfo(-1,GameData.Instance.mMercenaries.GetMercenary(39976));
		mer.mLevel = 99;
		mer.mLp = 1;
		
		bl.Add(new BattleLocationInfo(2, 0, mer));
		

		_preset.SetUsers(bl, false, GameInfo.Instance.mUserInfo.mGuild == null?null:GameInfo.Instance.mUserInfo.mGuild.mBuff );
        IActor hero = _actorListManager.GetHero();
		hero.additive.Add(Additive.GetAdditive(156, -1, 10000, 1, 100, hero, hero, true));
		
		List<IActor> _actorlist = actorListManager.GetMyTeam(false);
		_actorlist.ForEach(delegate(IActor obj)
		{
			obj.SP = 100.0f;
		});
		BattleActorClickManager.Instance().SetUserClickEvent(actorListManager);
	}
	
	public void OnBurstMode(bool _view)
	{
		IActor actor = _actorListManager.GetHero();
		actor.infoBox.OnBurningTutorial(_view);
		
	}
	
	/// <summary>
	/// Going to background opens the menu, except during the auto tutorial, while the screen is
	/// locked or after an error.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if ( ATManager.getInstance().IsTutorialMode() )
			return;
		if ( ScreenLock.Instance.isLocked() )
			return;
		if ( isError )
			return;

		if (isPause)
		{
			uiButtons.menu.OnPopup();
		}
	}

	/// <summary>
	/// Colosseum only. It applies the opposing hero's special skill to the actor's own side: the
	/// enemy hero's skill for a user actor, the player's hero skill for an enemy.
	/// </summary>
	public void MirrusSkill(IActor _actor)
	{
		SkillInfo skillSpec = null;
		if(_core.clsEnemyHero != null
		&& _actor != null)
		{
			if(!_actor.isEnemy)
			{
				skillSpec = HeroUtil.GetSpecialSkill(_core.clsEnemyHero);
			}else{
				skillSpec = HeroUtil.GetSpecialSkill(GameInfo.Instance.mUserInfo.GetCurrentHero());
			}
			if(skillSpec != null){
				if(skillSpec.mForm.add1 == 1703) // 시련의 방어자 -> 하프라이프
				{
					_actor.ShowTalk(TalkBoxManager.Getrorian());			
				}else if(!_actor.isEnemy)
				{
					_preset.RunSpecialSKill(_core.clsEnemyHero, actorListManager.userList, actorListManager.GetHero());
				}else{
					_preset.RunSpecialSKill(GameInfo.Instance.mUserInfo.GetCurrentHero(), actorListManager.npcList, actorListManager.GetNpcLeader());
				}
			}
		}
	}
		
	/// <summary>
	/// Field types 1 and 5 record the last normal field and world and clear the special field.
	/// Other types record only the special field number.
	/// </summary>
	private void SetCurrentField()
	{
		if(fieldData.fieldType == 1 || fieldData.fieldType == 5)

		{
			FieldData.lastFieldNo = GlobalStageSetting.Instance().GetStage().fieldNo;
			FieldData.lastWorldNo = fieldData.worldNo;
			FieldData.lastSpecialFieldNo = 0;
			
		}
		else
		{
			FieldData.lastSpecialFieldNo = fieldData.fieldInfoNo;
		}
	}

	public bool isBerserk = false;
	public UITexture warning;
	public GameObject warningObj;
	/// <summary>
	/// Pauses battle time and shows the warning. The next NPC entry ends this through ResumeGame.
	/// </summary>
	public void BerserkMode()
	{
		ESoundManager.Instance.Play("warning");
		_battleTime.PauseTime();
		isBerserk = true;
		warning.gameObject.SetActive(true);
		warningObj.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Resumes time and gives every living NPC both additives of a fixed skill. Each also gets the
	/// berserk effect and a 0.2 s red tint.
	/// </summary>
	private void ResumeGame()
	{
		_battleTime.ResumeTime();
		ESoundManager.Instance.Play("monster_growl");
		DataFormSkill _spec = GameData.Instance.mSkills.Get(80001);
		foreach (IActor _actor in _actorListManager.npcList)
		{
			if (	_actor.isDead	)	continue;

			_actor.additive.Add(Additive.GetAdditive(_spec.add1, _spec.add1_turn,_spec.add1_value, _spec.add1_category,	_spec.add1_rate,		_actor,		_actor,true));
			_actor.additive.Add(Additive.GetAdditive(_spec.add2, _spec.add2_turn,_spec.add2_value, _spec.add2_category,	_spec.add2_rate,		_actor,		_actor,true));
			
			_actor.BerserkEffectFX();
			
			EAvatar avatar = (EAvatar)_actor.avatar;
			Color _color = new Color(0.788f,0.1803f,0.1803f,1);
			
			TweenColor tween =  TweenColor.Begin(avatar.mSpr.gameObject, 0.2f, _color);
		}
	}
	
	public bool IsPossiblePause()
	{
		if(CURRENT_STATE == STATE.STAY)
			return false;
		else
			return true;
	}
	
	/// <summary>
	/// These three tutorial hooks only defer to the base scene manager.
	/// </summary>
	public override void TutoCustomFunc0()
	{
		base.TutoCustomFunc0();
	}

	public override void TutoCustomFunc1()
	{
		base.TutoCustomFunc1();
	}

	public override void TutoCustomFunc2()
	{
		base.TutoCustomFunc2();
	}
}
