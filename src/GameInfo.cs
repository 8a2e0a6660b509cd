using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using LitJson;

/// <summary>
/// Global state of the running game: the signed-in user, the server clock, the escape-key guard,
/// feature switches and a few requests that do not belong to one scene. Created on first access
/// and kept across scene loads; Format clears the account state on logout and restart.
/// </summary>
public class GameInfo : MonoBehaviour
{
	private static GameInfo _instance;
	public static GameInfo Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GameInfo");
				_instance = go.AddComponent<GameInfo>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Lets code that may run before anything touched Instance (a popup destroyed in the intro)
	/// skip the call instead of creating the object.
	/// </summary>
	public static bool HasInstance()
	{
		return _instance != null;
	}

	// 기능 활성화 (the staging server turns these off in IntroManager.ResultStagingServer)
	public static bool isConnectStagingServer = false;
	public static bool isCrossPromotionActive = true;
	public static bool isCouponActive = true;
	public static bool isFreeGachaActive = true;

	/// <summary>
	/// Set at login when the account already has a hero.
	/// </summary>
	public static bool isUpdate = false;
	/// <summary>
	/// The balance inquiry after loading runs once per run.
	/// </summary>
	public static bool isFirstLogin = false;
	/// <summary>
	/// Set by the last tutorial step; dialogues hide their log and skip buttons while it is on.
	/// </summary>
	public static bool mStartShowHelper = false;

	public UserInfo mUserInfo = new UserInfo();
	public NetShopListManager netShopManager;

	// version reply (100)
	public int mServerType;
	public string mCurVersion = string.Empty;
	public string mMinVersion = string.Empty;

	public bool GCM_ON = true;
	public bool hasNewMer = false;
	public bool isBattleScene = false;
	public bool OnfreeGacha = false;
	/// <summary>
	/// Gold shown on the guild creation popup; the server answers 407 with its own figure when
	/// the player has less.
	/// </summary>
	public int makeGuildGold = 100000;

	public RaidInfo.eType curRaidType = RaidInfo.eType.BOSS_RAID;
	public BossChallengeInfo ChallengeInfo { get; private set; }

	private List<string> _customEvents = new List<string>();
	private int _escapeFrame = -1;
	private bool _isIPad = false;

	// Server clock: the last time the server sent, and the local clock at that moment.
	private int _serverTime;
	private float _serverTimeAt;

	private System.Action _onChallengeInfo;
	private LoadingManager _tutorialChecker;

	private GameObject _fontPrefab;
	private Notification _notification;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		netShopManager = gameObject.AddComponent<NetShopListManager>();
		ChallengeInfo = new BossChallengeInfo();
		serverTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// Assigning the server's time restarts the local count from it, so GetCurrentUnixTime follows
	/// the server clock.
	/// </summary>
	public int serverTime
	{
		get { return _serverTime; }
		set
		{
			_serverTime = value;
			_serverTimeAt = Time.realtimeSinceStartup;
		}
	}

	public int GetCurrentUnixTime()
	{
		return _serverTime + (int)(Time.realtimeSinceStartup - _serverTimeAt);
	}

