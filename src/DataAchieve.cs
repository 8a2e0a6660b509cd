using System.Collections.Generic;

/// <summary>
/// 업적/일일 퀘스트 목록 (achieve_info). achieve_type 마다 비교하는 유저 카운트가 다르다.
/// Types 1-22 are the AchieveManager counters in the order the server sends them (8000),
/// 23 is the friend count and 24 a stage to clear (achieve_need_cnt holds the stage number).
/// </summary>
public class DataAchieve {
	public Dictionary<int, DataFormAchieve> list = new Dictionary<int, DataFormAchieve>();

	const int TYPE_FRIEND_COUNT = 23;
	const int TYPE_STAGE_CLEAR = 24;

	public bool Add(DataFormAchieve form)
	{
		if (list.ContainsKey(form.infoNo)) {
			return false;
		}
		list.Add(form.infoNo, form);
		return true;
	}

	public DataFormAchieve Get(int infoNo)
	{
		if (!list.ContainsKey(infoNo)) {
			return null;
		}
		return list[infoNo];
	}

	public void Format() {
		list = new Dictionary<int, DataFormAchieve>();
	}

	/// <summary>
	/// The count the user has reached for this achievement; an unknown type counts 0.
	/// </summary>
	public static int GetCompleteCnt(DataFormAchieve data, AchieveManager mgr)
	{
		switch (data.type) {
			case 1: return mgr.statUp;
			case 2: return mgr.rareMerBuyStar;
			case 3: return mgr.normalMerBuyGold;
			case 4: return mgr.monKill;
			case 5: return mgr.monCapture;
			case 6: return mgr.merRebirth;
			case 7: return mgr.merFire;
			case 8: return mgr.merEvo;
			case 9: return mgr.itemSell;
			case 10: return mgr.itemBuy;
			case 11: return mgr.giftSend;
			case 12: return mgr.friendMerUse;
			case 13: return mgr.clsWin;
			case 14: return mgr.clsLose;
			case 15: return mgr.clsCnt;
			case 16: return mgr.burningCnt;
			case 17: return mgr.bossRaidBattle;
			case 18: return mgr.battleLose;
			case 19: return mgr.battleCnt;
			case 20: return mgr.apRecovery;
			case 21: return mgr.starBuy;
			case 22: return mgr.challengeBattle;
			case TYPE_FRIEND_COUNT: return GameInfo.Instance.mUserInfo.mfriendCount;
			case TYPE_STAGE_CLEAR: return (UserInfo.hiStageNo >= data.needCnt) ? 1 : 0;
			default: return 0;
		}
	}

	/// <summary>
	/// The count to reach; a stage achievement needs its one stage.
	/// </summary>
	public static int GetNeedCnt(DataFormAchieve data)
	{
		if (data.type == TYPE_STAGE_CLEAR) {
			return 1;
		}
		return data.needCnt;
	}

	public static bool IsCanComplete(DataFormAchieve data, AchieveManager mgr)
	{
		if (data.isComplete) {
			return false;
		}
		return GetCompleteCnt(data, mgr) >= GetNeedCnt(data);
	}
}
