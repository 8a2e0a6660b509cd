using System.Collections.Generic;
using LitJson;

/// <summary>
/// Hero skill rules, parsing of hero and friend objects from the server, and the friend
/// invite/accept error popups.
/// </summary>
public class HeroUtil
{
	/// <summary>
	/// Highest level of a hero skill; a leader (special) skill has a single level.
	/// </summary>
	public const int SKILL_MAX_LEVEL = 10;
	public const int SPECIAL_SKILL_MAX_LEVEL = 1;

	/// <summary>
	/// Index of the hero illustration: hero info numbers start at 1000 (hero.0001).
	/// </summary>
	public static int GetImageIndex(int heroInfoNo)
	{
		return heroInfoNo - 1000;
	}

	/// <summary>
	/// The leader skill the hero has mounted in its first specialty slot, taken from the hero's own
	/// skills when it has them (for the level); null when nothing is mounted.
	/// </summary>
	public static SkillInfo GetSpecialSkill(HeroInfo hero)
	{
		if (hero == null) {
			return null;
		}
		int skillInfoNo = (int)hero.mSpecialties[0];
		if (skillInfoNo <= 0) {
			return null;
		}
		if (hero.mSkills != null) {
			foreach (SkillInfo skill in hero.mSkills) {
				if (skill.mSkillInfoNo == skillInfoNo && skill.mForm != null) {
					return skill;
				}
			}
		}
		SkillInfo special = new SkillInfo(skillInfoNo);
		if (special.mForm == null) {
			return null;
		}
		return special;
	}

	public static bool IsSkillUseable(SkillInfo skill)
	{
		return skill != null && skill.mLevel > 0;
	}

	public static bool IsSkillLvMax(SkillInfo skill)
	{
		if (skill.mSlot >= 10) {
			return skill.mLevel >= SPECIAL_SKILL_MAX_LEVEL;
		}
		return skill.mLevel >= SKILL_MAX_LEVEL;
	}

	/// <summary>
	/// True when the owned hero may buy or raise the skill now: below the max level, the hero at
	/// the skill's open level, the skill before it learned to its required level, and enough gold.
	/// </summary>
	public static bool IsSkillUpgradable(HeroInfo hero, SkillInfo skill)
	{
		if (hero == null || skill == null || hero.mHeroNo < 0) {
			return false;
		}
		if (IsSkillLvMax(skill)) {
			return false;
		}

		foreach (DataFormHeroSkill form in GameData.Instance.mHeroSkills.Gets(hero.mHeroInfoNo)) {
			if (form.skillInfoNo != skill.mSkillInfoNo) {
				continue;
			}
			if (hero.mLevel < form.openLv) {
				return false;
			}
			if (form.preSkill > 0 && GetSkillLevel(hero, form.preSkill) < form.preSkillLv) {
				return false;
			}
			break;
		}

		return MetaData.GetSkillUpgradeSale(skill) <= GameInfo.Instance.mUserInfo.mGold;
	}

	private static int GetSkillLevel(HeroInfo hero, int skillInfoNo)
	{
		if (hero.mSkills == null) {
			return 0;
		}
		foreach (SkillInfo skill in hero.mSkills) {
			if (skill.mSkillInfoNo == skillInfoNo) {
				return skill.mLevel;
			}
		}
		return 0;
	}

	/// <summary>
	/// Reads a hero object of the server: level, exp, item stats (hp, sp, str, def, intel, dex,
	/// spd), the mounted leader skills special_1..3 and limit_break. Missing keys keep the value.
	/// </summary>
	public static void ReadHeroAddStat(HeroInfo hero, JsonData data)
	{
		if (hero == null || data == null || !data.IsObject) {
			return;
		}
		if (data.ContainsKey("level")) hero.mLevel = (int)data["level"];
		if (data.ContainsKey("exp")) hero.mExp = (int)data["exp"];
		MercenaryUtil.ReadAddStat(hero, data);
		for (int i = 0; i < hero.mSpecialties.Length; i++) {
			string key = "special_" + (i + 1);
			if (data.ContainsKey(key)) {
				hero.mSpecialties[i] = (int)data[key];
			}
		}
		if (data.ContainsKey("limit_break")) {
			MercenaryUtil.ReadLBStat(hero, data["limit_break"]);
		}
	}

	/// <summary>
	/// Replaces the hero's skills with the list {hero_skill_no, skill_info_no, level}; the index in
	/// the list is the slot.
	/// </summary>
	public static void ReadHeroSkill(HeroInfo hero, JsonData skills)
	{
		if (hero == null || skills == null || !skills.IsArray) {
			return;
		}
		int count = skills.Count;
		hero.mSkills = new List<SkillInfo>(count);
		for (int i = 0; i < count; i++) {
			SkillInfo skill = new SkillInfo((int)skills[i]["hero_skill_no"], i, (int)skills[i]["skill_info_no"], hero.mHeroInfoNo, hero.mHeroNo);
			skill.mLevel = (int)skills[i]["level"];
			hero.mSkills.Add(skill);
		}
	}

	/// <summary>
	/// Friend list reply (data.list): fills mUserInfo.friends with friends shown by their hero and
	/// merfriends with friends shown by a mercenary (mercenary_no not 0).
	/// </summary>
	public static void ReadFriend(Result res)
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		user.friends.Clear();
		user.merfriends.Clear();

