/// <summary>
/// Holds one reward row: a rank range, an item number, count and percent type.
/// </summary>
public class BossraidRewardInfo 
{
	public int startRank;
	public int endRank;
	public int itemInfoNo;
	public int itemCnt;
	public int percent_type;
}
