/// <summary>
/// Reply statuses of the guild requests. The error values follow the statuses the guild screens
/// check by number (PopupUpgradeGuild: 402 max level, 405 no guild, 407 gold; GuildManager join:
/// 402, 405, 406, 408).
/// </summary>
public enum NET_STATUS
{
	SUCCEED = 200,

	E_UPGRADE_GUILD_MAXLEVEL = 402,
	E_UPGRADE_GUILD_NOGUILD = 405,
	E_UPGRADE_GUILD_GOLD = 407,

	E_ACCEPT_GUILD_GUILD = 402,
	E_ACCEPT_GUILD_NOT_MASTER = 403,
	E_ACCEPT_GUILD_MEMBER_ALREADY = 405,
	E_ACCEPT_GUILD_TARGET = 406,
	E_ACCEPT_GUILD_FULL = 408,

	E_REJECT_GUILD_NOT_MASTER = 403,
	E_REJECT_GUILD_TARGET = 406,
}
