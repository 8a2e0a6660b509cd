/// <summary>
/// One unit placed on the battle grid at column i, row j (0 front, 1 back). Exactly one of the
/// data fields is set: my mercenary, my hero, a friend's hero or a friend's mercenary.
/// </summary>
public class BattleLocationInfo
{
	public int i;
	public int j;
	public MercenaryInfo dataMer;
	public HeroInfo dataHero;
	public HeroInfo dataFriend;
	public MercenaryInfo dataMerFriend;

	public BattleLocationInfo(int i, int j, MercenaryInfo mer)
		: this(i, j, mer, null)
	{
	}

	public BattleLocationInfo(int i, int j, MercenaryInfo mer, HeroInfo hero)
	{
		this.i = i;
		this.j = j;
		dataMer = mer;
		dataHero = hero;
	}
}
