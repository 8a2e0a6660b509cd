using UnityEngine;

/// <summary>
/// One chat channel tab. mTabState is the Chat.TapState value of the tab; a tap sends OnSelectTab
/// with this object to the chat window, which marks the current tab through SetSelect.
/// </summary>
public class ChannelButton : MonoBehaviour
{
	public int mTabState;
	public UISprite bg;
	public UILabel txtName;
	public string selectedSprite = "chat_btn_tab_up";
	public string normalSprite = "chat_btn_tab_dis";

	public void SetSelect(bool select)
	{
		if (bg != null)
			bg.spriteName = select ? selectedSprite : normalSprite;
		if (txtName != null)
			txtName.color = select ? Color.white : Color.gray;
	}
}