		JsonData list = res.output["data"]["list"];
		if (list == null || !list.IsArray) {
			return;
		}
		for (int i = 0; i < list.Count; i++) {
			object friend = ReadFriendData(list[i]);
			if (friend is HeroInfo) {
				user.friends.Add((HeroInfo)friend);
			} else if (friend is MercenaryInfo) {
				user.merfriends.Add((MercenaryInfo)friend);
			}
		}
	}

	/// <summary>
	/// Game data of LINE friends (data.list), asked for in pages: each page is added to
	/// lineherofriends / linemerfriends, a user already there is replaced. False when the reply has
	/// no list.
	/// </summary>
	public static bool ReadLineFriend(Result res)
	{
		JsonData data = res.output["data"];
		if (data == null || !data.IsObject || !data.ContainsKey("list") || !data["list"].IsArray) {
			return false;
		}
		UserInfo user = GameInfo.Instance.mUserInfo;
		JsonData list = data["list"];
		for (int i = 0; i < list.Count; i++) {
			object friend = ReadFriendData(list[i]);
			if (friend is HeroInfo) {
				HeroInfo hero = (HeroInfo)friend;
				user.lineherofriends.RemoveAll(f => f.mUserNo == hero.mUserNo);
				user.linemerfriends.RemoveAll(f => f.mUserNo == hero.mUserNo);
				user.lineherofriends.Add(hero);
			} else if (friend is MercenaryInfo) {
				MercenaryInfo mer = (MercenaryInfo)friend;
				user.lineherofriends.RemoveAll(f => f.mUserNo == mer.mUserNo);
				user.linemerfriends.RemoveAll(f => f.mUserNo == mer.mUserNo);
				user.linemerfriends.Add(mer);
			}
		}
		return true;
	}

	/// <summary>
	/// One friend entry: user_no, kakao_id, nick_name, last_connect, hero_no, hero_info_no, level,
	/// mercenary_no, mercenary_info_no, mercenary_level and optionally bp, guild_no, guild_name,
	/// line_push. Null when the hero or mercenary is not in the tables.
	/// </summary>
	private static object ReadFriendData(JsonData data)
	{
		int merNo = GetInt(data, "mercenary_no");
		string lineId = GetString(data, "kakao_id");
		SocialFriend social = null;
		SocialFriendHelper.Instance.socialGameFriends.TryGetValue(lineId, out social);

		if (merNo != 0) {
			DataFormMercenary form = GameData.Instance.mMercenaries.GetMercenary(GetInt(data, "mercenary_info_no"));
			if (form == null) {
				return null;
			}
			MercenaryInfo mer = new MercenaryInfo(merNo, form);
			mer.isFriend = true;
			mer.mHeroNo = GetInt(data, "hero_no");
			mer.mUserNo = GetInt(data, "user_no");
			mer.mLevel = GetInt(data, "mercenary_level");
			mer.friendNick = GetString(data, "nick_name");
			mer.lastConnectDt = GetInt(data, "last_connect");
			mer.friendBattlePoint = GetInt(data, "bp");
			mer.guildNo = GetInt(data, "guild_no");
			mer.guildName = GetString(data, "guild_name");
			mer.lineId = lineId;
			mer.linefriend = social;
			if (data.ContainsKey("line_push")) mer.isBlockSocialMessage = (int)data["line_push"] != 1;
			return mer;
		}

		DataFormHero heroForm = GameData.Instance.mHeros.GetHero(GetInt(data, "hero_info_no"));
		if (heroForm == null) {
			return null;
		}
		HeroInfo hero = new HeroInfo(GetInt(data, "hero_no"), heroForm);
		hero.isFriend = true;
		hero.mUserNo = GetInt(data, "user_no");
		hero.mLevel = GetInt(data, "level");
		hero.friendNick = GetString(data, "nick_name");
		hero.lastConnectDt = GetInt(data, "last_connect");
		hero.friendBattlePoint = GetInt(data, "bp");
		hero.guildNo = GetInt(data, "guild_no");
		hero.guildName = GetString(data, "guild_name");
		hero.lineId = lineId;
		hero.linefriend = social;
		if (data.ContainsKey("line_push")) hero.isBlockSocialMessage = (int)data["line_push"] != 1;
		return hero;
	}

	private static int GetInt(JsonData data, string key)
	{
		if (!data.ContainsKey(key) || data[key] == null) {
			return 0;
		}
		return (int)data[key];
	}

	private static string GetString(JsonData data, string key)
	{
		if (!data.ContainsKey(key) || data[key] == null) {
			return string.Empty;
		}
		return data[key].ToString();
	}

	/// <summary>
	/// Popups for the friend-invite errors: 403 already friends, 404 no such user, 405 my friend
	/// list full, 406 the other's list full, 407 already invited. True when the status was one of
	/// them.
	/// </summary>
	public static bool ShowFriendInviteError(int status, string myNick, string friendNick)
	{
		return ShowFriendError(status, myNick, friendNick, "FRIEND_CANT_SERCH", "FRIEND_INVITE_ALREADY");
	}

	/// <summary>
	/// Popups for accepting an invitation: 403 already friends, 404 the invitation is gone, 405 my
	/// friend list full, 406 the inviter's list full. True when the status was one of them.
	/// </summary>
	public static bool ShowFriendAcceptError(int status, string myNick, string friendNick)
	{
		return ShowFriendError(status, myNick, friendNick, "FRIEND_INVITE_CANCELED", null);
	}

	/// <summary>
	/// 403, 405 and 406 read the same for both; key404 and key407 (null: not an error of this
	/// request) are the request's own.
	/// </summary>
	private static bool ShowFriendError(int status, string myNick, string friendNick, string key404, string key407)
	{
		string key = null;
		string nick = friendNick;
		switch (status) {
		case 403: key = "FRIEND_ALREADY"; break;
		case 404: key = key404; break;
		case 405: key = "FRIEND_FULL_MINE"; nick = myNick; break;
		case 406: key = "FRIEND_FULL_TARGET"; break;
		case 407: key = key407; break;
		}
		if (key == null) {
			return false;
		}
		Popup.Show(DataString.Get(key, "<>NICK<>", nick));
		return true;
	}
}
