/*
 * Passes a click to a one-shot callback, then clears it so that later clicks do nothing until a
 * new callback is assigned.
 */
using UnityEngine;

public class ChapterForm : MonoBehaviour
{
	public delegate void touchEvent( ChapterForm chapter );

	public ChapterForm.touchEvent onTouchEvent;

	public void OnClick() {
		if (this.onTouchEvent != null) {
			this.onTouchEvent(this);
		}
		this.onTouchEvent = null;
	}
}
