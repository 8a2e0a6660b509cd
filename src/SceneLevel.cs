/*
 * Scene names as string constants. Each value must match a scene name in the build, because
 * Application.LoadLevel looks scenes up by name.
 */
using UnityEngine;

public class SceneLevel
{
    public const string LOGO = "0_logo";
    public const string INTRO = "intro";
    public const string LOADING = "loading";
    public const string REGISTER = "register";
    public const string VILLAGE = "village";
    public const string BATTLE_PLACEMENT = "battlePlacement";
    public const string BATTLE_RESULT = "battleResult";
    public const string BATTLE_CLS_RESULT = "colosseumResult";
    public const string BATTLE_MAIN = "battleMain";
    /// <summary>
    /// Some of these values appear as literal cases in SceneLoader.Start, such as battleItemShop
    /// and heroSelect. Renaming a value here means changing that case too, or the scene loses its
    /// shop preload and takes the plain delayed load.
    /// </summary>
    public const string BATTLE_ITEMSHOP = "battleItemShop";
    public const string HERO_SELECT = "heroSelect";
    public const string MER_SHOP = "MerShop";
    public const string INN = "inn";
    public const string ECOLSHOP = "EcolShop";
    public const string FIELD = "Field";
    public const string COLOSSEUM = "colosseum";
    public const string BOSS_RAID = "bossRaid";
    public const string BOSS_CHALLENGE = "bossRaid_challenge";
    public const string BOSS_RAID_RESULT = "bossRaidResult";
    public const string ACHIEVE = "achieve";
    public const string QUEST = "quest";
    public const string BJ_CLAN = "BJClan";
    public const string MESSAGE = "message";
    public const string FRIEND = "Friend";
    public const string INTRO_STORY = "introStory";
    public const string MON_BOOK = "MonBook";
    public const string GUILD = "guild";
    public const string MAKE_GUILD = "makeGuild";
}
