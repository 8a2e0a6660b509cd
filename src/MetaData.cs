using System.Collections.Generic;

/// <summary>
/// Market and login settings plus the star and gold prices that NetShopListManager loads from the
/// shop lists (request 51030). Sale is the price charged, Prime the price before discount.
/// </summary>
public class MetaData
{
	/// <summary>
	/// Follows UserInfo.isLoginType (1001 google, 1000 afreeca), which writes it. It is also the
	/// star shop's type.
	/// </summary>
	public static int MARKET = 1001;
	public static int LOGIN_TYPE = 0;

	public static string MarketString
	{
		get { return MARKET == 1000 ? "AFREECA" : "GOOGLE"; }
	}

	// Keyed by product code ("skillup.0001" is the price of reaching level 1).
	public static Dictionary<string, int> skillUpSale = new Dictionary<string, int>();
	public static Dictionary<string, int> skillUpPrime = new Dictionary<string, int>();

	public static int starMerLareGachaSale;
	public static int starMerLareGachaPrime;
	public static int starMerLareGachaContinueSale;
	public static int starMerLareGachaContinuePrime;
	public static int starMerReivalCostSale;
	public static int starMerReivalCostPrime;
	public static int starMerSlotExtendSale;
	public static int starMerSlotExtendPrime;
	public static int starSpecialSkillSlotExtendSale;
	public static int starSpecialSkillSlotExtendPrime;
	public static int starBattleItemSlotExtendSale;
	public static int starBattleItemSlotExtendPrime;
	public static int starFriendSlotExtendSale;
	public static int starFriendSlotExtendPrime;
	public static int apChargeSale;
	public static int apChargePrime;
	public static int specialFieldOpenSale;
	public static int specialFieldOpenPrime;
	public static int limitBreakResetSale;
	public static int limitBreakResetPrime;
	public static int initGuildBuffSale;
	public static int initGuildBuffPrime;

	// Keyed by hero info number (1000 for "hero.0001" ... 1006 for "hero.0007").
	public static Dictionary<int, int> heroBuySale = new Dictionary<int, int>();
	public static Dictionary<int, int> heroBuyPrime = new Dictionary<int, int>();
	public static Dictionary<int, string> heroBuyProductCode = new Dictionary<int, string>();

	/// <summary>
	/// Gold price of buying (level 0) or raising the skill to its next level, from the "skillup"
	/// product of that level; 0 when the shop list has not named it.
	/// </summary>
	public static int GetSkillUpgradeSale( SkillInfo skill )
	{
		int sale;
		if( skillUpSale.TryGetValue( GetSkillUpProductCode( skill.mLevel + 1 ), out sale ) )
			return sale;
		return 0;
	}

	public static string GetSkillUpProductCode( int level )
	{
		return "skillup." + level.ToString("0000");
	}
}
