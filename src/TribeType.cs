/// <summary>
/// tribe_type of mercenaries and skills. NONE on a skill means every tribe; SWORD is the named
/// (sword-marked) unit, the same value as MercenaryTribeType.limited_named.
/// </summary>
public static class TribeType
{
	public const int NONE = 0;
	public const int SWORD = MercenaryTribeType.limited_named;
}
