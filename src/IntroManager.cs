/*
 * Drives the intro scene from start-up to either the register scene or the loading scene, using a
 * state machine whose current step is held in mState. OnGUI reads mState on each pass and starts
 * the work for that step, usually after setting it back to WAIT. The asynchronous work then writes
 * the next state from its callback, often a result handler named by string in
 * Connector.Instance.Query. The main order is platform login, staging-server check, patching, game
 * data load, asset preload, account selection, version check and server login. Any handler can
 * report a failure by setting mError and ERROR, which shows a popup whose OK restarts the game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class IntroManager : SceneManager
{
    /// <summary>
    /// WAIT is 0, so a new instance starts in WAIT before Start assigns anything. Every step except
    /// WAIT, PATCH and DATA is handled once by OnGUI, which replaces it with WAIT or another state.
    /// PATCH and DATA are polled on each pass until their work ends.
    /// </summary>
    enum State
    {
        ERROR = -1,
        WAIT = 0,
        CHECK_STAGING_SERVER,
        LOAD_URLS,
        PATCH,
        DATA,
        ASSET_PRELOAD,
        KAKAO_LOGIN,
        SERVER_CHECK,
        GET_VERSION,
        SERVER_LOGIN,
        GET_PACKAGE_HISTORY,
        GUEST_REGIST,
        GUEST_LOGIN,
        GO_REGISTER,
        GO_LOADING
    }
    
    /// <summary>
    /// Fixed password sent with both the guest register request (cmd 307) and the guest login
    /// request (cmd 305), so both requests carry the same value.
    /// </summary>
    const string _GUEST_LOGIN_PASS_WORD = "1234aa";
    const string _TEST_ID = "test_007";

    /// <summary>
    /// Current step of the intro flow. It is written by OnGUI and by the callbacks, and read only
    /// by the switch in OnGUI.
    /// </summary>
    State mState;
    /// <summary>
    /// Text shown by the ERROR step; each writer sets it together with mState = ERROR.
    /// </summary>
    string mError;
	public Patcher mPatch;
	public UISlider progressBar;
	public UILabel labelVer;
	
	UILabel mMessage;
	/// <summary>
	/// Filled from the serverInfo entry by LoadUrls and fetched by ServerCheck; it stays empty
	/// until LoadUrls succeeds.
	/// </summary>
	string SERVER_CHECK_URL = string.Empty;
	/// <summary>
	/// Set by ServerCheck from the maintenance flag in the check file. During maintenance,
	/// resultVersion quits the app for accounts whose istester value is 0.
	/// </summary>
	bool _isMaintenance;
    bool _isAutoLogin = true;
    public GameObject _termWindow;
    public TermManager term;
    public GameObject btnLogin;
    /// <summary>
    /// Token taken from the platform login result and kept so that ServerLogin can send it as
    /// reqstr.
    /// </summary>
    string verifyToken = string.Empty;
    /// <summary>
    /// Set to true by NeedAuthorize and to false after a platform login or user-info callback.
    /// resultVersion uses it to choose ServerCheckComplete, which also hides the login button,
    /// instead of going straight to SERVER_LOGIN.
    /// </summary>
    bool _isNewUse;
	
	/// <summary>
	/// Scene entry coroutine. It sets up the version label and hides the progress bar, and stops
	/// early when GameInfo reports no connection. Otherwise it loads label texts, waits for the
	/// fade-in, creates the status label and registers the platform init callbacks.
	/// </summary>
	IEnumerator Start()
	{
		name = "introManager";
		
		InitScene();
		
		labelVer.text = "Ver" + UIUtil.GetVersionName() + " " + Version.resVersion;
		
		// The progress bar stays hidden until the PATCH step reports download progress.
		if (progressBar.gameObject.activeSelf)
			progressBar.gameObject.SetActive(false);

        // Returning here ends the coroutine before Init and InitLGGame, so mState keeps its
        // default WAIT and the flow never starts.
        if(!GameInfo.Instance.IsConnection()==true)
        {
			yield break;
        }

        LabelTextConvert.buildText();

        Init();
		mState = State.WAIT;

        // FadeIn returns a duration in seconds. Because of this wait, InitLGGame runs only after
        // mMessage exists, and the later steps all write to mMessage.
        yield return new WaitForSeconds(FadeIn());

        mMessage = makeLabel(string.Empty, 24, new Vector3(0, -261, -2), UIWidget.Pivot.Center);
		mMessage.text = string.Empty;

        // LOAD_URLS is replaced by WAIT before the coroutine yields again, so OnGUI never sees it
        // from here. The flow moves on only when the init callback OnCompleteInit runs.
        mState = State.LOAD_URLS;
        InitLGGame();
        mState = State.WAIT;
    }

    /// <summary>
    /// Downloads the URL list file, picks the entry for this build and stores the server-check
    /// address, then starts the patch through UrlLoadComplete. The screen is locked for the
    /// download and unlocked on both outcomes.
    /// </summary>
    IEnumerator LoadUrls()
    {
        Debug.Log("LoadUrls");
        ScreenLock.Instance.Lock();

		string plaform = "/android";
		string urlPath = "http://cdn.example/line";

		string cdnInfoPath = urlPath + plaform + "/urls/ETM_urls.txt";
		
		WWW www = new WWW(cdnInfoPath);
        Debug.Log("cdnInfoPath:"+cdnInfoPath);

        yield return www;

        if(www.error != null)
        {
            ScreenLock.Instance.UnLock();
			Popup.Show("URL file load failure");
            yield break;
        }

        ScreenLock.Instance.UnLock();
		try
		{
			JsonData json = JsonMapper.ToObject(www.text);
			string versionName = UIUtil.GetVersionName();
            Debug.Log("local version name : " + versionName);

			// The default block is used unless the file also has a key equal to the local version
			// name. For example, a version name of 1.4.0 with a 1.4.0 key in the file selects that
			// block instead.
			JsonData data = json["default"];
			
			if (((IDictionary)json).Contains(versionName))
				data = json[versionName];

			GameInfo.Instance.CheckLineEvent();

			Debug.Log("Connector.Instance.Url : [" + Connector.Instance.Url + "]");
			Debug.Log("Patcher.mUrl : ["+ Patcher.mUrl+"]");

			// Only serverInfo is read from the chosen block. Any error while reading it lands in
			// the catch, which shows a popup and does not call UrlLoadComplete.
			SERVER_CHECK_URL = (string)data["serverInfo"];

			UrlLoadComplete();
		}
		catch(System.Exception e)
		{
            Popup.Show("URL file load failure\n" + e.Message);
		}
    }

    /// <summary>
    /// Starts or restarts the patch. It sets PATCH so OnGUI begins polling mPatch.mState, then runs
    /// the patcher coroutine; both patch error popups call this again to retry.
    /// </summary>
    void UrlLoadComplete()
    {
        mState = State.PATCH;
        mMessage.text = LabelTextConvert.GetString("LOAD_CHECKFILE");
        Debug.Log("LoadCheckFile-----------------");
        StartCoroutine(mPatch.StartPatch());
    }

    /// <summary>
    /// Dispatcher for the intro state machine. Unity may call OnGUI several times per frame, so
    /// each one-shot step sets WAIT before doing its work, and the callback of that work writes the
    /// following state. The Escape check runs on every pass, before the switch.
    /// </summary>
    void OnGUI()
    {
        // Escape (the Android back key) ends the session immediately and quits, whatever step is
        // running.
        if (Input.GetKeyUp(KeyCode.Escape))
        {   
            Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate");
            Application.Quit();
        }

        switch (mState)
        {
            // Shows mError with a single OK button. OK runs onError, which restarts the game, so
            // ERROR does not return to any other step of this scene.
            case State.ERROR:
                {
                    mState = State.WAIT;
                    mMessage.text = string.Empty;
                    Popup p = Popup.Show(mError, Popup.Type.OK);
                    p.clickOk = onError;
                }
                break;
            case State.WAIT:
                break;
            case State.CHECK_STAGING_SERVER:
                {
                    mState = State.WAIT;
                    CheckStagingServer();
                }
                break;
            case State.LOAD_URLS:
                {
                    mState = State.WAIT;
                    UrlLoadComplete();
                }
                break;
            // SERVER_CHECK sends no request; it moves straight to GET_VERSION on the next pass.
            case State.SERVER_CHECK:
                {
                    mState = State.GET_VERSION;
                }
                break;
            case State.PATCH:
				{
					// Polls the patcher's own state on each pass. CHECK waits, both error states
					// reset it to CHECK and offer a retry through UrlLoadComplete, PATCH shows
					// progress, and COMPLETE starts the game data load.
					switch(mPatch.mState)
					{
						case Patcher.PatchState.CHECK:
							break;
							
						case Patcher.PatchState.CHECK_ERROR:
						{
							mMessage.text = string.Format("Patch Check Error");
							// Resetting to CHECK before showing the popup stops the next pass from
							// opening a second popup for the same error.
							mPatch.mState = Patcher.PatchState.CHECK;
                            Popup p = Popup.Show(DataString.GetInternalString("CONNECT_ERROR"), Popup.Type.OK); 
                            p.clickOk = () => { UrlLoadComplete(); };
                                
						}
							break;
							
				        case Patcher.PatchState.PATCH:
                            // The message is the formatted percentage followed by the patch count
                            // string. The bar takes the same percent scaled to the 0 to 1 range,
                            // so mPercent 45 gives sliderValue 0.45.
                            mMessage.text = string.Format(LabelTextConvert.GetString("LOAD_PATCH"), mPatch.mPercent) + mPatch.GetPatchCount();

							if(!progressBar.gameObject.activeSelf)
								progressBar.gameObject.SetActive(true);
							
							progressBar.sliderValue = mPatch.mPercent / 100.0f;
							break;
							
						case Patcher.PatchState.PATCH_ERROR:
						{
							mMessage.text = string.Format("Patch Error");
							mPatch.mState = Patcher.PatchState.CHECK;

                            Popup p = Popup.Show(DataString.GetInternalString("CONNECT_ERROR"), Popup.Type.OK);
                            p.clickOk = () => { UrlLoadComplete(); };
						}
							break;
							
						// Hands over to DATA before calling GameData.Load. DATA then polls
						// isLoaded and shows the load progress until loading ends.
						case Patcher.PatchState.COMPLETE:
							progressBar.gameObject.SetActive(false);
                            mState = State.DATA;
                            GameData.Instance.Load();

							break;
					}
				}
				break;
            
			case State.DATA:
                if (GameData.Instance.isLoaded)
                {
                    mState = State.ASSET_PRELOAD;
                }
                else
                {
                    mMessage.text = string.Format(LabelTextConvert.GetString("LOAD_DB"), GameData.Instance.progress);
                }

                break;

            case State.ASSET_PRELOAD: // 리소스 선 로딩
			{
				mState = State.WAIT;
				StartCoroutine(getAssetPresLoad());
			}
			break;

            case State.GET_VERSION:
			{
				mState = State.WAIT;
				
				getVersion();
			}
			break;
            case State.KAKAO_LOGIN:
                mState = State.WAIT;

                // Takes accounts with the google login type whose stored last-user value is
                // shorter than five characters, including a missing value (PlayerPrefs returns an
                // empty string), and shows them the login button through CheckLoginGoogle. Other
                // login types go through KakaoLogin to NeedAuthorize.
                if (GameInfo.Instance.mUserInfo.login_type == (int)LGExtensionConst.LoginType.google)
                {
                    string last_user = null;
                    last_user = PlayerPrefs.GetString(PlayerPrefsString.GetLastUserID());
                    if (last_user.Length < 5)
                    {
                        CheckLoginGoogle();
                    }
                    else
                    { }

                }
                else
                {
                    KakaoLogin();
                }
            break;

            case State.SERVER_LOGIN:
			{
				mState = State.WAIT;

				ServerLogin();
			}
			break;


            case State.GET_PACKAGE_HISTORY:
                {
                    mState = State.WAIT;
                    GetPackageHistory();
                }
                break;

            case State.GUEST_REGIST:
                {
                    mState = State.WAIT;
                    ProcGuestRegist();
                }
                break;

            case State.GUEST_LOGIN:
                {
                    mState = State.WAIT;
                    ProcGuestLogin();
                }
                break;
            case State.GO_REGISTER:
			{
				mState = State.WAIT;
				
				// The register scene is loaded through the SceneChanger coroutine, while the
				// loading scene is loaded directly; either one ends this flow.
				StartCoroutine(SceneChanger.LoadLevel(this, "register"));
			}
			break;


            case State.GO_LOADING:
			{
				mState = State.WAIT;
				
				Application.LoadLevel("loading");
			}
			break;
        }
	}
	/// <summary>
	/// Final handler for the ERROR popup: ends the session immediately and restarts the game.
	/// </summary>
	void onError()
	{
		Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate");
		GameInfo.Instance.RestartGame();
	}
	/// <summary>
	/// Error entry point that only flags ERROR and stores the message; the popup appears on the
	/// next OnGUI pass.
	/// </summary>
	void connectorError(string err)
	{
		mState = State.ERROR;
		mError = err;
	}
	/// <summary>
	/// Sends the version request (cmd 100) with the market. Both the result handler resultVersion
	/// and the failure handler ShowMessageRetryDestroy are named by string on this gameObject, so
	/// those strings must keep matching the method names.
	/// </summary>
	void getVersion()
	{
		JsonWriter writer = new JsonWriter();
		
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write(100);
		writer.WritePropertyName("market"); writer.Write(MetaData.MARKET);
		writer.WriteObjectEnd();
		
		Connector.Instance.Query(writer.ToString(), gameObject, "resultVersion", "ShowMessageRetryDestroy", true);
	}
	/// <summary>
	/// Fetches the server-check file from SERVER_CHECK_URL. A download or parse failure, or a
	/// maintenance value of false, moves on to GET_VERSION; a maintenance value of true sets
	/// _isMaintenance and shows the file's message.
	/// </summary>
	IEnumerator ServerCheck()
	{
        ScreenLock.Instance.Lock();

		WWW www = new WWW(SERVER_CHECK_URL);
		
		yield return www;
		
		if(www.error != null)
		{
            ScreenLock.Instance.UnLock();
			mState = State.GET_VERSION;
			
			yield break;
		}

        ScreenLock.Instance.UnLock();
		try
		{
        	JsonData json = JsonMapper.ToObject(www.text);

			if(!(bool)json["maintenance"])
			{
				_isMaintenance = false;
				mState = State.GET_VERSION;
				yield break;
			}

			_isMaintenance = true;
			
			bool serverOn = (bool)json["server_on"];
			string link = (string)json["link"];
			
			Popup p;
			
			// Without a link, the popup is shown with its default button. With a link, Cancel
			// opens the link in a web view and keeps the popup open, since closeAtCancel is false.
			if(link == string.Empty)
			{
				 p = Popup.Show((string)json["message"]);
			}
			else
			{
				p = Popup.Show((string)json["message"], Popup.Type.OKCANCEL);
				p.btnCancel.spriteName = "mer_shop_btn_char_info_up";
				p.closeAtCancel = false;
                p.clickCancel = () => { Villiage.OpenWebView(link); };
			}

            Villiage.AndroidCPIObject.CallStatic("EndSession");
			Debug.Log("serverCheck-----------------");
            // OK continues only when server_on is true, starting the session again and moving to
            // GET_VERSION; otherwise mState is left as it is.
            p.clickOk = () => { if (serverOn) { Villiage.AndroidCPIObject.CallStatic("StartSession"); mState = State.GET_VERSION; } else { } };
		}
		catch(System.Exception e)
		{
			Debug.Log(e.Message);
			mState = State.GET_VERSION;
			yield break;
		}
		Debug.Log("serverCheckOVER-----------------");
	}

    void OnExitByUpdateBanner()
    {
        Application.Quit();
    }

	
	/// <summary>
	/// Downloads the two terms texts one after the other and shows them in the term window with a
	/// 0.2 second fade-in. If either download fails, the screen is unlocked, the session is ended
	/// and a popup offers two choices: OK restarts this coroutine and the session, and Cancel
	/// restarts the game.
	/// </summary>
	IEnumerator ShowTerm()
	{
        ScreenLock.Instance.Lock();

        WWW www = new WWW("http://cdn.example/kr/live/ETM_Term1.txt");
		
		yield return www;
		
		if(www.error != null)
		{
            ScreenLock.Instance.UnLock();
            Popup p = Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR2"), Popup.Type.OKCANCEL);
            Villiage.AndroidCPIObject.CallStatic("EndSession");
            p.clickCancel = () => { GameInfo.Instance.RestartGame(); };
            p.clickOk = () => { StartCoroutine(ShowTerm()); Villiage.AndroidCPIObject.CallStatic("StartSession"); };
			
			yield break;
		}
		
		string txt1 = www.text;
		
		www = new WWW("http://cdn.example/kr/live/ETM_Term2.txt");
		
		yield return www;
		
		if(www.error != null)
		{
            ScreenLock.Instance.UnLock();
            Popup p = Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR2"), Popup.Type.OKCANCEL);
            Villiage.AndroidCPIObject.CallStatic("EndSession");
            p.clickCancel = () => { GameInfo.Instance.RestartGame(); };
            p.clickOk = () => { StartCoroutine(ShowTerm()); Villiage.AndroidCPIObject.CallStatic("StartSession"); };
			
			yield break;
		}
		
		ScreenLock.Instance.UnLock();
		Debug.Log("showTerm-----------------");
		string txt2 = www.text;
		
		term.gameObject.SetActive(true);
        TweenAlpha.Begin(term.gameObject, 0.2f, 1.0f).from = 0.0f;
		term.Show(txt1, txt2);
	}    

    /// <summary>
    /// Clears the status text and passes straight to NeedAuthorize with an empty argument, which
    /// NeedAuthorize does not read.
    /// </summary>
    void KakaoLogin()
    {
        mMessage.text = string.Empty;
        NeedAuthorize(string.Empty);
    }

    /// <summary>
    /// Shows the login button and keeps the flow in WAIT until a button handler moves it on.
    /// </summary>
    void CheckLoginGoogle()
    {
        Debug.Log("DiCE CheckLoginGoogle()");
        btnLogin.SetActive(true);
        mState = State.WAIT;

        mMessage.text = LabelTextConvert.GetString(" ");
    }

    void LoginGoogle()
    {
        mState = State.WAIT;
    }
	
    void LoginGoogleSuccess(string id)
    {
        GameInfo.Instance.mUserInfo.login_type = (int)LGExtensionConst.LoginType.google;
        GameInfo.Instance.mUserInfo.mKakaoId = id + "@gpgs";
        Debug.Log("void LoginGoogleSuccess(string id) >>" + GameInfo.Instance.mUserInfo.mKakaoId);

        string kakaoID = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GameInfo.Instance.mUserInfo.mKakaoId));

        PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), kakaoID);
        PlayerPrefs.SetInt(PlayerPrefsString.GetLoginType(), GameInfo.Instance.mUserInfo.login_type);
        PlayerPrefs.Save();

        NeedAuthorize(string.Empty);
    }

    void LoginFacebookSuccess(string id)
    {
        GameInfo.Instance.mUserInfo.login_type = (int)LGExtensionConst.LoginType.facebook;
        GameInfo.Instance.mUserInfo.mKakaoId = id + "@fb";

        Debug.Log("void LoginFacebookSuccess(string id) >>" + GameInfo.Instance.mUserInfo.mKakaoId);

        string kakaoID = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GameInfo.Instance.mUserInfo.mKakaoId));

        PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), kakaoID);
        PlayerPrefs.SetInt(PlayerPrefsString.GetLoginType(), GameInfo.Instance.mUserInfo.login_type);
        PlayerPrefs.Save();
        
        NeedAuthorize(string.Empty);
    }
    void LoginWelldoneSuccess(string id)
    {
        GameInfo.Instance.mUserInfo.login_type = (int)LGExtensionConst.LoginType.wellDone;
        GameInfo.Instance.mUserInfo.mKakaoId = id + "@wd";

        Debug.Log("void LoginWelldoneSuccess(string id) >>" + GameInfo.Instance.mUserInfo.mKakaoId);
        string kakaoID = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GameInfo.Instance.mUserInfo.mKakaoId));
        PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), kakaoID);
		PlayerPrefs.SetInt(PlayerPrefsString.GetLoginType(), GameInfo.Instance.mUserInfo.login_type);
		PlayerPrefs.Save();
		
		NeedAuthorize(string.Empty);
    }

    void LoginGuestSuccess(string id)
    {
        GameInfo.Instance.mUserInfo.login_type = 10000;
        GameInfo.Instance.mUserInfo.mKakaoId = id + "@gl";

        string kakaoID = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GameInfo.Instance.mUserInfo.mKakaoId));
        PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), kakaoID);
        PlayerPrefs.SetInt(PlayerPrefsString.GetLoginType(), GameInfo.Instance.mUserInfo.login_type);
        PlayerPrefs.Save();

        NeedAuthorize(string.Empty);
    }

    /// <summary>
    /// Finish callback of the HideLogInBtn tween; it deactivates the button once the fade-out has
    /// ended.
    /// </summary>
    void LoginBtnOutCallBack()
    {
        btnLogin.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the flow back to the KAKAO_LOGIN step so the account choice runs again.
    /// </summary>
    void LoginGoogleFail()
    {
        mState = State.KAKAO_LOGIN;
    }

    /// <summary>
    /// Reads the stored last-user value with every space removed. If the value is non-empty and
    /// Crypto.AES_decrypt succeeds, the result becomes mKakaoId, the flow moves to SERVER_CHECK and
    /// the method returns true. An empty value, or any exception from the decrypt, returns false
    /// with the state unchanged.
    /// </summary>
    bool CheckUserLastId()
    {
        string last_user = PlayerPrefs.GetString(PlayerPrefsString.GetLastUserID());
        string user_id = last_user.Replace(" ", "");

        Debug.Log("user_id : " + user_id);
		if(user_id != string.Empty)
		{
            try
            {
                string pwDec = Crypto.AES_decrypt(user_id, "");
                GameInfo.Instance.mUserInfo.mKakaoId = pwDec;
                
                mState = State.SERVER_CHECK;
                return true;
            }
            catch (Exception) 
            {
                return false;
            }
		}

        return false;
    }

    /// <summary>
    /// Hides the login button and moves to SERVER_LOGIN; resultVersion calls it when _isNewUse is
    /// set.
    /// </summary>
    void ServerCheckComplete()
    {
        btnLogin.SetActive(false);
        mState = State.SERVER_LOGIN;
    }

	/// <summary>
	/// Records the path taken for resultVersion through _isNewUse and moves to SERVER_CHECK; the
	/// res argument is not read.
	/// </summary>
	void NeedAuthorize(string res)
	{
        _isNewUse = true;
        mState = State.SERVER_CHECK;
	}

    /// <summary>
    /// Clears _isAutoLogin, fades the login button in over 0.5 seconds and sets the status text.
    /// </summary>
    void ShowLoginButton()
    {
        _isAutoLogin = false;

        btnLogin.SetActive(true);
        TweenAlpha.Begin(btnLogin, 0.5f, 1.0f).from = 0.0f;
        mMessage.text = LabelTextConvert.GetString(" ");
    }

    void CompleteLogin4Daum(string res)
    {
    }

    /// <summary>
    /// Sets isLoginType to 1001 and the google login type, hides the button, and leaves the flow in
    /// WAIT through LoginGoogle.
    /// </summary>
    void OnLogin4Afreeca()
    {
        GameInfo.Instance.mUserInfo.isLoginType = 1001;
        GameInfo.Instance.mUserInfo.login_type = (int)LGExtensionConst.LoginType.google;
        PlayerPrefs.Save();
        btnLogin.SetActive(false);
        LoginGoogle();
    }
    void OnLogin4Daum()
    {
    }

    
    /// <summary>
    /// An account with a stored last-user value and the nc login type goes to NeedAuthorize.
    /// Otherwise the login type is switched to nc and the flow heads to the register scene.
    /// </summary>
    void OnLoginSelvonia()
    {
        string last_user = PlayerPrefs.GetString(PlayerPrefsString.GetLastUserID());
        string user_id = last_user.Replace(" ", "");
        Debug.Log("user_id : " + user_id +"mKakao >>" + GameInfo.Instance.mUserInfo.mKakaoId  );
        if(user_id != string.Empty && GameInfo.Instance.mUserInfo.login_type == (int)LGExtensionConst.LoginType.nc)
        {
            NeedAuthorize(string.Empty);
            Debug.Log("adfasdf >>" + GameInfo.Instance.mUserInfo.mKakaoId);
        }
        else
        {
            GameInfo.Instance.mUserInfo.login_type = (int)LGExtensionConst.LoginType.nc;

            mState = State.GO_REGISTER;
            
        }
    }

    /// <summary>
    /// Builds the login request (cmd 300) with the user ID, market, clan, device kind, stored
    /// device password, locale codes and the verifyToken from the platform login. It records the
    /// tracking event, sends the request with resultLogin as the handler and shows the login
    /// message.
    /// </summary>
    void ServerLogin()
    {
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter writer = new JsonWriter();
		
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write(300);
		writer.WritePropertyName("kakao_id"); writer.Write(user.mKakaoId);
		writer.WritePropertyName("market"); writer.Write(MetaData.MARKET);
        // 유저 클랜정보
        writer.WritePropertyName("clan_id"); writer.Write(user.clanId);
        // The device field carries the IOS value only when running on iPhone, and Aos on every
        // other platform.
        writer.WritePropertyName("device"); writer.Write((int)(Application.platform == RuntimePlatform.IPhonePlayer ? VisitDeviceList.IOS : VisitDeviceList.Aos));
        writer.WritePropertyName("device_pw"); writer.Write(PlayerPrefs.GetInt(PlayerPrefsString.GetDevicePw()));
        // [LINE] add parameters
        writer.WritePropertyName("country_code"); writer.Write(LGExtension.countryCode);
        writer.WritePropertyName("language"); writer.Write(LGExtension.languageCode);
        writer.WritePropertyName("reqstr"); writer.Write(verifyToken);
        writer.WritePropertyName("line_check"); writer.Write(1);

		Debug.Log ("mKakaoId:" + user.mKakaoId);
		Debug.Log ("locale:["+LGExtension.countryCode+"]");
		Debug.Log ("lang:["+LGExtension.languageCode+"]");
		
        writer.WriteObjectEnd();

        Growthy.Growthy.trackSequentialEvent("_bl_", "_ini_");
        Growthy.Growthy.flushAllEvents();

        Connector.Instance.Query(writer.ToString(), gameObject, "resultLogin", "ShowMessageRetryDestroy", true);
		
		mMessage.text = LabelTextConvert.GetString("LOAD_LOGIN");
    }
	
	/// <summary>
	/// Handles the version reply. Any status other than 200 raises ERROR, and during maintenance an
	/// account whose istester is 0 quits the app. Otherwise it stores the server type, current and
	/// minimum versions and server time, then compares the current version with the build and
	/// either shows the update popup or goes on to login. Any exception, such as a missing key,
	/// raises ERROR with the method name, message and stack trace.
	/// </summary>
	void resultVersion(Result res)
	{
		try
		{
			Debug.Log("resultVersion >>"  + res.output.ToJson());
            int result = (int)res.output["status"];

            if (result != 200)
            {
                mState = State.ERROR;
                mError = "resultVersion " + result;
                return;
            }

			if(_isMaintenance && (int)res.output["data"]["istester"] == 0)
			{
				Application.Quit();
				return ;
			}

			
			GameInfo.Instance.mServerType = (int)res.output["data"]["test"];
			GameInfo.Instance.mCurVersion = (string)res.output["data"]["cur_version"];
			GameInfo.Instance.mMinVersion = (string)res.output["data"]["min_version"];
			GameInfo.Instance.serverTime = (int)res.output["data"]["time"];
			
			string serverRecentVersion = GameInfo.Instance.mCurVersion;
			// Removes every z, w, l and a character before splitting on dots, so a cur_version of
			// 2.1.5z becomes the parts 2, 1 and 5.
			serverRecentVersion = serverRecentVersion.Replace("z", "");
			serverRecentVersion = serverRecentVersion.Replace("w", "");
			serverRecentVersion = serverRecentVersion.Replace("l", "");
			serverRecentVersion = serverRecentVersion.Replace("a", "");
			Debug.Log("[Server Version]: " + serverRecentVersion);

			string[] serverVersion = serverRecentVersion.Split('.');
			// Compares major, then minor, then patch against Version.version1 to version3. When
			// the server part is higher it shows the popup whose OK opens the store, and returns
			// without logging in. For example, server 2.1.5 against build 2.1.4 reaches the third
			// part, 5 > 4, and shows the popup. Against build 2.2.0, the minor part 1 < 2 ends the
			// check and login goes on. A missing or non-numeric part throws and the inner catch
			// only logs it, so a server value of 2.1 against build 2.1.x also goes on to login.
			try
			{
				if(int.Parse(serverVersion[0]) > Version.version1)
				{
					Popup.Show(DataString.Get("NEED_APK_UPDATE2")).clickOk = GoMarket;
					return;
				}
				else if(int.Parse(serverVersion[0]) == Version.version1)
				{
					if(int.Parse(serverVersion[1]) > Version.version2)
					{
						Popup.Show(DataString.Get("NEED_APK_UPDATE2")).clickOk = GoMarket;
						return;
					}
					else if(int.Parse(serverVersion[1]) == Version.version2)
					{
						if(int.Parse(serverVersion[2]) > Version.version3)
						{
							Popup.Show(DataString.Get("NEED_APK_UPDATE2")).clickOk = GoMarket;
							return;
						}
					}
				}
			}
			catch(System.Exception e)
			{
				Debug.Log(e.Message);
			}
			
			Debug.Log("GameInfo.Instance.mUserInfo.login_type >>" + GameInfo.Instance.mUserInfo.login_type);
            if(_isNewUse)
        	    ServerCheckComplete();
            else
            {
                mState = State.SERVER_LOGIN;
            }
		}
		catch(System.Exception e)
		{
			mState = State.ERROR;
			
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}
	}
	/// <summary>
	/// Opens the store address from DataString; it is the OK action of every update popup.
	/// </summary>
	void GoMarket()
	{
		Application.OpenURL(DataString.Get("url_store_google"));
	}
	/// <summary>
	/// Handles the login reply by status. Status 200 stores the user number, session, hero count,
	/// push and password flags and the boss and chat URLs, then goes to loading if the account has
	/// heroes and to register if it has none. Status 403 shows the block time and quits on OK, and
	/// 404 stores the URLs, resets the saved keys and goes to register. Statuses 405 and 406 offer
	/// another login, 407 calls the reset methods and leaves mState unchanged, and any other status
	/// raises ERROR.
	/// </summary>
	void resultLogin(Result res)
	{
		try
		{
			int result = (int)res.output["status"];

			Debug.Log("resultLogin : status[" + result + "]");
			UserInfo user = GameInfo.Instance.mUserInfo;
			
			switch(result)
			{			
			case 200:
				Growthy.Growthy.trackSequentialEvent("_al_", "_ini_");
				Growthy.Growthy.flushAllEvents();

				user.mUserNo = (int)res.output["data"]["user_no"];
				GameInfo.Instance.SendGCM2Server();
				user.mSession = (string)res.output["data"]["session"];
				user.mHeroCount = (int)res.output["data"]["hero_count"];

	            // push_recv_yn equal to Y turns push on, and setpwd equal to 1 marks a password as
	            // set. A line_push value of 1 leaves social messages unblocked; any other value
	            // blocks them.
	            GameInfo.Instance.GCM_ON = ((string)res.output["data"]["push_recv_yn"] == "Y") ? true : false;
				GameInfo.Instance.mUserInfo.hasPassWord = ((int)res.output["data"]["setpwd"] == 1) ? true : false;
                Connector.Instance.Url4BossRaid = (string)res.output["data"]["boss_url"];
                ChatConnector.Instance.Url = (string)res.output["data"]["chat_url"];
				user.isBlockSocialMessage = ((int)res.output["data"]["line_push"] == 1) ?  false : true;

				Debug.Log("blockLineMessage:["+user.isBlockSocialMessage+"]");

				SocialFriendHelper.Instance.GetInvitedList();

                if (user.mHeroCount > 0)
				{
					mState = State.GO_LOADING;
                    GameInfo.isUpdate = true;
				}
				else
				{
					mState = State.GO_REGISTER;
                    GameInfo.isUpdate = false;
				}
				
				break;
				
			case 403:
                int dueTo = ((int)res.output["data"]["due_to"]);
				
				// The remaining block time is due_to minus the current Unix time, so a due_to 3600
				// ahead of now passes 3600 to the formatter.
				string time = UIUtil.GetTimeStringShort(dueTo - GameInfo.Instance.GetCurrentUnixTime());
                

                Villiage.AndroidCPIObject.CallStatic("EndSession");
				Popup.Show(DataString.Get("LOGIN_BLOCKED", "<>TIME<>", time)).clickOk = () => { Application.Quit();};

				break;
			
			case 404:
                    Connector.Instance.Url4BossRaid = (string)res.output["data"]["boss_url"];
                    ChatConnector.Instance.Url = (string)res.output["data"]["chat_url"];

                    GameInfo.Instance.InitPlyerPrefsLineKey();
				
				mState = State.GO_REGISTER;
                    Debug.Log("\n 404");
                break;
			case 405:
                //line or google 로그인에 유저정보가 다를경우
                Popup.Show(DataString.Get("LOGIN_DUPLICATED")).clickOk = OnRegsiter405;
                

                break;
            case 406:
                Popup.Show("Authentication failed Please try again.").clickOk = OnRegsiter406;
                break;
            case 407:
                    GameInfo.Instance.InitPlyerPrefsLineKey();
                    SocialFriendHelper.Instance.InitSocialFriend();
                    LGExtension.Instance.DeleteAuthInfo();
                break;
			default:
                
				mError = "resultLogin  " + result;
				mState = State.ERROR;
				
				break;
			}
		}
		catch(System.Exception e)
		{
			mState = State.ERROR;
			
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		
        }
	}
    /// <summary>
    /// Returns to KAKAO_LOGIN so the account choice runs again.
    /// </summary>
    public void OnRegsiter405()
    {
        mState = State.KAKAO_LOGIN;
    }

    /// <summary>
    /// Repeats the platform login with the same callbacks and waits in WAIT for OnCompleteLGLogin.
    /// </summary>
    public void OnRegsiter406()
    {
        LGExtension.Instance.Login(OnCompleteLGLogin, OnFailLGLogin);

        mState = State.WAIT;
    }

	/// <summary>
	/// Needs GameData to be loaded, which the DATA step ensures. It collects every hero's avaid,
	/// loads the illust bundle and waits until the loader reports isDone. It copies each hero's
	/// texture and its _alpha texture into HeroTexture keyed by avaid, and only then unloads the
	/// bundle. A duplicate avaid overwrites the same keys. After that, the thumbnail and sound
	/// preloads start and the flow moves to KAKAO_LOGIN.
	/// </summary>
	IEnumerator getAssetPresLoad ()
    {
		DataHero heroPack = GameData.Instance.mHeros;

        List<string> heros = new List<string>();

        foreach (DataFormHero he in heroPack.array)
        {
            heros.Add(he.avaid);
        }

        // [Lazy loading]
        ABManager.AssetLoader al = ABManager.Instans.GetLoader();


        yield return StartCoroutine(al.LoadAsset("illust"));
        while (al.isDone == false)
            yield return new WaitForSeconds(0.0f);

        foreach (string avaid in heros)
        {
            HeroTexture.textures[avaid] = al.ExtracT<Texture2D>(avaid);

            HeroTexture.alpha_textures[avaid] = al.ExtracT<Texture2D>(avaid + "_alpha");
        }
        al.Unload();

        thumbnailLoader thumnameLoader = FindObjectOfType(typeof(thumbnailLoader)) as thumbnailLoader;
        thumnameLoader.assetBundlePreLoad();
        ESoundManager.Instance.startPreLoadSoundAssetBundle();

        mState = State.KAKAO_LOGIN;

    }


	// 패키지 구매 히스토리 조회
	void GetPackageHistory()
	{
		// Sends the package history request (cmd 100010, type 1) for the current user. It needs
		// mUserNo and mSession from a 200 login reply, and resultPackageHistory handles the
		// answer.
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write(100010);
		writer.WritePropertyName("kakao_id"); writer.Write(user.mKakaoId);
		writer.WritePropertyName("user_no"); writer.Write(user.mUserNo);
		writer.WritePropertyName("session"); writer.Write(user.mSession);
		writer.WritePropertyName("type"); writer.Write(1);
		writer.WriteObjectEnd();
		
		Connector.Instance.Query(writer.ToString(), gameObject, "resultPackageHistory", "ShowMessageRetryDestroy", true);
	}

	/// <summary>
	/// Handles the package history reply. Status 200 fills the package slots, then goes to loading
	/// or register according to the hero count; any other status or an exception raises ERROR.
	/// </summary>
	void resultPackageHistory(Result res)
	{
		try
		{
			UserInfo user = GameInfo.Instance.mUserInfo;
			int result = (int)res.output["status"];

            Debug.Log("void resultPackageHistory(Result res) >>" + res.data.ToString());
			switch(result)
			{
			case 200:
				JsonData list = res.output["data"]["list"];
				int gp_pack_count = 0;
				for(int i = 0; i < list.Count; i++)
				{
                    UserInfo.PackageHistory data = new UserInfo.PackageHistory();
					data._package_info_no = (int)list[i]["package_info_no"];
					data._package_type = (int)list[i]["package_type"];
					data._product_code = list[i]["product_code"].ToString();
					data._img_url = list[i]["img_url"].ToString();
					data.popup_url = list[i]["popup_url"].ToString();
					data._isBuy = (int)list[i]["isBuy"];
					data._sale_cost = (int)list[i]["sale_cost"];

					Debug.Log("data._package_type >>" + data._package_type);
					Debug.Log("data.product_type >>" + data._product_code);
					Debug.Log("data.popup_url >>" + data.popup_url);

					// Type 0 goes to startPackage and type 1 to boosterPackage, and a later entry
					// of the same type replaces an earlier one. All other types fill
					// gerrillaPackage4, 5 and 6 in list order; entries past the third are counted
					// but not stored. For example, the types 3, 0, 7, 9, 2 give gerrillaPackage4 =
					// 3 and startPackage = 0, put 7 and 9 in slots 5 and 6, and drop 2.
					switch(data._package_type)
					{
					case 0:
                        user.startPackage = data;
						break;
					case 1:
						user.boosterPackage = data;
						break;
					default:
						if(gp_pack_count == 0)
						{
                            user.gerrillaPackage4 = data;
						}
						else if(gp_pack_count == 1)
						{
                            user.gerrillaPackage5 = data;
						}
						else if(gp_pack_count == 2)
						{
                            user.gerrillaPackage6 = data;
						}
						gp_pack_count++;
						break;
					}
				}
				Debug.Log("startPack " + user.startPackage);
				Debug.Log("masterPack " + user.masterPackage);
				if(user.mHeroCount > 0)
				{
					mState = State.GO_LOADING;
				}
				else
				{
					mState = State.GO_REGISTER;
				}
				
				break;

			default:
				
				mError = "resultLogin  " + result;
				mState = State.ERROR;
				
				break;
			}
		}
		catch(System.Exception e)
		{
			mState = State.ERROR;
			
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		
        }
	}

    void OnClickPrivacy()
    {
        Application.OpenURL("http://privacy.example/privacy_mobile.php");
    }

    #region [LINE]
    /// <summary>
    /// Registers OnCompleteInit and OnFailInit with LGExtension; the whole intro flow waits on this
    /// init callback.
    /// </summary>
    void InitLGGame()
    {
        Debug.Log("InitLGGame!");
        LGExtension.Instance.AddListener(OnCompleteInit, OnFailInit);
    }

    void OnCompleteInit()
    {
        Debug.Log("OnCompleteInit!");

        // 로그인 시도
        StartCoroutine(_TryLGLogin());
    }

    /// <summary>
    /// Waits frame by frame while LGExtension reports the app as paused, then records the tracking
    /// event and starts the platform login.
    /// </summary>
    IEnumerator _TryLGLogin()
    {
        while (LGExtension.Instance.IsApplicationPause == true)
            yield return null;

        Growthy.Growthy.trackSequentialEvent("_spl_", "_ini_");
        Growthy.Growthy.flushAllEvents();

        LGExtension.Instance.Login(OnCompleteLGLogin, OnFailLGLogin);
    }

    /// <summary>
    /// Only logs the status, leaving the flow in WAIT.
    /// </summary>
    void OnFailInit(int status)
    {
        Debug.Log("OnFailInit:[" + status + "]");
    }

    /// <summary>
    /// Reads the login result. It stores verifyToken both here and in LGExtension, takes the user
    /// ID, nickname and picture URL from the profile, and records the login type, access token,
    /// game server address and CDN address. It then resets _isNewUse, hides the login button and
    /// moves to CHECK_STAGING_SERVER.
    /// </summary>
    void OnCompleteLGLogin(UnityJson.JSONNode result)
    {
        Debug.Log("OnCompleteLGLogin!");

        UserInfo user = GameInfo.Instance.mUserInfo;
        LGExtension.Instance.verifyToken = verifyToken = (string)result["verifyToken"];
        string profile = "profile";

        Debug.Log("displayName:" + (string)result[profile]["displayName"]);
        Debug.Log("mid:" + (string)result[profile]["mid"]);
        Debug.Log("pictureUrl:" + (string)result[profile]["pictureUrl"]);
        Debug.Log("loginType:" + (string)result["loginType"]);

        user.mKakaoId = (string)result[profile]["mid"];
        user.lineNickname = (string)result[profile]["displayName"];
        user.profileImgUrl = (string)result[profile]["pictureUrl"];

        LGExtensionConst.loginType = (int.Parse((string)result["loginType"]));
        LGExtensionConst.AccessToken = (string)result["accessToken"];

        LGExtension.Instance.IsGuest = (LGExtensionConst.loginType == (int)LGExtensionConst.LoginType.guest) ?
                                        true : false;
        
        Connector.Instance.Url = (string)result["serverAddress"]["GAMESERVER_ADDRESS"];
        Patcher.mUrlRoot = (string)result["serverAddress"]["CDNSERVER_ADDRESS"];
        // Builds the root, then android, then /assets/, then the resource version and a slash. For
        // a root of cdn/ and resVersion 12 this gives cdn/android/assets/12/; ResultStagingServer
        // builds the same shape.
        Patcher.mUrl = string.Format("{0}{1}/assets/{2}/", Patcher.mUrlRoot, "android", Version.resVersion);

        Debug.Log("Connector.Instance.Url:[" + Connector.Instance.Url + "]");
        Debug.Log("Patcher.mUrlRoot:[" + Patcher.mUrlRoot + "]");
        Debug.Log("Patcher.mUrl:[" + Patcher.mUrl + "]");

        // Push client info is sent only when KEY_FIRST_INSTALL is missing or empty; this method
        // does not write that key.
        string isFirstInstall = PlayerPrefs.GetString("KEY_FIRST_INSTALL");
        if (string.IsNullOrEmpty(isFirstInstall) == true)
        {
            LGExtension.Instance.SetClientInfoToPush();
        }

        // 모든 정보를 받아 온 후 처리
        _isNewUse = false;
        btnLogin.SetActive(false);
        mState = State.CHECK_STAGING_SERVER;

        LineAdsExtenstion.Instance.RequestInstall(user.mKakaoId);

        Growthy.Growthy.setLoginUser(user.mKakaoId, ((LGExtensionConst.loginType == (int)LGExtensionConst.LoginType.guest) ?
                                                Growthy.Growthy.UserLoginType.UserLoginTypeGeust :
                                                Growthy.Growthy.UserLoginType.UserLoginTypeLine));
        
        GameInfo.Instance.CheckLineEvent();
    }

    void OnFailLGLogin(int status)
    {
        Debug.Log("OnFailLGLogin:[" + status + "]");
    }

    /// <summary>
    /// Ends the same way as OnCompleteLGLogin but takes no data from the result apart from logging
    /// it.
    /// </summary>
    void OnCompleteUserDefaultInfo(UnityJson.JSONNode result)
    {
        Debug.Log("OnCompleteUserDefaultInfo");

        Debug.Log("result:" + result.ToString());

        // 유저 기본정보를 받아올 경우 이곳에 처리
        _isNewUse = false;
        btnLogin.SetActive(false);
        mState = State.CHECK_STAGING_SERVER;
    }

    void OnErrorUserDefaultInfo(int status)
    {
        Debug.Log("OnErrorUserDefaultInfo:[" + status + "]");
    }

    #endregion
    
    /// <summary>
    /// Asks the server whether this build should use a staging server (cmd 50350, market 1001,
    /// local version name). ResultStagingServer handles the reply and ShowMessageRetry is the
    /// failure handler.
    /// </summary>
    void CheckStagingServer()
    {
        JsonWriter writer = new JsonWriter();

        writer.WriteObjectStart();
        writer.WritePropertyName("cmd") ; writer.Write(50350);
        writer.WritePropertyName("market"); writer.Write(1001);
        writer.WritePropertyName("version"); writer.Write(UIUtil.GetVersionName());
        writer.WriteObjectEnd();

        Connector.Instance.Query(writer.ToString(), gameObject, "ResultStagingServer", "ShowMessageRetry", true);
    }

    /// <summary>
    /// A status other than 200 raises ERROR. A non-empty target_url switches the game server and
    /// CDN to the returned addresses, turns off cross promotion, coupons and free gacha, and queues
    /// the hideMenu event. An empty target_url keeps the addresses from the login. Both paths then
    /// go to LOAD_URLS, which starts the patch.
    /// </summary>
    void ResultStagingServer(Result res)
    {
        int result = (int)res.output["status"];

        Debug.Log("ResultStagingServer[" + result + "]");

        if (result != 200)
        {
            mState = State.ERROR;
            mError = "ResultStagingServer " + result;
            return;
        }

        string targetUrl = (string)res.output["target_url"];
        string cdnUrl = (string)res.output["cdn_url"];

        Debug.Log("targetUrl[" + targetUrl + "]:");
        Debug.Log("cdnUrl[" + cdnUrl + "]:");

        if(string.IsNullOrEmpty(targetUrl) == false)
        {
            Connector.Instance.Url = targetUrl;

			Patcher.mUrlRoot = cdnUrl;
			// The path is appended directly to cdn_url, so the returned value has to end with a
			// slash to give the same shape as the login-built address.
			Patcher.mUrl = Patcher.mUrlRoot + "android/assets/" + Version.resVersion + "/";

            // 기능 비활성화
            GameInfo.isConnectStagingServer = true;
            GameInfo.isCrossPromotionActive = false;
            GameInfo.isCouponActive = false;
            GameInfo.isFreeGachaActive = false;

            GameInfo.Instance.ClearCustomEvent();
            GameInfo.Instance.AddCustomEvnet("hideMenu");

            Debug.Log("connectStagingServer on !!! \n Disable All Menus....!!!");
        }
        else
        {
            Debug.Log("Connecting Real Sever !!!");
        }
        
        mState = State.LOAD_URLS;
    }

    void ProcGuestRegist()
    {
        ScreenLock.Instance.Lock();
        UserInfo user = GameInfo.Instance.mUserInfo;

        JsonWriter writer = new JsonWriter();
        writer.WriteObjectStart();

        string userkey = UIUtil.GetMyUUID();
        user.mKakaoId = userkey + "@gl";
        writer.WritePropertyName("cmd"); writer.Write(307);
        writer.WritePropertyName("kakao_id"); writer.Write(user.mKakaoId);
        writer.WritePropertyName("pwd"); writer.Write(_GUEST_LOGIN_PASS_WORD);
        writer.WritePropertyName("market"); writer.Write(MetaData.MARKET);
        writer.WritePropertyName("email"); writer.Write("test@test.com");
        writer.WritePropertyName("device_uuid");
        string device_uuid_str = "";
                // [LINE]
                device_uuid_str = Villiage.AndroidObject.CallStatic<string>("GetAndroidID");
        writer.Write(device_uuid_str);
        writer.WritePropertyName("login_type"); writer.Write((int)LoginType.WELLDONE);
        writer.WriteObjectEnd();
        
        Debug.Log("ProcGuestRegist >>" + writer.ToString());
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultGuestRegist", "ShowMessageRetryDestroy", true);
    }

    /// <summary>
    /// Unlocks the screen and moves to GUEST_LOGIN whatever the returned status is.
    /// </summary>
    void ResultGuestRegist(Result res)
    {
        ScreenLock.Instance.UnLock();

        UserInfo user = GameInfo.Instance.mUserInfo;
        int result = (int)res.output["status"];

        Debug.Log("ResultGuestRegist : status[" + result + "]");
        mState = State.GUEST_LOGIN;
    }

    /// <summary>
    /// Logs in the guest with cmd 305, rebuilding the same UUID-based ID and using the same
    /// password as the register request.
    /// </summary>
    void ProcGuestLogin()
    {
        ScreenLock.Instance.Lock();
        UserInfo user = GameInfo.Instance.mUserInfo;

        JsonWriter writer = new JsonWriter();
        writer.WriteObjectStart();

        string userkey = UIUtil.GetMyUUID();
        user.mKakaoId = userkey + "@gl";
        
        writer.WritePropertyName("cmd"); writer.Write(305);
        writer.WritePropertyName("kakao_id"); writer.Write(user.mKakaoId);
        writer.WritePropertyName("user_pw"); writer.Write(_GUEST_LOGIN_PASS_WORD);
        writer.WritePropertyName("market"); writer.Write(MetaData.MARKET);
        writer.WritePropertyName("nick"); writer.Write(string.Empty);
        Debug.Log("ProcGuestLogin >>" + writer.ToString());
        writer.WriteObjectEnd();

        Connector.Instance.Query(writer.ToString(), gameObject, "ResultGuestLogin", "ShowMessageRetryDestroy", true);
    }

    /// <summary>
    /// On 200 it stores the guest nickname and continues through LoginGuestSuccess with the same
    /// UUID, which leads to NeedAuthorize. Any other status shows the WD_LOGIN_10 message and
    /// leaves the flow in WAIT.
    /// </summary>
    void ResultGuestLogin(Result res)
    {
        ScreenLock.Instance.UnLock();

        UserInfo user = GameInfo.Instance.mUserInfo;
        int result = (int)res.output["status"];

        Debug.Log("ResultGuestLogin : status[" + result + "]");
        if(result == 200)
        {
            user.guestNickName = (string)res.output["data"]["nick_name"];
            string userkey = UIUtil.GetMyUUID();
            LoginGuestSuccess(userkey);
        }
        else
        {
            Popup.Show(DataString.Get("WD_LOGIN_10"));
        }
    }

    /// <summary>
    /// Fades the login button from 1 to 0 over 0.25 seconds and names LoginBtnOutCallBack on this
    /// gameObject as the finish callback, which then deactivates the button.
    /// </summary>
    void HideLogInBtn()
    {
        TweenAlpha twAlpha = TweenAlpha.Begin(btnLogin.gameObject, .25f, (float)0.0);

        twAlpha.from = (float)1.0;

        twAlpha.eventReceiver = this.gameObject;

        twAlpha.callWhenFinished = "LoginBtnOutCallBack";
    }
	/// <summary>
	/// Guest button handler: starts the guest register step and fades out the login button at the
	/// same time.
	/// </summary>
	void OnClickGuestLogin()
	{
        Debug.Log("void OnClickGuestLogin()");
        mState = State.GUEST_REGIST;
        HideLogInBtn();	
	}
}
