using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The party taken into the next battle and the mode it is fought in. The mode follows the scene
/// the battle returns to: "colosseum" is a colosseum fight, "bossRaid" and "bossRaid_challenge" a
/// raid, anything else a stage.
/// </summary>
public class GlobalPlacement
{
	/// <summary>
	/// Placement groups (pages) of the placement scene, each three columns by two rows.
	/// </summary>
	private const int GROUP_COUNT = 5;
	private const int COLUMN_COUNT = 3;
	private const int ROW_COUNT = 2;
	/// <summary>
	/// Stored in a BattleLoc key where the hero stands.
	/// </summary>
	private const int HERO_MARK = int.MaxValue;

	private static GlobalPlacement _instance;
	public static GlobalPlacement Instance()
	{
		if (_instance == null)
			_instance = new GlobalPlacement();
		return _instance;
	}

	private List<BattleLocationInfo> _locations = new List<BattleLocationInfo>();

	public string backScene = "Field";

	public bool isFriendlyMath = false;
	public bool isSameColosseum = false;
	public int lastClsUserNo = 0;
	public int needBp = 0;

	private int _needAp = 0;
	/// <summary>
	/// AP a colosseum fight or raid costs, as the mode's scene stored it; a stage costs its own
	/// stageAp.
	/// </summary>
	public int needAp
	{
		get
		{
			if (isColosseum || isBossRaid)
				return _needAp;
			DataFormStage stage = GlobalStageSetting.Instance().GetStage();
			return stage == null ? 0 : stage.stageAp;
		}
		set { _needAp = value; }
	}

	public bool isColosseum
	{
		get { return backScene == "colosseum"; }
	}

	public bool isBossRaid
	{
		get { return backScene == "bossRaid" || backScene == "bossRaid_challenge"; }
	}

	/// <summary>
	/// Friends' units can only help in stages.
	/// </summary>
	public bool friendUseable
	{
		get { return !isColosseum && !isBossRaid; }
	}

	public void Format()
	{
		_locations.Clear();
	}

	public void AddLocation(int i, int j, MercenaryInfo mer)
	{
		_locations.Add(new BattleLocationInfo(i, j, mer));
	}

	/// <summary>
	/// friend is a friend's hero and merFriend a friend's unit; one position carries one of the
	/// four.
	/// </summary>
	public void AddLocation(int i, int j, MercenaryInfo mer, HeroInfo hero, HeroInfo friend, MercenaryInfo merFriend)
	{
		BattleLocationInfo info = new BattleLocationInfo(i, j, mer, hero);
		info.dataFriend = friend;
		info.dataMerFriend = merFriend;
		_locations.Add(info);
	}

	public List<BattleLocationInfo> GetLocations()
	{
		return _locations;
	}

	/// <summary>
	/// Rebuilds the party from the group last chosen in the placement scene, for a battle that
	/// skips that scene. Units no longer owned are left out; with nobody placed the hero stands
	/// in the middle of the back row.
	/// </summary>
	public void MakeAutoLocation()
	{
		Format();
		UserInfo user = GameInfo.Instance.mUserInfo;
		int group = PlayerPrefs.GetInt(PlayerPrefsString.GetBattlePlaceGroup());
		bool hasHero = false;

		for (int i = 0; i < COLUMN_COUNT; i++)
		{
			for (int j = 0; j < ROW_COUNT; j++)
			{
				int no = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(group, i, j));
				if (no == 0)
					continue;
				if (no == HERO_MARK)
				{
					if (user.GetCurrentHero() != null)
					{
						hasHero = true;
						AddLocation(i, j, null, user.GetCurrentHero(), null, null);
					}
					continue;
				}
				MercenaryInfo mer = user.GetMercenary(no);
				if (mer != null)
					AddLocation(i, j, mer, null, null, null);
			}
		}

		if (!hasHero && user.GetCurrentHero() != null)
			AddLocation(1, 1, null, user.GetCurrentHero(), null, null);
	}

	/// <summary>
	/// Avatars the placement scene may show: the hero's and those of the units saved in any
	/// group, each once.
	/// </summary>
	public List<string> GetAvatarList()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		List<string> list = new List<string>();

		HeroInfo hero = user.GetCurrentHero();
		if (hero != null)
			list.Add(hero.mForm.avaid);

		for (int group = 0; group < GROUP_COUNT; group++)
		{
			for (int i = 0; i < COLUMN_COUNT; i++)
			{
				for (int j = 0; j < ROW_COUNT; j++)
				{
					int no = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(group, i, j));
					if (no == 0 || no == HERO_MARK)
						continue;
					MercenaryInfo mer = user.GetMercenary(no);
					if (mer != null && !list.Contains(mer.mForm.avaid))
						list.Add(mer.mForm.avaid);
				}
			}
		}
		return list;
	}
}
