/// <summary>
/// 스킬 레벨업당 증가량 (skillUp 테이블)
/// </summary>
public class DataFormSkillUp {
	public int skillInfoNo;
	public int p_dmg;
	public int h_dmg;
	public int add1_rate;
	public int add1_value;
	public int add1_turn;
	public int add2_rate;
	public int add2_value;
	public int add2_turn;
}
