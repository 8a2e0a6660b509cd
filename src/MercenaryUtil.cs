using UnityEngine;
using LitJson;

/// <summary>
/// Mercenary level/exp math over exp_per_level_info, server stat parsing and the battle-type look
/// (badges, colours) shared by heroes and mercenaries.
/// </summary>
public class MercenaryUtil
{
	/// <summary>
	/// Exp gained inside the current level; mExp is the total exp of the unit.
	/// </summary>
	public static int GetExp4View(int level, int expRate, int exp)
	{
		return Mathf.Max(0, exp - GetTotalExp(level, expRate));
	}

	/// <summary>
	/// Highest exp4View of the level (the level's need minus one); 0 when the table has no need for
	/// it, e.g. past the last level.
	/// </summary>
	public static int GetMaxExp4View(int level, int expRate)
	{
		return Mathf.Max(0, GetNeedExp(level, expRate) - 1);
	}

	/// <summary>
	/// Exp label and gauge of a mercenary: exp inside the level over the level's need, or the
	/// max-level text and an empty gauge once no more exp counts.
	/// </summary>
	public static void SetExpView(UILabel txtExp, UISlider gage, MercenaryInfo mer)
	{
		int exp = GetExp4View(mer.mLevel, mer.mForm.levelUpExpRate, mer.mExp);
		int maxExp = GetMaxExp4View(mer.mLevel, mer.mForm.levelUpExpRate);
		if (mer.mLevel >= mer.mForm.maxLv || maxExp == 0) {
			txtExp.text = DataString.Get("LINE_MERC_LV_MAX");
			gage.sliderValue = 0f;
		} else {
			txtExp.text = exp + "/" + (maxExp + 1);
			gage.sliderValue = (float)exp / maxExp;
		}
	}

	/// <summary>
	/// Level reached when addExp is put on top of exp4View at level. Not capped by the max level.
	/// </summary>
	public static int GetLvUpLv(int level, int expRate, int exp4View, int addExp)
	{
		int lv = level;
		int remain = exp4View + addExp;
		while (true) {
			int need = GetNeedExp(lv, expRate);
			if (need <= 0 || remain < need) {
				break;
			}
			remain -= need;
			lv++;
		}
		return lv;
	}

	/// <summary>
	/// Exp to go from level to level + 1: the table's exp for the level times the unit's
	/// level_up_exp_rate percent (0 counts as 100).
	/// </summary>
	private static int GetNeedExp(int level, int expRate)
	{
		DataFormLevelUpExp form = GameData.Instance.mLevelUpExp.Get(level);
		if (form == null) {
			return 0;
		}
		if (expRate <= 0) {
			expRate = 100;
		}
		return (int)((long)form.exp * expRate / 100);
	}

	/// <summary>
	/// Total exp a unit has when it reaches level.
	/// </summary>
	private static int GetTotalExp(int level, int expRate)
	{
		int total = 0;
		for (int lv = 1; lv < level; lv++) {
			total += GetNeedExp(lv, expRate);
		}
		return total;
	}

	/// <summary>
	/// Skill level of a mercenary skill slot at a mercenary level: 1, plus one for every upLvN
	/// (N = 2..10) the mercenary has reached. A 0 threshold is never reached.
	/// </summary>
	public static int GetSKillLv(int level, DataFormMercSkill form)
	{
		int[] ups = { form.upLv2, form.upLv3, form.upLv4, form.upLv5, form.upLv6, form.upLv7, form.upLv8, form.upLv9, form.upLv10 };
		int skillLv = 1;
		for (int i = 0; i < ups.Length; i++) {
			if (ups[i] > 0 && level >= ups[i]) {
				skillLv = i + 2;
			}
		}
		return skillLv;
	}

