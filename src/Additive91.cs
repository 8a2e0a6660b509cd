/// <summary>
/// Forces a critical hit when the target is tired; otherwise returns cri unchanged.
/// </summary>
public class Additive91 : Additive
{
    public Additive91()
    {
    }
    public override bool ModifyCri(IActor target, bool cri)
    {
        if (target.isTired)
        {
            return true;
        }
        return cri;
    }
}
