using UnityEngine;

/// <summary>
/// Each code is an int sent to the game server to select a request. Because these are const fields,
/// their values are copied into every caller at compile time, so changing a number means rebuilding
/// everything that uses it. The server must use the same number for each request. Codes are roughly
/// grouped by hundreds or thousands per feature, but not strictly.
/// </summary>
public class ServerCmd {
	//core
	public const int GET_VERSION = 100;
	public const int SERVER_TIME = 110;
	//user
	public const int LOGIN = 300;
	public const int LOGIN_CONTINUE = 305;
	public const int GUEST_REGIST = 307;
	public const int REGISTER = 310;
	public const int SET_PASSWORD = 315;
	public const int CHANGE_PASSWORD = 317;
	public const int FB_CONNECT = 325;
	public const int FB_DISCONNECT = 327;
	/// <summary>
	/// This is numbered in the friend range (5000s), although it is listed with the user codes.
	/// </summary>
	public const int FB_FRIENDLIST_SEND = 5005;
	public const int UNREGISTER = 330;
	//desi
	public const int GCM_REGIST = 340;
	public const int GCM_SWITCH = 350;
	public const int DAILY_EVENT = 360;
	public const int RECOMMAND_CODE_SEND = 370;
	public const int RECOMMAND_MY_CODE = 380;
	//hero
	public const int GET_HEROLIST = 500;
	public const int MAKE_HERO = 510;
	public const int CREATE_HERO = 515;
	public const int CHANGE_HERO = 530;
	public const int GET_HEROSKILL = 540;
	//mer
	public const int GET_MERS = 600;
	/// <summary>
	/// This is a user code in the 400s, although it is listed under the mer group.
	/// </summary>
	public const int GET_USERINFO = 400;
	public const int MER_SLOT_EXTEND = 430;
	public const int ITEM_SLOT_EXTEND = 440;
	public const int AP_RESOTRE = 410;
	public const int AP_RESOTRE_STAR = 420;
	public const int ITEM_USE_AP = 450;
	public const int FRIEND_SLOT_EXTEND = 460;//팔에안씀 10.22
	public const int MARKET_REVIEW = 480;
	public const int RECOMMAND_CODE_SEND_LOG = 490;
	public const int SPECIAL_SKILL_MOUNT = 570;
	/// <summary>
	/// Codes in this block are not in numeric order, so use the values, not their position, to find
	/// gaps for new codes.
	/// </summary>
	public const int SKILL_UPGRADE_BY_GOLD = 565;
	public const int HERO_STAT_UPGRADE = 550;
	public const int MER_HIRE_GOLD_TRUE = 660; // 돈으로 고용한다.
	public const int MER_HIRE_GOLD = 667;
	public const int MER_HIRE_GOLD_COUPON = 665;
	public const int MER_HIRE_STAR = 670;
	public const int MER_HIRE_STAR_COUPON = 675;

	public const int MER_REVIVAL_GOLD = 680;
	public const int MER_REVIVAL_STAR = 690;
	public const int MER_FIRE = 610;

	public const int MER_EVO = 650;
	public const int MER_STAT_UPGRADE = 640;
	public const int MER_GROW = 630;
	public const int MER_SKILL_UP = 750;

	public const int MONBOOK_LIST = 700;
	public const int MONBOOK_RECIEVE = 710;
	public const int LIMIT_BREAKER_MER=725;  // 몬스터 한계돌파
	public const int LIMIT_BREAKER_HERO=585; // 영웅 한계돌파
	public const int LIMIT_BREAKER_SYNTH=735; // 몬스터 한계돌파 정수+정수 조합요청
	public const int LIMIT_BREAKER_RESET_MER=730; // 몬스터 한계돌파 초기화
	public const int LIMIT_BREAKER_RESET_HERO=590; // 영웅 한계돌파 초기화
	public const int GET_ITEMS = 800;
	public const int SHOP_LIST = 3500;
	public const int ITEM_SELL = 3530;
	public const int ITEM_BUY_NORMAL_GOLD = 3510;
	public const int ITEM_BUY_NORMAL_STAR = 3520;
	public const int ITEM_RECEIVE_FB_FREESTAR = 3545;
	public const int ITEM_BUY_GOLD = 3550;//gold로 직접 자스민 구매
	public const int ITEM_BUY_STAR = 3540;
	public const int ITEM_USE_STAR = 3560;
	public const int ITEM_USE_GOLDBOX = 3565;
	public const int ITEM_USE_LP = 3570;
	public const int ITEM_BUY_POINT = 4000;
	//지배자 포인트 사용
	public const int ITEM_USE_POINT = 4010;
	public const int ITEM_USE_RANDOMBOX = 3590;
	public const int ITEM_USE_BUNDLEBOX = 3580;
	/// <summary>
	/// This is numbered in the hero range (500s), although it is listed among the item codes.
	/// </summary>
	public const int ITEM_USE_HERO_EXP = 580;
	public const int ITEM_USE_MER_BOX = 3610;
	public const int ITEM_USE_STAR_BOX = 3600;


