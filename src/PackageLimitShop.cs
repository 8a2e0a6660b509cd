/// <summary>
/// Shop types whose lists are package products (PopupLineStarterPack asks for 7, and 8 for the
/// evolution pack).
/// </summary>
public enum PackageLimitShop
{
	BIG_SALE_PACKAGE_TYPE = 7,
	AFREECA_PACKAGE_TYPE = 8,
}
