using UnityEngine;
using ZALLEREX;

/// <summary>
/// Offer on the battle result to tell LINE friends about a caught mercenary (type 1) or a hero
/// level-up (type 0). The result screen places it; boasting is left to the result screen, and
/// guests only get the close button.
/// </summary>
public class PopupBoast : MonoBehaviour
{
	public UILabel txtMsg;
	public UISprite[] faces = new UISprite[2];
	UISprite face;
	public GameObject goMer;
	public GameObject btnBoast;

	private BattleResultMain _main;
	private int _type;
	private MercenaryInfo _mer;
	private bool _isClosed = false;

	public void SetData(BattleResultMain main, string msg, int type, MercenaryInfo mer)
	{
		_main = main;
		_type = type;
		_mer = mer;

		txtMsg.text = msg;
		btnBoast.SetActive(!GameInfo.Instance.IsGuestLogin());

		if (_type == 1 && _mer != null)
		{
			goMer.SetActive(true);
			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			thumbnailLoader.setFaceIcon(faces, ref face, _mer.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = _mer.mForm.avaid;
		}
		else
		{
			goMer.SetActive(false);
		}
	}

	void OnBoast()
	{
		if (_isClosed)
			return;

		if (_type == 1)
			_main.OnBoastCapMer(_mer);
		else
			_main.OnBoastHeroLv();

		Close();
	}

	void OnClose()
	{
		if (_isClosed)
			return;
		Close();
	}

	void Close()
	{
		_isClosed = true;
		Destroy(gameObject);
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
		{
			GameInfo.Instance.PressedEscapeKey();
			OnClose();
		}
	}

	void OnDisable()
	{
		ScreenLock.PushPopupStack(this);
		if (ScreenLock.IsTopPopup(this))
		{
			ScreenLock.ErasePopupStack(this);
			ScreenLock._isBackKeyObject = null;
		}
	}
}
