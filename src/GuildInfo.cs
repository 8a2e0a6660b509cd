/*
 * Holds one guild's data for the client: identity, master and sub-master, level, rank, exp, member
 * counts, status and five buff slots in the nested GuildBuff. A guild is built either with random
 * placeholder values from a number, with fixed defaults, or from a JSON summary. Update then
 * overwrites it from a fuller JSON payload in which some keys are optional. The exp-view helpers
 * turn cumulative guild exp into progress within the current level, using the GameData level-up
 * table.
 */
using UnityEngine;
using System.Collections;

public class GuildInfo {
    public class GuildBuff {
        /// <summary>
        /// Fixed-size array of SecInt read and written as plain ints through the indexer; the size
        /// is set once at construction.
        /// </summary>
        public class SecIntArray {
            private SecInt[] arr;
            public SecIntArray(int i) {
                arr = new SecInt[i];
            }
            public int this[int i] {
                get {
                    return arr[i];
                }
                set {
                    arr[i] = value;
                }
            }
        }
        private SecInt _point;
        /// <summary>
        /// Every buff array has five slots, indexed 0 to 4, which Update fills from the keys buff_1
        /// to buff_5.
        /// </summary>
        public SecIntArray bufLevel = new SecIntArray(5);
        public SecIntArray bufMaxLevel = new SecIntArray(5);
        public SecIntArray bufExp = new SecIntArray(5);
        public SecIntArray bufGold = new SecIntArray(5);
        public SecIntArray bufGoldExp = new SecIntArray(5);

        public GuildBuff() {
            Init();
        }
        public int point {
            get { return _point; }
            set {
                _point = value;
            }
        }

        /// <summary>
        /// Zeroes all five slots of each array; point is not reset here.
        /// </summary>
        public void Init() {
            for (int i = 0; i < 5; ++i) {
                bufLevel[i] = 0;
                bufMaxLevel[i] = 0;
                bufExp[i] = 0;
                bufGold[i] = 0;
                bufGoldExp[i] = 0;
            }
        }

        /// <summary>
        /// Type must be 0 to 4. After Init both values are 0, so every slot reports max level until
        /// Update fills in real levels.
        /// </summary>
        public bool IsMaxLevel(int type) {
            return bufLevel[type] == bufMaxLevel[type];
        }
    }

    private SecInt _mNo;
    public string mName;
    public string mMark;
    private long _mMasterNo;
    public string mMasterName;
    public GuildBuff mBuff = new GuildBuff();
    private long _mSubMasterNo;
    public string mSubMasterName;

    private SecInt _mExp;
    private SecInt _mPoint;
    private SecInt _mLevel;
    private SecInt _mRank;

    public string mMessage = string.Empty;

    public int mMaxMemberCount;
    public int mMemberCount;
    public int mRegDate;

    public SecInt _status;
    public int awaitCount;
    public int giftSendRemainSec;

    private SecInt _mGp;
    private SecInt _mGuild_max_exp;
    private SecInt _mGuild_max_level;
    
    /// <summary>
    /// Random.Range with ints excludes its upper bound, so max members ends up in 11..50, members
    /// in 2..10, level in 1..99, rank in 1..29 and exp in 1..9999. Master fields and _status are
    /// not set here.
    /// </summary>
    public GuildInfo(int no) {
        No = no;
        mName = "Guild_" + No.ToString();
        mMaxMemberCount = Random.Range(10, 50) + 1;
        mMemberCount = Random.Range(1, 10) + 1;
        Level = Random.Range(1, 100);
        Rank = Random.Range(1, 30);
        Exp = Random.Range(1, 10000);
        giftSendRemainSec = 0;
        Gp = 0;
    }
    public GuildInfo() {
        No = 0;
        mName = string.Empty;
        mMaxMemberCount = 0;
        mMemberCount = 0;
        Level = 1;
        Rank = 1;
        Exp = 0;
        MasterNo = 0L;
        mMasterName = string.Empty;
        SubMasterNo = 0L;
        mSubMasterName = string.Empty;
        // -1 is the status a guild keeps until Update finds a status key.
        _status = -1;
        giftSendRemainSec = 0;
        Gp = 0;
    }

    /// <summary>
    /// Reads only the summary keys, so master, buff and registration-date fields keep their
    /// defaults until Update runs.
    /// </summary>
    public GuildInfo(LitJson.JsonData data) {
        No = (int)data["guild_no"];
        mName = (string)data["name"];
        mMaxMemberCount = (int)data["max_member_cnt"];
        mMemberCount = (int)data["member_cnt"];
        Level = (int)data["level"];
        Rank = (int)data["rank"];
        Exp = (int)data["exp"];
        Gp = (int)data["gp"];
        _status = -1;
        giftSendRemainSec = 0;
    }
    
