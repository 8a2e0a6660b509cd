using UnityEngine;

/// <summary>
/// Builds avatars (bare, or inside the AvatarBoneWidthUI frame with badge and marks) and the
/// names that grids sort unit slots by.
/// </summary>
public class AvatarUtil
{
	/// <summary>
	/// A bare sprite avatar under parent, facing back when isBack.
	/// </summary>
	public static IAvatar MakeAvatar(string avaid, Transform parent, bool isBack)
	{
		EAvatar avatar = NGUITools.AddChild<EAvatar>(parent.gameObject);
		avatar.name = avaid;
		avatar.isBack = isBack;
		avatar.makeAvatar(avaid);
		return avatar;
	}

	public static AvatarBone MakeAvatarWithUI(string avaid, Transform parent)
	{
		return MakeAvatarWithUI(avaid, parent, false, null);
	}

	/// <summary>
	/// The avatar inside its UI frame under parent; mer (may be null) is shown with its revival
	/// state.
	/// </summary>
	public static AvatarBone MakeAvatarWithUI(string avaid, Transform parent, bool isBack, MercenaryInfo mer)
	{
		GameObject prefab = ABManager.Instans.Get<GameObject>(ABManager.FOLDER_UI_LV1, ABManager.AVATAR_BONE_WIDTH_UI);
		GameObject go;
		if (prefab != null) {
			go = Object.Instantiate(prefab) as GameObject;
		} else {
			go = new GameObject(ABManager.AVATAR_BONE_WIDTH_UI);
		}

		AvatarBone bone = go.GetComponent<AvatarBone>();
		if (bone == null) {
			bone = go.AddComponent<AvatarBone>();
		}
		if (bone.eAvatar == null) {
			bone.eAvatar = NGUITools.AddChild<EAvatar>(go);
		}

		bone.transform.parent = parent;
		bone.transform.localScale = Vector3.one;
		bone.transform.localPosition = Vector3.zero;

		bone.eAvatar.isBack = isBack;
		bone.eAvatar.makeAvatar(avaid);
		bone.SetRivivalTime(mer);
		return bone;
	}

	// UIGrid lays its children out by name, so these names put the wanted unit first: the
	// representative mercenary, then the order asked for, then the unit number.

	public static string GetSortNameLevel(BaseStat stat)
	{
		return GetSortNameLevel(stat, -1);
	}

	/// <summary>
	/// Highest level first, then highest grade.
	/// </summary>
	public static string GetSortNameLevel(BaseStat stat, int selectedMerNo)
	{
		return MakeSortName(stat, selectedMerNo, Desc(stat.mLevel) + Desc(GetGrade(stat)));
	}

	public static string GetSortNameRare(BaseStat stat)
	{
		return GetSortNameRare(stat, -1);
	}

	/// <summary>
	/// Highest grade first, then highest level.
	/// </summary>
	public static string GetSortNameRare(BaseStat stat, int selectedMerNo)
	{
		return MakeSortName(stat, selectedMerNo, Desc(GetGrade(stat)) + Desc(stat.mLevel));
	}

	public static string GetSortNameType(BaseStat stat)
	{
		return GetSortNameType(stat, -1);
	}

	/// <summary>
	/// Battle type 1 to 5 in order, then highest level.
	/// </summary>
	public static string GetSortNameType(BaseStat stat, int selectedMerNo)
	{
		int battleType = stat is HeroInfo ? ((HeroInfo)stat).mForm.battleType : ((MercenaryInfo)stat).mForm.battleType;
		return MakeSortName(stat, selectedMerNo, battleType.ToString("00000") + Desc(stat.mLevel));
	}

	/// <summary>
	/// E.g. mercenary 35, level 12, grade 3, not selected, by level: "1_99987_99996_0000000035".
	/// </summary>
	private static string MakeSortName(BaseStat stat, int selectedMerNo, string order)
	{
		int no;
		bool selected = false;
		if (stat is MercenaryInfo) {
			no = ((MercenaryInfo)stat).mMerNo;
			selected = selectedMerNo >= 0 && no == selectedMerNo;
		} else {
			no = ((HeroInfo)stat).mHeroNo;
		}
		return (selected ? "0" : "1") + order + "_" + Mathf.Max(0, no).ToString("0000000000");
	}

	private static string Desc(int value)
	{
		return "_" + (99999 - Mathf.Clamp(value, 0, 99999)).ToString("00000");
	}

	private static int GetGrade(BaseStat stat)
	{
		if (stat is HeroInfo) {
			return ((HeroInfo)stat).mForm.grade;
		}
		return ((MercenaryInfo)stat).mForm.grade;
	}
}