	//field
	public const int FIELD_CLEAR_LIST = 3005;
	public const int FIELD_CLEAR_INFO = 3000;
	public const int FIELD_SPECIAL_DATA = 3090;
	public const int FIELD_START_DAILY = 3095;
	public const int FIELD_JOIN_EXTEND = 3097;
	public const int BATTLE_START = 3040;
	public const int BATTLE_WAVE_CLEAR = 3050;
	public const int BATTLE_COMPLETE = 3060;
	public const int BATTLE_ITEM_USE = 3070;
	public const int BATTLE_MER_DEAD = 3080;
	//friend
	public const int FRIEND_RECOMMEND_LIST = 5000;
	public const int FRIEND_INVITATIONS = 5015;
	public const int FRIEND_LIST = 5010;
	public const int FRIEND_LIST_COUNT = 5013;
	public const int FRIEND_INFO = 5020;
	public const int FRIEND_INVITE = 5030;
	public const int FRIEND_DELETE = 5040;
	public const int FRIEND_INVITE_ACCEPT = 5050;
	public const int FRIEND_INVITE_REJECT = 5060;
	//친구 id 검색 추가
	public const int FRIEND_SERCH = 5070;
	//게임이력 추가
	public const int FRIEND_USE_HISTORY = 5080;
	//라인 친구 목록
	public const int FRIEND_LINE_FRIEND_INFO = 5090;
	//라인 프로필
	public const int FRIEND_LINE_PROFILE = 5100;
	/// <summary>
	/// These two values sit above 50000, in the same range as the guild codes, though they are
	/// social settings.
	/// </summary>
	public const int SOCIAL_OPTION_SAVE = 50340;	//SNS 설정 옵션 변경
	public const int REMOVE_INVITE_LIST = 50360;


	//CLS
	public const int CLS_INFO = 6000;
	public const int CLS_START = 6010;
	public const int CLS_RANKING = 6020;
	public const int CLS_HISTORY = 6030;
	public const int CLS_ITEM_USE = 6050;
	public const int CLS_MER_DEAD = 6060;
	public const int CLS_COMPLETE = 6040;
	public const int CLS_REWARD_INFO = 6070;
	public const int CLS_LAST_RANKING = 6080;
	public const int CLS_STATUS = 6090;
	
	//message
	public const int MESSAGE_LIST = 7000;
	public const int MESSAGE_HAS_NEW = 7005;
	public const int MESSAGE_RECIVE_ITEM = 7010;
	public const int MESSAGE_RECIVE_ITEM_ALL = 7020;
	public const int MESSAGE_SEND_AP = 7030;
	public const int MESSAGE_SEND_HISTORY = 7040;
	public const int MESSAGE_EVENT = 7050;
//RAID
	public const int BRAID_CONNECT = 30000;
	public const int BRAID_GET_RAID_INFO = 30010;
	public const int BRAID_JOIN = 30050;
	public const int BRAID_BATTLE_COMPLETE = 30070;
	public const int BRAID_ADD_DAMAGE = 30060;
	
	public const int BRAID_RANKING = 30030;
	public const int BRAID_MYHISTORY = 30040;
	public const int BRAID_ITEM_USE = 30080;

	//achieve
	public const int ACHIEVE_LIST = 8000;
	public const int ACHIEVE_CMPT_LIST = 8010;
	public const int ACHIEVE_COMPLETE = 8020;

//BOSS_CHALLENGE

	public const int BOSS_CHALLENGE_STATUS = 40000;	
	public const int BOSS_CHALLENGE_INFO = 40010;
	public const int BOSS_CHALLENGE_RANKING = 40030;
	public const int BOSS_CHALLENGE_MY_INFO = 40040;
	public const int BOSS_CHALLENGE_JOIN = 40050;
	public const int BOSS_CHALLENGE_ADD_DMG = 40060;
	public const int BOSS_CHALLENGE_END_BATTLE = 40070;
	public const int BOSS_CHALLENGE_USE_ITEM = 40080;

	//튜토리얼
	public const int TUTORIAL_CHECK = 9000;
	public const int TUTORIAL_SET_SERVER = 9010;
	public const int TUTORIAL_GACHA = 9020;
	public const int TUTORIAL_REWARD = 9030;

	//송년 이벤트 배너정보
	public const int BANNER_LIST = 10000;
	
	/// <summary>
	/// Codes in the 20000s are used only by this pair.
	/// </summary>
	public const int GET_FRIENDS_INFO = 20030;	//클랜원 정보 요청
	public const int BJ_CLAN_GROUP_GIFT = 20010;

//신년_이벤트
	public const int COUPON = 30000;
	