	/// <summary>
	/// Reads a mercenary object of the server: level, exp, the item stats (hp, sp, str, def, intel,
	/// dex, spd), limit_break and skill_level_0..5. Keys that are missing leave the value as it is.
	/// </summary>
	public static void ReadMerAddStat(MercenaryInfo mer, JsonData data)
	{
		if (mer == null || data == null || !data.IsObject) {
			return;
		}
		if (data.ContainsKey("level")) mer.mLevel = (int)data["level"];
		if (data.ContainsKey("exp")) mer.mExp = (int)data["exp"];
		ReadAddStat(mer, data);
		if (data.ContainsKey("limit_break")) {
			ReadLBStat(mer, data["limit_break"]);
		}
		if (data.ContainsKey("skill_level_0")) {
			mer.SetSkillLevel(data);
		}
	}

	/// <summary>
	/// The item stats of a hero or mercenary object.
	/// </summary>
	public static void ReadAddStat(BaseStat stat, JsonData data)
	{
		if (data.ContainsKey("hp")) stat.mAddHp = (int)data["hp"];
		if (data.ContainsKey("sp")) stat.mAddSp = (int)data["sp"];
		if (data.ContainsKey("str")) stat.mAddStr = (int)data["str"];
		if (data.ContainsKey("def")) stat.mAddDef = (int)data["def"];
		if (data.ContainsKey("intel")) stat.mAddInt = (int)data["intel"];
		if (data.ContainsKey("dex")) stat.mAddDex = (int)data["dex"];
		if (data.ContainsKey("spd")) stat.mAddSpd = (int)data["spd"];
	}

	/// <summary>
	/// limit_break is the list of breaks done, each {hp, sp, str, def, intel, dex, spd} it gave.
	/// The stats are summed and the count is the number of entries; null or an empty list is no
	/// break.
	/// </summary>
	public static void ReadLBStat(BaseStat stat, JsonData data)
	{
		int hp = 0, sp = 0, str = 0, def = 0, intel = 0, dex = 0, spd = 0, count = 0;
		if (data != null && data.IsArray) {
			count = data.Count;
			for (int i = 0; i < count; i++) {
				JsonData lb = data[i];
				if (lb.ContainsKey("hp")) hp += (int)lb["hp"];
				if (lb.ContainsKey("sp")) sp += (int)lb["sp"];
				if (lb.ContainsKey("str")) str += (int)lb["str"];
				if (lb.ContainsKey("def")) def += (int)lb["def"];
				if (lb.ContainsKey("intel")) intel += (int)lb["intel"];
				if (lb.ContainsKey("dex")) dex += (int)lb["dex"];
				if (lb.ContainsKey("spd")) spd += (int)lb["spd"];
			}
		}
		stat.mLBHp = hp;
		stat.mLBSp = sp;
		stat.mLBStr = str;
		stat.mLBDef = def;
		stat.mLBInt = intel;
		stat.mLBDex = dex;
		stat.mLBSpd = spd;
		stat.limitBreakCount = count;
	}

	/// <summary>
	/// Type badge of a unit, e.g. battle type 2 with attack type 1 gives "position_type_badge_02_1".
	/// </summary>
	public static string GetBattleTypeUIString(int battleType, int attackType)
	{
		return GetMerTypeString("position_type_badge_", battleType) + "_" + attackType;
	}

	/// <summary>
	/// prefix + two-digit battle type, e.g. ("ui_base_type_", 3) gives "ui_base_type_03".
	/// </summary>
	public static string GetMerTypeString(string prefix, int battleType)
	{
		return prefix + battleType.ToString("00");
	}

	public static string GetMerNameBgSprite(int battleType)
	{
		return GetMerTypeString("ui_base_name_bg_", battleType);
	}

	/// <summary>
	/// Name colour of a battle type: attack red, defence blue, recovery green, support orange,
	/// special purple; white for anything else.
	/// </summary>
	public static Color GetMerColorByBattleType(int battleType)
	{
		switch (battleType) {
		case BattleType.ATTACK:
			return UIUtil.redNumColor;
		case BattleType.DEFENCE:
			return UIUtil.darkblueNumColor;
		case BattleType.RECOVARY:
			return new Color(0.105882354f, 0.5882353f, 0.1254902f);
		case BattleType.SUPPORT:
			return new Color(0.9411765f, 0.5568628f, 0.0f);
		case BattleType.SPATTACK:
			return new Color(0.5882353f, 0.20392157f, 0.8235294f);
		default:
			return Color.white;
		}
	}
}
