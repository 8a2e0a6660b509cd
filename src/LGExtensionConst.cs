using UnityEngine;

/// <summary>
/// LGExtension constant.<br />
/// Do not modify the parameter value of these constant(remote server needs these constant value to distinct the LINE Game API).<!br />
/// If you modify them, real server can't recognize some LINE Game API values!
/// </summary>
public class LGExtensionConst {

    /// <summary>
    /// Your real AppID(For LINE Game initialize.)
    /// </summary>
    public const string appID = "YOUR_APP_ID";
    /// <summary>
    /// Your real configKey(For LINE Game initialize.)
    /// </summary>
    public const string configKey = "YOUR_CONFIG_KEY";
    /// <summary>
    /// Your channelID(Not your real channel ID. This is a virtual channel ID.<br />Required by iOS and For LINE Game initialize.)
    /// </summary>
    public const string channelID = "YOUR_CHANNEL_ID";
    /// <summary>
    /// Init command.
    /// </summary>
    public const string Init = "init";
    /// <summary>
    /// Add listener command.
    /// </summary>
    public const string AddListener = "addListener";
    /// <summary>
    /// Login command.
    /// </summary>
    public const string Login = "login";
    /// <summary>
    /// LeadLineLogin command.
    /// </summary>
    public const string LeadLineLogin = "leadLineLogin";
    /// <summary>
    /// getUserDefaultInfo command.
    /// </summary>
    public const string getUserDefaultInfo = "getUserDefaultInfo";
    /// <summary>
    /// getMyProfile command.
    /// </summary>
    public const string getMyProfile = "getMyProfile";
    /// <summary>
    /// getMyFriends command.
    /// </summary>
    public const string getMyFriends = "getMyFriends";
    /// <summary>
    /// getMyGameFriends command.
    /// </summary>
    public const string getMyGameFriends = "getMyGameFriends";
    /// <summary>
    /// sendMessage command.
    /// </summary>
    public const string sendMessage = "sendMessage";
    /// <summary>
    /// getRankingScoreList command.
    /// </summary>
    public const string getRankingScoreList = "getRankingScoreList";
    /// <summary>
    /// getMyScore command.
    /// </summary>
    public const string getMyScore = "getMyScore";
    /// <summary>
    /// setMyScore command.
    /// </summary>
    public const string setMyScore = "setMyScore";
    /// <summary>
    /// doInAppPurchase command.
    /// </summary>
    public const string doInAppPurchase = "doInAppPurchase";
    /// <summary>
    /// SendInviteMessageToLine command.
    /// </summary>
    public const string SendInviteMessageToLine = "SendInviteMessageToLine";
    /// <summary>
    /// SendPresentMessageToLine command.
    /// </summary>
    public const string SendPresentMessageToLine = "SendPresentMessageToLine";
    /// <summary>
    /// SendTimeLineMessage command.
    /// </summary>
    public const string SendTimeLineMessage = "SendTimeLineMessage";
    /// <summary>
    /// sendNeloLogWithLogLevel command. For iOS only.
    /// </summary>
    public const string SendNeloLogWithLogLevel = "sendNeloLogWithLogLevel";
    /// <summary>
    /// getProductsInfo command.
    /// </summary>
    public const string getProductsInfo = "getProductsInfo";

    /// <summary>
    /// Guest login successed.
    /// </summary>
    public const int LINE_GUEST_LOGIN_OK = 0;
    /// <summary>
    /// App login successed.
    /// </summary>
    public const int LINE_APP_LOGIN_OK = 1;
    /// <summary>
    /// Parameter error.
    /// </summary>
    public const int LINE_PARAMETER_ERROR = 7;
    /// <summary>
    /// Authorized error.
    /// </summary>
    public const int LINE_LOGIN_AUTH_ERROR = 8;
    /// <summary>
    /// System error.
    /// </summary>
    public const int LINE_SYSTEM_ERROR = 9;

    /// <summary>
    /// LINE success.
    /// </summary>
    public const int LINE_SYSTEM_OK = 0;
    /// <summary>
    /// Values are sent as numbers, not names, so keep them stable. They start at 1 and 0 is not a
    /// defined type.
    /// </summary>
    public enum TIME_LINE_TYPE : int
    {
        /// <summary>
        /// Acquisition of weapons, monsters, character, and so on.
        /// </summary>
        ACQUIRE_MERCENARY = 1,
        /// <summary>
        /// Character level up.
        /// </summary>
        HERO_LEVEL_UP = 2,
        /// <summary>
        /// Users achieve.
        /// </summary>
        ACHIEVEMENT = 3
    }

    /// <summary>
    /// Login type.
    /// </summary>
    public static int loginType;
    /// <summary>
    /// Values of loginType and of the account's login_type.
    /// </summary>
    public enum LoginType { guest, google, facebook, wellDone, nc }
    /// <summary>
    /// Static, so one token is shared by the whole app. Nothing here assigns it, so it is null
    /// until set elsewhere.
    /// </summary>
    public static string AccessToken;

    /// <summary>
    /// Invite template
    /// </summary>
    public const string INVITE_TEMPLATE = "template_invite";
    /// <summary>
    /// Present template
    /// </summary>
    public const string PRESENT_TEMPLATE = "template_common";
    /// <summary>
    /// Ranking scoring factor multiplier.
    /// </summary>
    public const int LINE_RANKING_FACOTR = 1;

    /// <summary>
    /// This is a separate constant from LINE_RANKING_FACOTR, even though both are 1. Change each
    /// one on its own.
    /// </summary>
    public const int LINE_RANKING_FACOTR_TYPE = 1;

    /// <summary>
    /// Time line on feed number. iOS only.
    /// </summary>
    public const int LINE_TIME_LINE_FEED_NO = 1;

    /// <summary>
    /// For NELO2 debug.
    /// </summary>
    public const int NELO2_DEBUG = 0;
    /// <summary>
    /// For NELO2 info.
    /// </summary>
    public const int NELO2_INFO = 1;
    /// <summary>
    /// For NELO2 warn.
    /// </summary>
    public const int NELO2_WARN = 2;
    /// <summary>
    /// For NELO2 error.
    /// </summary>
    public const int NELO2_ERROR = 3;
    /// <summary>
    /// For NELO2 fatal.
    /// </summary>
    public const int NELO2_FATAL = 4;

    
    /// <summary>
    /// Store CP IDs are kept per platform, so pick the one for the running platform. Replace both
    /// placeholders before release.
    /// </summary>
    public const string LINE_STORE_CPID_ANDROID = "YOUR_STORE_CPID_ANDROID";
    public const string LINE_STORE_CPID_IOS = "YOUR_STORE_CPID_IOS";

    /// <summary>
    /// Phase names are compared as exact strings, so keep the case unchanged.
    /// </summary>
    public const string PHASE_REAL = "REAL";
    public const string PHASE_ALPHA = "ALPHA";
    public const string PHASE_SANDBOX = "SANDBOX";
    
    
}
