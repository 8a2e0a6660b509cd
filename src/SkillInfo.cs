/// <summary>
/// A skill of a hero or mercenary at a level. The form holds the level 1 values; damage and the
/// two added effects grow by the skillUp row of the skill for every level above 1.
/// </summary>
public class SkillInfo
{
	private int _heroSkillNo = -1;	// hero_skill_no, -1 while the hero does not own the skill
	private int _slot = -1;
	private int _skillInfoNo;
	private int _heroInfoNo = -1;
	private int _heroNo = -1;
	private SecInt _level = 1;
	private DataFormSkill _form;

	/// <summary>
	/// Actors always let the AI use a skill of an AI type; type 0 is left to the player.
	/// </summary>
	public bool isAiEnabled
	{
		get { return _form != null && _form.aiType > 0; }
	}

	public SkillInfo(int skillInfoNo)
	{
		_skillInfoNo = skillInfoNo;
		_form = GameData.Instance.mSkills.Get(skillInfoNo);
	}

	public SkillInfo(int heroSkillNo, int slot, int skillInfoNo, int heroInfoNo, int heroNo)
		: this(skillInfoNo)
	{
		_heroSkillNo = heroSkillNo;
		_slot = slot;
		_heroInfoNo = heroInfoNo;
		_heroNo = heroNo;
		// A skill the hero has not bought yet (hero_skill_no -1) stays at level 0.
		if (heroSkillNo < 0) {
			_level = 0;
		}
	}

	public DataFormSkill mForm
	{
		get { return _form; }
	}

	public int mSkillInfoNo
	{
		get { return _skillInfoNo; }
	}

	/// <summary>
	/// Hero skills: 0-4 active, 5-9 passive, 10-12 special. In battle the actor's skills are
	/// numbered 0 upward.
	/// </summary>
	public int mSlot
	{
		get { return _slot; }
	}

	/// <summary>
	/// 0 = not owned yet.
	/// </summary>
	public int mLevel
	{
		get { return _level; }
		set { _level = value; }
	}

	public int p_dmg { get { return _form.p_dmg + GetUp(u => u.p_dmg); } }
	public int h_dmg { get { return _form.h_dmg + GetUp(u => u.h_dmg); } }
	public int add1_rate { get { return _form.add1_rate + GetUp(u => u.add1_rate); } }
	public int add1_value { get { return _form.add1_value + GetUp(u => u.add1_value); } }
	public int add1_turn { get { return _form.add1_turn + GetUp(u => u.add1_turn); } }
	public int add2_rate { get { return _form.add2_rate + GetUp(u => u.add2_rate); } }
	public int add2_value { get { return _form.add2_value + GetUp(u => u.add2_value); } }
	public int add2_turn { get { return _form.add2_turn + GetUp(u => u.add2_turn); } }

	/// <summary>
	/// The gain of one column over level 1: e.g. p_dmg 150 with +10 a level is 180 at level 4. A
	/// skill with no skillUp row does not grow.
	/// </summary>
	private int GetUp(System.Func<DataFormSkillUp, int> column)
	{
		int steps = (int)_level - 1;
		if (steps <= 0) {
			return 0;
		}
		DataFormSkillUp up = GameData.Instance.mSkillUp.Get(_skillInfoNo);
		if (up == null) {
			return 0;
		}
		return column(up) * steps;
	}
}
