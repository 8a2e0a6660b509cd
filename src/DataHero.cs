/*
 * Keeps heroes both by heroInfoNo for lookups and in insertion order for herolist; Add and Format
 * change both stores together.
 */
using System.Collections.Generic;

/// <summary>
/// 영웅 정보 (hero_info)
/// </summary>
public class DataHero {
	public Dictionary<int, DataFormHero> list = new Dictionary<int, DataFormHero>();
	/// <summary>
	/// The same heroes as list, in table order.
	/// </summary>
	public List<DataFormHero> array = new List<DataFormHero>();

	public bool Add(DataFormHero form)
	{
		// A repeated number is refused before either store is touched, so the list gets no
		// duplicate.
		if (list.ContainsKey(form.heroInfoNo)) {
			return false;
		}
		list.Add(form.heroInfoNo, form);
		array.Add(form);
		return true;
	}

	public IEnumerable<DataFormHero> herolist {
		get { return array; }
	}

	public DataFormHero GetHero(int heroInfoNo)
	{
		if (!list.ContainsKey(heroInfoNo)) {
			return null;
		}
		return list[heroInfoNo];
	}

	public bool IsHero(int heroInfoNo)
	{
		return list.ContainsKey(heroInfoNo);
	}

	public void Format() {
		list = new Dictionary<int, DataFormHero>();
		array = new List<DataFormHero>();
	}
}
