/*
 * Edits and submits a guild's message. SetData fills the input from the guild. OkClick cleans and
 * checks the text, and SendChangeMsg posts it with the screen locked. ResultChangeMsg unlocks the
 * screen and, on success, copies the sent text into the guild before closing. The text passes
 * through _message, which holds what was sent until the reply arrives.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Lets the guild leaders change the guild message (command 50120). On success the guild's
/// mMessage is updated before the popup closes, so the closed callback can show it.
/// </summary>
public class PopupChangeGuildMsg : PopupBase
{
	private const int MAX_LENGTH = 60;

	public UIInput txtMessage;

	private GuildInfo _guild;
	private string _message;

	public static PopupChangeGuildMsg Show(GuildInfo guild)
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/popup_change_guildmsg") as GameObject);
		PopupChangeGuildMsg root = popup.GetComponent<PopupChangeGuildMsg>();
		root.SetData(guild);

		return root;
	}

	public void SetData(GuildInfo guild)
	{
		SetBase(this);
		_guild = guild;
		txtMessage.text = _guild.mMessage;
	}

	public void OkClick()
	{
		if (isClosed)
			return;

		string msg = txtMessage.text;
		// The untouched placeholder counts as an empty message.
		if (msg == txtMessage.defaultText)
			msg = string.Empty;

		// Longer text is cut rather than refused: a 75-character entry is sent as its first 60
		// characters, and the bad-word check runs on the cut text.
		if (msg.Length > MAX_LENGTH)
			msg = msg.Substring(0, MAX_LENGTH);

		if (DataBadWord.hasBadWord(msg))
		{
			Popup.Show(DataString.Get("BAD_WORD"), Popup.Type.OK);
			return;
		}

		SendChangeMsg(msg);
	}

	void SendChangeMsg(string msg)
	{
		// Kept for ResultChangeMsg, which writes it into the guild only after the server accepts
		// it.
		_message = msg;

		JsonWriter jw = NetUtil.GetDefaultJsonWriter(50120);
		jw.WritePropertyName("guild_no");
		jw.Write(_guild.No);
		jw.WritePropertyName("message");
		jw.Write(msg);
		jw.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultChangeMsg", "ShowMessageRetryIgnore", true);
	}

	void ResultChangeMsg(Result res)
	{
		// Unlocked before any status check, so every return below leaves the screen usable.
		ScreenLock.Instance.UnLock();

		int status = (int)res.output["status"];
		if (status != NetError.GLOBAL_SUCCESS)
		{
			if (!NetErrorManager.CheckCommonError(status))
				Popup.Show(DataString.Get("NET_ERROR") + " ResultChangeMsg  " + status.ToString());
			return;
		}

		_guild.mMessage = _message;
		ClosePopup();
	}

	void OnCancel()
	{
		ClosePopup();
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			OnCancel();
		}
	}

	void OnDisable()
	{
		ProcPopupStack(this);
	}
}
