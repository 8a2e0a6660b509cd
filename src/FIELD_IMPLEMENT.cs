/// <summary>
/// How a field is played, compared with field_info.field_type.
/// </summary>
public enum FIELD_IMPLEMENT
{
	PVP = 6,		// 콜로세움 필드 (FIELD_TYPE.COLOSSEUM)
}
