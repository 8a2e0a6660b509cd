/// <summary>
/// An additive that lowers the SP cost of its holder's skills.
/// </summary>
public interface IAdditiveSpDecrease
{
	int DecreaseSp(int sp);
}