    /// <summary>
    /// Keys checked with Contains (rank, buff exp, status, awaiterCnt, last_send_dt) are optional,
    /// and when one is absent the previous value stays. All other keys are read unconditionally.
    /// </summary>
    public void Update(LitJson.JsonData data) {
        mMaxMemberCount = (int)data["max_member_cnt"];
        mMemberCount = (int)data["member_cnt"];
        Level = (int)data["level"];
        if(((IDictionary)data).Contains("rank")) {
            Rank = (int)data["rank"];
        }
        Exp = (int)data["exp"];
        mRegDate = (int)data["reg_dt"];
        // The JSON value is cast to int first, then widened to the long property.
        MasterNo = (int)data["master_user_no"];
        mMasterName = (string)data["master_nick_name"];
        SubMasterNo = (int)data["sub_master_user_no"];
        mSubMasterName = (string)data["sub_master_nick_name"];
        mBuff.point = (int)data["buff_point"];
        mBuff.bufLevel[0] = (int)data["buff_1_level"];
        mBuff.bufLevel[1] = (int)data["buff_2_level"];
        mBuff.bufLevel[2] = (int)data["buff_3_level"];
        mBuff.bufLevel[3] = (int)data["buff_4_level"];
        mBuff.bufLevel[4] = (int)data["buff_5_level"];
        mBuff.bufMaxLevel[0] = (int)data["max_buff_1_level"];
        mBuff.bufMaxLevel[1] = (int)data["max_buff_2_level"];
        mBuff.bufMaxLevel[2] = (int)data["max_buff_3_level"];
        mBuff.bufMaxLevel[3] = (int)data["max_buff_4_level"];
        mBuff.bufMaxLevel[4] = (int)data["max_buff_5_level"];

        // The presence of buff_1_exp alone decides whether all five exp keys are read.
        if(((IDictionary)data).Contains("buff_1_exp")) {
            mBuff.bufExp[0] = (int)data["buff_1_exp"];
            mBuff.bufExp[1] = (int)data["buff_2_exp"];
            mBuff.bufExp[2] = (int)data["buff_3_exp"];
            mBuff.bufExp[3] = (int)data["buff_4_exp"];
            mBuff.bufExp[4] = (int)data["buff_5_exp"];
        }
        if(((IDictionary)data).Contains("status")) {
            _status = (int)data["status"];
        }
        if(((IDictionary)data).Contains("awaiterCnt")) {
            awaitCount = (int)data["awaiterCnt"];
        }
        if(((IDictionary)data).Contains("last_send_dt")) {
            giftSendRemainSec = (int)data["last_send_dt"];
        }
        Gp = (int)data["gp"];
        mGuild_max_exp = (int)data["guild_max_exp"];
        mGuild_max_level = (int)data["guild_max_level"];
    }
    public int No {
        get { return _mNo; }
        set { _mNo = value; }
    }
    public long MasterNo {
        get { return _mMasterNo; }
        set { _mMasterNo = value; }
    }
    public long SubMasterNo {
        get { return _mSubMasterNo; }
        set { _mSubMasterNo = value; }
    }
    public int Exp {
        get { return _mExp; }
        set { _mExp = value; }
    }
    public int Point {
        get { return _mPoint; }
        set { _mPoint = value; }
    }
    public int Level {
        get { return _mLevel; }
        set { _mLevel = value; }
    }
    public int Rank {
        get { return _mRank; }
        set { _mRank = value; }
    }
    public string ToMemberCountString() { return mMemberCount.ToString() + "/" + mMaxMemberCount.ToString(); }
    public string toRegDate() { return UIUtil.GetTimeString(mRegDate); }
    public int status {
        get { return _status; }
        set { _status = value; }
    }
    public int Gp {
        get { return _mGp; }
        set { _mGp = value; }
    }
    public int mGuild_max_exp {
        get { return _mGuild_max_exp; }
        set { _mGuild_max_exp = value; }
    }
    public int mGuild_max_level {
        get { return _mGuild_max_level; }
        set { _mGuild_max_level = value; }
    }
    public int GetGuildExpView(int lv, int exp) {
        // Subtracts the cumulative threshold of the previous level: with a table value of 1000 for
        // lv - 1 and exp 1500, the view is 500; results below 0 are clamped to 0.
        int min = GameData.Instance.mGuildLevelUpExp.Get(lv - 1);        
        return Mathf.Max(0, exp - min);
    }
    /// <summary>
    /// Size of the current level's exp span: with 1000 for lv - 1 and 2500 for lv, the result is
    /// 1500. A 0 entry for lv is treated as having no next level, and the threshold for lv - 1 is
    /// returned instead.
    /// </summary>
    public int GetGuildMaxExpView(int lv) {
        int min = GameData.Instance.mGuildLevelUpExp.Get(lv - 1);
        int max = GameData.Instance.mGuildLevelUpExp.Get(lv);
        if(max == 0) return min;
        return max - min;
    }
    /// <summary>
    /// At or above maxLv the span is reported as 0.
    /// </summary>
    public int GetGuildMaxExpView(int lv, int maxLv) {
        if(lv >= maxLv) return 0;
        return GetGuildMaxExpView(lv);
    }
}
