/// <summary>
/// Holds only a nested enum naming five effect kinds.
/// </summary>
public class ActorEffect
{
    public enum EFFECTS
    {
        CRI,
        EVA,
        COUNTER,
        TYPE_COUNTER,
        SP_RECOVERY
    }
}
