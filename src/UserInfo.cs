/*
 * Holds the signed-in player's account state: login identity, resource counters, owned heroes,
 * mercenaries and items, guild membership and package purchase history. Resource counters are kept
 * in SecInt fields and exposed as int properties that convert on every get and set. Items are
 * split into two dictionaries keyed by item number, by whether their form's type is PASSIVE, and
 * the honor item is also kept in its own field so mHonor can read its count. Some setters write
 * static MetaData values or PlayerPrefsString and reset ATManager defaults, so assigning them has
 * effects beyond this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UserInfo
{
	/// <summary>
	/// Static, so it is shared by every UserInfo instance.
	/// </summary>
	public static bool isGameStart = false;

	public string mKakaoId = string.Empty;
	public string mNick = string.Empty;	
	public string lineNickname = "";
	
	public string mAfreecaNick = string.Empty;
	
	
	/// <summary>
	/// 유저 프로필 이미지 주소.
	/// </summary>
	public string profileImgUrl = string.Empty;

	public string clanId = "";

	public bool isAllowMessage;

	private bool _hasPassWord = false;
	public bool hasPassWord
	{
		// A login type 1000 account always reports true here, whatever value was last assigned.
		get{ return this._hasPassWord || this.isAfreeca(); }
		set{ this._hasPassWord = value; }
	}

	public string userScore;

	public string isLike = "N";
	public string fbID = string.Empty;
	public string clanMasterImgUrl;
	public string clanName;
	public string clanRegDt;
	public bool isClanMaster;
	
	public bool marketReview = true;
	/// <summary>
	/// The default 1001 makes isGoogle true until another login type is set.
	/// </summary>
	private int _isLoginType = 1001;
	public int isLoginType
	{
		get
		{
			return this._isLoginType;
		}
		set
		{
			this._isLoginType = value;
			// Keeps MetaData.MARKET equal to the login type on every assignment.
			MetaData.MARKET = value;
		}
	}
	
	/// <summary>
	/// Starts from the current MetaData.LOGIN_TYPE, and the setter writes each new value back to
	/// it.
	/// </summary>
	private int _isLogin = MetaData.LOGIN_TYPE;
	public int login_type
	{
		get
		{
			return this._isLogin;
		}
		set
		{
			this._isLogin = value; 
			MetaData.LOGIN_TYPE = value;
		}
	}
	
	public int chocoCreateHero;

	public int chocoLogin;
	public int point;
	public int pointCreateHero;
	public int pointLogin;
	public string guestNickName;
	public bool isGoogle()
	{
		return this._isLoginType == 1001;
	}
	
	
	public bool isAfreeca()
	{
		return this._isLoginType == 1000;
	}

	// 유저 포탈번호
	private long _mUserNo = 0;
	public long mUserNo
	{
		get{ return this._mUserNo; }
		// Each assignment rewrites PlayerPrefsString.userNo as the number plus an underscore, for
		// example 42 becomes "42_", and then calls ATManager's MakeDefault, even when the value is
		// unchanged.
		set{ this._mUserNo = value; PlayerPrefsString.userNo = this._mUserNo + "_"; ATManager.getInstance().MakeDefault(); }
	}

	public string mSession = string.Empty;
	
	// User Profile
	public bool isBlockSocialMessage;
	public int mHeroCount = 0;

	// 자원
	private SecInt	 _mStar               = 0;
	/// <summary>
	/// Each SecInt below backs the int property of the same name, and assignments of 0 and of int
	/// values convert implicitly.
	/// </summary>
	private SecInt	 _mGold               = 0;
	private SecInt	 _mAp                 = 0;
	private SecInt	 _mApMax              = 0;
	private SecInt	 _mBp                 = 0;

	private SecInt	 _mFriendMaxSlot      = 0;
	private SecInt	 _mApUpdateTime		  = 0;
	private SecInt	 _mSelectedHeroNo     = 0;

	public int mStar { get { return this._mStar; } set { this._mStar = value; } }
	
	private ItemInfo _mHonor = null;
	/// <summary>
	/// Reads 0 until an item whose info number is EHonor.INFO_NO enters the regular inventory
	/// through AddNewItem or an AddItem overload, and then reads that item's live count.
	/// </summary>
	public int mHonor
	{ get {
			if (_mHonor == null)
				return 0;
			return this._mHonor.mCount;
		} }

	public int mGold { get { return this._mGold; } set { this._mGold = value; } }
	public int mAp { get { return this._mAp; } set { this._mAp = value; } }
	public int mApMax { get { return this._mApMax; } set { this._mApMax = value; } }
	public int mBp { get { return this._mBp; } set { this._mBp = value; } }
	private SecInt _mPaidStar   = 0;
	private SecInt _mPaidGold   = 0;
	private SecInt _mFreeStar   = 0;
	private SecInt _mFreeGold   = 0;
	private SecInt _mPayment    = 0;

	private int _mfriendCount = 0;

	public int mFriendMaxSlot { get { return this._mFriendMaxSlot; } set { this._mFriendMaxSlot = value; } }
	public int mApUpdateTime { get { return this._mApUpdateTime; } set { this._mApUpdateTime = value; } }
	public int mSelectedHeroNo { get { return this._mSelectedHeroNo; } set { this._mSelectedHeroNo = value; } }
	public int mPaidStar { get { return this._mPaidStar; } set { this._mPaidStar = value; } }
	public int mPaidGold { get { return this._mPaidGold; } set { this._mPaidGold = value; } }
	public int mFreeStar { get { return this._mFreeStar; } set { this._mFreeStar = value; } }
	public int mFreeGold { get { return this._mFreeGold; } set { this._mFreeGold = value; } }
	public int mPayment { get { return this._mPayment; } set { this._mPayment = value; } }
	public int mfriendCount { get { return this._mfriendCount; } set { this._mfriendCount = value; } }
	
	private SecInt _mSelectedMercenaryNo = 0;
	public int mSelectedMercenaryNo { get { return this._mSelectedMercenaryNo; } set { this._mSelectedMercenaryNo = value; } }
	
	private SecInt _mMaxMercenary = 0;
	public int mMaxMercenary { get { return this._mMaxMercenary; } set { this._mMaxMercenary = value; } }
	
	private SecInt _mBattleItemSlotCount = 0;
	public int mBattleItemSlotCount { get { return this._mBattleItemSlotCount; } set { this._mBattleItemSlotCount = value; } }
	
	private SecInt   _mLastOpenFiled	  = 0;
	public int mLastOpenField { get { return this._mLastOpenFiled; } set { this._mLastOpenFiled = value; } }
	
	/// <summary>
	/// Static, so it is shared by every instance.
	/// </summary>
	public static int hiStageNo;
	// 영웅 리스트
	public List<HeroInfo> mHeros = new List<HeroInfo>();
	
	// 용병 리스트
	public Dictionary<int, MercenaryInfo> mMercenaries = new Dictionary<int, MercenaryInfo>();
	
	/// <summary>
	/// Holds non-passive items keyed by item number, while the dictionary below holds PASSIVE-type
	/// items. GetItem searches both.
	/// </summary>
	private Dictionary<int, ItemInfo> mInventory = new Dictionary<int, ItemInfo>();
	private Dictionary<int, ItemInfo> mInventoryBattlePassive = new Dictionary<int, ItemInfo>();
	
	public List<MercenaryInfo> merfriends = new List<MercenaryInfo>();
	
	public List<HeroInfo> lineherofriends = new List<HeroInfo>();
	public List<MercenaryInfo> linemerfriends = new List<MercenaryInfo>();

	public List<HeroInfo> friends = new List<HeroInfo>();

	// 필드 데이터
	private FieldData _mField = new FieldData();
	
	// 업적
	private AchieveManager _mAchieve = new AchieveManager();

	public bool isdrag {
		get { return _isdrag; }
		set { _isdrag = value; }
	}
	bool _isdrag = false;

	// 길드
	public GuildInfo mGuild = null;
	
	/// <summary>
	/// Scans for an owned hero with the same info number, and on a match shows a popup, logs an
	/// error and adds nothing.
	/// </summary>
	public void AddHero(HeroInfo hero)
	{
		foreach (HeroInfo h in mHeros) {
			if (h.mHeroInfoNo == hero.mHeroInfoNo) {
				Popup.Show("error : hero is duplicated");
				Debug.LogError("error : hero is duplicated");
				return;
			}
		}
		
		mHeros.Add(hero);
	}
	
	/// <summary>
	/// Takes the info number first and the hero number second. Returns null with no popup when the
	/// form data is missing or a hero with that info number is already owned.
	/// </summary>
	public HeroInfo AddHero(int heroInfoNo, int heroNo)
	{
		DataFormHero formData = GameData.Instance.mHeros.GetHero(heroInfoNo);
		if (formData == null)
			return null;
		
		foreach (HeroInfo h in mHeros) {
			if (h.mHeroInfoNo == heroInfoNo) {
				return null;
			}
		}
		
		HeroInfo hero = new HeroInfo(heroNo, formData);
		mHeros.Add(hero);
		return hero;
	}
	
	/// <summary>
	/// Returns 0 for an empty hero list.
	/// </summary>
	public int GetHighestHeroLevel()
	{
		int HighHeroLevel = 0;
		
		foreach ( HeroInfo h in mHeros )
		{
			if (h.mLevel > HighHeroLevel)
				HighHeroLevel = h.mLevel;
		}
		
		return HighHeroLevel;
	}
	
	/// <summary>
	/// Matches on the hero number, not the info number, and returns the first match or null.
	/// </summary>
	public HeroInfo GetHero(int heroNo)
	{
		foreach (HeroInfo h in mHeros) {
			if (h.mHeroNo == heroNo) {
				return h;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns null when the selected hero number matches no owned hero.
	/// </summary>
	public HeroInfo GetCurrentHero()
	{
		foreach (HeroInfo h in mHeros) {
			if (h.mHeroNo == mSelectedHeroNo) {
				return h;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Dictionary.Add throws if merNo is already a key. The form is only flagged after a successful
	/// add.
	/// </summary>
	public MercenaryInfo AddMercenary(int merNo, int merInfoNo)
	{
		DataFormMercenary formData = GameData.Instance.mMercenaries.GetMercenary(merInfoNo);
		if (formData == null)
			return null;
		
		MercenaryInfo mer = new MercenaryInfo(merNo, formData);
		
		mMercenaries.Add(merNo, mer);
		mer.mForm.isHave4MonBook = true;
		return mer;
	}
	
	/// <summary>
	/// Null is ignored, but the form flag is set before Add, so it stays set if Add throws on a
	/// duplicate number.
	/// </summary>
	public void AddMercenary(MercenaryInfo mer)
	{
		if (mer == null)
			return;
		
		mer.mForm.isHave4MonBook = true;
		mMercenaries.Add(mer.mMerNo, mer);
	}
	
	/// <summary>
	/// Linear scan that returns the first match in dictionary enumeration order, or null.
	/// </summary>
	public MercenaryInfo GetMercenaryByInfoNo(int merInfoNo)
	{
		foreach ( KeyValuePair<int, MercenaryInfo> m in mMercenaries ) {
			if (m.Value.mMerInfoNo == merInfoNo)
				return m.Value;
		}
		return null;
	}
	
	public MercenaryInfo GetMercenary(int merNo)
	{
		if (mMercenaries.ContainsKey(merNo) == false)
			return null;
		return mMercenaries[merNo];
	}
	
	public bool RemoveMercenary(int merNo)
	{
		// A mercenary number of 0 is treated as none and removes nothing.
		if (merNo == 0)
			return false;
		
		return mMercenaries.Remove(merNo);
	}
	
	/// <summary>
	/// Returns the live dictionary itself, so changes made by the caller change the inventory.
	/// </summary>
	public Dictionary<int, ItemInfo> GetInventory()
	{
		return mInventory;
	}
	
	public Dictionary<int, ItemInfo> GetInventoryBattlePassive()
	{
		return this.mInventoryBattlePassive;
	}
	
	/// <summary>
	/// Logs and returns null when no form is found for the info number. Add throws if the item
	/// number is already stored in the chosen dictionary.
	/// </summary>
	public ItemInfo AddNewItem(int itemNo, int itemInfoNo)
	{
		ItemInfo item = new ItemInfo(itemNo, itemInfoNo);

		if (item.mForm == null) {
			Debug.LogError("AddNewItem mForm is NULL!!!!! - itemNo[" + itemNo + "], itemInfoNo[" + itemInfoNo + "]");
			return null;
		}

		if (item.mForm.itemType == (int)EItem.Type.PASSIVE)
		{
			this.mInventoryBattlePassive.Add(itemNo, item);
		}
		else
		{
			this.mInventory.Add(itemNo, item);
			if (item.mItemInfoNo == (int)EHonor.INFO_NO)
				_mHonor = item;	
		}
		return item;
	}
	
	// 소지 수량 추가
	public ItemInfo AddItem(int itemNo, int itemInfoNo, int totalCount)
	{
		ItemInfo item = GetItem(itemNo);
		if (item == null)
		{
			item = new ItemInfo(itemNo, itemInfoNo);
			if (item.mForm.itemType == (int)EItem.Type.PASSIVE)
			{
				this.mInventoryBattlePassive.Add(item.mItemNo, item);
			}
			else
			{
				this.mInventory.Add(item.mItemNo, item);
				if (item.mItemInfoNo == (int)EHonor.INFO_NO)
					_mHonor = item;	
			}
		}
		
		item.mCount = totalCount;
		return item;
	}
	
	/// <summary>
	/// When the item is absent, a new ItemInfo copied from the argument is stored, not the argument
	/// itself. When present, counts add, so 3 owned plus 2 gives 5.
	/// </summary>
	public void AddItem(ItemInfo addItem)
	{
		ItemInfo item = GetItem(addItem.mItemNo);
		if (item == null)
		{
			ItemInfo newItem = new ItemInfo(addItem.mItemNo, addItem.mItemInfoNo);
			newItem.mCount = addItem.mCount;
			
			if (newItem.mForm.itemType == (int)EItem.Type.PASSIVE)
			{
				this.mInventoryBattlePassive.Add(newItem.mItemNo, newItem);
			}
			else
			{
				this.mInventory.Add(newItem.mItemNo, newItem);
				if (addItem.mItemInfoNo == (int)EHonor.INFO_NO)
					_mHonor = newItem;	
			}
		}
		else
		{
			item.mCount += addItem.mCount;
		}
	}
	
	public void RefreshInvenItem(ItemInfo item)
	{
		// Removes the item from the regular inventory only when its count has reached 0 or gone
		// below.
		if (item.mCount <= 0)
			mInventory.Remove(item.mItemNo);
	}
	
	public void RefreshBattlePassiveInvenItem(ItemInfo item)
	{
		// Same rule as RefreshInvenItem, for the passive inventory.
		if (item.mCount <= 0)
			this.mInventoryBattlePassive.Remove(item.mItemNo);
	}
	
	public ItemInfo GetItem(int itemNo)
	{
		// The regular inventory is checked before the passive one.
		if (mInventory.ContainsKey(itemNo))
			return mInventory[itemNo];
		if (this.mInventoryBattlePassive.ContainsKey(itemNo))
			return this.mInventoryBattlePassive[itemNo];
		
		return null;
	}
	
	/// <summary>
	/// Searches only the regular inventory, returning the first match in enumeration order, so
	/// passive items are never found here.
	/// </summary>
	public ItemInfo GetItemByItemInfoNo(int itemInfoNo)
	{
		foreach ( KeyValuePair<int, ItemInfo> i in mInventory ) {
			if (i.Value.mItemInfoNo == itemInfoNo)
				return i.Value;
		}
		return null;
	}
	
	/// <summary>
	/// Searches only the regular inventory and returns the first item whose form type matches.
	/// </summary>
	public ItemInfo GetItemByItemType(int type)
	{
		foreach ( KeyValuePair<int, ItemInfo> i in mInventory ) {
			if (i.Value.mForm.itemType == type)
				return i.Value;
		}
		
		return null;
	}
	
	public bool RemoveItem(int itemNo)
	{
		// Only the regular inventory is affected, so a passive item with this number stays.
		return mInventory.Remove(itemNo);
	}
	
	public FieldData mField
	{
		get { return _mField; }
	}
	
	public AchieveManager mAchieve
	{
		get { return _mAchieve; }
	}
	
	public bool IsGuildMaster()
	{
		if (mGuild == null)
			return false;
		// Returns false with no guild, otherwise compares the user number with the guild's master
		// number.
		return (mUserNo == mGuild.MasterNo);
	}
	
	public bool IsGuildSubMaster()
	{
		if (mGuild == null)
			return false;
		// Same check against the guild's sub-master number.
		return (mUserNo == mGuild.SubMasterNo);
	}


	//////////////////////////
	// 생성 날자	
	private int _reg_dt;
	public int reg_dt{ get;set; }


    //////////////////////////
    // 첫구매 패키지
    public PackageHistory startPackage{ get;set; }

    //////////////////////////
    // 마스터 패키지
    public PackageHistory masterPackage { get; set; }

    //////////////////////////
    // 부스터 패키지
    public PackageHistory boosterPackage { get; set; }

    //////////////////////////
    // 게릴라 패키지
    public PackageHistory gerrillaPackage4 { get; set; }
    public PackageHistory gerrillaPackage5 { get; set; }
    public PackageHistory gerrillaPackage6 { get; set; }

    //////////////////////////
    // 게릴라 패키지 All
    public string gerrillaDate{ get;set; }
    public int gerrillaTime{ get;set; }
    public int defeatCount { get;set; }

    /// <summary>
    /// Compares the saved date string with today formatted as "yyyy/dd/MM". On a different day it
    /// stores today and resets the saved defeat count to 0 but leaves defeatCount and gerrillaDate
    /// as they were, and on the same day it loads both from PlayerPrefs.
    /// </summary>
    public void InitGerrillaData()
    {
        string beforDate = PlayerPrefs.GetString(PlayerPrefsString.GetGerrillaDate());
        string curDate = System.DateTime.Now.ToString("yyyy/dd/MM");
        Debug.Log("beforDate >>" + beforDate + " currentDate >>" + curDate);
        if (!beforDate.Equals(curDate))
        {
            PlayerPrefs.SetString(PlayerPrefsString.GetGerrillaDate(), curDate);
            PlayerPrefs.SetInt(PlayerPrefsString.GetDefeatCount(), 0);
        }
        else
        {
            defeatCount = PlayerPrefs.GetInt(PlayerPrefsString.GetDefeatCount());
            gerrillaDate = PlayerPrefs.GetString(PlayerPrefsString.GetGerrillaDate());
        }
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsShowGerrillaPack() {
        return false;
    }

    /// <summary>
    /// Collects the non-null packages in a fixed order: start, master, booster, then gerrilla 4, 5
    /// and 6. Returns an empty list when none is set.
    /// </summary>
    public List<PackageHistory> GetPackageHistories() {
		var list = new List<PackageHistory>();
		if( this.startPackage != null )
			list.Add(this.startPackage);
        if (this.masterPackage != null)
            list.Add(this.masterPackage);
        if (this.boosterPackage != null)
            list.Add(this.boosterPackage);
        if (this.gerrillaPackage4 != null)
            list.Add(this.gerrillaPackage4);
        if (this.gerrillaPackage5 != null)
            list.Add(this.gerrillaPackage5);
        if (this.gerrillaPackage6 != null)
            list.Add(this.gerrillaPackage6);

		return list;
    }

    /// <summary>
    /// Plain data holder for one package entry, with properties that carry no logic.
    /// </summary>
    public class PackageHistory
    {
        public int _package_info_no { get; set; }
        public int _package_type { get; set; }
        public string _product_code { get; set; }
        public string _img_url { get; set; }
        public string popup_url { get; set; }
        public int _isBuy { get; set; }
        public int _sale_cost { get; set; }
    }
}
