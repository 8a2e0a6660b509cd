/// <summary>
/// An additive that adds an effect to whatever its holder hits with a normal attack.
/// </summary>
public interface IAdditiveAttackEffect
{
	void AddAttackEffect(IActor target);
}
