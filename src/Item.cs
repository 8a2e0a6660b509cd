/// <summary>
/// Item kinds that can never be sold. Their numbers lie after this game's own item types
/// (Types.ITEM_TYPE_*, up to 24), so no item of the current tables is among them.
/// </summary>
public class Item
{
	public enum Type
	{
		PIECE = 25,					// 뽑기캐쉬
		JEWEL = 26,					// 보석
		NFSKILL_UPGRADE = 27,		// NF스킬강화 캐쉬
		NFSTAT_UPGRADE = 28,		// NF능력치강화 캐쉬
		FIXED_BOX = 29,				// 고정상자
		CAT_PROVISION = 30,			// 고양이 식량
		CAT_CANDY = 31,				// 고양이 간식
		CAT_CAT_LEVELUP = 32,		// 고양이 성장킷
		CAT_VITALITY = 33,			// 고양이 활력제
		CASH_NFSKILL_UPGRADE = 34,	// *NF스킬강화 캐쉬
		CASH_NFSTAT_UPGRADE = 35,	// *NF능력치강화 캐쉬
	}
}
