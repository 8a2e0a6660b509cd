/*
 * Drives a protocol test screen: it reads a server key from a bundled resource, then downloads a
 * JSON file of endpoint URLs chosen by urlAdr and platformType. It copies the entry for the local
 * version name, or the default entry, into the connector, chat and patcher settings. It then
 * restores the saved user id, requests the server-check URL and, on success, sends an automatic
 * login (cmd 300). A status 200 login reply stores the session and chains a user-info request (cmd
 * 400), whose reply fills GameInfo's user record. A GUI button sends an inventory request (cmd
 * 800), and sent and received text is mirrored into sendLabel and resultLabel.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Reflection;
using Security;

public class TestProtocol : MonoBehaviour {
	
	public GUIStyle MyGuiStyle;
	public GUIStyle MyGuiStyle_Bottom;
	public GUIStyle MyGuiStyle_etcBtn;
	public GUIStyle ResultViewer;
	public UILabel resultLabel;
	public UILabel sendLabel;
	
	/// <summary>
	/// Indexes the URL root array in LoadUrls, so the values 0 to 2 must stay in step with its
	/// three entries.
	/// </summary>
	public TestProtocol.URL_Connect_Type urlAdr = TestProtocol.URL_Connect_Type.DEV;
	/// <summary>
	/// Indexes the platform path array in LoadUrls: iOS selects entry 0 and Android selects entry
	/// 1.
	/// </summary>
	public TestProtocol.Platform_type platformType = TestProtocol.Platform_type.Android;
	
	
	/// <summary>
	/// Filled from the chosen entry's serverInfo field in LoadUrls and then requested by
	/// ServerCheck; it stays empty until the URL file has loaded.
	/// </summary>
	string SERVER_CHECK_URL = string.Empty;
	
	
	/// <summary>
	/// Size of the GUILayout area in OnGUI; the area itself is placed at 10,10.
	/// </summary>
	public int height = 1000;
	public int width = 200;
		
	
	/// <summary>
	/// Chooses whether OnGUI sends its request through Query or Query4BossRaid.
	/// </summary>
	ServerType serverType = ServerType.GAME;
	/// <summary>
	/// Command number of the latest request built here, with oldCmd holding the one before it; both
	/// are set through SetCmd.
	/// </summary>
	int curcCmd = 0;
	int oldCmd = 0;
	
	bool isLogin = false;
	/// <summary>
	/// Set by the OnGUI button and cleared in the same OnGUI call once the request is sent.
	/// </summary>
	bool isClickBtn = false;
	
	/// <summary>
	/// Collects the status code or exception text from the result handlers.
	/// </summary>
	string mError;
	
	
	
	public enum URL_Connect_Type { 
		SANDBOX = 0,
		DEV,
		LIVE,
	};
	
	public enum Platform_type { 
		iOS= 0,
		Android,
	};
	
	public enum ServerType { 
		GAME= 0,
		BOSS,
	};
	
	// Use this for initialization
	void Start () {
		
		// The key resource must be JSON with data.etmServerKey; a missing field throws here, and
		// the URL load coroutine is then never started.
		string key = Resources.Load<TextAsset>("key").text;
		JsonData json = JsonMapper.ToObject(key);
		Connector.Instance.Key = (string)json["data"]["etmServerKey"];
		
		StartCoroutine(LoadUrls());
	}
	
	private IEnumerator LoadUrls() {
		Debug.Log("LoadUrls");
		// The lock is released on both the failure path and the success path below, before
		// anything else happens.
		ScreenLock.Instance.Lock();
		
		string[] plaform = new string[2] { "/ios" , "/android" };
		
		string[] urlPath = new string[3] {
			"http://download.etm.example/line_sandbox",
			"http://download.etm.example/line_dev",
			"http://download.etm.example/line"
		};

		// Example: DEV (1) and Android (1) join urlPath[1] with plaform[1] and the fixed file
		// suffix; the same suffix is used for every environment.
		string cdnInfoPath = urlPath[(int)urlAdr] + plaform[(int)platformType] + "/urls/ETM_urls_dev.txt";
		
		WWW www = new WWW(cdnInfoPath);

		Debug.Log("cdnInfoPath:" + cdnInfoPath);
		yield return www;
		// On a download error the lock is lifted, a popup is shown, and none of the later steps
		// (server check, login) run.
		if(www.error != null) {
			ScreenLock.Instance.UnLock();
			
			Popup.Show("URL file load failure");
			yield break;
		}
		ScreenLock.Instance.UnLock();
		
		try {
			JsonData json = JsonMapper.ToObject(www.text);

			// 내부 버전 판단해서 서버 체크 URL을 알맞게 변경
			string versionName = UIUtil.GetVersionName();
			Debug.Log("local version name : " + versionName);
			
			// Starts from the default block and switches to a block keyed by the exact local
			// version name if the file has one, so a version entry replaces the default instead of
			// merging with it.
			JsonData data = json["default"];
			if(((IDictionary)json).Contains(versionName)) {
				data = json[versionName];
			}
			
			Connector.Instance.Url = (string)data["serverUrl"];
			Connector.Instance.Url4BossRaid = (string)data["serverUrlBossRaid"];
			ChatConnector.Instance.Url = (string)data["chatUrl"];
			Patcher.mUrlRoot = (string)data["assetsUrl"];
			// Builds the asset URL from the root, the android/assets/ segment and
			// Version.resVersion, followed by a slash.
			Patcher.mUrl = Patcher.mUrlRoot + "android/assets/" + Version.resVersion + "/";
			Debug.Log("Patcher.mUrlRoot : [" + Patcher.mUrlRoot + "]");
			
			GameInfo.Instance.CheckLineEvent();
			
			Debug.Log("Connector.Instance.Url : [" + Connector.Instance.Url + "]");
			Debug.Log("Patcher.mUrl : [" + Patcher.mUrl + "]");
			
			// A missing key or wrongly typed value in the chosen block throws into the catch
			// below, which shows a popup and skips the server check.
			SERVER_CHECK_URL = (string)data["serverInfo"];
			UrlLoadComplete();
				
		} catch(System.Exception e) {
			Popup.Show("URL file load failure\n" + e.Message);
		}
	}
	
	
	/// <summary>
	/// Restores the user id before ServerCheck starts, so LoginInAuto can send it in the login
	/// request.
	/// </summary>
	private void UrlLoadComplete() {
		Debug.Log("LoadCheckFile-----------------");
		
		CheckUserLastId();
		StartCoroutine(ServerCheck());
	}
	
	/// <summary>
	/// A failed request only lifts the lock and ends the coroutine, with no popup and no login
	/// attempt.
	/// </summary>
	private IEnumerator ServerCheck() {
		ScreenLock.Instance.Lock();
		insertSendData(SERVER_CHECK_URL);
		WWW www = new WWW(SERVER_CHECK_URL);
		
		yield return www;
		if(www.error != null) {
			ScreenLock.Instance.UnLock();
			yield break;
		}
		ScreenLock.Instance.UnLock();
		
		try {
			
			// The raw server-check reply is shown in resultLabel before the automatic login is
			// sent.
			insertoutData(www.text);
			Debug.Log("serverCheck-----------------");
			LoginInAuto();
		}
		catch(System.Exception e) {
			Debug.Log(e.Message);
			yield break;
		}
		
		Debug.Log("serverCheckOVER-----------------");
	}
	

	/// <summary>
	/// Reads the saved last user id, removes spaces and decrypts it into mUserInfo.mKakaoId. It
	/// returns false and leaves that field unchanged when nothing is saved or when decryption
	/// throws.
	/// </summary>
	bool CheckUserLastId () {
			
			string enId = PlayerPrefs.GetString( PlayerPrefsString.GetLastUserID());
			string user_id =  enId.Replace(" ", string.Empty);

			Debug.Log("user_id : " + user_id);
			if(user_id != string.Empty) {
				try {
					string deId = Crypto.AES_decrypt(user_id, "");
					GameInfo.Instance.mUserInfo.mKakaoId = deId;
					return true;
				} catch(System.Exception) {
					return false;
				}
			}
			
			return false;
	}
	
	
	
	/// <summary>
	/// Shows a request in sendLabel with each comma replaced by a line break, so each JSON property
	/// appears on its own line; null or empty text leaves the label as it was.
	/// </summary>
	private void insertSendData(JsonWriter sendData) {
			
			string new_SendData = sendData.ToString();
			if(new_SendData == null || new_SendData.Equals(string.Empty)) return;
			
			
			new_SendData = new_SendData.Replace(",", "\n");
			sendLabel.text = new_SendData; 
		}
	
	/// <summary>
	/// String form of the same display, used for the server-check URL.
	/// </summary>
	private void insertSendData(string sendData) {
			
			string new_SendData = sendData;
			if(new_SendData == null || new_SendData.Equals(string.Empty)) return;
			
			
			new_SendData = new_SendData.Replace(",", "\n");
			sendLabel.text = new_SendData; 
		}
		
		/// <summary>
		/// Same comma-to-line-break display for replies, written to resultLabel.
		/// </summary>
		private void insertoutData(string sendData) {
			
			string new_out_Data = sendData;
			if(new_out_Data == null || new_out_Data.Equals(string.Empty)) return;
			
			new_out_Data = new_out_Data.Replace(",", "\n");
			resultLabel.text = new_out_Data;
		}
		
		/// <summary>
		/// Keeps the previous command number in oldCmd before recording the new one.
		/// </summary>
		private void SetCmd(int _curCmd) {
			this.oldCmd = curcCmd;
			this.curcCmd = _curCmd;
		}
		
	/// <summary>
	/// Builds the login request (cmd 300) from the restored user id and device settings; device is
	/// 1 on iPhone and 0 otherwise, and device_pw comes from an integer preference.
	/// </summary>
	private void LoginInAuto() {
		
		
		var userInfo = GameInfo.Instance.mUserInfo;

		JsonWriter jw = new JsonWriter();
	    jw.WriteObjectStart();
		SetCmd(300);
		jw.WritePropertyName("cmd");    jw.Write(300);
		jw.WritePropertyName("kakao_id");    jw.Write(userInfo.mKakaoId);
		jw.WritePropertyName("market"); jw.Write(MetaData.MARKET);
		jw.WritePropertyName("clan_id"); jw.Write(userInfo.clanId);
		jw.WritePropertyName("device"); if(Application.platform == RuntimePlatform.IPhonePlayer) { jw.Write(1); } else { jw.Write(0); }
		jw.WritePropertyName("device_pw"); jw.Write(PlayerPrefs.GetInt(PlayerPrefsString.GetDevicePw()));
		jw.WritePropertyName("country_code"); jw.Write(LGExtension.countryCode);
		jw.WritePropertyName("language"); jw.Write(LGExtension.languageCode);
		
		jw.WritePropertyName("reqstr");
		jw.Write("REQSTR_PLACEHOLDER");
		
		jw.WritePropertyName("line_check");
		jw.Write(2);
		Debug.Log("mKakaoId:" + userInfo.mKakaoId);
		Debug.Log("locale:[" + LGExtension.countryCode + "]");
		Debug.Log("lang:[" + LGExtension.languageCode + "]");
		
		jw.WriteObjectEnd();
		Debug.Log( "ServerLogin >>" + jw.ToString());

		Growthy.Growthy.trackSequentialEvent("_bl_", "_ini_");
		Growthy.Growthy.flushAllEvents();
		
		// Passes this game object with the handler name resultLogin, the method below that reads
		// the login reply.
		Connector.Instance.Query(jw.ToString(), this.gameObject, "resultLogin", "ShowMessageRetryDestroy", true);
	}
		
	/// <summary>
	/// Requests the user record (cmd 400) using the mUserNo and mSession that resultLogin stores
	/// just before calling it; the market field is a fixed GOOGLE value rather than
	/// MetaData.MARKET.
	/// </summary>
	void GetUserInfo() {
		
		var userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
			SetCmd(400);
		jw.WriteObjectStart();
			jw.WritePropertyName("cmd");        jw.Write(400);
			
			jw.WritePropertyName("kakao_id");   jw.Write(userInfo.mKakaoId);
			jw.WritePropertyName("user_no");    jw.Write(userInfo.mUserNo);
			jw.WritePropertyName("session");    jw.Write(userInfo.mSession);
			jw.WritePropertyName("market"); jw.Write("GOOGLE");
		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(), this.gameObject, "resultUserInfo", "ShowMessageRetryDestroy", true);
	}
	
	
	
   	/// <summary>
   	/// Runs for each GUI event, so the writer is recreated on every call and is filled only in the
   	/// call where the button is pressed. The local width and height give the area's origin, while
   	/// this.width and this.height give its size.
   	/// </summary>
   	void OnGUI () {
		int width = 10;
		int height = 10;
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		
		GUILayout.BeginArea(new Rect(width, height, this.width, this.height));
       	if(GUILayout.Button("[ 800 ] 인벤토리 ", MyGuiStyle )){
       		isClickBtn = true;
			
			var userInfo = GameInfo.Instance.mUserInfo;
    
    		jw.WriteObjectStart();
			jw.WritePropertyName("cmd");        jw.Write(800);
			jw.WritePropertyName("kakao_id");   jw.Write(userInfo.mKakaoId);
			jw.WritePropertyName("user_no");    jw.Write(userInfo.mUserNo);
			jw.WritePropertyName("session");    jw.Write(userInfo.mSession);
       		jw.WriteObjectEnd();
       		
		}
		
		// The request is sent in the same call as the click, so jw still holds the 800 request; an
		// unknown serverType logs an error and sends nothing.
		if(isClickBtn) {
			isClickBtn = false;
			if(serverType == ServerType.GAME) {
				Connector.Instance.Query(jw.ToString(), this.gameObject, "OnResult",  "ShowMessageRetryDestroy", true);
			} else if(serverType == ServerType.BOSS) {
				Connector.Instance.Query4BossRaid(jw.ToString(), this.gameObject, "OnResult", "ShowMessageRetryDestroy", true);
			} else {
				Debug.LogError("Invalid server type~!");
				return;
			}
			// The request is mirrored to sendLabel only after it has been queued.
			insertSendData(jw);
		}
		

		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Shows the whole reply as JSON in resultLabel; a failure is recorded in mError with the
	/// method name and stack trace.
	/// </summary>
	void OnResult(Result res) {
		try {
			insertoutData(res.output.ToJson());
		} catch(System.Exception e) {
			mError = MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}
	}


	void resultUserInfo(Result res) {
		Debug.Log(res.data.ToString());
		
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		// There is no try block here, so a missing or wrongly typed field throws out of this
		// handler; a non-200 status only stores the status in mError.
		int status = (int)res.output["status"];
		if(status != 200) {
			mError = status.ToString();
			return;
		}
		
		userInfo.mNick = (string)res.output["data"]["nick"];
		userInfo.mStar = (int)res.output["data"]["star"];
		userInfo.mGold = (int)res.output["data"]["gold"];
		userInfo.mAp = (int)res.output["data"]["ap"];
		userInfo.mApMax = (int)res.output["data"]["ap_max"];
		userInfo.mBp = (int)res.output["data"]["bp"];
		// ap_charge_dt arrives as a string and is parsed to an int, so non-numeric text throws a
		// FormatException.
		userInfo.mApUpdateTime = int.Parse((string)res.output["data"]["ap_charge_dt"]);
		userInfo.mSelectedHeroNo = (int)res.output["data"]["selected_hero_no"];
		userInfo.mSelectedMercenaryNo = (int)res.output["data"]["selected_mercenary_no"];
		userInfo.mMaxMercenary = (int)res.output["data"]["mercenary_cnt"];
		userInfo.mBattleItemSlotCount = (int)res.output["data"]["battle_itemslot_cnt"];
		userInfo.mLastOpenField = (int)res.output["data"]["last_open_field_info_no"];
		userInfo.mFriendMaxSlot = (int)res.output["data"]["friend_slot_cnt"];
		// A review value of 1 gives true; any other number gives false.
		userInfo.marketReview = (int)res.output["data"]["review"] == 1 ? true : false;
	}
	
	 
	


	void resultLogin(Result res) {
			try {	
				
				int status = (int)res.output["status"];
				Debug.Log("resultLogin : status[" + status + "]");
				
				UserInfo userInfo = GameInfo.Instance.mUserInfo;
				
				// Set for every reply whose status could be read, whatever that status is.
				isLogin = true;
				switch(status) {
				case 200:
					
					Growthy.Growthy.trackSequentialEvent("_al_", "_ini_");
					Growthy.Growthy.flushAllEvents();
					
					// mUserNo and mSession must be stored before GetUserInfo at the end of this
					// case, because that request sends both.
					userInfo.mUserNo  = (int)res.output["data"]["user_no"];
					
					GameInfo.Instance.SendGCM2Server();
					
					userInfo.mSession = (string)res.output["data"]["session"];
					userInfo.mHeroCount = (int)res.output["data"]["hero_count"];
					
					// Push is on only for the exact string Y, and a password counts as set only
					// when setpwd is 1.
					GameInfo.Instance.GCM_ON = ( (string)res.output["data"]["push_recv_yn"] == "Y" ? true : false );
					GameInfo.Instance.mUserInfo.hasPassWord = ( (int)res.output["data"]["setpwd"] == 1 ? true : false );
					// The login reply replaces the boss raid and chat URLs that were taken from
					// the URL file.
					Connector.Instance.Url4BossRaid = (string)res.output["data"]["boss_url"];
					ChatConnector.Instance.Url = (string)res.output["data"]["chat_url"];
					
					
					// Inverted flag: line_push 1 means messages are allowed, so
					// isBlockSocialMessage is false; any other value blocks them.
					userInfo.isBlockSocialMessage = ( ( (int)res.output["data"]["line_push"] == 1 ? false : true ) );
					Debug.Log("blockLineMessage:[" + userInfo.isBlockSocialMessage + "]");
					SocialFriendHelper.Instance.GetInvitedList();
					
					
					// GameInfo.isUpdate is true when the account has at least one hero; for
					// example, hero_count 3 gives true and 0 gives false.
					if(userInfo.mHeroCount > 0) {
						GameInfo.isUpdate = true;
					} else {
						GameInfo.isUpdate = false;
					}
					
					GetUserInfo();
				break;
			// 403, 405 and 406 are accepted without action. 404 clears the stored key preferences,
			// and 407 also resets social friends and deletes the stored auth info.
			case 403:
				break;
			case 404:
				GameInfo.Instance.InitPlyerPrefsLineKey();
				Debug.Log("\n 404");
				break;
			case 405:
				break;
			case 406:
				break;
			case 407:
				GameInfo.Instance.InitPlyerPrefsLineKey();
				SocialFriendHelper.Instance.InitSocialFriend();
				LGExtension.Instance.DeleteAuthInfo();
				break;
			// Any other status is kept in mError with a prefix naming this handler.
			default:
				mError = "resultLogin  " + status.ToString(); 
				break;
			}
		} catch(System.Exception e) {
			mError = MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}
	}
	
	
}
