using UnityEngine;

/// <summary>
/// Level, HP and SP of the hero shown on the hero screen.
/// </summary>
public class HeroBaseStat : MonoBehaviour
{
	public UILabel txtLv;
	public StatNumber4 statHp;
	public StatNumber4 statSp;

	public void SetData(HeroInfo hero)
	{
		txtLv.text = "Lv" + hero.mLevel;
		statHp.SetValue(hero.mHp, hero.mAddHp, hero.mLBHp);
		statSp.SetValue(hero.mSp, hero.mAddSp, hero.mLBSp);
	}
}
