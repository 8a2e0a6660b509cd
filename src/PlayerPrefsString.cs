/// <summary>
/// PlayerPrefs key names. Device keys (login, password, sound options) are plain names, read
/// before anyone is logged in; the play keys carry the userNo prefix, so several accounts on one
/// device keep their own placements, tutorial step and counters.
/// </summary>
public class PlayerPrefsString
{
	// UserInfo.mUserNo writes it, e.g. "1234_"
	public static string userNo = string.Empty;

	// device
	public static string GetLastUserID()		{ return "LastUserID"; }
	/// <summary>
	/// The device keys below are fixed strings, so every account on the device reads and writes the
	/// same stored value.
	/// </summary>
	public static string GetLoginType()			{ return "LoginType"; }
	public static string GetDevicePw()			{ return "DevicePw"; }
	public static string GetFBName()			{ return "FBName"; }
	public static string GetBGM()				{ return "BGM"; }
	public static string GetSound()				{ return "Sound"; }
	public static string GetVibe()				{ return "Vibe"; }

	// user
	public static string GetActionTutorial()	{ return userNo + "ActionTutorial"; }
	/// <summary>
	/// Each user key is built when called, so it follows whatever userNo holds at that moment;
	/// before UserInfo.mUserNo sets it, the key carries no account prefix.
	/// </summary>
	public static string GetUserGuide1()		{ return userNo + "UserGuide1"; }
	/// <summary>
	/// Group, i and j are joined with underscores, e.g. userNo "1234_", group 2, i 0, j 3 gives
	/// "1234_BattleLoc2_0_3".
	/// </summary>
	public static string GetBattleLoc(int group, int i, int j)	{ return userNo + "BattleLoc" + group + "_" + i + "_" + j; }
	public static string GetBattlePlaceGroup()	{ return userNo + "BattlePlaceGroup"; }
	/// <summary>
	/// The slot number follows the name directly: slot 1 for userNo "1234_" gives
	/// "1234_BattleItem1".
	/// </summary>
	public static string GetBattleItem(int slot)	{ return userNo + "BattleItem" + slot; }
	public static string GetBattleSpeed()		{ return userNo + "BattleSpeed"; }
	public static string GetBattleAI()			{ return userNo + "BattleAI"; }
	public static string GetBattleGage()		{ return userNo + "BattleGage"; }
	public static string GetBattleStatus()		{ return userNo + "BattleStatus"; }
	public static string GetBattleView()		{ return userNo + "BattleView"; }
	public static string GetIsHeroFriend()		{ return userNo + "IsHeroFriend"; }
	/// <summary>
	/// The friend placement is stored as three separate keys, X, Y and avatar ID, under the same
	/// account prefix.
	/// </summary>
	public static string GetFriendBattleLocX()	{ return userNo + "FriendBattleLocX"; }
	public static string GetFriendBattleLocY()	{ return userNo + "FriendBattleLocY"; }
	public static string GetFriendBattleLocAvatarID()	{ return userNo + "FriendBattleLocAvatarID"; }
	public static string GetFriendDeleteCnt()	{ return userNo + "FriendDeleteCnt"; }
	public static string GetFriendDeleteDt()	{ return userNo + "FriendDeleteDt"; }
	public static string GetDefeatCount()		{ return userNo + "DefeatCount"; }
	/// <summary>
	/// The date key and the numbered keys 4 to 6 are separate entries; the numbers are part of the
	/// fixed names.
	/// </summary>
	public static string GetGerrillaDate()		{ return userNo + "GerrillaDate"; }
	public static string GetGerrilla4()			{ return userNo + "Gerrilla4"; }
	public static string GetGerrilla5()			{ return userNo + "Gerrilla5"; }
	public static string GetGerrilla6()			{ return userNo + "Gerrilla6"; }
	public static string GetLastChatCh()		{ return userNo + "LastChatCh"; }
	public static string GetLastWorldMap()		{ return userNo + "LastWorldMap"; }
	public static string GetLastField()			{ return userNo + "LastField"; }
	public static string GetSpecialField()		{ return userNo + "SpecialField"; }
	public static string GetRepresent()			{ return userNo + "Represent"; }
	/// <summary>
	/// Like the other user keys, the review count is kept per account, not per device.
	/// </summary>
	public static string GetReviewCount()		{ return userNo + "ReviewCount"; }
}
