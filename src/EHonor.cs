/// <summary>
/// The honor item (item type Types.ITEM_TYPE_HONOR), spent on normal mercenary hires.
/// </summary>
public enum EHonor
{
	INFO_NO = 11001,
}
