/// <summary>
/// field_info.field_type of the one-time descent field (1회 강림), where items and hero
/// equipment are not used.
/// </summary>
public static class FieldType
{
	public const int COLOTEST_V2 = 7;
}
