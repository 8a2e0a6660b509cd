/// <summary>
/// How a field is played, compared with field_info.field_type.
/// </summary>
public enum FIELD_IMPLEMENT
{
	PVP = FIELD_TYPE.COLOSSEUM,		// 콜로세움 필드
}
