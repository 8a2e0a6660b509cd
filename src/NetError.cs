/// <summary>
/// Holds status code 200, the same value as NET_STATUS.SUCCEED.
/// </summary>
public class NetError
{
	public const int GLOBAL_SUCCESS = 200;
}
