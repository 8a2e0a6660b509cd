/*
 * At each wave start, adds addValue percent of 100 SP. For example, addValue 50 gives 50 SP.
 */
using UnityEngine;

/// <summary>
/// SP 100 獲得
/// </summary>
public class Additive1401 : Additive
{
    public Additive1401()
    {
    }

    public override void Add()
    {
        trigerWaveStart = true;
    }
    public override void Run()
    {
        targetActor.SP += (int)(100 * addValue / 100.0f);
    }
}
