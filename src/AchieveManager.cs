/*
 * Holds public integer counters with no methods or checks, so callers read and increment the
 * fields directly.
 */
using UnityEngine;

/// <summary>
/// No constructor, so each new instance starts every counter at zero and shares no state with other
/// instances.
/// </summary>
public class AchieveManager
{
    public int statUp;
    public int rareMerBuyStar;  // 반신 Star 구매
    public int rareMerBuyCoupone;   // 반신 Lucky Ticket 구매
    public int normalMerBuyGold;    // 인간 Gold 구매
    public int normalMerBuyCoupone;// 인간 Lucky Ticket 구매
    public int monKill;
    public int monCapture;
    public int merRebirth;
    public int merFire;
    public int merEvo;
    public int itemSell;
    public int itemBuy;
    public int giftSend;
    public int friendMerUse;
    public int clsWin;
    public int clsLose;
    /// <summary>
    /// Nothing here keeps clsCnt in step with clsWin and clsLose, so callers must update each one
    /// themselves.
    /// </summary>
    public int clsCnt;
    public int burningCnt;
    public int bossRaidBattle;
    public int challengeBattle;
    public int battleLose;
    public int battleCnt;
    public int apRecovery;
    public int starBuy;
}
