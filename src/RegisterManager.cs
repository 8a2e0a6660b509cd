using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RegisterManager : SceneManager
{
	enum State
	{
		ERROR			= -1,
		WAIT			= 0,
		STEP1			= 1,
		STEP1_2			= 2,
		STEP2_WAIT		= 3,
		STEP2			= 4,
		GO_LOADING		= 5,
		
		END,
	}
	
	State mState;
	string mError;
	
	public Transform mRoot;
	
	public UIGrid mHeroList;
	public UIDraggablePanel mDragPanel;
	HeroComponent mCurrentHero;
	
	public GameObject goStep1;
	public GameObject goStep1_2;
	public GameObject goStep2;
	
	public UIInput mInputNick;
	public UIInput mInputCoupon;
	public UIButton mButtonRegister;
	
	public GameObject btnContinue;
	public GameObject txtContinue;
	public UIInput input12Nick;
	public UIInput input12Pw;
	
	public UIButton mButtonCreateHero;
	
	public UILabel mHeroInfo;
	
	public EAvatar mAvatar;
	
	public Page mPage;
	public UIButton mLeftArrow;
	public UIButton mRightArrow;
	
	public Grader mGradeAtk;
	public Grader mGradeHp;
	public Grader mGradeSkill;
	
	public List<GameObject> mHeroTags = new List<GameObject>();
	
	// 실제 Hero들만 따로 모아둔 List
	List<HeroComponent> mHeros = new List<HeroComponent>();
	
	public UISprite mAfreecaMark;
	public UISprite mDaumMark;
	
	string _fbName;
	
	void Awake()
	{
		if( mButtonRegister != null )
			mButtonRegister.isEnabled = false;
		
		if( GameInfo.Instance.mUserInfo.mUserNo == 0 )
		{
			forceSetStep1();
		}
		else
		{
			forceSetStep2();			
		}
	}
	
	IEnumerator Start()
	{
		InitScene();
		EAvatar.ResetAvatarData();	
		
		_fbName = PlayerPrefs.GetString(PlayerPrefsString.GetFBName());
		
		ESoundManager.Instance.PlayBgm("bgm_1");
		
		Init();
		yield return new WaitForSeconds(FadeIn());
		
		ScreenLock.Instance.UnLockAll();
	}
	
	override protected void Init()
	{
		base.Init();
		if( mHeroList == null ) return;
		
		foreach(var gobj in mHeroTags)
		{
			gobj.SetActive(false);
		}
		
		if(GameInfo.Instance.mUserInfo.isAfreeca())
		{
			mAfreecaMark.gameObject.SetActive(true);
			mDaumMark.gameObject.SetActive(false);
		}
		else
		{
		}
	}
	
	void initStep2()
	{
		ESoundManager.Instance.Play("event_16");
		
		UICenterOnChild4ETM centerOn = mHeroList.GetComponent<UICenterOnChild4ETM>();
		if(centerOn != null) 
			centerOn.onFinished = onDragFinished;
		
		// 이전에 있던 Hero제거
		foreach( Transform child in mHeroList.transform) 
		{
			Destroy(child.gameObject);
		}
		mHeroList.gameObject.SetActive(true);
		
		DataHero dt = GameData.Instance.mHeros;
		int i = 0;
		foreach(DataFormHero data in dt.array)
		{
			AddHero(mHeroList, data, i.ToString());
			++i;
		}
		
		if( mPage != null )
			mPage.Init(this.mHeros.Count);
		
		if (mGradeAtk) mGradeAtk.Init(5);
		if (mGradeHp) mGradeHp.Init(5);
		if (mGradeSkill) mGradeSkill.Init(5);
		
		updateHeroInfo(this.mHeros[0].mHero);
	}
		
	private GameObject Find(string name)
	{
		UIPanel[] panelList = mRoot.GetComponentsInChildren<UIPanel>(true);
		foreach(UIPanel tmp in panelList)
		{
			if(tmp.name == name)
			{
				return tmp.gameObject;
			}
		}

		return null;
	}
		
	void forceSetStep1()
	{
		goStep1.SetActive(true);
		goStep1_2.SetActive(false);
		goStep2.SetActive(false);
		mState = State.STEP1;
	}
	
	void forceSetStep2()
	{
		goStep1.SetActive(false);
		goStep1_2.SetActive(false);
		goStep2.SetActive(true);
		
		mState = State.STEP2_WAIT;
		initStep2();
	}
	
	IEnumerator setStep1()
	{
		yield return new WaitForSeconds(this.FadeOut());
		float aniDuration = 0.2f;

		goStep1.SetActive(true);
		goStep1_2.SetActive(false);
		goStep2.SetActive(false);
		TweenAlpha.Begin(goStep1, aniDuration, 1).from = 0;
		mState = State.STEP1;
		yield return new WaitForSeconds(0.2f);
		this.FadeIn();
	}
	
	IEnumerator setStep1_2()
	{
		yield return new WaitForSeconds(this.FadeOut());
		float aniDuration = 0.2f;
		
		goStep1.SetActive(false);
		goStep1_2.SetActive(true);
		goStep2.SetActive(false);
		TweenAlpha.Begin(goStep1_2, aniDuration, 1).from = 0;
		mState = State.STEP1_2;
		yield return new WaitForSeconds(0.2f);
		this.FadeIn();
	}
	
	IEnumerator setStep2()
	{
		yield return new WaitForSeconds(this.FadeOut());
		float aniDuration = 0.2f;
		
		goStep1.SetActive(false);
		goStep1_2.SetActive(false);
		goStep2.SetActive(true);
		TweenAlpha.Begin(goStep2, aniDuration, 1).from = 0;
		
		mState = State.STEP2_WAIT;
		
		initStep2();
		
		yield return new WaitForSeconds(0.2f);
		this.FadeIn();
	}
	
	UILabel getStatus(string type)
	{
		GameObject go = GameObject.Find(type);
		if(go == null) return null;
		return go.GetComponent<UILabel>();	
	}
	
	void updateHeroInfo()
	{
		if( mCurrentHero == null || mCurrentHero.mHero == null )
			updateHeroInfo(null);
		else
		{
			updateHeroInfo(mCurrentHero.mHero);
		}
	}
	
	void updateHeroInfo(DataFormHero data)
	{
		if(data == null) return;
		
		#region 상황별 태그 보이기
		SetTag(data);
		#endregion
		if( mHeroInfo != null )
		{
			mGradeAtk.SetGrade(data.stat1);
			mGradeHp.SetGrade(data.stat2);
			mGradeSkill.SetGrade(data.stat3);
			
			mHeroInfo.text = DataString.Get(data.stringId);
		}
		
		mAvatar.makeAvatar(data.avaid);
		
		updatePage();
	}
	
	void updatePage()
	{
		for(int i = 0, size = mHeros.Count; i < size; ++i)
		{
			if(mHeros[i] == mCurrentHero)
			{
				mPage.SetPage(i);
				break;
			}
		}
	}
	
	void AddHero(UIGrid grid, DataFormHero data, string sortName)
	{
		if(data.heroType != (int)CHEROTYPE.HERO)
			return;
		
		UITexture widget = NGUITools.AddWidget<UITexture>(grid.gameObject);
		if( widget == null ) return;
		
		widget.name = sortName;
		HeroComponent comp = widget.gameObject.AddComponent<HeroComponent>();
		comp.mHero = data;
		
		// Hero를 따로 모아둔다
		mHeros.Add(comp);
		
		LoadHero(widget, data, comp);
		
		widget.gameObject.AddComponent<UIDragPanelContents>();
		
		
		
		NGUITools.AddWidgetCollider(widget.gameObject);
	}
	
	void LoadHero(UITexture tt, DataFormHero data, HeroComponent comp)
	{
		tt.shader = Shader.Find("Unlit/Transparent Colored + Alpha Image");
		tt.mainTexture = HeroTexture.textures[data.avaid];
		
		if( HeroTexture.alpha_textures.ContainsKey(data.avaid))
		{
			tt.material.SetTexture("_AlphaTex", HeroTexture.alpha_textures[data.avaid]);
		}
		
		tt.transform.localScale = new Vector3(787, 1024, 1);
		tt.transform.localScale *= 0.6f;
		
		comp.StartMotion();
	}
	
	void SetTag(DataFormHero data)
	{
		foreach(var gObj in mHeroTags)
		{
			if(gObj.name == data.avaid)
				gObj.SetActive(true);
			else
				gObj.SetActive(false);		
		}
	}
	
	void onDragFinished()
	{
		UICenterOnChild4ETM centerOn = mHeroList.GetComponent<UICenterOnChild4ETM>();
		
		if( centerOn == null ) return;
		
		GameObject centeredObject = centerOn.centeredObject;
		if( centeredObject == null ) return;
		
		mCurrentHero = centeredObject.GetComponent<HeroComponent>();
		updateHeroInfo();	
	}
	
	IEnumerator ShowHeroList()
	{
		UICenterOnChild4ETM centerOn = mHeroList.GetComponent<UICenterOnChild4ETM>();
		
		centerOn.Recenter(mHeros[mHeros.Count - 1].transform, false);
		yield return new WaitForSeconds(0f);		
		
		centerOn.Recenter(mHeros[0].transform, true);
		mState = State.STEP2;
	}
	
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		
		if( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone() )
		{
			if( mState == State.STEP1 )
			{
				StartCoroutine(SceneChanger.LoadLevel(this, "intro"));
				return;
			}
		}
		
		switch(mState)
		{
		case State.ERROR:
			mState = State.WAIT;
			Popup ret = Popup.Show(mError, Popup.Type.OK);
			ret.clickOk = onError;
			break;
			
		case State.WAIT:
			break;
			
		case State.STEP2_WAIT:
			StartCoroutine(ShowHeroList());
			break;
			
		case State.STEP2:
			// 선택된 히어로가 있는가?
			foreach(HeroComponent comp in mHeros)
			{
				if(comp.isSelected && mCurrentHero != comp)
				{
					this.mCurrentHero = comp;
					updateHeroInfo(this.mCurrentHero.mHero);
					break;
				}
			}
			
			mLeftArrow.isEnabled = !( mPage.mCurrentPage == 0 );
			mRightArrow.isEnabled = !( mPage.mCurrentPage == mHeros.Count - 1 );
			
			break;
			
		case State.STEP1:
			if( mButtonRegister != null )
			{
				if( mInputNick.text != mInputNick.defaultText && mInputNick.text.Length >= 2) 
				{
					mButtonRegister.isEnabled = true;
				}
				else
				{
					mButtonRegister.isEnabled = false;
				}
			}
			break;
			
		case State.GO_LOADING:
			mState = State.WAIT;
			StartCoroutine(SceneChanger.LoadLevel(this, "loading" ));
			break;
		}
	}
	
	void onError()
	{
		GameInfo.Instance.RestartGame();
	}
	
	void connectorError(string err)
	{
		mState = State.ERROR;
		mError = err;
	}
	
	void onNextHero()
	{
		if( mPage.mCurrentPage == mHeros.Count - 1 ) return;
		
		UICenterOnChild4ETM centerOn = mHeroList.GetComponent<UICenterOnChild4ETM>();
		
		HeroComponent comp = mHeros[mPage.mCurrentPage + 1];
		centerOn.Recenter(comp.transform, true);
	}
	
	void onPrevHero()
	{
		if( mPage.mCurrentPage == 0 ) return;
		
		UICenterOnChild4ETM centerOn = mHeroList.GetComponent<UICenterOnChild4ETM>();
		
		HeroComponent comp = mHeros[mPage.mCurrentPage - 1];
		centerOn.Recenter(comp.transform, true);
	}
	
	void onRegister()
	{
		if(mInputNick.text.Length > 7)
		{
			Popup.Show(DataString.Get("NICK_CHECK_MENT"), Popup.Type.OK);
			return;
		}
		
		if( mInputNick.text.Length == 0 || mInputNick.text == mInputNick.defaultText)
		{
			Debug.Log("aaaa");
			Popup.Show(DataString.Get("INPUT_NICK"), Popup.Type.OK);
			return;
		}
		else if(mInputNick.text.Length < 2)
		{
			Debug.Log("Check Nick Length:"+mInputNick.text.Length);
			Popup.Show(DataString.Get( "INPUT_NICK_2MORE"), Popup.Type.OK);
			return;
		}
		else if(DataBadWord.hasBadWord(mInputNick.text))
		{
			Debug.Log("Check Bad Word:"+mInputNick.text);
			Popup.Show(DataString.Get( "BAD_WORD"), Popup.Type.OK);
			return;
		}
		
		#region 닉네임 인코딩 체크
		if(VerifyNickName(mInputNick.text) == false)
		{
			Popup.Show(LabelTextConvert.GetString("LG_REGIST_INVALID_WORD"), Popup.Type.OK);
			return;
		}
		#endregion
		
		string coupon = string.Empty;
		if( mInputCoupon.text != mInputCoupon.defaultText ) coupon = mInputCoupon.text;
		
		Debug.Log("onRegister inputNick:" + mInputNick.text);

		Popup p = Popup.Show(LabelTextConvert.GetString("LG_CONFIRM_NICKNAME"),Popup.Type.OKCANCEL);	
		p.clickOk = ()=>{ register(GameInfo.Instance.mUserInfo, mInputNick.text, coupon); };
	}
	
	public static bool VerifyNickName(string nick)
	{
		Debug.Log("VerifyNickName["+nick+"]");
		
		char[] letter = nick.ToCharArray();
		
		for (int i = 0; i < letter.Length; i++)
		{
			if(char.GetUnicodeCategory(letter[i]) != System.Globalization.UnicodeCategory.LowercaseLetter &&
				char.GetUnicodeCategory(letter[i]) != System.Globalization.UnicodeCategory.UppercaseLetter &&
				char.GetUnicodeCategory(letter[i]) != System.Globalization.UnicodeCategory.OtherLetter &&
				char.GetUnicodeCategory(letter[i]) != System.Globalization.UnicodeCategory.DecimalDigitNumber &&
				char.GetUnicodeCategory(letter[i]) != System.Globalization.UnicodeCategory.ModifierLetter)
			{
				try
				{
					Debug.Log("["+letter[i]+"]");
				}
				catch (Exception)
				{
				}
				

				System.Globalization.UnicodeCategory uc = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(letter[i]);
				Debug.Log("UnicodeCategory["+uc+"]");
				
				return false;

			}
		}
		
		return VerifyJapanese(nick);
	}

	private static bool VerifyJapanese(string text)
	{
		Debug.Log("VerifyJapanese: ["+text+"]");

		foreach (char c in text) {
			if ((c >= 32 && c <= 126) ||     // Basic Latin (Alphanumeric, Punctuation, Symbols) (use for English)
			    (c >= 12352 && c <= 12447) || // hiragana
			    (c >= 12448 && c <= 12543) || // katahana
			    (c >= 19968 && c <= 40895))   // kanji
			{
				continue;
			} else {
				try
				{
				Debug.Log("["+c+"] is not japanese..");
				}
				catch (Exception)
				{
				}
				return false;
			}
		}
		
		return true;
	}
	
	void onCreateHero()
	{
		createHero(mCurrentHero.mHero.heroInfoNo);
	}
	
	void register(UserInfo user, string nick, string coupon)
	{
		ScreenLock.Instance.Lock();
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd"); jw.Write(310);
		jw.WritePropertyName("kakao_id"); jw.Write(user.mKakaoId);
		jw.WritePropertyName("nick"); jw.Write(nick);
		jw.WritePropertyName("market"); jw.Write(MetaData.MARKET);
		jw.WritePropertyName("recommand_code"); jw.Write(coupon);
		
		string strDeviceID = string.Empty;
		#if UNITY_ANDROID
		strDeviceID = Villiage.AndroidObject.CallStatic<string>("GetAndroidID");
		jw.WritePropertyName("device_uuid"); jw.Write(strDeviceID);	
		if(strDeviceID == string.Empty)
			Popup.Show(DataString.Get("CANT_USE_RCMD_CODE_DEVICE"));
		#endif
			
		jw.WritePropertyName("location"); jw.Write(LGExtension.countryCode);
		jw.WriteObjectEnd();
		
		Connector.Instance.Query( jw.ToString(), gameObject, "resultRegister", 
		                         "ShowMessageRetryDestroy", true);
	}
	
	void createHero(int heroInfoNo)
	{
		UserInfo info = GameInfo.Instance.mUserInfo;
		ScreenLock.Instance.Lock();
		JsonWriter jw = new JsonWriter();
		
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd"); jw.Write(515);
		jw.WritePropertyName("kakao_id"); jw.Write(info.mKakaoId);
		jw.WritePropertyName("user_no"); jw.Write(info.mUserNo);
		jw.WritePropertyName("hero_info_no"); jw.Write(heroInfoNo);
		jw.WritePropertyName("clan_id"); jw.Write(info.clanId);
		jw.WriteObjectEnd();
		
		Connector.Instance.Query( jw.ToString(), gameObject, "resultCreateHero", "RetryAuto", true);
	}
	
	void resultRegister(Result res)
	{
		ScreenLock.Instance.UnLock();

		int status = (int)res.output["status"];
		Debug.Log("resultRegister[" + status + "]");
		switch(status)
		{
		case 200:
			break;
		case 403:
			Popup.Show(DataString.Get("INPUT_NICK_2MORE"), Popup.Type.OK);
			return;
		case 405:
			Popup.Show(DataString.Get("REGIST_ALREAY_REGISTERED"), Popup.Type.OK);
			return;
		case 406:
			Popup.Show(DataString.Get("REGIST_INVALID_NICK"), Popup.Type.OK);
			return;
		case 407:
			Popup.Show(DataString.Get("REGIST_UNREGIST_USER"), Popup.Type.OK).clickOk = onError;
			return;
			
		case 408:
			Popup.Show(DataString.Get("INVILID_RCMD_CODE"), Popup.Type.OK);
			return;
			
		default:
			mState = State.ERROR;
			mError = status.ToString();
			return;
		}

		UserInfo info = GameInfo.Instance.mUserInfo;
		info.mUserNo = (int)res.output["data"]["user_no"];
		
		// udpate GCM tokem
		GameInfo.Instance.SendGCM2Server();
		
		PlayerPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), 1);
		FieldData.lastWorldNo = 1;
		
		string user_id = info.mKakaoId;
		string user_crypt = Crypto.AES_encrypt(user_id, "YOUR_AES_KEY");
		
		PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), user_crypt);		
		PlayerPrefs.SetInt(PlayerPrefsString.GetDevicePw(), (int)res.output["data"]["device_pw"]); 
		PlayerPrefs.Save();
		
		ATManager.getInstance().MakeDefault(); // 신규 유저 생기면 꼭!!! 호출 해줘야 함!!
		
		Villiage.AndroidCPIObject.CallStatic("FirstTimeExperience", "MakeNick");
		
		Villiage.AndroidCPIObject.CallStatic("Retention", "MakeNick");
		if(info.isAfreeca())
		{
			Villiage.AndroidCPIObject.CallStatic("Retention", "MakeNick_Afreeca");
		}
		else if(info.isGoogle())
		{
			Villiage.AndroidCPIObject.CallStatic("Retention", "MakeNick_Google");
		}
		
		StartCoroutine(setStep2());
	}
	
	void resultCreateHero(Result res)
	{
		Debug.Log("resultCreateHero >>" + res.data.ToString());
		ScreenLock.Instance.UnLock();
		
		try
		{ 
			int status = (int)res.output["status"];
			switch(status)
		    {
		    case 200:
			    break;
		    case 403:
			    Popup.Show(DataString.Get("REGIST_CANT_CREAT_HERO"), Popup.Type.OK);
			    return;
		    case 404:
			    Popup.Show("user number error", Popup.Type.OK);
			    return;
		    case 405:
			    Popup.Show("invalid hero info number", Popup.Type.OK);
		        mInputNick.selected = true;
			    return;
        	default:
				mState = State.ERROR;
				mError = status.ToString();
				return;
		    }

			UserInfo info = GameInfo.Instance.mUserInfo;
			JsonData jd = res.output["data"];
			
			info.mSession = (string)jd["session"];
			info.hasPassWord = ((int)jd["setpwd"] == 1) ? true : false;
			
			Popup p = Popup.Show(DataString.Get("REGIST_CREATE_SUCCESS"), Popup.Type.OK);
			p.clickOk = onCompleteRegistration;
			return;

		}
		catch(Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name+"\n" + e.Message + "\n" + e.StackTrace;
			return;
		}
	}
	
	void onCompleteRegistration()
	{
		mState = State.GO_LOADING;
	}
	
	void PlayCountinu()
	{
		StartCoroutine(setStep1_2());
	}
	
	void PlayContinueCancel()
	{
		StartCoroutine(setStep1());			
	}
	
	string sentUserId = string.Empty;
	string sentUserNick = string.Empty;
	
	// 계정 확저 버튼 눌렀을때
	void OnPlayContinue()
	{
		string input = input12Nick.text.Replace(" " ,string.Empty);
		
		sentUserId = input;
		sentUserNick = input;
		
		string pw = input12Pw.text;
		if(sentUserId.Length < 1 || sentUserId == input12Nick.defaultText || pw.Length < 4 || pw == input12Pw.defaultText)
		{	
			sentUserId = string.Empty;
			Popup.Show(DataString.Get("PASSWORD_INPUT3"));
			return;
		}
		
		JsonWriter jw = new JsonWriter();
		
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd"); jw.Write(305);
		jw.WritePropertyName("kakao_id"); jw.Write(sentUserId);
		jw.WritePropertyName("nick"); jw.Write(sentUserNick);
		jw.WritePropertyName("market"); jw.Write(MetaData.MARKET);
		jw.WritePropertyName("user_pw"); jw.Write(PopupChangePw.SetSha256(pw));
		jw.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jw.ToString(), gameObject, "ResultPlayContinue", "ShowMessageRetryIgnore", true);
	}
	
	void ResultPlayContinue(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		if(status == 403)
		{
			Popup.Show(DataString.Get("PASSWORD_INVALID"));
			return;
		}
		else if(status == 404)
		{
			Popup.Show(DataString.Get("USER_NICK_INVAILD"));
			return;
		}
		else if(status != 200)
		{
			if( NetErrorManager.CheckCommonError(status))
				return;
			
			Popup.Show(DataString.Get("NET_ERROR") + " ResultPlayContinue  " + status.ToString());
			return;		
		}
		
		Option.DoLogOut(this);
		
		string user_id = sentUserId;
		string user_crypt = Crypto.AES_encrypt(user_id, "YOUR_AES_KEY");
		
		PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), user_crypt);		
		PlayerPrefs.SetInt(PlayerPrefsString.GetDevicePw(), (int)res.output["data"]["device_pw"]); 
		
		PlayerPrefs.Save();
		Debug.Log(PlayerPrefs.GetString(PlayerPrefsString.GetLastUserID()));
	}
	
	void FindPassword()
	{
		Villiage.OpenWebView("https://etm.example/cs/report?device_info=" + SystemInfo.deviceModel + "&market=" + MetaData.MarketString);
	}
}
