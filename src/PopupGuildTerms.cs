/*
 * Shows guild terms text downloaded from Patcher's URL root and enables the confirm button only
 * while the checkbox is ticked. Confirming calls GuildManager.OnCreateGuild and closes the popup.
 * Back-key and popup-stack handling follow the create popup.
 */
using System.Collections;
using UnityEngine;
using LitJson;

public class PopupGuildTerms : PopupBase
{
	GuildManager main;
	public UIImageButton btnconfirm;
	public UISprite btnCheckBg;
	public UILabel txtTerm;
	
	private bool isChecked;

	public static PopupGuildTerms Show(GuildManager _main)
	{
		GameObject _camera = GameObject.Find("Camera");
		GameObject _popup = NGUITools.AddChild(_camera, Resources.Load("UI/popup_guild_terms") as GameObject);
		PopupGuildTerms	popup = _popup.GetComponent<PopupGuildTerms>();

		
		popup.SetData(_main);
		
		return popup;
	}

	public void SetData(GuildManager _main)
	{
		SetBase(this);
		main = _main;
		
		// Confirm starts disabled with the box unticked, so each opening needs a new tick.
		btnconfirm.isEnabled = false;
		isChecked = false;

		StartCoroutine(ShowTerm(Patcher.mUrlRoot + "event/guild/guildterms_jp.txt"));
	}

	private IEnumerator ShowTerm(string url)
	{
		Debug.Log("ShowTerm Url:" + url);

		ScreenLock.Instance.Lock();
		WWW www = new WWW(url);

		// The screen stays locked during the download. On error the text is left as it was and
		// only the lock is released.
		yield return www;

		//없으면 리턴
		if (www.error != null)
		{
			Debug.Log("ShowTerm error" + www.error);
			ScreenLock.Instance.UnLock();
			yield break;
		}

		txtTerm.text = www.text;

		NGUITools.AddWidgetCollider( txtTerm.gameObject );

		ScreenLock.Instance.UnLock();
	}

	private void OnCheck()
	{
		// Each click flips the state, and the sprite and the confirm button follow it.
		isChecked = !isChecked;


		if (isChecked == true)
		{
			btnCheckBg.spriteName = "mer_ui_checkbox_check";
			btnconfirm.isEnabled = true;
		}
		else
		{
			btnCheckBg.spriteName = "mer_ui_checkbox_up";
			btnconfirm.isEnabled = false;
		}
	}

	private void OnCancel()
	{
		ClosePopup();
	}

	private void OnMakeGuild()
	{
		// OnCreateGuild runs before this popup closes.
		main.OnCreateGuild();
		ClosePopup();
	}

	void Update()
	{
		ScreenLock.PushPopupStack( this );
		if ( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
		{	
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey		= true;

			OnCancel();
		}
	}
	
	void OnDisable()
	{
		ProcPopupStack( this );
	}
}
