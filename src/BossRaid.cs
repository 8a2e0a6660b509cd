/*
 * Shows the single current boss raid. It first fetches the raid state through BossRaidInfoLoader,
 * then fetches this player's record, and only after both does it fill the boss name, HP gauge,
 * timer, reward text and personal ranking. Control runs Start → GetRaidInfo → server reply to
 * ResultBossRaidInfo → loader.ReadJsonData → LoadMyHistory → server reply to ResultMyHistory →
 * SetVisualInfo. The loaded raid lives in the static raidInfo, which the loader replaces on every
 * load, so every reader sees the same object. RaidInfo holds the server fields plus a boss built
 * from game data, and maps debuff kinds to text and icons.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;

//====================================================
//보스레이드 메인씬
//====================================================
public class BossRaid : SceneManager
{
	/// <summary>
	/// Values of the server's raid status field. STATUS_NODATA is set locally by the loader on a
	/// 402 or failed reply; it never reaches SetVisualInfo, because the loader then skips its
	/// completion callback.
	/// </summary>
	public const int STATUS_NODATA = -99;
	public const int STATUS_END = -1;
	public const int STATUS_READY = 0;
	public const int STATUS_PLAYING = 1;
	public const int STATUS_END_SOON = 2;
	public const int LIMIT_LEVEL = 10;
	
	public QUANEREL.BossRaidRanking popupRanking;
	
	public UITexture illuBoss;
	
	public UILabel txtGroup;
	public UILabel txtName;
	public UILabel txtHp;
	
	public UILabel txtTime;
	
	public UISprite gageHp;
	public UISlider gageTime;
	public UILabel txtUserCnt;
	public UILabel txtMyInfo;
	public UILabel txtRewardInfo;
	
	public GameObject goMarkWin;
	public GameObject goMarkLose;
	public GameObject goMarkBg;

	public UISprite rewardBtnWin;
	public UISprite rewardBtnLose;
	
	public UISprite btnStartImg;
	public UISprite sprBossBg;
	
	public GlobalInfoWindow globalWindow;

	/// <summary>
	/// Kept for the scene's life so RefreshInfo reuses it; its onCompleteLoad is reassigned on each
	/// GetRaidInfo.
	/// </summary>
	private BossRaidInfoLoader loader = new BossRaidInfoLoader();

	/// <summary>
	/// Static so the loader, through the internal setter, and this scene share one raid; it is null
	/// until the loader first assigns it.
	/// </summary>
	private static RaidInfo _raidInfo;
	
	//현재 종료된 보스 레이드가 있을 경우 갱신
	private void Start ()
	{
		// Fades out at once so the screen stays covered until ResultMyHistory fades it in after
		// both queries.
		base.InitScene();
		base.FadeOutImmediate();
		
		this.GetRaidInfo();

		ChatManager.Instance.Init();

		GameInfo.Instance.curRaidType = RaidInfo.eType.BOSS_RAID;
	}

	//보스 레이드 정보는 유일하므로 레이드 인포를 받아
	//각 UI에 보스 레이드 정보 보여주기
	public static RaidInfo raidInfo{
		get{return _raidInfo;}
		internal set{_raidInfo = value;}
	}

	private void GetRaidInfo()
	{
		// Chains the second query. The loader calls LoadMyHistory only after a 200 reply, so on a
		// 402 or any other error the history is never requested and the screen is never filled.
		loader.onCompleteLoad = LoadMyHistory;
		// true locks the screen until ReadJsonData unlocks it, and uses the retry error handler.
		loader.Load(gameObject, true);
	}

	//보스 레이드 정보 조회
	private void ResultBossRaidInfo(Result res)
	{
		// Reply to the 30010 query sent by the loader; this method's name matches the callback
		// string the loader passes along with this GameObject.
		loader.ReadJsonData(res);
	}

	//내 보스 레이드 기록 조회
	private void LoadMyHistory()
	{
		// Runs only after ReadJsonData has filled _raidInfo, so raidNo and groupId come from that
		// reply.
		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(30040);
		jsonWriter.WritePropertyName("raid_no");
		jsonWriter.Write(_raidInfo.raidNo);
		jsonWriter.WritePropertyName("group_id");
		jsonWriter.Write(_raidInfo.groupId);
		jsonWriter.WriteObjectEnd();
		// Stays locked until ResultMyHistory unlocks it.
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query4BossRaid(jsonWriter.ToString(), this.gameObject, "ResultMyHistory", "ShowMessageRetry", true);
	}

	private void ResultMyHistory(Result res)
	{
		base.FadeIn();
		ScreenLock.Instance.UnLock();
		// A non-200 reply returns before SetVisualInfo, leaving the labels as they were.
		int status = (int)res.output["status"];
		Debug.Log("ResultMyHistory[" + status + "]");
		if(status != 200)
		{
			if(NetErrorManager.CheckCommonError(status))
				return;

			Popup.Show(DataString.Get("NET_ERROR") + " ResultMyHistory  " + status.ToString());
            return;
        }
		
		Debug.Log("_raidInfo.myRank[" + res.output["data"]["myRank"] + "]");
		Debug.Log("_raidInfo.myBattleCnt[" + res.output["data"]["battle_cnt"] + "]");
		Debug.Log("_raidInfo.myTotalDamage[" + res.output["data"]["total_damage"] + "]");
		Debug.Log("_raidInfo.myRankRate[" + res.output["data"]["my_rank_rate"] + "]");
		_raidInfo.myRank = (int)res.output["data"]["myRank"];
		_raidInfo.myBattleCnt = (int)res.output["data"]["battle_cnt"];
		_raidInfo.myTotalDamage = (int)res.output["data"]["total_damage"];
		// The server sends the rate scaled by 1000, so 12345 becomes 12.345. A -1 leaves
		// myRankRate at its default of -1, which SetMyInfo reads as no rate and answers with the
		// shorter text.
		int rankRate = (int)res.output["data"]["my_rank_rate"];
		if(rankRate != -1)
		{
			float rankPer = rankRate/1000.0f;
			_raidInfo.myRankRate = rankPer;
		}
		// Also scaled by 1000; SetMyInfo divides it when formatting.
		_raidInfo.totalRate = (int)res.output["data"]["total_rate"];

		Debug.Log("_raidInfo.myRank[" + _raidInfo.myRank + "]");
		Debug.Log("_raidInfo.myBattleCnt[" + _raidInfo.myBattleCnt + "]");
		Debug.Log("_raidInfo.myTotalDamage[" + _raidInfo.myTotalDamage + "]");
		
		this.SetVisualInfo();
	}
	
	private void SetVisualInfo()
    {
		// The boss object is rebuilt whenever bossInfoNo is set, so its level is reapplied here
		// from bossLv.
		MercenaryInfo boss = _raidInfo.boss;
		boss.mLevel = _raidInfo.bossLv;

        txtName.text = boss.mForm.name;
		// The group id is appended to the string key, so group 2 reads BOSSRAID_GROUP2.
		txtGroup.text = DataString.Get("BOSSRAID_GROUP" + _raidInfo.groupId);
				
		// Example: 250000 of 1000000 HP gives 0.25, shown as 250,000(25.000%).
		float gageRate = (float)_raidInfo.bossHp / (float)_raidInfo.bossMaxHp;
		gageHp.fillAmount = gageRate;
		txtHp.text = _raidInfo.bossHp.ToString("###,##0") + "("+(gageRate * 100f).ToString("N3") + "%)";
		
		// Called directly to set the timer once; Unity also calls OnGUI on GUI events, which keeps
		// the countdown moving.
		this.OnGUI();

		// 보스 일러스 요청
		StartCoroutine(this.MakeBossIllust());

        txtUserCnt.text = _raidInfo.userCnt + " / " + _raidInfo.userLimit;

		// The victory reward tab is selected each time the data is shown.
		ShowRewardInfoWin(null);		
		
		this.SetMyInfo(boss);

		// 레이드 정보에서 보스 상태 바꾸기
		if(_raidInfo.status == STATUS_READY)
		{
			// A raid that has not started cannot be viewed. OK sends the player to the village,
			// and the marks and background below are left unset.
			Popup.Show(DataString.Get("BOSSRAID_IN_READY")).clickOk = this.GotoVallage;
			return;
		}
		else if(_raidInfo.status == STATUS_END || _raidInfo.status == STATUS_END_SOON)
		{
			goMarkBg.SetActive(true);
			// bossHp is clamped at 0, so any HP left means the boss survived and 0 means the raid
			// won.
			if(_raidInfo.bossHp > 0)
			{
				goMarkWin.SetActive(false);
				goMarkLose.SetActive(true);
			}
			else
			{
				goMarkWin.SetActive(true);
				goMarkLose.SetActive(false);
			}
		
			// Only the look changes; JoinBossRaid checks the status itself.
			btnStartImg.spriteName = "boss_btn_ready_dis";
		}
		else if(_raidInfo.status == STATUS_PLAYING)
		{
		
			goMarkBg.SetActive(false);
			goMarkWin.SetActive(false);
			goMarkLose.SetActive(false);
			btnStartImg.spriteName = "boss_btn_ready_up";
		}
		
		//보스면에 따라 배경 만들기
		//900011 ~ 900014
		if(_raidInfo.bossInfoNo >= 900011 && _raidInfo.bossInfoNo <= 900014)
		{
			// Boss numbers 900011 through 900014 inclusive use boss_bg_1; every other boss uses
			// boss_bg_0.
			sprBossBg.spriteName = "boss_bg_1";
		}
		else
		{
			sprBossBg.spriteName = "boss_bg_0";
		}
    }
	  
	/// <summary>
	/// Loads the illust_boss bundle, puts the boss face texture in the main slot and its "_alpha"
	/// partner in the shader's _AlphaTex slot, then releases the loader.
	/// </summary>
	private IEnumerator MakeBossIllust()
    {
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		yield return StartCoroutine(loader.LoadAsset("illust_boss"));
		while (!loader.isDone) yield return new WaitForSeconds(0.0f);
        this.illuBoss.mainTexture = loader.ExtracT<Texture2D>(_raidInfo.boss.mForm.face);
        this.illuBoss.material.SetTexture("_AlphaTex", loader.ExtracT<Texture2D>(_raidInfo.boss.mForm.face + "_alpha"));
        loader.Unload();
    }

	/// <summary>
	/// Highlights the victory button, dims the defeat one and shows the victory reward lines that
	/// the loader joined.
	/// </summary>
	private void ShowRewardInfoWin(GameObject go)
	{
		rewardBtnWin.spriteName = "uil_btn_victory_up";
		rewardBtnLose.spriteName = "uil_btn_losses_dis";
		
		txtRewardInfo.text = _raidInfo.victoryrewardText;
	}

	/// <summary>
	/// Mirror of ShowRewardInfoWin for the defeat rewards.
	/// </summary>
	private void ShowRewardInfoLose(GameObject go)
	{
		rewardBtnWin.spriteName = "uil_btn_victory_dis";
		rewardBtnLose.spriteName = "uil_btn_losses_up";
		
		txtRewardInfo.text = _raidInfo.defeatrewardText;
	}

    private void OnGUI()
    {
        if (raidInfo.status == STATUS_PLAYING)
        {
            // Example: start 1000, end 4600 and now 2800 leave 1800 of 3600 seconds, a 0.5 slider.
            // Remaining time is clamped at 0, so a late frame never shows a negative time.
            int remainTotalTime = _raidInfo.endDt - _raidInfo.startDt;
						int remainTime = _raidInfo.endDt - GameInfo.Instance.GetCurrentUnixTime();
			      remainTime = Mathf.Max(remainTime, 0);
						txtTime.text = UIUtil.GetTimeStringKor(remainTime);
						gageTime.sliderValue = (float)remainTime/remainTotalTime;
        }
        else
        {
			// Any status other than playing, END_SOON included, shows the ended text with an empty
			// bar.
			gageTime.sliderValue = 0;
			txtTime.text = DataString.Get("UI_ENDED");
        }
    }

	//내정보 세팅하기
	public void SetMyInfo(MercenaryInfo boss)
	{
		// -1 means the history reply had no rank rate; otherwise the longer string includes it.
		// totalRate is scaled by 1000, so 1234 prints as 1.234.
		if(_raidInfo.myRankRate != -1)
			txtMyInfo.text = DataString.Get("LINE_BOSSRAID_MYINFO","<>RANK<>",_raidInfo.myRank.ToString(),"<>RANK_RATE<>",_raidInfo.myRankRate.ToString(),"<>DAMAGE_PER<>",(_raidInfo.totalRate/1000f).ToString("N3"),"<>DAMAGE<>",_raidInfo.myTotalDamage.ToString());
		else
			txtMyInfo.text = DataString.Get("BOSSRAID_MYINFO","<>RANK<>",_raidInfo.myRank.ToString(),"<>DAMAGE_PER<>",(_raidInfo.totalRate/1000f).ToString("N3"),"<>DAMAGE<>",_raidInfo.myTotalDamage.ToString());
	}
	
	//새로고침
	private void RefreshInfo(GameObject go)
	{
		// Repeats the whole chain, so the raid object is replaced and the history query runs
		// again.
		this.GetRaidInfo();
	}
	
	//출격하기
	private void JoinBossRaid(GameObject go)
	{
		// Checks the clock as well as the status, because the status from the last load can be
		// stale once endDt passes.
		if(_raidInfo.status != STATUS_PLAYING || _raidInfo.endDt <= GameInfo.Instance.GetCurrentUnixTime())
		{
			Popup.Show(DataString.Get("BOSSRAID_END_TIME"));
			return;
		}

		// needAp is written before the checks and stays set for the placement scene.
		GlobalPlacement.Instance().needAp = _raidInfo.ap;
		// A cost above the AP cap can never be met, so no top-up is offered. Only a shortfall
		// under the cap opens the AP popup.
		if (GlobalPlacement.Instance().needAp > GameInfo.Instance.mUserInfo.mApMax)
		{
			Popup.Show(DataString.Get("TOO_SMALL_AP_LIMIT"));
			return;
		}
		else if (GameInfo.Instance.mUserInfo.mAp < GlobalPlacement.Instance().needAp)
		{
			Popup.Show(DataString.Get("NO_AP"), Popup.Type.OKCANCEL).clickOk = this.globalWindow.OnApButtonClick;
			return;
		}

		// Scene name stored for the placement flow to go back to.
		GlobalPlacement.Instance().backScene = "bossRaid";

		StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
	}
	
	//랭킹보기
	private void ShowRanking(GameObject go)
	{
		// Shows the shared ranking popup for the boss raid; the challenge scene uses the same
		// popup with BOSS_CHALLENGE.
		this.popupRanking.gameObject.SetActive(true);
		popupRanking.SetData(RaidInfo.eType.BOSS_RAID);
	}

	//보스 레이드 종료 -> 마을 화면으로 이동
	private void GotoVallage()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "village"));
	}
}

//보스 레이드 정보는 유일하므로
//여러 UI가 보스 레이드와 관련해 이곳에서 데이터를 받아
//정보를 뿌려주도록 한다.
public class RaidInfo
{
	/// <summary>
	/// TEST and COMMON share BOSS_RAID's value 0, so they compare equal to it and cannot be
	/// separate switch cases.
	/// </summary>
	public enum eType
	{
		BOSS_RAID,
		BOSS_CHALLENGE,
		// Older names of BOSS_RAID that the battle code still reads.
		TEST = BOSS_RAID,
		COMMON = BOSS_RAID
	}
	
	/// <summary>
	/// NONE maps to an empty string in both GetDebuffString and GetDebuffIcon.
	/// </summary>
	public enum eBossDebuff
	{
		NONE,
		HP,
		OFFENSE,
		DEFENSE,
		SPEED
	}
	
	public int groupId;
	public int raidNo;
	public string logNo = string.Empty;

	private int _bossInfoNo;
	private MercenaryInfo _boss;

	/// <summary>
	/// The boss values are stored as SecInt and are read and written as plain int through the
	/// properties below.
	/// </summary>
	private SecInt _bossLv;
	private SecInt _bossHp;
	private SecInt _bossMaxHp;
    public string mapName = string.Empty;

    public int startDt;
	public int endDt;
	public int userCnt;
	public int userLimit;
	public int battleCnt;
	public int status;
	public int ap;
	
	public BossraidRewardInfo[] rewardWin;
	public BossraidRewardInfo[] rewardLose;
	
	public int myRank;
	public int myBattleCnt;
	public int myTotalDamage;
	public int totalRate;
	/// <summary>
	/// -1 means no rank rate. The loader replaces the object on every load, so this is back to -1
	/// until the history reply sets it.
	/// </summary>
	public float myRankRate = -1;
	public string victoryrewardText = string.Empty;
	public string defeatrewardText = string.Empty;
	
	//Boss Debuff 	
	public List<eBossDebuff> debuffType = new List<eBossDebuff>();
	public List<int> debuffLevel = new List<int>();

	//보스 정보 index
	public int bossInfoNo
	{
		get { return _bossInfoNo; }
		set
		{
			_bossInfoNo = value;
			// Each assignment builds a fresh MercenaryInfo from the game data for this number.
			// boss stays null until bossInfoNo is set, and any level set on the old boss is lost.
			_boss = new MercenaryInfo((SecInt)(-1), GameData.Instance.mMercenaries.GetMercenary(_bossInfoNo));
		}
	}
	
	//레벨
	public MercenaryInfo boss{ get { return _boss; } }
	
	public int bossLv{ get { return _bossLv;} set { _bossLv = value; } }
		
	/// <summary>
	/// Negative values are clamped, so -50 is stored as 0 and a check of bossHp &gt; 0 covers every
	/// case.
	/// </summary>
	public int bossHp{ get { return _bossHp; } set { _bossHp = Mathf.Max(0, value); } }
	
	public int bossMaxHp{ get { return _bossMaxHp;} set { _bossMaxHp = Mathf.Max(0, value); } }
	
	//디버프에 의한 결과 문자열
	public static string GetDebuffString(eBossDebuff debuff)
	{
		string debuffString = string.Empty;
		// The values outside the four named debuffs, NONE included, return an empty string.
		switch(debuff)
		{
			case eBossDebuff.HP : debuffString = DataString.Get("LINE_MID_BOSS_HP_DEBUFF"); break;
			case eBossDebuff.OFFENSE : debuffString = DataString.Get("LINE_MID_BOSS_ATK_DEBUFF"); break;
			case eBossDebuff.DEFENSE : debuffString = DataString.Get("LINE_MID_BOSS_DEF_DEBUFF"); break;
			case eBossDebuff.SPEED : debuffString = DataString.Get("LINE_MID_BOSS_SPD_DEBUFF"); break;
		}
		return debuffString;
	}
	
	//디버프에 의한 아이콘
	public static string GetDebuffIcon(eBossDebuff debuff)
	{
		string debuffIcon = string.Empty;
		switch(debuff)
		{
			case eBossDebuff.HP : debuffIcon = "icon_debuff_hp"; break;
			case eBossDebuff.OFFENSE : debuffIcon = "icon_debuff_atk"; break;
			case eBossDebuff.DEFENSE : debuffIcon = "icon_debuff_def"; break;
			case eBossDebuff.SPEED : debuffIcon = "icon_debuff_spd"; break;
		}
		return debuffIcon;
	}
}
