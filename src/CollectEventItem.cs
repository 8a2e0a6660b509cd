/// <summary>
/// One reward step of a collection event: collecting mNeedCount of item mNeedItemInfoNo earns
/// mItemCnt of item mItemInfoNo (icon mIcon).
/// </summary>
public class CollectEventItem
{
	public int mNeedCount;
	public int mItemInfoNo;
	public int mItemCnt;
	public string mIcon;
	public int mNeedItemInfoNo;
}
