using UnityEngine;

/// <summary>
/// Shared numeric codes that must match the server and data tables; changing a value breaks that
/// match.
/// </summary>
public class Types
{
    //stageType
    //1:도전 2:보스 3:비밀 4:준보스 11~15 스페셜스테이지
    public const int STAGE_TYPE_NORMAL = 1;
    public const int STAGE_TYPE_BOSS = 2;
    public const int STAGE_TYPE_SECRET = 3;
    public const int STAGE_TYPE_SEMIBOSS = 4;
    /// <summary>
    /// Special stages use 11 to 15, levels 1 to 5 in order, so level can follow from the value
    /// minus 10.
    /// </summary>
    public const int STAGE_TYPE_SPECIAL_LV1 = 11;
    public const int STAGE_TYPE_SPECIAL_LV2 = 12;
    public const int STAGE_TYPE_SPECIAL_LV3 = 13;
    public const int STAGE_TYPE_SPECIAL_LV4 = 14;
    public const int STAGE_TYPE_SPECIAL_LV5 = 15;
    /// <summary>
    /// Unlimited stages follow the same pattern at 31 to 35, level being the value minus 30.
    /// </summary>
    public const int STAGE_TYPE_UNLIMIT_LV1 = 31;
    public const int STAGE_TYPE_UNLIMIT_LV2 = 32;
    public const int STAGE_TYPE_UNLIMIT_LV3 = 33;
    public const int STAGE_TYPE_UNLIMIT_LV4 = 34;
    public const int STAGE_TYPE_UNLIMIT_LV5 = 35;

    /// <summary>
    /// Colosseum and huge-boss stages lie outside both ranged blocks.
    /// </summary>
    public const int STAGE_TYPE_COLOSSEUM = 21;
    public const int STAGE_TYPE_HUGOBOSS = 99;

    //fieldType
    //1:일반 2:일일 3:스페셜 4:무한 5: 극한
    public const int FIELD_TYPE_NORMAL   = 1;
    public const int FIELD_TYPE_DAILY    = 2;
    public const int FIELD_TYPE_SPECIAL  = 3;
    public const int FIELD_TYPE_UNLIMITE = 4;
    public const int FIELD_TYPE_EXTREME = 5;

    //itemType
    public const int ITEM_TYPE_BATTLE_PASSIVE   = 1;
    public const int ITEM_TYPE_BATTLE_NORMAL    = 2;
    public const int ITEM_TYPE_STAT_UPGRADE     = 3;
    public const int ITEM_TYPE_MER_UPGRADE      = 4;
    public const int ITEM_TYPE_NORMAL           = 6;
    public const int ITEM_TYPE_RANDOMBOX        = 7;
    public const int ITEM_TYPE_BUNDLEBOX        = 8;
    public const int ITEM_TYPE_STAR             = 9;
    public const int ITEM_TYPE_HONOR            = 10;
    public const int ITEM_TYPE_AP               = 11;
    public const int ITEM_TYPE_LP               = 12;
    /// <summary>
    /// Coupon codes sit inside the item-type numbering, and 13 and 19 are not used.
    /// </summary>
    public const int ITEM_COUPON_HONOR          = 14;
    public const int ITEM_COUPON_STAR           = 15;
    public const int ITEM_TYPE_GOLD_BOX         = 16;
    public const int ITEM_TYPE_HERO_EXP         = 17;
    public const int ITEM_TYPE_MER_BOX          = 18;
    public const int	ITEM_TYPE_STAR_BOX       = 20; // 강화석 상자
    public const int	ITEM_TYPE_POINT         = 21; // 포인트
    public const int ITEM_TYPE_LB               = 22; // 청정한 마법 구슬
    public const int ITEM_TYPE_LB_SCROLL        = 23; // 청정한 마법 스크롤
    public const int ITEM_TYPE_FOR_BOSS         = 24; // 보스용 아이템
    /// <summary>
    /// These two are specific mercenary coupon ids, not item types.
    /// </summary>
    public const int MER_COUPON_HONOR = 10701;
    public const int MER_COUPON_STAR = 10702;

    //battleType
    public const int BATTLE_TYPE_ATTACK     = 1;
    public const int BATTLE_TYPE_DEFENCE    = 2;
    public const int BATTLE_TYPE_RECOVARY 	= 3;
    public const int BATTLE_TYPE_SUPPORT 	= 4;
    public const int BATTLE_TYPE_SPECIAL 	= 5;

    //skillWho - 누구에게 쓸 스킬인가
    public const int SKILL_WHO_ENEMY    = 1;    //적에게(공격)
    public const int SKILL_WHO_SELF     = 2;    //나에게(힐등)
    public const int SKILL_WHO_OUR      = 3;    //아군에게(아군에게 버프)
    public const int SKILL_WHO_EVERY    = 4;   //모두에게 (희생정신)

