using UnityEngine;

/// <summary>
/// 機殖的 XXX 時 [Common.COMMON_STATUS_110 一定機率連破] 一定機率覺醒時,物理攻撃可以連破
/// </summary>
public class Additive139
{
    public Additive139()
    {
    }

    /// <summary>
    /// When the attacker is tired, rate percent is a chance to force a critical hit; otherwise the
    /// incoming value is kept.
    /// </summary>
    public static bool ModifyCri(IActor attaker, int rate, bool cri)
    {
        if (attaker.isTired && rate * 0.01f > Random.value)
            return true;

        return cri;
    }
}
