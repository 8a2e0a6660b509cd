/// <summary>
/// Values for IActor.SetStatUpMark: 1 shows the up arrow, -1 the down arrow.
/// </summary>
public static class StatUpDownType
{
	public const int STAGE_STAT_UP = 1;
	public const int STAGE_STAT_DOWN = -1;
}
