/*
 * Runs the in-game settings popup. Show loads the option prefab under the scene camera, and Start
 * reads PlayerPrefs and GameInfo to set each toggle sprite. The UI handlers either flip a local
 * preference at once, or send a server request and change state only in the matching result
 * handler. Network requests lock the screen and give their reply handler by method name, and those
 * handlers unlock it. Closing, logout and unregister all fade the panel out through the Destroy
 * coroutine and then raise OnClose, OnLogout or OnUnregister for the caller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class Option : MonoBehaviour {
	/// <summary>
	/// Shared signature for the three callbacks below; they are assigned from code rather than in
	/// the inspector, and each is null-checked before it is raised.
	/// </summary>
	public delegate void ResultHandler();

	[HideInInspector]
	public ResultHandler	OnLogout;
	[HideInInspector]
	public ResultHandler	OnUnregister;

	// popup이 종료되었을 때 발동되는 이벤트
	[HideInInspector]
	public ResultHandler	OnClose;

	/// <summary>
	/// Show sets this panel's alpha to 0.1 so the popup appears faint before Start fades it in.
	/// </summary>
	public UIPanel			mPanel;
	public UISprite 		btnSound;
	public UISprite 		btnBgm;
	public UISprite 		btnGCM;
	public UISprite 		btnVibe;

	public UISprite 		btnLinePush;
	public UISprite 		btnSocialMessage;

	public GameObject 		goPwChange;
	public GameObject 		goRecommandCode;
	public GameObject 		goCoupon;
	public GameObject 		btnInfo;	
	public GameObject 		btnHelp;	
	public GameObject 		btnLineQ;	
	public GameObject 		btnPurchase;
	public GameObject 		btnLogOut;
	public GameObject		popuppurchasinginfo;
	public UILabel 		txtVersion;
	public UILabel 		stateLabel;
	public UISprite			fbConnectBtn;
	
	[HideInInspector]
	public SceneManager		main;
	

	/// <summary>
	/// Blocks a second Facebook connect while one is in progress; FaceBookCheck sets it and both
	/// Facebook result handlers clear it.
	/// </summary>
	private bool		isFBConnect;
	private string		fbID;
	private string		myFBName;
	
	/// <summary>
	/// Two-second debounce shared by OnfaceBook, OnEvent and OnCommunity, so a quick double tap
	/// opens only one web view; selvoniaDelayOff clears it.
	/// </summary>
	private bool		selvoniaDelay;

	void Start() {
		// A z of -100 puts the popup in front of the scene UI; the whole object then fades from
		// 0.1 to full alpha over 0.2 seconds.
		transform.localPosition	= new Vector3(0, 0, -100);
		transform.localScale	= Vector3.one;
		TweenAlpha.Begin(gameObject, 0.2f, 1.0f).from = 0.1f;
		
		// 초기화
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetBGM()) == 1)	{ btnBgm.spriteName = "ui_lskill_btn_setoff"; }
		else													{ btnBgm.spriteName = "ui_lskill_btn_seton"; }
		
		// The BGM and sound keys store 1 for muted and 0 for playing, so a missing key reads 0 and
		// both start on; the vibe key below uses the opposite sense, with 1 meaning on.
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetSound()) == 1)	{ btnSound.spriteName = "ui_lskill_btn_setoff"; }
		else														{ btnSound.spriteName = "ui_lskill_btn_seton"; }
		
		// Both push buttons follow the single GCM_ON flag held in GameInfo, not a PlayerPrefs key.
		if( !GameInfo.Instance.GCM_ON )		
		{ 
			btnGCM.spriteName 		= "ui_lskill_btn_setoff"; 
			btnLinePush.spriteName 	= "ui_lskill_btn_setoff";
		}
		else
		{ 
			btnGCM.spriteName 		= "ui_lskill_btn_seton"; 
			btnLinePush.spriteName 	= "ui_lskill_btn_seton";
		}
		
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetVibe()) == 0)	{ btnVibe.spriteName = "ui_lskill_btn_setoff"; }
		else														{ btnVibe.spriteName = "ui_lskill_btn_seton"; }
		
		// The social message button shows off while the user blocks social messages.
		btnSocialMessage.spriteName = GameInfo.Instance.mUserInfo.isBlockSocialMessage ? "ui_lskill_btn_setoff" : "ui_lskill_btn_seton";
		btnGCM.spriteName = ( !GameInfo.Instance.GCM_ON ) ? "ui_lskill_btn_setoff" : "ui_lskill_btn_seton";

		// Non-live builds also show the phase in brackets after the version name.
		if(!LGExtension.Instance.isReal )
			txtVersion.text = string.Format("VERSION : {0} [{1}]", UIUtil.GetVersionName(), LGExtension.Instance.Phase);
		else
			txtVersion.text = "VERSION : " + UIUtil.GetVersionName();

		// When coupons are inactive the coupon entry is hidden, and the info, help and purchase
		// buttons move right by 88.81 units to close the gap.
		if(!GameInfo.isCouponActive)
		{
			Vector3 v = new Vector3(88.81f,0,0);		            
			btnInfo.transform.localPosition+=v;
			btnHelp.transform.localPosition+=v;
			btnPurchase.transform.localPosition+=v;
			goCoupon.SetActive(false);
		}
	}

	/// <summary>
	/// Attaches the option prefab under the object named Camera, so that object must exist in the
	/// loaded scene.
	/// </summary>
	public static Option Show() {
		GameObject camera = GameObject.Find("Camera");
		
		GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/option") as GameObject);
		
		go.GetComponent<Option>().mPanel.alpha = 0.1f;
		
		return go.GetComponent<Option>();
	}
	
	/// <summary>
	/// Fades the whole popup to transparent over 0.2 seconds and only then destroys it, so events
	/// raised right after starting it run while the popup is still on screen.
	/// </summary>
	private IEnumerator Destroy()
	{
		float duration = 0.2f;
		TweenAlpha.Begin(gameObject, duration, 0);
		
		yield return new WaitForSeconds(duration);
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Flips the stored BGM flag, tells the sound manager the new playing state and saves at once
	/// so the choice survives a restart; for example, a stored 1 (muted) becomes 0 and SetBgm(true)
	/// is called.
	/// </summary>
	void OnBgm()
	{
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetBGM()) == 1) 
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetBGM(), 0);
			ESoundManager.Instance.SetBgm(true);
			btnBgm.spriteName = "ui_lskill_btn_seton";
		}
		else 
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetBGM(), 1);
			ESoundManager.Instance.SetBgm(false);
			btnBgm.spriteName = "ui_lskill_btn_setoff";
		}

		PlayerPrefs.Save();
	}
	/// <summary>
	/// Same toggle as OnBgm for sound effects, with the same rule that 1 means muted.
	/// </summary>
	void OnSound()
	{
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetSound()) == 1) 
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetSound(), 0);
			ESoundManager.Instance.SetSound(true);
			btnSound.spriteName = "ui_lskill_btn_seton";
		}
		else 
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetSound(), 1);
			ESoundManager.Instance.SetSound(false);
			btnSound.spriteName = "ui_lskill_btn_setoff";
		}

		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Returns early while a connect is already running; otherwise it marks one in progress and
	/// locks the screen, and ResultFaceBookLID unlocks it.
	/// </summary>
	void FaceBookCheck()
	{
		if(isFBConnect) {
			return;
		}
		isFBConnect = true;
		
		ScreenLock.Instance.Lock();
	}

	void ConnectFaceBook()
	{
	}
	
	void OnFBInitComplete()
	{
	}
	
	/// <summary>
	/// Registers the Facebook id and display name with the server; the reply is routed to
	/// ResultFaceBookLID by its method name, so that method must keep its name.
	/// </summary>
	void OnFaceBookID(string facebookID, string fbName)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter( CMD.FACEBOOKREGIST );
		
		writer.WritePropertyName("facebook");
		writer.Write(facebookID);
		
		writer.WritePropertyName("fb_name");
		writer.Write(fbName);
		
		writer.WriteObjectEnd();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultFaceBookLID", "ShowMessageRetryIgnore");
	}
	
	void ResultFaceBookLID(Result res)
	{
		ScreenLock.Instance.UnLock();
		isFBConnect = false;
		
		int status = (int)res.output["status"];
		
		// Statuses handled by CheckCommonError get no popup here; among the rest, only 403, 404
		// and 405 show a message.
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status))
				return;
			
			switch(status) {
			case 403:
				Popup.Show(DataString.Get("FACEBOOK_LOGIN_ALREADY"));
				break;
			case 404:
				Popup.Show(DataString.Get("NET_ERROR")+" NOTUSER "+status.ToString());
				break;
			case 405:	// 이미 등록됨
				Popup.Show(DataString.Get("ALLREADY_REGIST_FB"));
				break;
			}
		}
		else {
			// 성공
			Popup.Show(DataString.Get("SUCCESS_LOGIN_FB"));
			// After a successful link, the button switches to the disconnect sprite.
			fbConnectBtn.spriteName = "FaceBook_DisConnect";
	
		}
	}
	
	/// <summary>
	/// Sends a Facebook logout that carries only the default writer's fields; the button goes back
	/// to the connect sprite before the reply arrives.
	/// </summary>
	void DisConnectFaceBook()
	{
		ScreenLock.Instance.Lock();
		
		fbConnectBtn.spriteName = "FaceBook_Connect";
		
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD.FBLOGOUT);
		writer.WriteObjectEnd();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultFaceBookLogOut", "ShowMessageRetryIgnore");	
	}
	
	void ResultFaceBookLogOut(Result res)
	{
		ScreenLock.Instance.UnLockAll();
		isFBConnect = false;
		
		int status = (int)res.output["status"];
		
		
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status))
				return;
			
			switch(status) {
			case 403:	// 이미 등록 됨
				Popup.Show(DataString.Get("FACEBOOK_LOGIN_ALREADY"));
				break;
			case 404:
				Popup.Show(DataString.Get("NET_ERROR")+" NOTUSER "+status.ToString());
				break;
			}
		}
		Popup.Show(DataString.Get("SUCCESS LOGOUT"));

	}
	
	/// <summary>
	/// Requests the opposite of the current push state: Y when GCM_ON is false and N when it is
	/// true. GCM_ON changes only in ResultGCM after a 200, so a failed request leaves the toggle as
	/// it was.
	/// </summary>
	void OnGCM()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD.USER_PUSH);
		
		writer.WritePropertyName("push_recv_yn");
		
		if(GameInfo.Instance.GCM_ON == false)
			writer.Write("Y");
		else
			writer.Write("N");
	
		writer.WriteObjectEnd();		
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultGCM", "ShowMessageRetryIgnore");
	}


	/// <summary>
	/// Purely local toggle with no server call; the vibe key stores 1 for on and 0 for off, the
	/// reverse of the BGM and sound keys.
	/// </summary>
	void OnVibe()
	{
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetVibe()) == 0) 
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetVibe(), 1);
			btnVibe.spriteName = "ui_lskill_btn_seton";
		}
		else 
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetVibe(), 0);
			btnVibe.spriteName = "ui_lskill_btn_setoff";
		}

		PlayerPrefs.Save();
	}


	void ResultGCM(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		Debug.Log("ResultGCM["+status+"]");
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status))
				return;
				Popup.Show(DataString.Get("NET_ERROR")+" ResultGCM  "+status.ToString()); //GCM 세팅 실패
		}
		else {
			// The flip matches the value OnGCM requested, and both push buttons are then given the
			// same sprite.
			GameInfo.Instance.GCM_ON = ! GameInfo.Instance.GCM_ON;
			if( GameInfo.Instance.GCM_ON == true )
				btnLinePush.spriteName = "ui_lskill_btn_seton";
			else
				btnLinePush.spriteName = "ui_lskill_btn_setoff";
			btnGCM.spriteName = btnLinePush.spriteName;
		}
	}

	
	
	/// <summary>
	/// Releases the web-view debounce two seconds after it was set.
	/// </summary>
	IEnumerator selvoniaDelayOff() 
	{
		yield return new WaitForSeconds(2.0f);
		selvoniaDelay	= false;
	}

	void OnPolicy()
	{
	}
	
	void OnInfo()
	{
		// 게임정보
		Debug.Log("void OnInfo");
		LGExtension.Instance.GetShowGameNotice();
	}
	
	void OnFaq()
	{
		Debug.Log("void OnFaq");
	}

	/// <summary>
	/// The balance reply is routed to resultInquiry by its method name.
	/// </summary>
	void Purchasinginfo()
	{
		Debug.Log("Purchasinginfo....");
		// 구매내역
		GameInfo.Instance.OnLineBalanceInquiry(this.gameObject, "resultInquiry");
	}
	
	void resultInquiry(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		Debug.Log("resultInquiry status:" + status);
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status))
				return;
			Popup.Show("Failed to Line BalanceInquiry", Popup.Type.OK);
			return;
		}
		
		// The four balances must be stored on mUserInfo before the popup is built, because
		// OptionBalanceInquiry.SetData reads them from GameInfo rather than taking arguments.
		GameInfo.Instance.mUserInfo.mPaidGold = (int)res.output["data"]["paid_gold"];
		GameInfo.Instance.mUserInfo.mFreeGold = (int)res.output["data"]["free_gold"];
		GameInfo.Instance.mUserInfo.mPaidStar = (int)res.output["data"]["paid_star"];
		GameInfo.Instance.mUserInfo.mFreeStar = (int)res.output["data"]["free_star"];
		
		Debug.Log(String.Format("resultInquiry:: paid_gold:{0} free_gold:{1} paid_star:{2} free_star:{3}",
							GameInfo.Instance.mUserInfo.mPaidGold, 
							GameInfo.Instance.mUserInfo.mFreeGold, 
							GameInfo.Instance.mUserInfo.mPaidStar, 
							GameInfo.Instance.mUserInfo.mFreeStar));
		
		GameObject go = (GameObject)GameObject.Instantiate(popuppurchasinginfo) as GameObject;
		
		// The balance popup is parented beside this popup, not inside it, at z -130 in front of
		// the option panel at -100, so destroying the option does not destroy it.
		go.transform.parent = this.gameObject.transform.parent.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(0,0,-130);

		OptionBalanceInquiry _script = go.GetComponent<OptionBalanceInquiry>();
		_script.SetData();
		
	}

	void OnHelp()
	{
		Debug.Log("OnHelp....");
		LGExtension.Instance.GetShowGameHelp();
	}
	
	void OnLineQ()
	{
		Debug.Log("OnLineQ....");
		Villiage.OpenWebView( DataString.Get("url_line_q") );
	}

	/// <summary>
	/// Same server toggle as OnGCM; ResultGCM then updates both push buttons.
	/// </summary>
	void OnLinePush()
	{
		Debug.Log("OnLinePush");
		OnGCM();
	}
	/// <summary>
	/// Builds the request by hand with cmd, kakao_id, user_no and session, and sends line_push as
	/// the current block flag (1 while blocked); isBlockSocialMessage flips only after
	/// resultSaveOption sees a 200.
	/// </summary>
	void OnLineMessage()
	{
		Debug.Log("OnLineMessage");
		UserInfo userInfo = GameInfo.Instance.mUserInfo;

		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();

		writer.WritePropertyName("cmd");
		writer.Write((int)CMD.SETTING_ENGAGE);
		
		writer.WritePropertyName("kakao_id");
		writer.Write(userInfo.mKakaoId);
		
		writer.WritePropertyName("user_no");
		writer.Write(userInfo.mUserNo);

		writer.WritePropertyName("session");
		writer.Write(userInfo.mSession);		

		writer.WritePropertyName("line_push");
		writer.Write(userInfo.isBlockSocialMessage ? 1 : 0);

		writer.WriteObjectEnd();		
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), this.gameObject, "resultSaveOption", "ShowMessageRetryIgnore");
	}

	void resultSaveOption(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		Debug.Log("resultSaveOption:["+status+"]");
		// A failure only logs, so the flag and the button sprite stay unchanged.
		if(status != 200) {
			Debug.LogError("cannot save option~~~~!!!!!");
		}
		else {
			GameInfo.Instance.mUserInfo.isBlockSocialMessage = ! GameInfo.Instance.mUserInfo.isBlockSocialMessage;
			btnSocialMessage.spriteName = GameInfo.Instance.mUserInfo.isBlockSocialMessage ? "ui_lskill_btn_setoff" : "ui_lskill_btn_seton";
		}
	}
	
	/// <summary>
	/// Each web-view launcher returns early while selvoniaDelay is set, then starts the two-second
	/// release.
	/// </summary>
	void OnfaceBook()
	{
		if(selvoniaDelay) 	return;
		selvoniaDelay 		= true;
		Villiage.OpenWebView("https://www.facebook.com/1000hire");
		StartCoroutine(selvoniaDelayOff());
	}
	
	void OnEvent()
	{
		if(selvoniaDelay) 	return;
		selvoniaDelay 		= true;
		// The event page receives the kakao id, the market string and the nickname as query
		// values.
		Villiage.OpenWebView("https://events.example/game/event/list?user_app_id=" + GameInfo.Instance.mUserInfo.mKakaoId + "&market=" + MetaData.MarketString+"&nickname="+ GameInfo.Instance.mUserInfo.mNick);
		StartCoroutine(selvoniaDelayOff());
	}
	
	void OnCommunity()
	{
		if(selvoniaDelay) 	return;
		selvoniaDelay 		= true;
		Villiage.OpenWebView("http://www.hungryapp.co.kr/bbs/list.php?bcode=1000hire");
		StartCoroutine(selvoniaDelayOff());
	}
	
	/**
	 * 쿠폰 사용
	 */
	void Coupone()
	{
		PopupCoupon.Show();
	}
	
	/// <summary>
	/// Users without a password get the set-password popup instead of the change popup.
	/// </summary>
	void OnChagnePw()
	{
		if(GameInfo.Instance.mUserInfo.hasPassWord) 
		{
			PopupChangePw.Show();
		}
		else
		{
			PopupSetPw.Show(true);
		}
	}

	/**
	 * 친구코드 입력
	 */
	void OnRecommandCode()
	{
		PopupRecommandCode.Show();
	}
	
	/// <summary>
	/// Without a password, OK on the prompt leads to OnChagnePw instead of logging out; with one,
	/// OK on the confirm prompt calls doLogout.
	/// </summary>
	void clickLogout()
	{
		// 비밀번호 체크
		if(!GameInfo.Instance.mUserInfo.hasPassWord) {
			Popup.Show(DataString.Get("CANT_LOGOUT_PW"), Popup.Type.OKCANCEL).clickOk = OnChagnePw;
		}
		else {
			// 팝업 띄워서 확인 후 로그아웃
			Popup p = Popup.Show(DataString.Get("WANT_LOGOUT"), Popup.Type.OKCANCEL);
			p.clickOk = doLogout;
		}
	}
	
	/// <summary>
	/// OnClose fires right after the fade starts, about 0.2 seconds before the object is destroyed.
	/// </summary>
	void clickClose()
	{
		StartCoroutine(Destroy());
		if(OnClose != null)
			OnClose();
	}

	void doLogout() 
	{
		DoLogOut(main);
	}

	void OnLogOuted(string res)
	{
		DoLogOut(main);
	}

	/// <summary>
	/// Static, so it can run without an Option instance; the SceneManager only hosts the coroutine
	/// that loads the intro scene.
	/// </summary>
	public static void DoLogOut(SceneManager scene)
	{
		// LastUserId Clear
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetLastUserID());
		// Both stored login keys are removed and saved before the in-memory singletons and the
		// village buttons are reset.
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetDevicePw());
		PlayerPrefs.Save();
		
		// Reset
		GameInfo.Instance.Format();
		GameData.Instance.Format();
		
		VilliageFriendBtn.Reset();
		VilliageMsgBtn.Reset();
		
		ATManager.getInstance().Format();

		// go to intro
		scene.StartCoroutine(SceneChanger.LoadLevel(scene, "intro"));
	}

	/// <summary>
	/// On a 200 the user info is replaced with a fresh object, the popup fades out and OnLogout is
	/// raised; errors outside the common set show a popup and leave the option open.
	/// </summary>
	void resultLogout(Result res)
	{
		int status = (int)res.output["status"];
		
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status))
				return;
			Popup.Show("Failed to logout", Popup.Type.OK);
			return;
		}
		
		// userInfo init
		GameInfo.Instance.mUserInfo = new UserInfo();
		
		StartCoroutine(Destroy());
		if(OnLogout != null)
			OnLogout();
	}
	
	/// <summary>
	/// Builds the withdrawal request by hand from the account's kakao id, user number and session;
	/// failures go to ShowMessageRetryDestroy instead of the RetryIgnore handler that the other
	/// requests use.
	/// </summary>
	public void doUnregister()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter writer = new JsonWriter();
		
		writer.WriteObjectStart();
		
		writer.WritePropertyName("cmd");
		writer.Write((int)CMD.PLAYER_WITHDRAWAL);
		
		writer.WritePropertyName("kakao_id");
		writer.Write(userInfo.mKakaoId);
		writer.WritePropertyName("user_no");
		writer.Write(userInfo.mUserNo);
		writer.WritePropertyName("session");
		writer.Write(userInfo.mSession);
		
		writer.WriteObjectEnd();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "resultUnregister", "ShowMessageRetryDestroy");
	}

	/// <summary>
	/// Follows the same pattern as resultLogout, but raises OnUnregister.
	/// </summary>
	void resultUnregister(Result res)
	{
		int status = (int)res.output["status"];
		
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status))
				return;
				Popup.Show("Failed to unregister", Popup.Type.OK);
			return;
		}
		
		// userInfo init
		GameInfo.Instance.mUserInfo = new UserInfo();
		
		StartCoroutine(Destroy());
		if(OnUnregister != null)
			OnUnregister();
	}

	/// <summary>
	/// Pushes itself onto the ScreenLock stack every frame. A released Escape closes the popup only
	/// when it is on top and no lock image is showing, and this popup is recorded as the back-key
	/// object.
	/// </summary>
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		if(Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this)) {
			if(ScreenLock.Instance.isLockedImg()) {	
				return;
			}
			
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			
			Debug.Log("\n DiCE Option BackKey");
			StartCoroutine(Destroy());
			if(OnClose != null) {
				OnClose();
			}
			return;
		}
	}
	
	/// <summary>
	/// Removes the popup from the stack only if it is on top, and clears the back-key object with
	/// it.
	/// </summary>
	void OnDisable()
	{
		ScreenLock.PushPopupStack(this);
		if(ScreenLock.IsTopPopup(this)) {
			ScreenLock.ErasePopupStack(this);
			ScreenLock._isBackKeyObject = null;
		}
	}

} //Option