	/// <summary>
	/// Request 110; the reply resets the clock. BattleTime asks for it every ten minutes.
	/// </summary>
	public void loadServerTime()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(ServerCmd.SERVER_TIME);
		writer.WriteObjectEnd();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultServerTime", "ShowMessageIgnoreWithoutLock", true);
	}

	void ResultServerTime(Result res)
	{
		int status = (int)res.output["status"];
		if (status != 200)
			return;
		serverTime = (int)res.output["data"]["time"];
	}

	/// <summary>
	/// Seconds until the next AP point; 0 when AP is full.
	/// </summary>
	public int GetRemindApTime()
	{
		if (mUserInfo.mAp >= mUserInfo.mApMax)
			return 0;
		return mUserInfo.mApUpdateTime - GetCurrentUnixTime();
	}

	#region Escape key
	/// <summary>
	/// Marks this frame's back key as handled. Every back-key handler checks IsEscapeEventNone
	/// first, so one key press closes one thing only.
	/// </summary>
	public void PressedEscapeKey()
	{
		_escapeFrame = Time.frameCount;
	}

	public bool IsEscapeEventNone()
	{
		return _escapeFrame != Time.frameCount;
	}
	#endregion

	#region Custom events
	public bool IsCustomEvent(string name)
	{
		return _customEvents.Contains(name);
	}

	public void AddCustomEvnet(string name)
	{
		if (!_customEvents.Contains(name))
			_customEvents.Add(name);
	}

	public void ClearCustomEvent()
	{
		_customEvents.Clear();
	}
	#endregion

	public bool IsGuestLogin()
	{
		return LGExtension.Instance.IsGuest;
	}

	/// <summary>
	/// Forgets the stored LINE login (user id, login type, device password), for a new or reset
	/// account.
	/// </summary>
	public void InitPlyerPrefsLineKey()
	{
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetLastUserID());
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetLoginType());
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetDevicePw());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Registers the device for push (340). Sent on the next frame, because the login reply sets
	/// the session only after this call.
	/// </summary>
	public void SendGCM2Server()
	{
		StartCoroutine(SendGCM2ServerNextFrame());
	}

	IEnumerator SendGCM2ServerNextFrame()
	{
		yield return null;
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(ServerCmd.GCM_REGIST);
		writer.WritePropertyName("reg_id");	writer.Write(SystemInfo.deviceUniqueIdentifier);
		writer.WritePropertyName("device");	writer.Write((int)(Application.platform == RuntimePlatform.IPhonePlayer ? VisitDeviceList.IOS : VisitDeviceList.Aos));
		writer.WriteObjectEnd();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultGCM2Server", "ShowMessageIgnoreWithoutLock", true);
	}

	void ResultGCM2Server(Result res)
	{
		Debug.Log("ResultGCM2Server[" + (int)res.output["status"] + "]");
	}

	/// <summary>
	/// Opens the LINE game notice board once a day, after the LINE login.
	/// </summary>
	public void CheckLineEvent()
	{
		string today = DateTimeOffset.FromUnixTimeSeconds(GetCurrentUnixTime()).ToString("yyyyMMdd");
		if (PlayerPrefs.GetString("LineEventDate") == today)
			return;
		PlayerPrefs.SetString("LineEventDate", today);
		PlayerPrefs.Save();
		LGExtension.Instance.GetShowGameNotice();
	}

	/// <summary>
	/// Toast queue shown in every scene; Chat sends the server notices to it.
	/// </summary>
	public Notification notification
	{
		get
		{
			if (_notification == null)
			{
				GameObject prefab = ABManager.Instans.Get<GameObject>(ABManager.FOLDER_UI_LV1, "Notification");
				GameObject go = Instantiate(prefab) as GameObject;
				DontDestroyOnLoad(go);
				_notification = go.GetComponent<Notification>();
			}
			return _notification;
		}
	}

	/// <summary>
	/// Font for the labels that scenes make in code (SceneManager.makeLabel).
	/// </summary>
	public GameObject fontPrefab
	{
		get
		{
			if (_fontPrefab == null)
				_fontPrefab = ABManager.Instans.Get<GameObject>(ABManager.FOLDER_ATLAS, "font");
			return _fontPrefab;
		}
	}

	/// <summary>
	/// Notes whether the device is an iPad (4:3 screen) and logs it; nothing reads the flag.
	/// </summary>
	public void checkIPad()
	{
		_isIPad = SystemInfo.deviceModel.Contains("iPad");
		Debug.Log("checkIPad : " + _isIPad);
	}

	/// <summary>
	/// False, with a popup whose OK quits, when the device has no network to reach the server.
	/// </summary>
	public bool IsConnection()
	{
		bool connected = false;
		try
		{
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (ni.OperationalStatus == OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
				{
					connected = true;
					break;
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("IsConnection : " + e.Message);
			connected = true;
		}

		if (!connected)
		{
			Popup.Show(DataString.GetInternalString("CONNECT_ERROR")).clickOk = () => { Application.Quit(); };
		}
		return connected;
	}

	public GameObject GetUIRootGo()
	{
		UIRoot root = FindObjectOfType<UIRoot>();
		if (root != null)
			return root.gameObject;
		GameObject camera = GameObject.Find("Camera");
		return camera == null ? null : camera.transform.root.gameObject;
	}

	/// <summary>
	/// The action tutorial step stored for this account (0 once finished).
	/// </summary>
	public int GetStep()
	{
		return PlayerPrefs.GetInt(PlayerPrefsString.GetActionTutorial());
	}

	/// <summary>
	/// Asks the server whether this account has finished the tutorial (9000). A finished one
	/// clears the local step, so another device does not replay it. Then the loading scene goes
	/// on with CheckNextTuto.
	/// </summary>
	public void CheckTutorial(LoadingManager loading)
	{
		_tutorialChecker = loading;
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(ServerCmd.TUTORIAL_CHECK);
		writer.WriteObjectEnd();
		ScreenLock.Instance.LockWithoutImg();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultCheckTutorial", "ShowMessageRetryDestroy", true);
	}

	void ResultCheckTutorial(Result res)
	{
		ScreenLock.Instance.UnLockWithoutImg();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;
			Debug.LogWarning("ResultCheckTutorial " + status);
		}
		else if ((int)res.output["data"]["tuto_step"] > 0 && GetStep() > 0)
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), 0);
			PlayerPrefs.Save();
			ATManager.getInstance().MakeDefault();
		}

		LoadingManager loading = _tutorialChecker;
		_tutorialChecker = null;
		if (loading != null)
			loading.CheckNextTuto();
	}

	/// <summary>
	/// Records the end of the action tutorial on the server (9010), which CheckTutorial reads.
	/// </summary>
	public void SendTutorialComplete()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(ServerCmd.TUTORIAL_SET_SERVER);
		writer.WritePropertyName("tuto_step");	writer.Write(1);
		writer.WriteObjectEnd();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultTutorialComplete", "ShowMessageIgnoreWithoutLock", true);
	}

	void ResultTutorialComplete(Result res)
	{
		Debug.Log("ResultTutorialComplete[" + (int)res.output["status"] + "]");
	}

	/// <summary>
	/// The LINE balance (51010); the reply goes to method on receiver, which unlocks the screen.
	/// </summary>
	public void OnLineBalanceInquiry(GameObject receiver, string method)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(ServerCmd.LG_BALANCE_INQUIRY);
		writer.WritePropertyName("market");		writer.Write(MetaData.MarketString);
		writer.WritePropertyName("location");	writer.Write(LGExtension.countryCode);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), receiver, method, "ShowMessageRetryIgnore", true);
	}

	/// <summary>
	/// The first balance of a run becomes the user's balances and the Growthy connect log.
	/// </summary>
	void callBackConnectLog(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			NetErrorManager.CheckCommonError(status);
			return;
		}

		mUserInfo.mPaidGold = (int)res.output["data"]["paid_gold"];
		mUserInfo.mFreeGold = (int)res.output["data"]["free_gold"];
		mUserInfo.mPaidStar = (int)res.output["data"]["paid_star"];
		mUserInfo.mFreeStar = (int)res.output["data"]["free_star"];
		GrowthyController.SendGrowthyUserInfoLog();
	}

	/// <summary>
	/// Boss challenge state (40010 on the raid server) into ChallengeInfo; onLoaded runs after a
	/// good reply.
	/// </summary>
	public void GetChallengeInfo(System.Action onLoaded)
	{
		_onChallengeInfo = onLoaded;
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(ServerCmd.BOSS_CHALLENGE_INFO);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query4BossRaid(writer.ToString(), gameObject, "ResultChallengeInfo", "ShowMessageRetryIgnore", true);
	}

	void ResultChallengeInfo(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			ChallengeInfo = new BossChallengeInfo();
			ChallengeInfo.status = BossRaid.STATUS_NODATA;
			ChallengeInfo.challengeStaus = BossChallengeInfo.eStatus.NO_DATA;
			if (status == 402 || NetErrorManager.CheckCommonError(status))
				return;
			Popup.Show(DataString.Get("NET_ERROR") + " ResultChallengeInfo  " + status.ToString());
			return;
		}

		JsonData data = res.output["data"];
		BossChallengeInfo info = new BossChallengeInfo();
		info.groupId = (int)data["group_id"];
		info.raidNo = (int)data["raid_no"];
		info.mapName = (string)data["map_name"];
		// Set before bossLv because the setter creates a new boss object.
		info.bossInfoNo = (int)data["boss_info_no"];
		info.bossLv = (int)data["boss_lv"];
		info.bossHp = (int)data["boss_hp"];
		info.bossMaxHp = (int)data["boss_max_hp"];
		info.startDt = (int)data["start_dt"];
		info.endDt = (int)data["end_dt"];
		info.userCnt = (int)data["user_cnt"];
		info.userLimit = (int)data["user_limit"];
		info.battleCnt = (int)data["battle_cnt"];
		info.status = (int)data["status"];
		info.ap = (int)data["need_ap"];
		info.progress = (int)data["progress"];
		info.time = (int)data["time"];
		info.challengeStaus = (BossChallengeInfo.eStatus)(int)data["challenge_status"];
		info.victoryrewardText = JoinLines(data["victory_ranking_reward"]);
		info.defeatrewardText = JoinLines(data["defeat_ranking_reward"]);

		JsonData days = data["clear_day"];
		info.clearDay = new BossChallengeInfo.eAccomplish[days.Count];
		for (int i = 0; i < days.Count; i++)
			info.clearDay[i] = (BossChallengeInfo.eAccomplish)(int)days[i];

		ChallengeInfo = info;

		if (_onChallengeInfo != null)
			_onChallengeInfo();
	}

	private static string JoinLines(JsonData list)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < list.Count; i++)
		{
			if (i > 0)
				sb.Append("\n");
			sb.Append((string)list[i]);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Shown once per account on the LINE friend page: the friend list uses the LINE profiles.
	/// </summary>
	public void AlertLineFriendProfile()
	{
		if (IsGuestLogin())
			return;
		string key = PlayerPrefsString.userNo + "AlertLineFriendProfile";
		if (PlayerPrefs.GetInt(key) == 1)
			return;
		PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.Save();
		Popup.Show(DataString.Get("LINE_FRIEND_PROFILE_ALERT"));
	}

	/// <summary>
	/// A guest asked for a LINE feature: OK drops the guest login and goes back to the intro for
	/// a LINE login.
	/// </summary>
	public void AlertLeadLineLogin()
	{
		Popup.Show(DataString.Get("LINE_LEAD_LOGIN"), Popup.Type.OKCANCEL).clickOk = () => {
			LGExtension.Instance.DeleteAuthInfo();
			InitPlyerPrefsLineKey();
			RestartGame();
		};
	}

	/// <summary>
	/// User text (nicknames, chat) for a label: NGUI colour tags are neutralised and characters
	/// the bitmap fonts lack (emoji, control codes) are dropped.
	/// </summary>
	public static string GetVaildString(string text)
	{
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		StringBuilder sb = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (char.IsSurrogate(c) || (char.IsControl(c) && c != '\n'))
				continue;
			if (c == '[')
				sb.Append('［');
			else if (c == ']')
				sb.Append('］');
			else
				sb.Append(c);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Forgets the account (logout, restart); the server clock and the feature switches stay.
	/// </summary>
	public void Format()
	{
		mUserInfo = new UserInfo();
		PlayerPrefsString.userNo = string.Empty;
		ChallengeInfo = new BossChallengeInfo();
		curRaidType = RaidInfo.eType.BOSS_RAID;
		hasNewMer = false;
		isBattleScene = false;
		OnfreeGacha = false;
		GCM_ON = true;
		mStartShowHelper = false;
		_tutorialChecker = null;
		_onChallengeInfo = null;
	}

	/// <summary>
	/// Drops the session and every loaded state and starts again from the intro scene, which
	/// logs in and loads the data anew.
	/// </summary>
	public void RestartGame()
	{
		Debug.Log("RestartGame");
		ScreenLock.Instance.UnLockAll();
		ScreenLock.ErasePopupStackAll();

		Format();
		GameData.Instance.Format();
		ATManager.getInstance().Format();

		StartCoroutine(SceneChanger.LoadLevel(null, "intro"));
	}
}
