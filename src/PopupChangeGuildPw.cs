/*
 * Takes a new guild password twice, checks it locally and sends it hashed. ResultChangePw unlocks
 * the screen, turns the reply into a message and closes the popup only on success. The guild given
 * to Show supplies only the guild number for the request.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Lets the guild master set a new guild password (command 50130). As for the other guild
/// password requests, only its SHA-256 is sent.
/// </summary>
public class PopupChangeGuildPw : PopupBase
{
	public UIInput txtPWNew1;
	public UIInput txtPWNew2;

	private GuildInfo _guild;

	public static PopupChangeGuildPw Show(GuildInfo guild)
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/popup_change_guildpw") as GameObject);
		PopupChangeGuildPw root = popup.GetComponent<PopupChangeGuildPw>();
		root.SetData(guild);

		return root;
	}

	public void SetData(GuildInfo guild)
	{
		SetBase(this);
		_guild = guild;
	}

	public void OkClick()
	{
		if (isClosed)
			return;

		string newpw1 = txtPWNew1.text;
		string newpw2 = txtPWNew2.text;

		// Fields still showing their placeholder count as empty; at least 4 characters are needed.
		if (newpw1.Length < 4 || newpw1 == txtPWNew1.defaultText ||
		    newpw2.Length < 4 || newpw2 == txtPWNew2.defaultText)
		{
			Popup.Show(DataString.Get("GUILD_PASSWORD_INPUT"));
			return;
		}

		// Compared only after both entries pass the length check, so a short pair reports the
		// input message, not the mismatch.
		if (newpw1 != newpw2)
		{
			Popup.Show(DataString.Get("PASSWORD_NOT_SAME"));
			return;
		}

		SendChangePw(newpw1);
	}

	void SendChangePw(string newPw)
	{
		JsonWriter jw = NetUtil.GetDefaultJsonWriter(50130);
		jw.WritePropertyName("guild_no");
		jw.Write(_guild.No);
		jw.WritePropertyName("pwd");
		// The hash is taken from newpw1 alone, which equals newpw2 by this point.
		jw.Write(PopupChangePw.SetSha256(newPw));
		jw.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultChangePw", "ShowMessageRetryIgnore", true);
	}

	void ResultChangePw(Result res)
	{
		ScreenLock.Instance.UnLock();

		int status = (int)res.output["status"];
		// 403 is handled before the general error path and shows the not-master message instead of
		// the generic network error.
		if (status == 403)
		{
			Popup.Show(DataString.Get("E_CHANGE_GUILDPW_MASTER_NOT"));
			return;
		}
		if (status != NetError.GLOBAL_SUCCESS)
		{
			if (!NetErrorManager.CheckCommonError(status))
				Popup.Show(DataString.Get("NET_ERROR") + " ResultChangeGuildPw  " + status.ToString());
			return;
		}

		// Success shows the changed notice and closes; unlike the message change, no guild field
		// is updated here.
		Popup.Show(DataString.Get("PASSWORD_CHANGED"));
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
