/// <summary>
/// Request numbers used by the option and guild screens, with the values of the ServerCmd
/// constants they stand for.
/// </summary>
public enum CMD
{
	FACEBOOKREGIST = ServerCmd.FB_CONNECT,
	FBLOGOUT = ServerCmd.FB_DISCONNECT,
	PLAYER_WITHDRAWAL = ServerCmd.UNREGISTER,
	USER_PUSH = ServerCmd.GCM_SWITCH,
	SETTING_ENGAGE = ServerCmd.SOCIAL_OPTION_SAVE,
	GUILD_MEMBER_ACCEPT = ServerCmd.JOINGUILD_OK,
	GUILD_MEMBER_REJECT = ServerCmd.JOINGUILD_NO,
	GUILD_BUFF_INFO = 50195,
	GUILD_BUFF_UP = ServerCmd.GUILDBUFF_GROWUP,
}
