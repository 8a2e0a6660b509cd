/// <summary>
/// Attack element of an attacker, compared with its battleType.
/// </summary>
public enum eAttackElement
{
	MACHINE = 6,	// 기계
}
