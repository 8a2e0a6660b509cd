/// <summary>
/// hero_info.hero_type. Only HERO rows can be picked when registering.
/// </summary>
public enum CHEROTYPE
{
	NONE = 0,
	HERO = 1,
}
