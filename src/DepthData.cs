/// <summary>
/// Holds two integer constants; the second is the first plus five, giving -405.
/// </summary>
public class DepthData
{
    public const int HUD_IMG = -410;
    public const int CRI_EAV_EFF = HUD_IMG + 5;
}
