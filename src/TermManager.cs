/*
 * Terms panel. Show sets both texts and clears both checkboxes. Done calls onDone and hides the
 * panel only when both boxes are checked; otherwise it shows a reminder popup.
 */
using UnityEngine;

public class TermManager : MonoBehaviour {
	public delegate void OnDone();
	public OnDone onDone;

	public UICheckbox check1;
	public UICheckbox check2;	
	public UILabel term1;
	public UILabel term2;

	public void Show( string txt1, string txt2) {
		term1.text = txt1;
		term2.text = txt2;

		check1.isChecked = false;
		check2.isChecked = false;
	}

	void Done() {
		if( !check1.isChecked || !check2.isChecked) {
			Popup.Show( DataString.Get("DO_CHECK_TERM"));
			return;
		}

		if( onDone != null) onDone();
		gameObject.SetActive(false);
	}

}
