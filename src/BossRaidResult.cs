using UnityEngine;
using LitJson;
using ZALLEREX;

/// <summary>
/// Result screen after a boss raid or boss challenge fight. It shows the damage dealt, the gold,
/// experience and items won, and the player's standing in the raid after the fight, then goes
/// back to the raid screen the fight started from.
/// </summary>
public class BossRaidResult : SceneManager
{
	public UISprite heroIllu;

	public GameObject goMarkWin;
	public GameObject goMarkLose;

	public UILabel txtDamage;
	public UILabel txtExp;
	public UILabel txtGold;
	public UILabel txtReward;

	public UILabel txtMyInfo;
	public UILabel txtRankChange;

	/// <summary>
	/// Must be set before this scene loads (CoreBossRaid.OutBattle does). Start reads it without a
	/// null check.
	/// </summary>
	[HideInInspector]
	public static RewardManager battleReward = null;

	private RaidInfo _raidInfo;
	private int _beforeRank;
	private bool _isOuted = false;

	void Start()
	{
		InitScene();
		EAvatar.ResetAvatarData();

		// The raid the fight belonged to; its rank is the one shown on the raid screen before the
		// fight.
		if (GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE)
			_raidInfo = GameInfo.Instance.ChallengeInfo;
		else
			_raidInfo = BossRaid.raidInfo;
		_beforeRank = _raidInfo.myRank;

		InitResult();
		FadeIn();

		HeroInfo myhero = GameInfo.Instance.mUserInfo.GetCurrentHero();
		if (battleReward.herolLvUp && ItemButtonManager.IsExtendedItemSlot(myhero.mLevel))
		{
			Popup.Show(DataString.Get("BATTLE_ITEMSLOT_EXTENDED", "<>HERO<>", myhero.mForm.name, "<>EA<>", ItemButtonManager.GetBattleItemCnt(myhero.mLevel)));
		}

		LoadMyHistory();
	}

	void InitResult()
	{
		UserInfo myUserInfo = GameInfo.Instance.mUserInfo;

		// A killed boss shows the victory mark and the happy illustration.
		goMarkWin.SetActive(battleReward.isClear);
		goMarkLose.SetActive(!battleReward.isClear);
		heroIllu.spriteName = myUserInfo.GetCurrentHero().mForm.avaid + (battleReward.isClear ? "_sd" : "_sd2");
		heroIllu.MakePixelPerfect();

		int damage = battleReward.addDamage;
		txtDamage.text = damage.ToString("###,##0");
		txtExp.text = battleReward.addExp.ToString("###,##0");
		txtGold.text = battleReward.addGold.ToString("###,##0");

		// Gold and experience were already added by the battle; the join and last-hit rewards
		// only come in here, each carrying the count it adds.
		string reward = string.Empty;
		foreach (ItemInfo item in battleReward.GetItems())
		{
			if (item == null || item.mForm == null)
				continue;

			myUserInfo.AddItem(item);
			reward += "\n" + item.mForm.name + " x" + item.mCount;
		}
		txtReward.text = reward.Length > 0 ? reward.Substring(1) : string.Empty;
		txtRankChange.text = string.Empty;

		battleReward.SaveToUserInfo();
	}

	/// <summary>
	/// Asks for the player's record again (30040 for the raid, 40040 for the challenge) to show
	/// the rank after this fight's damage.
	/// </summary>
	void LoadMyHistory()
	{
		bool isChallenge = GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE;
		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(isChallenge ? 40040 : 30040);
		jsonWriter.WritePropertyName("raid_no");
		jsonWriter.Write(_raidInfo.raidNo);
		if (!isChallenge)
		{
			jsonWriter.WritePropertyName("group_id");
			jsonWriter.Write(_raidInfo.groupId);
		}
		jsonWriter.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query4BossRaid(jsonWriter.ToString(), gameObject, "ResultMyHistory", "ShowMessageRetry", true);
	}

	void ResultMyHistory(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;

			Popup.Show(DataString.Get("NET_ERROR") + " ResultMyHistory  " + status.ToString());
			return;
		}

		_raidInfo.myRank = (int)res.output["data"]["myRank"];
		_raidInfo.myBattleCnt = (int)res.output["data"]["battle_cnt"];
		_raidInfo.myTotalDamage = (int)res.output["data"]["total_damage"];
		_raidInfo.totalRate = (int)res.output["data"]["total_rate"];

		// Only the raid sends a rank rate, scaled by 1000; -1 means none.
		if (GameInfo.Instance.curRaidType != RaidInfo.eType.BOSS_CHALLENGE)
		{
			int rankRate = (int)res.output["data"]["my_rank_rate"];
			_raidInfo.myRankRate = rankRate != -1 ? rankRate / 1000.0f : -1;
		}

		SetMyInfo();
		SetRankChange();
	}

	/// <summary>
	/// The same line the raid screen shows under the boss.
	/// </summary>
	void SetMyInfo()
	{
		if (GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE)
			txtMyInfo.text = DataString.Get("LINE_MID_BOSS_MY_INFO", "<>RANK<>", _raidInfo.myRank.ToString(), "<>DAMAGE<>", _raidInfo.myTotalDamage.ToString());
		else if (_raidInfo.myRankRate != -1)
			txtMyInfo.text = DataString.Get("LINE_BOSSRAID_MYINFO", "<>RANK<>", _raidInfo.myRank.ToString(), "<>RANK_RATE<>", _raidInfo.myRankRate.ToString(), "<>DAMAGE_PER<>", (_raidInfo.totalRate / 1000f).ToString("N3"), "<>DAMAGE<>", _raidInfo.myTotalDamage.ToString());
		else
			txtMyInfo.text = DataString.Get("BOSSRAID_MYINFO", "<>RANK<>", _raidInfo.myRank.ToString(), "<>DAMAGE_PER<>", (_raidInfo.totalRate / 1000f).ToString("N3"), "<>DAMAGE<>", _raidInfo.myTotalDamage.ToString());
	}

	/// <summary>
	/// Places gained or lost since the raid screen, e.g. rank 12 to 9 shows "+3". Nothing shows
	/// without a rank before and after, or when it stayed the same.
	/// </summary>
	void SetRankChange()
	{
		if (_beforeRank <= 0 || _raidInfo.myRank <= 0 || _beforeRank == _raidInfo.myRank)
		{
			txtRankChange.text = string.Empty;
			return;
		}

		int change = _beforeRank - _raidInfo.myRank;
		if (change > 0)
		{
			txtRankChange.text = "+" + change;
			txtRankChange.color = new Color(0.500f, 0.900f, 1.000f);
		}
		else
		{
			txtRankChange.text = change.ToString();
			txtRankChange.color = new Color(1.000f, 0.500f, 0.500f);
		}
	}

	/// <summary>
	/// Back to the raid screen the fight was started from ("bossRaid" or "bossRaid_challenge").
	/// </summary>
	void GoBossRaid(GameObject go)
	{
		if (_isOuted)
			return;
		_isOuted = true;

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		StartCoroutine(SceneChanger.LoadLevel(this, GlobalPlacement.Instance().backScene));
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg()
			&& GameInfo.Instance.IsEscapeEventNone())
		{
			GameInfo.Instance.PressedEscapeKey();
			GoBossRaid(null);
		}
	}

	void OnDisable()
	{
		ScreenLock.PushPopupStack(this);
		ScreenLock.ErasePopupStackAll();
	}
}
