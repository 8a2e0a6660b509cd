/// <summary>
/// Shop types whose lists are package products (PopupLineStarterPack asks for 7, and 8 for the
/// evolution pack).
/// </summary>
public enum PackageLimitShop
{
	BIG_SALE_PACKAGE_TYPE = ShopTypes.SHOPTYPE_PURCHASE_ONCE_PACK,
	AFREECA_PACKAGE_TYPE = ShopTypes.SHOPTYPE_REPURCHASE_PACK,
}
