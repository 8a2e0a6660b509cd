using UnityEngine;

/// <summary>
/// One stat row: the total, with the part from items and the part from limit breaks shown beside
/// it when they are not 0.
/// </summary>
public class StatNumber4 : MonoBehaviour
{
	public UILabel txtValue;
	public UILabel txtAdd;
	public UILabel txtLB;

	public void SetValue(int value, int add, int lb)
	{
		txtValue.text = (value + add + lb).ToString();
		SetPart(txtAdd, add);
		SetPart(txtLB, lb);
	}

	private void SetPart(UILabel label, int value)
	{
		if (label == null) {
			return;
		}
		label.gameObject.SetActive(value != 0);
		label.text = value > 0 ? "+" + value : value.ToString();
	}
}
