using UnityEngine;

/// <summary>
/// Preview of what an item would add to a stat row, shown next to that row's total.
/// </summary>
public class HeroPlusStat : MonoBehaviour
{
	public UILabel txtPlus;

	/// <summary>
	/// Hidden when the item gives nothing to the stat; otherwise it is lined up with the row of
	/// stat.
	/// </summary>
	public void SetData(int value, StatNumber4 stat)
	{
		gameObject.SetActive(value != 0);
		if (value == 0) {
			return;
		}
		txtPlus.text = value > 0 ? "(+" + value + ")" : "(" + value + ")";
		transform.position = new Vector3(transform.position.x, stat.transform.position.y, transform.position.z);
	}
}
