/// <summary>
/// field_info.field_type values besides Types.FIELD_TYPE_* (1 normal ... 5 extreme).
/// </summary>
public static class FIELD_TYPE
{
	public const int COLOSSEUM = 6;
}
