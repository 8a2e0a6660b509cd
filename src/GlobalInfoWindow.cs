/*
 * Keeps a shared header bar in step with GameInfo's user data, showing the player's AP, AP refill
 * countdown, gold, stars and honor, and handles its back, tutorial, shop and AP-charge buttons.
 * OnGUI drives the display and rewrites a label only when its cached last* value differs. AP
 * charging runs as a chain: OnApButtonClick, LoadApChargeCost, ShowApChargeMent, OnApCharge, then
 * the server reply in ResultApCharge. A screen lock taken in one step is released in the next.
 * isOuted stops a second scene load once one has begun.
 */
using UnityEngine;
using System;
using LitJson;
/// <summary>
/// Global info window.
/// 전역 정보를 보여주는 컴포넌트
/// 각종 재화와 AP 등을 보여준다.
/// 수치, 설정값 등이 변할 경우 보여지는 수치의 변화에 같이 적용된다.
/// 각 씬별 별도의 스크립트/프리팹이 필요하지 않다.
/// </summary>
[ExecuteInEditMode]
public class GlobalInfoWindow : MonoBehaviour
{
	// 입력값
    private const string NO_NAME = "global_info_type_";
    private const string NO_NAME_APTIME = "common_global_aptime_";
	
	public UILabel noAp;
	public UILabel noApMin;
	public UILabel noGold;
	public UILabel noStar;
	public UILabel noHonor;
	
    public GameObject btnBack;
    public GameObject btnTutorial;

	public bool showBackButton = true;
	public string backSceneName = string.Empty;

    public bool showTutorialBtn = false;
	
	/// <summary>
	/// Each cache starts at -1 so the first played OnGUI pass writes the labels; later passes skip
	/// unchanged values.
	/// </summary>
	private int lastTime = -1;
	private int lastGold = -1;
	private int lastStar = -1;
	private int lastAp = -1;
	private int lastHonor = -1;
	
	public SceneManager scene;
	/// <summary>
	/// Set once a scene change starts; the back and long-touch handlers return early while it is
	/// true.
	/// </summary>
	private bool isOuted = false;
	
	public bool doNotExitSelf = false;
	
