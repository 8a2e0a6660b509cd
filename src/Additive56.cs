/*
 * When the target is bleeding and a rate-percent roll passes, raises dmg by addValue percent, for
 * example 200 with addValue 25 gives 250.
 */
using System;

public class Additive56
{
    public Additive56()
    {
    }
    public static int ModifySkillDamage(IActor target, int addValue, int rate, int dmg)
    {
        if ((int)target.additive.BLEEDING > 0 && UnityEngine.Random.value < rate * 0.01f)
        {
            return dmg + (int)((float)dmg * (float)addValue * 0.01f);
        }
        return dmg;
    }
}
