/// <summary>
/// mercenary_info.tribe_type values with their own UI: 99 shows the named badge.
/// </summary>
public static class MercenaryTribeType
{
	public const int limited_named = 99;
}
