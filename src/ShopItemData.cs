/// <summary>
/// One product row of a shop list (request 51030), as ZALVAZO.ShopItemListPaser reads it.
/// moneyType 2 is stars, 3 gold.
/// </summary>
public class ShopItemData
{
	public int sortNo;
	public string productCode;
	public string name;
	public int productType;
	public int targetNo;
	public int amount;
	public int moneyType;
	public int primeCost;
	public int saleCost;
	public int bonus;
	public int month_base_amount;
	public int month_bonus_percent;
	public string moneyCode;
}
