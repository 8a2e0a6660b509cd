/*
 * Hides itself and its popup on Awake and presets the two inputs to 0 and 10.
 */
using UnityEngine;

public class TestObject : MonoBehaviour {

	public GameObject popupOjb;

	public UIPopupList popupList;

	public UIInput inputDataNo;
	public UIInput inputDataCount;

	void Awake()
	{
		this.gameObject.SetActive(false);
		popupOjb.SetActive(false);
		inputDataNo.text = "0";
		inputDataCount.text = "10";
	}
}
