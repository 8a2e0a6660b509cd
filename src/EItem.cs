/// <summary>
/// Item groups kept apart in UserInfo: battle passive items have their own inventory.
/// </summary>
public class EItem
{
	public enum Type
	{
		PASSIVE = Types.ITEM_TYPE_BATTLE_PASSIVE,
	}
}
