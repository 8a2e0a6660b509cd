/// <summary>
/// Marks a game-data container (DataField).
/// </summary>
public interface IEcolData
{
}
