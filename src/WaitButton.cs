/*
 * Shows a wait count on a button: a positive count shows the localized "on" message with the
 * count, in one color, and enables the button, and zero or below shows the "off" message in
 * another color and disables it.
 */
using UnityEngine;

public class WaitButton : MonoBehaviour {
	public UILabel message;
	public UIButton btnwait;    
	public int waitCount;

    public void UpdateWaitCount(int cnt)
    {
        this.waitCount = cnt;
        if (waitCount > 0)
        {
            // The count is passed together with the "<>COUNT<>" token to the localized string
            // lookup.
            message.text = DataString.Get("WAIT_BUTTON_MESSAGE_ON", "<>COUNT<>", waitCount);
            message.color = new Color(0xEB / 255f, 0x37 / 255f, 0x0 / 255f, 1f);
            btnwait.isEnabled = true;
        }
        else
        {
            message.text = DataString.Get("WAIT_BUTTON_MESSAGE_OFF");
            // The Color constructor with three arguments leaves alpha at 1, matching the other
            // branch.
            message.color = new Color(0x5E / 255f, 0x33 / 255f, 0x26 / 255f);
            btnwait.isEnabled = false;
        }
    }
}
