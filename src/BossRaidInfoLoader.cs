/*
 * Requests the current boss raid from the server and parses the reply into a new RaidInfo stored
 * in BossRaid.raidInfo. Load sends the 30010 query and records whether it locked the screen. The
 * reply goes to the receiver GameObject, which must hand it to ReadJsonData; BossRaid does this in
 * ResultBossRaidInfo. ReadJsonData unlocks the screen if needed, handles errors, fills the fields,
 * and calls onCompleteLoad only on success.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 보스레이드 정보 로딩
/// </summary>
public class BossRaidInfoLoader
{
    /// <summary>
    /// Must be set before Load, because ReadJsonData invokes it without a null check after a 200
    /// reply.
    /// </summary>
    public OnCompelteLoad onCompleteLoad;
    /// <summary>
    /// Invoked by BossRaidServerClosed without a null check.
    /// </summary>
    public OnBossRaidServerClosed onBossRaidServerClosed;
    
    /// <summary>
    /// Shared between Load and ReadJsonData so the unlock matches the lock; a second Load before
    /// the reply overwrites it.
    /// </summary>
    private bool _lockScreen = false;

    public void Load(GameObject reciver, bool lockScreen)
    {
        JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(30010);
        jsonWriter.WriteObjectEnd();
        _lockScreen = lockScreen;
        if(_lockScreen == true) 
        {
            ScreenLock.Instance.Lock();
            // With a lock, errors go to the retry handler; without one, errors go to
            // BossRaidServerClosed and the last flag is false.
            Connector.Instance.Query4BossRaid(jsonWriter.ToString(), reciver, "ResultBossRaidInfo", "ShowMessageRetryIgnore", true);
        }
        else
        {
            Connector.Instance.Query4BossRaid(jsonWriter.ToString(), reciver, "ResultBossRaidInfo", "BossRaidServerClosed", false);
        }
    }
    
    public delegate void OnBossRaidServerClosed();

    public delegate void OnCompelteLoad();

    private void BossRaidServerClosed(Result res)
    {
        onBossRaidServerClosed();
    }

    public void ReadJsonData(Result res)
    {
        if(_lockScreen == true) ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];
        Debug.Log("BossRaidInfoLoader ->  ReadJsonData:[" + status + "]");
        // 402 means there is no raid. The status is set to NODATA with no popup, and
        // onCompleteLoad is not called.
        if(status == 402)
        {
            BossRaid.raidInfo = new RaidInfo();
            BossRaid.raidInfo.status = BossRaid.STATUS_NODATA;
            return;
        }
        
        if(status != 200)
        {
            // Other errors also leave a NODATA raid, so readers never see the previous one.
            BossRaid.raidInfo = new RaidInfo();
            BossRaid.raidInfo.status = BossRaid.STATUS_NODATA;

            if(NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show(DataString.Get("NET_ERROR") + " ResultRaidInfo  " + status.ToString());
            return;
        }
            
        // A fresh object on each load, so rank fields from an earlier history reply are dropped.
        BossRaid.raidInfo = new RaidInfo();
        BossRaid.raidInfo.groupId = (int)res.output["data"]["group_id"];
        BossRaid.raidInfo.raidNo = (int)res.output["data"]["raid_no"];
        BossRaid.raidInfo.mapName = (string)res.output["data"]["map_name"];
        // Setting bossInfoNo builds the boss from game data.
        BossRaid.raidInfo.bossInfoNo = (int)res.output["data"]["boss_info_no"];
        BossRaid.raidInfo.bossLv = (int)res.output["data"]["boss_lv"];
        BossRaid.raidInfo.bossHp = (int)res.output["data"]["boss_hp"];
        // boss_max_hp is optional; when it is absent, bossMaxHp stays 0 and an error is only
        // logged.
        if(((IDictionary)res.output["data"]).Contains("boss_max_hp"))
        {
            BossRaid.raidInfo.bossMaxHp = (int)res.output["data"]["boss_max_hp"];
        }
        else
        {
            Debug.LogError("[boss_max_hp] is not in the data!!!!!!!!");
        }
        BossRaid.raidInfo.startDt = (int)res.output["data"]["start_dt"];
        BossRaid.raidInfo.endDt = (int)res.output["data"]["end_dt"];
        BossRaid.raidInfo.userCnt = (int)res.output["data"]["user_cnt"];
        BossRaid.raidInfo.userLimit = (int)res.output["data"]["user_limit"];
        BossRaid.raidInfo.battleCnt = (int)res.output["data"]["battle_cnt"];
        BossRaid.raidInfo.status = (int)res.output["data"]["status"];
        BossRaid.raidInfo.ap = (int)res.output["data"]["need_ap"];

        Debug.Log("bossInfoNo:[" + BossRaid.raidInfo.bossInfoNo + "]");
        Debug.Log("bossMaxHp:[" + BossRaid.raidInfo.bossMaxHp + "]");
        Debug.Log("bossHp:[" + BossRaid.raidInfo.bossHp + "]");
        Debug.Log("bossLv:[" + BossRaid.raidInfo.bossLv + "]");

        JsonData rewardList = res.output["data"]["victory_ranking_reward"];
        int rewardCount = rewardList.Count;
        string victoryText = string.Empty;
        // Joins the entries with a newline between each and none after the last, so A, B, C
        // becomes "A\nB\nC". An empty list gives an empty string.
        for(int i = 0; i < rewardCount ; i++)
        {
            victoryText += rewardList[i];
            if(i != rewardCount - 1)
            {
                victoryText += "\n";
            }
        }
        BossRaid.raidInfo.victoryrewardText = victoryText;
        
        rewardList = res.output["data"]["defeat_ranking_reward"];
        rewardCount = rewardList.Count;
        string defeatText = string.Empty;
        for(int i = 0; i < rewardCount ; i++)
        {
            defeatText += rewardList[i];
            if(i != rewardCount - 1)
            {
                defeatText += "\n";
            }
        }
        BossRaid.raidInfo.defeatrewardText = defeatText;
        
        // Reached only on a 200 reply.
        onCompleteLoad();
    }
}
