using UnityEngine;

/// <summary>
/// 承受 SKILL 治療減 <AddValue>%</AddValue>
/// </summary>
public class Additive158 : Additive
{
    public Additive158()
    {
    }

    public override void Add()
    {
    }

    /// <summary>
    /// Returns a negative delta; a heal of 500 with addValue 20 gives -100.
    /// </summary>
    public int ModifyHeal(int heal)
    {
        var dec = (int)(heal * addValue * 0.01f);

        return -dec;
    }
}
