/// <summary>
/// Additive category (add1_category / add2_category), the same numbering as Types.SKILL_CAT_*.
/// </summary>
public static class ADD_CATEGORT
{
	public const int TURN = 1;		// 턴 제한 : addTurn 만큼 유지되고 사라짐
}
