/*
 * When an addRate roll succeeds, returns addValue percent of drain, else 0. For example, drain 200
 * with addValue 50 gives 100.
 */
using UnityEngine;
using DOD;

/// <summary>
/// 戦鬥時く有り時 [機率] 物理回避成功時,吸血效果轉化為HP回復
/// </summary>
public class Additive170 : Additive
{
    public Additive170()
    {        
    }

    public int GetDrainValue(int drain)
    {
        if (addRate <= Random.value * 100)
            return 0;

        return (int)(drain * addValue * 0.01f);
    }
}