	// Use this for initialization
	void Awake ()
	{
		btnBack.SetActive(showBackButton);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnGUI()
	{
		// Under ExecuteInEditMode this branch runs in the editor, keeps both buttons' active state
		// matched to the inspector flags, and skips all game data.
		if(!Application.isPlaying) 
		{
			if(btnBack != null && btnBack.activeSelf != showBackButton)
			{
				btnBack.SetActive(showBackButton);
			}
			
			if(btnTutorial != null && btnTutorial.activeSelf != showTutorialBtn)
			{
				btnTutorial.SetActive(showTutorialBtn);
			}
			
			return;
		}
		
		{
			//data pass to info window
			UserInfo uinfo = GameInfo.Instance.mUserInfo;
			if(uinfo == null)
			{
				return;
			}
			
			// Escape acts only when the back button is shown, nothing holds the screen lock, the
			// lock stack is at most one deep and no other escape event is pending.
			if(showBackButton == true && Input.GetKeyUp(KeyCode.Escape) == true && ScreenLock.Instance.isLocked() == false && ScreenLock.GetStackMax() <= 1 && GameInfo.Instance.IsEscapeEventNone())
			{
				GameObject go;
				Camera camera;
				go = GameObject.Find("Camera");
				camera = go.GetComponent<Camera>();
				
				// A ray from the "Camera" object goes through the back button's own screen point,
				// and the back action runs only if the first collider hit within 5 units is the
				// button itself, so a collider in front of it blocks Escape.
				Ray ray = camera.ViewportPointToRay(camera.WorldToViewportPoint(btnBack.transform.position));
				RaycastHit hit;
				if(Physics.Raycast(ray,out hit,5.0f) == true)
				{
					if(hit.collider.gameObject == btnBack)
					{
						OnBackButtonClick();
					}
				}
			}
			
			int timeSec = Mathf.Max(0,GameInfo.Instance.GetRemindApTime());
			if (lastTime != timeSec) 
			{
				lastTime = timeSec;
				// Seconds become mm:ss, e.g. 125 gives "02:05"; negative remaining time was
				// clamped to 0 above.
				noApMin.text = (timeSec / 60).ToString("00") + ":" + (timeSec % 60).ToString("00");
			}
			
			if (lastAp != uinfo.mAp) 
			{
				lastAp = uinfo.mAp;
				noAp.text = uinfo.mAp + "/" + uinfo.mApMax;
			}
			
			if (lastGold != uinfo.mGold) 
			{
				lastGold = uinfo.mGold;
				// The format adds thousands separators and no decimals, e.g. 1234567 gives
				// "1,234,567" and 0 gives "0".
				noGold.text = uinfo.mGold.ToString("###,##0");
			}
			
			if (lastStar != uinfo.mStar) 
			{
				lastStar = uinfo.mStar;
				noStar.text = uinfo.mStar.ToString("###,##0");
			}
			
			if(lastHonor != uinfo.mHonor)
			{
				lastHonor = uinfo.mHonor;
				noHonor.text = uinfo.mHonor.ToString("###,##0");
			}
		}
	}
	
	void enableChat() {
		ChatManager.Instance.EnableChat();
	}
	
    public void OnApButtonClick()
    {
        if (GameInfo.Instance.mUserInfo.mAp >= GameInfo.Instance.mUserInfo.mApMax)
        {
            Popup.Show(DataString.Get("AP_FULL"));
        }
        else
        {
			// Type 11 matches ItemInfo.Type.AP; owning such an item offers a choice, where OK
			// opens the shop on that type and Cancel continues to the star-paid charge.
			if (GameInfo.Instance.mUserInfo.GetItemByItemType(11) != null)
			{
				Popup popup = Popup.Show(DataString.Get("USE_AP_ITEM"),Popup.Type.OKCANCEL);
				popup.clickCancel = LoadApChargeCost;
				popup.clickOk = GoEcolShop4Ap;
			}
			else
			{
				LoadApChargeCost();
			}
        }
    }
	
	void GoEcolShop4Ap()
	{
		// The shop's static sort type is set before the load starts, and isOuted then blocks the
		// other exits.
		ZALVAZO.EcolShop.itemType4Sort = 11;
		
		isOuted = true;

		StartCoroutine(SceneChanger.LoadLevel(scene, "EcolShop"));
	}
	
	void LoadApChargeCost()
	{
		// This lock is released in ShowApChargeMent once netShopManager reports the load complete.
		ScreenLock.Instance.Lock();
		GameInfo.Instance.netShopManager.Add(107);
		GameInfo.Instance.netShopManager.loadComplete = ShowApChargeMent;
		GameInfo.Instance.netShopManager.Load();
	}
	

    void LongTouch()
    {
        if (scene == null || isOuted == true)
        {
            return;
        }
        isOuted = true;

        if (doNotExitSelf == true)
        {
            scene.gameObject.SendMessage("GoToViliage");
            return;
        }

        // 마을로 복귀
        StartCoroutine(SceneChanger.LoadLevel(scene, "village"));
    }

    void OnBackButtonClick()
    {
        // An empty backSceneName turns the back action off entirely.
        if (backSceneName == string.Empty)
        {
            return;
        }

        if (scene == null || isOuted == true)
        {
            return;
        }

        if (doNotExitSelf == true)
        {
            scene.gameObject.SendMessage("GoToViliage");
            return;
        }

		if(ATManager.getInstance().IsTutorialMode() == true)
		{
			ATManager.getInstance().ShowSubContent();
		}

        isOuted = true;


        StartCoroutine(SceneChanger.LoadLevel(scene, backSceneName));
    }

    void OnTutorialClick(GameObject go)
    {
        scene.SendMessage("ShowTutorial");
    }

    void ShowApChargeMent()
    {
        ScreenLock.Instance.UnLock();
        Popup.Show(DataString.Get("AP_CHARGE", "<>STAR<>", MetaData.apChargeSale), Popup.Type.OKCANCEL).clickOk = OnApCharge;
        
    }

    void OnApCharge()
    {
        if (GameInfo.Instance.mUserInfo.mStar < MetaData.apChargeSale)
        {
            Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
            popup.clickOk = delegate () { PopupCashShop.ShowStar(); };
            return;
        }

        JsonWriter json = NetUtil.GetDefaultJsonWriter(420);
		json.WritePropertyName("product_code");
		json.Write("ap.0001");
		json.WritePropertyName("market");
		json.Write("GOOGLE");
		json.WritePropertyName("location");
		json.Write(LGExtension.countryCode);
		json.WriteObjectEnd();

        // The lock is released at the top of ResultApCharge; RETRY_IGNORE sends network failures
        // to NetErrorManager's retry popup, which clears all locks.
        ScreenLock.Instance.Lock();
        Connector.Instance.Query(json.ToString(), gameObject, "ResultApCharge", NetErrorManager.RETRY_IGNORE, true);
    }

    void ResultApCharge(Result res)
    {
        // Unlocking first releases the OnApCharge lock on every outcome, success or error.
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];
        if (status != 200)
        {
            // Status 700 gets its own session-closed popup there; other errors show the raw
            // status.
            if (NetErrorManager.CheckCommonError(status) == true)
                return;
            Popup.Show("error ResultApCharge " + status, Popup.Type.OK);
            return;
        }

        // The server's totals replace the local star and AP values rather than adjusting them.
        GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
        GameInfo.Instance.mUserInfo.mAp = (int)res.output["data"]["ap"];
        ++GameInfo.Instance.mUserInfo.mAchieve.apRecovery;

        GrowthyController.SendGrowthyMoneyLog("1", "U003", "ap.0001", "ChargeAP", GameInfo.Instance.mUserInfo.mAp);
    }

    void OpenStarShop()
    {
        PopupCashShop.ShowStar();
    }

    void OpenGoldShop()
    {
        PopupCashShop.ShowGold();
    }
}
