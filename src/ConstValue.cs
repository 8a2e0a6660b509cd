/// <summary>
/// Plain unit constants shared by the time displays.
/// </summary>
public class ConstValue
{
	public const int SEC_IN_ONE_MIN = 60;
}
