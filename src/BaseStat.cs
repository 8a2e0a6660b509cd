/// <summary>
/// Level, exp and stats shared by heroes and mercenaries. mHp..mSpd are the stats of the current
/// level; item bonuses (mAddX) and limit-break bonuses (mLBX) are kept apart so the UI can show
/// them as separate parts.
/// </summary>
public class BaseStat
{
	protected DataFormStat _mForm;

	public bool isNewMer = false;

	private SecInt _mLevel = 1;
	private SecInt _mExp = 0;

	private SecInt _mAddHp = 0;
	private SecInt _mAddSp = 0;
	private SecInt _mAddStr = 0;
	private SecInt _mAddDef = 0;
	private SecInt _mAddInt = 0;
	private SecInt _mAddDex = 0;
	private SecInt _mAddSpd = 0;

	private SecInt _mLBHp = 0;
	private SecInt _mLBSp = 0;
	private SecInt _mLBStr = 0;
	private SecInt _mLBDef = 0;
	private SecInt _mLBInt = 0;
	private SecInt _mLBDex = 0;
	private SecInt _mLBSpd = 0;
	private int _limitBreakCount = 0;

	public BaseStat(DataFormStat form)
	{
		_mForm = form;
		if (form != null && form.level > 0) {
			_mLevel = form.level;
		}
	}

	public int mLevel { get { return _mLevel; } set { _mLevel = value; } }
	public int mExp { get { return _mExp; } set { _mExp = value; } }

	public int mHp { get { return GetLevelStat(_mForm.baseHp, _mForm.baseHpW, p => p.hp); } }
	public virtual int mSp { get { return GetLevelStat(_mForm.baseSp, _mForm.baseSpW, p => p.sp); } }
	public virtual int mStr { get { return GetLevelStat(_mForm.baseStr, _mForm.baseStrW, p => p.str); } }
	public virtual int mDef { get { return GetLevelStat(_mForm.baseDef, _mForm.baseDefW, p => p.def); } }
	public virtual int mInt { get { return GetLevelStat(_mForm.baseInt, _mForm.baseIntW, p => p.intel); } }
	public virtual int mDex { get { return GetLevelStat(_mForm.baseDex, _mForm.baseDexW, p => p.dex); } }
	public virtual int mSpd { get { return GetLevelStat(_mForm.baseSpd, _mForm.baseSpdW, p => p.spd); } }

	// 아이템으로 올린 스탯
	public int mAddHp { get { return _mAddHp; } set { _mAddHp = value; } }
	public int mAddSp { get { return _mAddSp; } set { _mAddSp = value; } }
	public int mAddStr { get { return _mAddStr; } set { _mAddStr = value; } }
	public int mAddDef { get { return _mAddDef; } set { _mAddDef = value; } }
	public int mAddInt { get { return _mAddInt; } set { _mAddInt = value; } }
	public int mAddDex { get { return _mAddDex; } set { _mAddDex = value; } }
	public int mAddSpd { get { return _mAddSpd; } set { _mAddSpd = value; } }

	// 한계돌파로 올린 스탯
	public int mLBHp { get { return _mLBHp; } set { _mLBHp = value; } }
	public int mLBSp { get { return _mLBSp; } set { _mLBSp = value; } }
	public int mLBStr { get { return _mLBStr; } set { _mLBStr = value; } }
	public int mLBDef { get { return _mLBDef; } set { _mLBDef = value; } }
	public int mLBInt { get { return _mLBInt; } set { _mLBInt = value; } }
	public int mLBDex { get { return _mLBDex; } set { _mLBDex = value; } }
	public int mLBSpd { get { return _mLBSpd; } set { _mLBSpd = value; } }

	/// <summary>
	/// Number of limit breaks, set by MercenaryUtil.ReadLBStat. A reset clears every mLBX to 0,
	/// which reads as no break at all.
	/// </summary>
	public int limitBreakCount
	{
		get
		{
			if (mLBHp == 0 && mLBSp == 0 && mLBStr == 0 && mLBDef == 0 && mLBInt == 0 && mLBDex == 0 && mLBSpd == 0) {
				return 0;
			}
			return _limitBreakCount;
		}
		set { _limitBreakCount = value; }
	}

	/// <summary>
	/// base + (level - 1) * weight, the weight scaled by the level-up pattern's percentage for the
	/// stat (100 when the form has no pattern). E.g. base 120, weight 10, pattern 150 at level 5:
	/// 120 + 4 * 15 = 180.
	/// </summary>
	private int GetLevelStat(int baseValue, int weight, System.Func<DataFormLevelUpPattern, int> patternRate)
	{
		int rate = 100;
		DataFormLevelUpPattern pattern = GameData.Instance.mLevelUpParttern.Get(_mForm.levelUpPattern);
		if (pattern != null) {
			rate = patternRate(pattern);
		}
		int level = mLevel < 1 ? 1 : mLevel;
		return baseValue + (level - 1) * weight * rate / 100;
	}
}