	/// <summary>
	/// This code has the same value, 30010, as BRAID_GET_RAID_INFO, and COUPON above has the same
	/// value, 30000, as BRAID_CONNECT. So a switch on the code cannot have case labels for both
	/// names in either pair, and a value alone does not say which of the two requests was meant.
	/// </summary>
	public const int GET_COLLECT_EVENT= 30010;//착급 이벤트 정보 요청
	public const int GET_COLLECT_REWARD= 30020;//착급 이벤트 보상
	//길드

	public const int GET_GUILDLIST = 50000;	//길드 검색
	public const int GET_MYGUILD = 50005;	//내 길드 정보 갱신
	public const int GET_GUILDINFO = 50010;	//길드정보
	public const int GET_GUILD_MEMBER_LIST = 50020;	//길드원 목록
	public const int GET_WAIT_MEMBER_LIST = 50075;	//길드 가입 대기자 정보 리스트
	public const int GET_GUILD_MESSAGE = 50025;	//길드 메시지 최신화
	public const int FIND_GUILD = 50070;	//길드 검색
	
	//길드 버프 관련
	public const int GUILD_BUFFMAXLEVEL_UP = 50190;
	public const int INIT_GUILD_BUFFMAXLEVEL = 50180;
	public const int GUILDBUFF_GROWUP = 50200;
	public const int MAKEGUILD = 50040;	//길드 개설하기
	public const int JOINGUILD = 50050;	//길드 가입처리
	public const int DELETE_GUILD = 50060;
	public const int JOINGUILD_CANCEL = 50055;	//길드 가입처리 취소
	
	public const int JOINGUILD_OK = 50080;	//길드 가입 승인
	public const int JOINGUILD_NO = 50090;	//길드 가입 거절
	public const int UPGRADE_GUILD = 50170;	//길드 확장하기
	public const int GUILDMEMBER_OUT = 50100;	//길드 추방하기	
	public const int SET_SUBMASTER = 50150;	//부길마 설정
	public const int FIRE_SUBMASTER = 50160;	//부길마 해임
	public const int WITHDRAW_GUILD = 50110;	//길드 탈퇴
	public const int CHANGE_GUILD_PW = 50130;	//길드 암호변경
	public const int CHANGE_GUILD_MSG = 50120;	//길드 메시지 변경
	public const int SEND_GUILD_GIFT = 50210; //길드 선물보내기
	//길드제국
	public const int GET_GUILD_EXP_LIST = 50230;	//길드 경쟁 포인트 랭킹

	//라이트닝 파티
	public const int LG_TIME_LINE = 50300; // 라이트닝 파티 헌터 타임라인	
	public const int LG_REQ_INVITE_LIST = 50310; // 초대하기
	public const int LG_INVITE_FRIEND = 50320; // 초대하기
	public const int LG_INVITE_REWARD_LIST = 50330; // 초대보상
	/// <summary>
	/// The LG codes are split between the 50300s and the 51000s, so check both ranges before adding
	/// one.
	/// </summary>
	public const int LG_BALANCE_INQUIRY = 51010; // 잔고조회
	public const int LG_BUY_STAR_RESERVE = 51020; // 스타 구매예약
	public const int LG_SHOP_LIST = 51030; // LG 상점리스트
	public const int LG_STAGING_SERVER = 50350; // 스테이징 서버 리스트
	public const int LG_MERSHOP_STAR_GACHA = 50400; // LG 상점 스타 몬스터 획득 가챠
	public const int LG_BUY_STARTERPACK = 51040; // LG 용사한정스타팩 구매
	public const int LG_VERIFY = 50370;
	public const int GET_LG_RANKING = 50380;//gvg최종 랭킹

	// 달력 이벤트
	public const int GET_PACKAGE_HISTORY = 100010; // 지불이력
	public const int BUY_PACKAGE = 100030; // 티아 별조각 패키지 구매
	public const int CHECK_PACKAGE = 100020; // 구매조건체크
	public const int BUY_PACKAGE_WELLDONE = 100035; // 용사한정 스타팩 선물상자 확인

	/// <summary>
	/// Guild point shop lookup uses 50220, between SEND_GUILD_GIFT and GET_GUILD_EXP_LIST.
	/// </summary>
	public const int GUILD_INQUIRY_EXCHANGE = 50220; //길드포인트 상점 검색
	//임시로 아템 추가 하는 서버 산응 커맨드
	public const int TEST_ADD_ITEM= 999990;

	//0818 추가
	public const int REQ_TIME_COUPONINFO = 50410;
	/// <summary>
	/// This follows REQ_TIME_COUPONINFO in the same 50400s range.
	/// </summary>
	public const int REQ_TIME_COUPON_RESULT = 50420;
}
