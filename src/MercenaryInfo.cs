/*
 * Holds one mercenary's state on top of BaseStat: its number, LP, revival time, six skill levels,
 * friend and guild details, and a separate set of boss stats. When isBoss is set, the six stat
 * overrides return the boss values instead of the BaseStat ones. Integer game values are kept as
 * SecInt and exposed as int.
 */
using System;
using UnityEngine;
using LitJson;

public class MercenaryInfo : BaseStat
{
    /// <summary>
    /// The six slots are filled from keys skill_level_0 to skill_level_5 by SetSkillLevel.
    /// </summary>
    public SecInt[] skillLevels = { 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// When false, mLp reports 0 whatever LP is stored.
    /// </summary>
    public bool canUse = true;

    /// <summary>
    /// Selects the boss values in mSp, mStr, mDef, mInt, mDex and mSpd; the MxxBoss setters fill
    /// them.
    /// </summary>
    public bool isBoss;
    private SecInt mSpBoss;
    private SecInt mStrBoss;
    private SecInt mDefBoss;
    private SecInt mIntBoss;
    private SecInt mDexBoss;
    private SecInt mSpdBoss;

    public bool isFriend = false;
    public int isRecommendFriend;
    public int friendBattlePoint = 0;                               // 전투력
    public int lastConnectDt = 0;                                  // 최근 접속일
    public int apSendRemainSec = 0;                                    // ap request by friend;
    public int remainUseDt = 0;                                        // 용병 사용완료 일
    public bool invited = false;
    public string friendNick = string.Empty;
    public string fbName = string.Empty;
    private int _mUserNo = -1;
    public bool isBlockSocialMessage = false;
    private string   _lineId = string.Empty;
    private SocialFriend _linefriend = null;

	public int 				guildNo = 0;
	public string			guildName = string.Empty;
    private int _mHeroNo = -1;

    private SecInt _merNo = 0;
	private SecInt _lp = 0;
    private SecInt _revivalTime = 0;

    public MercenaryInfo(SecInt merNo, DataFormMercenary data)
        : base(data)
    {
        _merNo = merNo;
    }

    public int mMerNo
    {
        get { return (int)_merNo; }
    }

    public int mMerInfoNo
    {
        get
        {
            DataFormMercenary tmp = _mForm as DataFormMercenary;
            // Requires _mForm to hold a DataFormMercenary; otherwise the as-cast gives null.
            return tmp.merInfoNo;
        }
    }

    public int mLp
    {
        get
        {
            if (canUse == false)
                return 0;

            return (int)_lp;
        }
        set { _lp = (SecInt)value; }
    }

    public DataFormMercenary mForm
    {
        get { return _mForm as DataFormMercenary; }
    }

    public int revivalTime
    {
        get { return (int)_revivalTime; }
        set { _revivalTime = (SecInt)value; }
    }

    public SecInt MSpBoss
    {
        get { return (SecInt)(int)mSpBoss; }
        set { mSpBoss = value; }
    }

    public SecInt MStrBoss
    {
        get { return (SecInt)(int)mStrBoss; }
        set { mStrBoss = value; }
    }

    public SecInt MDefBoss
    {
        get { return (SecInt)(int)mDefBoss; }
        set { mDefBoss = value; }
    }

    public SecInt MIntBoss
    {
        get { return (SecInt)(int)mIntBoss; }
        set { mIntBoss = value; }
    }

    public SecInt MDexBoss
    {
        get { return (SecInt)(int)mDexBoss; }
        set { mDexBoss = value; }
    }

    public SecInt MSpdBoss
    {
        get { return (SecInt)(int)mSpdBoss; }
        set { mSpdBoss = value; }
    }

    public override int mSp
    {
        get
        {
            // Boss values are kept apart from the base stats, so clearing isBoss brings back the
            // base values untouched.
            return isBoss ? (int)mSpBoss : base.mSp;
        }
    }

    public override int mStr
    {
        get
        {
            return isBoss ? (int)mStrBoss : base.mStr;
        }
    }

    public override int mDef
    {
        get
        {
            return isBoss ? (int)mDefBoss : base.mDef;
        }
    }

    public override int mInt
    {
        get
        {
            return isBoss ? (int)mIntBoss : base.mInt;
        }
    }

    public override int mDex
    {
        get
        {
            return isBoss ? (int)mDexBoss : base.mDex;
        }
    }

    public override int mSpd
    {
        get
        {
            return isBoss ? (int)mSpdBoss : base.mSpd;
        }
    }

    /// <summary>
    /// Returns the seconds left until a revival deadline given in Unix time.
    /// </summary>
    public int GetRevivalRemineTime()
    {
        // 0 means no revival is pending, and the method returns at once.
        if (revivalTime == 0)
            return 0;

        int time = revivalTime - GameInfo.Instance.GetCurrentUnixTime();
        // A deadline of 1000 with now at 940 gives 60; with now at 1005 the result is 0 and
        // revivalTime is cleared, so later calls return early.
        if (time <= 0) // time null
        {
            time = 0;
            revivalTime = 0;
        }

        return time;
    }

    public int mUserNo { get { return _mUserNo; } set { _mUserNo = value; } }
    public int mHeroNo { get { return _mHeroNo; } set { _mHeroNo = value; } }
    public string lineId { get { return _lineId; } set { _lineId = value; } }
    public SocialFriend linefriend { get { return _linefriend; } set { _linefriend = value; } }


    public void SetSkillLevel(JsonData list)
    {
        // A null list shows an error popup and keeps the old levels.
        if (list == null)
        {
            Popup.Show("skill level Array Error");
            return;
        }
        

        for (int i = 0; i < skillLevels.Length; ++i)
        {
            skillLevels[i] = (SecInt)(int)list["skill_level_" + i];
			
			Debug.Log(_mForm.name +" index" + i + ": " + (int)list["skill_level_" + i]);
        }
    }

    public int GetSkillLevel(int slot)
    {
        if (slot < skillLevels.Length)
        {
            // Levels of 0 or above 10 count as 1, as do slots past the array: level 7 gives 7,
            // level 0 gives 1, slot 6 gives 1. A negative slot passes this check and the array
            // index throws.
            if ((int)skillLevels[slot] == 0 || (int)skillLevels[slot] > 10)
                return 1;

            return (int)skillLevels[slot];
        }

        return 1;
    }
}
