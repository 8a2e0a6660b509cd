/*
 * Runs the boss challenge screen, which reads its raid from GameInfo.Instance.ChallengeInfo rather
 * than from BossRaid.raidInfo. Start asks GameInfo for the challenge info, passing LoadMyInfo as
 * the callback. LoadMyInfo sends the 40040 query, and ResultLoadMyInfo writes the player's rank
 * and damage into that shared info, then fills the boss, HP, reward and per-day result marks.
 * Update redraws the time bar every frame from the same info. Joining uses the same status and AP
 * checks as the boss raid scene. BossChallengeInfo extends RaidInfo with per-day results and a
 * separate status enum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

//====================================================
//보스레이드 도전
//====================================================
public class BossRaidChallenge : SceneManager
{
	/// <summary>
	/// One mark per clearDay entry; ResultLoadMyInfo requires the two counts to match.
	/// </summary>
	public List<UISprite> markAccomplish;
	//보스 정보
	public Transform bossInfoTr;

	public UISlider sliderHp;
	public UISlider sliderTime;
	public UISprite spriteStatus;
	public UISprite spriteReady;

	public UILabel labelUserCount;
	public UILabel labelMyInfo;

	public UILabel labelRewards;
	public UILabel labelRewardInfo;
	public UIButton buttonWinRewards;
	public UIButton buttonLoseRewards;

	public QUANEREL.BossRaidRanking rankingPopupObj;
	
	public GlobalInfoWindow globalInfoWindow;
	
	public GameObject guideObj;

	public GameObject mainObj;

	void Start ()
	{
		InitScene();
		// Stays faded out until ResultLoadMyInfo handles a 200 reply.
		FadeOutImmediate();
		
		mainObj.SetActive(true);
		
		bossInfoTr.FindChild("debuff_info/Label_title").GetComponent<UILabel>().text = DataString.Get("LINE_MID_BOSS_INFO");
		labelRewardInfo.text = DataString.Get("MID_BOSS_REWARD_CAU_MSG");
		
		// LoadMyInfo is passed as the callback, so the challenge info, including raidNo, is
		// requested before the record query is built.
		GameInfo.Instance.GetChallengeInfo(LoadMyInfo);
		
		ChatManager.Instance.Init();

		GameInfo.Instance.curRaidType = RaidInfo.eType.BOSS_CHALLENGE;
	}

	private void Update()
	{
		BossChallengeInfo info = GameInfo.Instance.ChallengeInfo;
		// 1 is the same value as BossRaid.STATUS_PLAYING.
		if(info.status==1)
		{
			// Same ratio as BossRaid: 900 of 3600 seconds left gives 0.25. The labels are written
			// only while the slider is active in the hierarchy.
			int total = info.endDt - info.startDt;
			int sec = info.endDt - GameInfo.Instance.GetCurrentUnixTime();
			sec = Mathf.Max(sec, 0);
			if(sliderTime.gameObject.activeInHierarchy)
			{
				sliderTime.sliderValue = (float)sec/(float)total;
            	sliderTime.GetComponentInChildren<UILabel>().text = UIUtil.GetTimeStringKor(sec);
			}
        }
		else if(sliderTime.gameObject.activeInHierarchy)
		{
			sliderTime.sliderValue = 0;
			sliderTime.GetComponentInChildren<UILabel>().text = DataString.Get("UI_ENDED");
        }
    }

	private void LoadMyInfo()
	{
		// Only the raid number is sent; the boss raid history query also sends the group.
		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(40040);
		jsonWriter.WritePropertyName("raid_no");
		jsonWriter.Write(GameInfo.Instance.ChallengeInfo.raidNo);
		jsonWriter.WriteObjectEnd();
		Connector.Instance.Query4BossRaid(jsonWriter.ToString(), gameObject, "ResultLoadMyInfo", "ShowMessageRetry", true);
	}
	
	private void ResultLoadMyInfo(Result res)
	{
		int status = (int)res.output["status"];
		Debug.Log("ResultLoadMyInfo[" + status + "]");
		if(status != 200)
		{
			if(NetErrorManager.CheckCommonError(status))
				return;

			Popup.Show(DataString.Get("NET_ERROR") + " ResultMyHistory  " + status.ToString());
            return;
        }
		
		Debug.Log("myRank[" + res.output["data"]["myRank"] + "]");
		Debug.Log("myBattleCnt[" + res.output["data"]["battle_cnt"] + "]");
		Debug.Log("myTotalDamage[" + res.output["data"]["total_damage"] + "]");
		Debug.Log("total_rate[" + res.output["data"]["total_rate"] + "]");
		// Writes into the shared info object, so every reader of ChallengeInfo sees the new rank
		// and damage.
		GameInfo.Instance.ChallengeInfo.myRank = (int)res.output["data"]["myRank"];
		GameInfo.Instance.ChallengeInfo.myBattleCnt = (int)res.output["data"]["battle_cnt"];
		GameInfo.Instance.ChallengeInfo.myTotalDamage = (int)res.output["data"]["total_damage"];
		GameInfo.Instance.ChallengeInfo.totalRate = (int)res.output["data"]["total_rate"];
		BossChallengeInfo info = GameInfo.Instance.ChallengeInfo;
		MercenaryInfo boss = info.boss;
		// The boss level is applied here, at display time.
		boss.mLevel = info.bossLv;
		// The boss's form holds the debuff kind as an int; a value outside the named debuffs gives
		// an empty string.
		RaidInfo.eBossDebuff debuff = (RaidInfo.eBossDebuff)boss.mForm.bossDebuffType;

        bossInfoTr.FindChild("Label_bossname").GetComponent<UILabel>().text = boss.mForm.name;
        bossInfoTr.FindChild("Label_debuff").GetComponent<UILabel>().text = RaidInfo.GetDebuffString(debuff);
		
		// Example: 250000 of 1000000 HP gives 0.25, shown as 250,000(25.000%).
		float gageRate = (float)info.bossHp / (float)info.bossMaxHp;
		sliderHp.sliderValue = gageRate;
		sliderHp.transform.GetComponentInChildren<UILabel>().text = info.bossHp.ToString("###,##0") + "("+(gageRate * 100f).ToString("N3") + "%)";

		//보스 초상화 로딩
		StartCoroutine(this.MakeBossPortrait());
		
        labelUserCount.text = info.userCnt + " / " + info.userLimit;
		
		// Opens on the victory rewards tab.
		OnClickRewardsWin(null);
		
		this.SetMyInfo(boss);
		// Fades in before the clear-day check, so the screen shows even when that check stops
		// early.
		FadeIn();

		// A missing or mismatched clearDay logs an error and returns, so the status marks, start
		// sprite, ready popup and guide below are not set.
		if(info.clearDay == null || info.clearDay.Length != markAccomplish.Count)
		{
			Debug.LogError("Clear day count is wrong~!!!!!");
			return;
		}
		
		for(int i=0; i<info.clearDay.Length; i++)
		{
			// NONE hides the mark; WIN and LOSE show it with the matching sprite.
			markAccomplish[i].gameObject.SetActive(info.clearDay[i] != BossChallengeInfo.eAccomplish.NONE);
			if(info.clearDay[i] == BossChallengeInfo.eAccomplish.WIN)
				markAccomplish[i].spriteName = "boss_result_o";
			else if(info.clearDay[i] == BossChallengeInfo.eAccomplish.LOSE)
				markAccomplish[i].spriteName = "boss_result_x";
		}

		// Same status handling as BossRaid. A raid that is ready sends the player to the village
		// on OK, and the guide is not shown.
		if(info.status == BossRaid.STATUS_READY)
		{
			Popup.Show(DataString.Get("BOSSRAID_IN_READY")).clickOk = this.GoToViliage;
			return;
		}
		else if(info.status == BossRaid.STATUS_END || info.status == BossRaid.STATUS_END_SOON)
		{
			bossInfoTr.FindChild("Sprite_status_bg").gameObject.SetActive(true);
			spriteStatus.gameObject.SetActive(true);
			// Any HP left means the boss was not defeated.
			spriteStatus.spriteName = info.bossHp > 0 ? "boss_fail_txt" : "boss_victory_txt";
			spriteReady.spriteName = "boss_btn_ready_dis";
		}
		else if(info.status == BossRaid.STATUS_PLAYING)
		{
			bossInfoTr.FindChild("Sprite_status_bg").gameObject.SetActive(false);
			spriteStatus.gameObject.SetActive(false);
			spriteReady.spriteName = "boss_btn_ready_up";
		}
				
		// The guide shows until OnCloseGuide stores this key, so it appears only on visits before
		// the first close.
		if(!PlayerPrefs.HasKey("keyChallengeGuide"))
		{
			guideObj.SetActive(true);
			guideObj.GetComponentInChildren<UILabel>().text = DataString.Get("LINE_MID_BOSS_HELP_MENT");			
		}
		else
		{
			guideObj.SetActive(false);
		}
	}
	
	
	//내정보 세팅하기
	public void SetMyInfo(MercenaryInfo boss)
	{
		BossChallengeInfo info = GameInfo.Instance.ChallengeInfo;
		// Unlike BossRaid.SetMyInfo, no rank rate or damage share is shown, only rank and damage.
		labelMyInfo.text = DataString.Get("LINE_MID_BOSS_MY_INFO","<>RANK<>",info.myRank.ToString(),"<>DAMAGE<>",info.myTotalDamage.ToString());
	}
	
	
	//보스 초상화 만들기
	private IEnumerator MakeBossPortrait()
    {
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		// Textures are extracted as soon as LoadAsset's coroutine ends, without the isDone polling
		// that BossRaid uses.
		yield return StartCoroutine(loader.LoadAsset("illust_boss"));

		BossChallengeInfo info = GameInfo.Instance.ChallengeInfo;
		// The portrait is looked up by a fixed child path under bossInfoTr, so renaming that
		// hierarchy breaks the lookup.
		UITexture tex = bossInfoTr.FindChild("portrait/scaleObj/Texture_portrait").GetComponent<UITexture>();
        tex.mainTexture = loader.ExtracT<Texture2D>(info.boss.mForm.face);
        tex.material.SetTexture("_AlphaTex", loader.ExtracT<Texture2D>(info.boss.mForm.face + "_alpha"));
        loader.Unload();
    }
	
	//마을로 가기
	private void GoToViliage()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "village"));
	}
	
	//승리 보상
	private void OnClickRewardsWin(GameObject obj)
	{
		buttonWinRewards.GetComponentInChildren<UISprite>().spriteName = "uil_btn_victory_up";
		buttonLoseRewards.GetComponentInChildren<UISprite>().spriteName = "uil_btn_losses_dis";
		
		labelRewards.text = GameInfo.Instance.ChallengeInfo.victoryrewardText;
	}
	
	//패배 보상
	private void OnClickRewardsLose(GameObject obj)
	{
		UISprite spriteWinBtn = buttonWinRewards.GetComponentInChildren<UISprite>();
		UISprite spriteLoseBtn = buttonLoseRewards.GetComponentInChildren<UISprite>();
		
		spriteWinBtn.spriteName = "uil_btn_victory_dis";
		spriteLoseBtn.spriteName = "uil_btn_losses_up";
		
		labelRewards.text = GameInfo.Instance.ChallengeInfo.defeatrewardText;
	}
	
	private void OnClickRefresh(GameObject obj)
	{
		// Refetches the challenge info and then the player's record, as Start does.
		GameInfo.Instance.GetChallengeInfo(LoadMyInfo);
	}
	
	private void OnClickRanking(GameObject obj)
	{
		rankingPopupObj.gameObject.SetActive(true);
		rankingPopupObj.SetData(RaidInfo.eType.BOSS_CHALLENGE);
	}
	
	//출격하기
	private void OnClickJoin(GameObject go)
	{
		BossChallengeInfo info = GameInfo.Instance.ChallengeInfo;
		// Checks the clock as well as the status, because the status can be stale once endDt has
		// passed.
		if(info.status != BossRaid.STATUS_PLAYING || info.endDt <= GameInfo.Instance.GetCurrentUnixTime())
		{
			Popup.Show(DataString.Get("LINE_MID_BOSS_END_MENT"));
			return;
		}

		GlobalPlacement.Instance().needAp = info.ap;
		// AP needed above the cap blocks joining outright; a shortfall below the cap offers the AP
		// popup.
		if (GlobalPlacement.Instance().needAp > GameInfo.Instance.mUserInfo.mApMax)
		{
			Popup.Show(DataString.Get("TOO_SMALL_AP_LIMIT"));
			return;
		}
		else if (GameInfo.Instance.mUserInfo.mAp < GlobalPlacement.Instance().needAp)
		{
			Popup.Show(DataString.Get("NO_AP"), Popup.Type.OKCANCEL).clickOk = this.globalInfoWindow.OnApButtonClick;
			return;
		}

		// Scene name stored for the placement flow to go back to.
		GlobalPlacement.Instance().backScene = "bossRaid_challenge";

		StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
	}
	
	//설명
	private void OnClickGuide(GameObject obj)
	{
		// Starts the guide's alpha tween; it does not change whether guideObj is active.
		guideObj.GetComponent<TweenAlpha>().enabled = true;
	}
	
	private void OnCloseGuide()
	{
		// The stored value does not matter, because ResultLoadMyInfo checks only HasKey.
		PlayerPrefs.SetInt("keyChallengeGuide", 1);
		guideObj.SetActive(false);
	}
}

//보스 도전 정보
public class BossChallengeInfo : RaidInfo
{
	/// <summary>
	/// Numbered differently from BossRaid's STATUS_ constants: READY is 2 here but STATUS_READY is
	/// 0. The screen's checks use the inherited int status, not this enum.
	/// </summary>
	public enum eStatus
	{
		LOADING		= -1,
		NO_DATA		= 0,
		EXPLORE		= 1,
		READY		= 2,
		RAID		= 3,
		END			= 4,
		MAINTENANCE	= 5,
	}
	
	/// <summary>
	/// Per-day result read by ResultLoadMyInfo; 0 hides that day's mark.
	/// </summary>
	public enum eAccomplish
	{
		NONE = 0,
		WIN = 1,
		LOSE = 2
	}
	
	public int progress;
	public int time;
	public eAccomplish[] clearDay;
	/// <summary>
	/// Starts at LOADING until something assigns it.
	/// </summary>
	public eStatus challengeStaus = eStatus.LOADING;
}
