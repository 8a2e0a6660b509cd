/*
 * Holds one hero's stats, built by BaseStat from a DataFormHero. Alongside them it keeps the hero
 * number, three specialty values, skills, and the friend, social and guild details shown for
 * another player's hero.
 */
using System.Collections.Generic;

public class HeroInfo : BaseStat
{
	public SecInt[] 		mSpecialties = new SecInt[3] { 0, 0, 0 };
    public List<SkillInfo>  mSkills;
	private SecInt 			_mHeroNo;

    public bool             isFriend = false;
    public int              isRecommendFriend;
    public int              friendBattlePoint = 0;                               // 전투력
    public int              lastConnectDt = 0;                                  // 최근 접속일
    public int              apSendRemainSec = 0;                                    // ap request by friend;
    public int              remainUseDt = 0;                                        // 용병 사용완료 일
    public bool             invited = false;
    public string           friendNick = string.Empty;
    public string           fbName = string.Empty;
    /// <summary>
    /// Stays -1 until a user number is set.
    /// </summary>
    private int             _mUserNo = -1;
    public bool             isBlockSocialMessage = false;
    private string          _lineId = string.Empty;
    private SocialFriend    _linefriend = null;

	public int 				guildNo = 0;
	public string			guildName = string.Empty;
	
    public HeroInfo(SecInt heroNo, DataFormHero data)
        : base(data)
    {
        _mHeroNo = heroNo;
    }
    public int mHeroNo
    {
        // The number is stored as a SecInt, converted to int on each read and back on each write.
        get { return (int)_mHeroNo; }
        set { _mHeroNo = value; }
    }
    public int mHeroInfoNo
    {
        get 
		{
			// Requires _mForm to hold a DataFormHero; otherwise the as-cast gives null and reading
			// heroInfoNo throws.
			DataFormHero tmp = _mForm as DataFormHero;
			return tmp.heroInfoNo; 
		}
    }
    public DataFormHero mForm
    {
        get { return _mForm as DataFormHero; }
    }

    public int mUserNo { get { return _mUserNo; } set { _mUserNo = value; } }
    public string lineId { get { return _lineId; } set { _lineId = value; } }
    public SocialFriend linefriend { get { return _linefriend; } set { _linefriend = value; } }
};
