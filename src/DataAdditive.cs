using System.Collections.Generic;

/// <summary>
/// 상태효과(Additive) 이름과 설명. 설명 문자열의 <>VALUE<>, <>TURN<>, <>RATE<>에 수치를 넣어 보여준다.
/// </summary>
public class DataAdditive {
	Dictionary<int, DataFormAdditive> list = new Dictionary<int, DataFormAdditive>();

	public bool Add(DataFormAdditive form)
	{
		if (list.ContainsKey(form.add_no)) {
			return false;
		}
		list.Add(form.add_no, form);
		return true;
	}

	public DataFormAdditive Get(int addNo)
	{
		if (!list.ContainsKey(addNo)) {
			return null;
		}
		return list[addNo];
	}

	public void Format() {
		list = new Dictionary<int, DataFormAdditive>();
	}

	/// <summary>
	/// Stage property effects: no turn limit (-1) and always applied (100%).
	/// </summary>
	public string GetAdditiveDesc(int addNo, int value)
	{
		return GetAdditiveDesc(addNo, value, -1, 100);
	}

	public string GetAdditiveDesc(int addNo, int value, int turn, int rate)
	{
		return MakeDesc(addNo, value.ToString(), turn.ToString(), rate.ToString());
	}

	/// <summary>
	/// Shows each value with its change after the skill level-up, e.g. value 10 and upValue 15 give
	/// "10(+5)"; an unchanged value shows alone.
	/// </summary>
	public string GetAdditiveDesc(int addNo, int value, int turn, int rate, int upValue, int upTurn, int upRate)
	{
		return MakeDesc(addNo, GetUpString(value, upValue), GetUpString(turn, upTurn), GetUpString(rate, upRate));
	}

	string MakeDesc(int addNo, string value, string turn, string rate)
	{
		DataFormAdditive form = Get(addNo);
		if (form == null || form.desc == null) {
			return string.Empty;
		}

		string desc = form.desc;
		desc = desc.Replace("<>VALUE<>", value);
		desc = desc.Replace("<>TURN<>", turn);
		return desc.Replace("<>RATE<>", rate);
	}

	string GetUpString(int now, int up)
	{
		int diff = up - now;
		if (diff == 0) {
			return now.ToString();
		}
		return now + "(" + diff.ToString("+0;-0") + ")";
	}
}
