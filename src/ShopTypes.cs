/*
 * Three groups of integer constants: product codes, shop categories and money kinds.
 */
using UnityEngine;

public class ShopTypes{
	/// <summary>
	/// These codes are not in numeric order and skip 103, 106 and 108, so check for clashes before
	/// adding one.
	/// </summary>
	public const int HEROSELECT							= 100;
	public const int MERSHOP_LARE_GACHA					= 101;
	public const int INN_MER_SLOT_EXTEND				= 102;
	public const int INN_MER_REVIVAL					= 105;
	public const int AP_CHARGE							= 107;
	public const int LIMIT_BREAK_RESET					= 111;
	public const int FRIEND_SLOT_EXTEND					= 109;
	public const int BATTLEITEM_SLOT_EXTEND				= 104;
	public const int SPECIAL_FIELD_OPEN					= 110;
	public const int INIT_GUILDBUFF						= 112;

	/// <summary>
	/// Category values overlap the money kinds below, so a bare number needs its group to be read.
	/// </summary>
	public const int SHOPTYPE_NORMAL					= 1;
	public const int SHOPTYPE_LP						= 2;
	public const int SHOPTYPE_GOLD						= 3;
	public const int SHOPTYPE_PREPARE_BATTLE			= 5;
	public const int SHOPTYPE_POINT						= 6;
	public const int SHOPTYPE_PURCHASE_ONCE_PACK		= 7;
	public const int SHOPTYPE_REPURCHASE_PACK			= 8;

	public const int SHOPTYPE_MONEY_TYPE_CASH			= 1;
	public const int SHOPTYPE_MONEY_TYPE_STAR			= 2;
	public const int SHOPTYPE_MONEY_TYPE_GOLD			= 3;
	public const int SHOPTYPE_MONEY_TYPE_POINT 			= 4;
}
