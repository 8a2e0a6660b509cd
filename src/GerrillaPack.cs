/*
 * Popup for a purchasable pack. Show creates the Panel_gerrillaPack prefab under the object named
 * Camera and stores title, image URL and type for Start to apply. Start places the popup at z
 * -101, sets the title and downloads the image, and the texture appears only if the download
 * succeeds. OK runs OnConfirm. Closing by back key stores the current Unix time in PlayerPrefs for
 * the three gerrilla types, then destroys the popup. Update and OnDisable use ScreenLock's popup
 * stack so the back key acts only on the topmost popup.
 */
using UnityEngine;
using System.Collections;

public class GerrillaPack : MonoBehaviour {
    public enum Type{
        _STARTER_PACK=1,
        _BOOSTER_PACK=2,
        _GERRILLA_PACK_4=3,
		_GERRILLA_PACK_5=4,
		_GERRILLA_PACK_6=5
    }
    public delegate void ResultHandler();

    #region Values
    [HideInInspector] public SceneManager main;
    public UILabel _titleLabel;
    public UIPanel mPanel;
    public UITexture _textureContext;
    
    private string _imgURL;
    private string _title;
    public UILabel _priceLabel;
    [HideInInspector] public ResultHandler OnConfirm;
    public UICheckbox _checkBox;
    private Type _type;
    #endregion


    #region Main
    void Start() {
        transform.localPosition = new Vector3(0f, 0f, -101f);
        transform.localScale = Vector3.one;
        if (_title != null) {
            _titleLabel.text = _title;
        }
        
        StartCoroutine(LoadImage(_imgURL));
    }

    /// <summary>
    /// Fades alpha to 0 over 0.2 seconds, then destroys the popup once the fade has had time to
    /// finish.
    /// </summary>
    IEnumerator Destroy() {
        float duration = 0.2f;
        TweenAlpha.Begin(gameObject, duration, 0f);

        yield return new WaitForSeconds(duration);

        DestroyObject(gameObject);

    }

    /// <summary>
    /// The fields are set right after instantiation, before Start runs, so Start sees them.
    /// </summary>
    public static GerrillaPack Show(string title, string imgURL, Type type, int price) {
        GameObject camera = GameObject.Find("Camera");
		GameObject obj = NGUITools.AddChild (camera, Resources.Load ("UI/Panel_gerrillaPack") as GameObject);
        obj.GetComponent<GerrillaPack>()._title = title;
        obj.GetComponent<GerrillaPack>()._imgURL = imgURL;
        obj.GetComponent<GerrillaPack>()._type = type;
		return obj.GetComponent<GerrillaPack>();
    }

    /// <summary>
    /// Uses the starter pack type.
    /// </summary>
    public static GerrillaPack Show(string title, string imgURL, int price) {
        return Show(title, imgURL, Type._STARTER_PACK, price);
    }

    void ShowCheckLabel()
    {
        if (!_checkBox.gameObject.activeSelf)
        {
            _checkBox.gameObject.SetActive(true);
        }
    }
    void HideCheckLabel()
    {
        if (_checkBox.gameObject.activeSelf)
        {
            _checkBox.gameObject.SetActive(false);
        }
    }

    public void OkClick() {
        Debug.Log("PopupStartPack Onclick@@@@@");
        
        if (OnConfirm != null) {
            OnConfirm();
        }
    }
    
    private void clickClose()
    {
        // Only the three gerrilla types have a PlayerPrefs key; starter and booster packs store
        // nothing.
        int timeStamp = GameInfo.Instance.GetCurrentUnixTime();


        string strKey = null;
        switch (_type)
        {
            case Type._GERRILLA_PACK_4:
            strKey = PlayerPrefsString.GetGerrilla4();
            break;
            case Type._GERRILLA_PACK_5:
            strKey = PlayerPrefsString.GetGerrilla5();
            break;
            case Type._GERRILLA_PACK_6:
            strKey = PlayerPrefsString.GetGerrilla6();
            break;
        }
        if (strKey != null)
        {
            PlayerPrefs.SetInt(strKey, timeStamp);
        }
		DestroyObject(gameObject);
    }    
    IEnumerator LoadImage(string url) {
        WWW www = new WWW(url);
        yield return www;

        // On a failed download the texture object stays as the prefab left it.
        if (www.error != null) {
            yield break;
        }

        _textureContext.mainTexture = www.texture;
        _textureContext.MakePixelPerfect();
        _textureContext.gameObject.SetActive(true);
    }

	private void Update ()
	{
	    ScreenLock.PushPopupStack(this);
		// The back key closes this popup only if it is on top and the screen is not image-locked;
		// the flags mark this popup as the one that consumed the key.
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
        {
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
            Debug.Log("\n DiCE BackKey");
            clickClose();
        }
	}

    void OnDisable()
	{
        // If this popup is on top, it is removed from the stack and the back-key owner is cleared.
        ScreenLock.PushPopupStack(this);
		if(ScreenLock.IsTopPopup(this))
		{
			ScreenLock.ErasePopupStack(this);
			ScreenLock._isBackKeyObject = null;
		}
	}
    #endregion
}
