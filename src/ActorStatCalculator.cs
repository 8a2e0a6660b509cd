using System.Collections.Generic;

/// <summary>
/// Turns a hero's or mercenary's stats into a battle actor's numbers: HP from hp, physical attack
/// from str, skill attack and heal power from int, defence from def, evasion and critical from
/// dex, the turn gauge from spd and the SP gauge from sp. A guild buff raises the stats of the
/// battle type it belongs to by the percentages of its level.
/// </summary>
public class ActorStatCalculator
{
	public const int BASE_HIT_RATE = 100;	// 명중률 (%)
	public const int DEX_PER_RATE = 10;		// dex 10 = 회피, 크리티컬 1%
	public const int MAX_SKILL_COUNT = 5;	// 스킬 버튼 수

	public static void MakeStat(IActor actor, HeroInfo hero, MercenaryInfo mer)
	{
		MakeStat(actor, hero, mer, null);
	}

	/// <summary>
	/// Sets everything an actor takes from its unit: kind, sounds, range, stats (full HP, empty
	/// gauges) and its active and passive skills. Exactly one of hero and mer is given.
	/// </summary>
	public static void MakeStat(IActor actor, HeroInfo hero, MercenaryInfo mer, GuildInfo.GuildBuff buff)
	{
		BaseStat stat = hero != null ? (BaseStat)hero : mer;
		DataFormStat form = hero != null ? (DataFormStat)hero.mForm : mer.mForm;

		actor.immuneType = form.immuneType;
		actor.tribeType = form.tribeType;
		actor.attackType = form.attackType;
		actor.ATTACK_TYPE = form.attackType;
		actor.battleType = form.battleType;
		actor.sndAttack = form.sndAttack;
		actor.sndDead = form.sndDead;
		actor.stargrade = hero != null ? hero.mForm.grade : mer.mForm.grade;
		actor.RANGE = form.rangeType > 0 ? form.rangeType : Types.ATTACK_RNAGE_SINGLE;

		ApplyStat(actor, stat, form, buff);
		actor.HP = actor.HP_MAX;
		actor.SP = 0;
		actor.TP = 0;

		List<SkillInfo> actives = new List<SkillInfo>();
		List<SkillInfo> passives = new List<SkillInfo>();
		if (hero != null) {
			MakeHeroSkills(hero, actives, passives);
		} else {
			MakeMerSkills(mer, actives, passives);
		}
		actor.SetSkills(actives);
		actor.skillsPassive = passives;
	}

	/// <summary>
	/// Recomputes the hero actor's stats, e.g. after a level up in battle. HP is left to the
	/// caller.
	/// </summary>
	public static void MakeBaseStat(HeroInfo hero, IActor actor, GuildInfo.GuildBuff buff)
	{
		ApplyStat(actor, hero, hero.mForm, buff);
	}

	private static void ApplyStat(IActor actor, BaseStat stat, DataFormStat form, GuildInfo.GuildBuff buff)
	{
		int hp = stat.mHp + stat.mAddHp + stat.mLBHp;
		int sp = stat.mSp + stat.mAddSp + stat.mLBSp;
		int str = stat.mStr + stat.mAddStr + stat.mLBStr;
		int def = stat.mDef + stat.mAddDef + stat.mLBDef;
		int intel = stat.mInt + stat.mAddInt + stat.mLBInt;
		int dex = stat.mDex + stat.mAddDex + stat.mLBDex;
		int spd = stat.mSpd + stat.mAddSpd + stat.mLBSpd;

		DataFormGuildBuff guild = GetGuildBuff(buff, form.battleType);
		if (guild != null) {
			hp += hp * guild.buffhp / 100;
			str += str * guild.buffstr / 100;
			def += def * guild.buffdef / 100;
			intel += intel * guild.buffint / 100;
			dex += dex * guild.buffdex / 100;
			spd += spd * guild.buffspd / 100;
		}

		actor.HP_MAX = hp;
		actor.PHYSICS_ATTACK = str;
		actor.SKILL_ATTACK = intel;
		actor.HEAL_POWER = intel;
		actor.PHYSICS_DEF = def;
		actor.HIT_RATE = BASE_HIT_RATE;
		actor.EVA_RATE = dex / DEX_PER_RATE;
		actor.CRI_RATE = dex / DEX_PER_RATE;
		actor.COUNT_RATE = form.baseCount;
		actor.SP_SPEED = sp;
		actor.TP_SPEED = spd;
	}

	/// <summary>
	/// The guild buff level row for a battle type; buff arrays are indexed by battleType - 1.
	/// </summary>
	private static DataFormGuildBuff GetGuildBuff(GuildInfo.GuildBuff buff, int battleType)
	{
		if (buff == null || battleType < BattleType.ATTACK || battleType > BattleType.SPATTACK) {
			return null;
		}
		int level = buff.bufLevel[battleType - 1];
		if (level <= 0) {
			return null;
		}
		return GameData.Instance.mGuildBuff.Get(level);
	}

	/// <summary>
	/// The hero's learned skills (level 1 or more); leader skills are run apart as the special
	/// skill.
	/// </summary>
	private static void MakeHeroSkills(HeroInfo hero, List<SkillInfo> actives, List<SkillInfo> passives)
	{
		if (hero.mSkills == null) {
			return;
		}
		foreach (SkillInfo skill in hero.mSkills) {
			if (skill.mForm == null || skill.mLevel <= 0 || skill.mForm.type == Types.SKILL_TYPE_SPECIAL) {
				continue;
			}
			AddSkill(skill.mSkillInfoNo, skill.mLevel, hero.mHeroInfoNo, hero.mHeroNo, actives, passives);
		}
	}

	/// <summary>
	/// A mercenary's slots from MercSkill, each at the higher of its level-based skill level and
	/// the level raised with items.
	/// </summary>
	private static void MakeMerSkills(MercenaryInfo mer, List<SkillInfo> actives, List<SkillInfo> passives)
	{
		foreach (DataFormMercSkill form in GameData.Instance.mMercSkills.Gets(mer.mForm.merInfoNo)) {
			int level = MercenaryUtil.GetSKillLv(mer.mLevel, form);
			if (mer.GetSkillLevel(form.slotNo) > level) {
				level = mer.GetSkillLevel(form.slotNo);
			}
			AddSkill(form.skillInfoNo, level, -1, -1, actives, passives);
		}
	}

	/// <summary>
	/// Battle skills are numbered 0 upward in the order added, as the skill buttons expect.
	/// </summary>
	private static void AddSkill(int skillInfoNo, int level, int heroInfoNo, int heroNo, List<SkillInfo> actives, List<SkillInfo> passives)
	{
		SkillInfo probe = new SkillInfo(skillInfoNo);
		if (probe.mForm == null) {
			return;
		}
		if (probe.mForm.type == Types.SKILL_TYPE_PASSIVE) {
			SkillInfo passive = new SkillInfo(0, passives.Count, skillInfoNo, heroInfoNo, heroNo);
			passive.mLevel = level;
			passives.Add(passive);
		} else if (actives.Count < MAX_SKILL_COUNT) {
			SkillInfo active = new SkillInfo(0, actives.Count, skillInfoNo, heroInfoNo, heroNo);
			active.mLevel = level;
			actives.Add(active);
		}
	}
}
