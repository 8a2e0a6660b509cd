/// <summary>
/// Item shop request numbers: PRODUCT_BUY pays gold, PRODUCT_BUY_2 pays stars.
/// </summary>
public enum Protocol
{
	PRODUCT_BUY = ServerCmd.ITEM_BUY_NORMAL_GOLD,
	PRODUCT_BUY_2 = ServerCmd.ITEM_BUY_NORMAL_STAR,
	ITEM_SELL = ServerCmd.ITEM_SELL,
}