    //이쪽은 죽은캐릭 대상으로 스킬쓰는 경우만..!!
    public const int SKILL_WHO_ENEMY_DEAD   = 11;   //적(살아있는 캐릭터)에게 쓰는 스킬
    public const int SKILL_WHO_SELF_DEAD    = 12;   //[중요-부활계열] 죽은 나에게 쓰는 스킬
    public const int SKILL_WHO_OUR_DEAD     = 13;   //[중요-부활계열] 죽은 아군에게 쓰는 스킬
    public const int SKILL_WHO_EVERY_DEAD   = 14;   //[중요-부활계열] 죽은 모두에게 쓰는 스킬 

    //attackRange - 공격범위
    public const int ATTACK_RNAGE_SINGLE    = 1;    //단일
    /// <summary>
    /// Vertical and horizontal ranges are used only by the server; the client does not apply them.
    /// </summary>
    public const int ATTACK_RNAGE_VERTICAL  = 2;    //세로(주의:서버만 쓰는 타입 클라에서는 해당없음)
    public const int ATTACK_RNAGE_HORIZN    = 3;    //가로(주의:서버만 쓰는 타입 클라에서는 해당없음)
    public const int ATTACK_RNAGE_EVERY     = 4;    //전체
    public const int ATTACK_RANGE_FRONT_LINE = 5;   //앞쪽 3
    public const int ATTACK_RANGE_BACK_LINE = 6;    //뒷쪽 3
    public const int ATTACK_RANGE_MY_VERTICAL = 7;  //나와 상하단
    public const int ATTACK_RANGE_RANDOM_SINGLE = 8;//랜덤 단일

    //skillType - 기본 공격/스킬공격(active) or 자동스킬(patssive) or 특수(special)
    public const int SKILL_TYPE_ACTIVE  = 1;
    public const int SKILL_TYPE_PASSIVE = 2;
    public const int SKILL_TYPE_SPECIAL = 3;

    //skillCat - 스킬이 유일하게 1회만 발동하고 사라질지, 3턴을 지속적으로 쓰는지, 발동하는 동안 계속 유지인지
    public const int SKILL_CAT_TURNLIMIT    = 1;   //1회만 사용하고 사라짐
    public const int SKILL_CAT_UNLIMIT      = 2;   //무한
    public const int SKILL_CAT_RATE         = 3;   //확률에 따라서 사용

    /// <summary>
    /// Huge boss is 0, unlike most sets here that start at 1.
    /// </summary>
    public const int BOSS_TYPE_HUGEBOSS = 0;
    public const int BOSS_TYPE_NORMAL   = 1;
    public const int BOSS_TYPE_LEADER   = 2;
    public const int BOSS_TYPE_NONEBATTLE   = 3;

    //상점아이템
    //EN_ITEMPRODUCT CODE
    public const int ITEMPRODUCT_STAR   = 1;
    public const int ITEMPRODUCT_GOLD   = 2;
    public const int ITEMPRODUCT_HERO   = 3;
    public const int ITEMPRODUCT_ITEM   = 4;
    public const int ITEMPRODUCT_GACHA  = 5;
    public const int ITEMPRODUCT_NONE   = 6;
    public const int ITEMPRODUCT_AP     = 7;
    public const int ITEMPRODUCT_GOLD_BOX   = 8;

    //skill ai
    public const int SKILL_AI_TYPE_HEAL     = 1;    //힐계열
    public const int SKILL_AI_TYPE_REVIVAL  = 2;    //부활계열
    public const int SKILL_AI_TYPE_DEBUFFCANCEL = 3;    //[디버프 계열] 디버프캔슬
    public const int SKILL_AI_TYPE_BUFF     = 4;        //[중요-버프 계열] 버프를 죽은사람 빼고 딱1번만 건다.
    public const int SKILL_AI_TYPE_BUFFCANCEL = 5;  //[버프계열] 버프캔슬
    public const int SKILL_AI_TYPE_ATTACK   = 6;    //일반 공격 계열

    /// <summary>
    /// World types are spaced apart: 0 normal, 99 tutorial, 100 extreme, 200 special.
    /// </summary>
    public const int WORLD_TYPE_NORMAL      = 0;
    public const int WORLD_TYPE_EXTREME     = 100;
    public const int WORLD_TYPE_SPECIAL     = 200;
    public const int WORLD_TYPE_TUTORIAL    = 99;

    //mer evoType
    public const int MER_EVO_TYPE_CANT          = 0;
    public const int MER_EVO_TYPE_NORMAL        = 1;
    public const int MER_EVO_TYPE_SELF          = 2; //자기 자신으로만 진화 가능

    /// <summary>
    /// Values 95 and 96 mark mercenaries usable only for skill-up or only for evolution.
    /// </summary>
    public const int MER_ONLY_SKILLUP   = 95;
    public const int MER_ONLY_EVOLUTION = 96;

    /// <summary>
    /// Stage number at which line ranking opens.
    /// </summary>
    public const int LINE_RANK_MAX_STAGE_NO = 40609; //라인랭킹 오픈 스테이지 번호
}
