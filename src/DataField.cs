/*
 * Holds field records keyed by fieldInfoNo, together with four integer limits that are stored as
 * SecInt and exposed as int properties.
 */
using System.Collections.Generic;
using System.Linq;

public class DataField : IEcolData {
	public Dictionary<int, DataFormField> list = new Dictionary<int, DataFormField>();

	SecInt _dayCountLimit = 0;
	SecInt _joinCount = 0;
	SecInt _timeLimit = 0;
	SecInt _extendCnt = 0;

	public DataField() {
	}

	/// <summary>
	/// The first record for a key wins: a duplicate fieldInfoNo is rejected with false, and the
	/// stored record stays as it was.
	/// </summary>
	public bool Add(DataFormField form) {
		if (list.ContainsKey(form.fieldInfoNo)) {
			return false;
		}
		list.Add(form.fieldInfoNo, form);

		return true;

	}


	/// <summary>
	/// Returns null instead of throwing when the key is absent.
	/// </summary>
	public DataFormField Get(int fieldInfoNo) {
		if (!list.ContainsKey(fieldInfoNo)) {
			return null;
		}

		return list[fieldInfoNo];
	}

	public void Format() {
		list = new Dictionary<int,DataFormField>();
	}

	public int dayCountLimit {
		get { return _dayCountLimit; }
		set { _dayCountLimit = value; }
	}

	public int joinCount {
		get { return _joinCount; }
		set { _joinCount = value; }
	}

	public int timeLimit {
		get { return _timeLimit; }
		set { _timeLimit = value; }
	}

	public int extendCnt {
		get { return _extendCnt; }
		set { _extendCnt = value; }
	}

	/// <summary>
	/// Both overloads build new lists, so callers can change them without touching the dictionary.
	/// The order follows dictionary enumeration.
	/// </summary>
	public List<DataFormField> GetFields(int worldNo) {
		return list.Values.Where(f => f.worldNo == worldNo).ToList();
	}

	public List<DataFormField> GetFields() {
		List<DataFormField> ret = new List<DataFormField>();

		foreach (KeyValuePair<int, DataFormField> pair in list) {
			ret.Add(pair.Value);
		}

		return ret;
	}
}
