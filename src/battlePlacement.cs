/*
 * Runs the pre-battle placement scene. It shows the player's mercenary slots and, when friends may
 * be borrowed, friend slots in three views: mercenaries, in-game friends and social game friends.
 * It also pages through location groups and then hands off to the item shop or the battle scene.
 * Start drives a chain of server requests in which each result callback, passed to Connector.Query
 * by name, sends the next request: recommended friends, friend list, use history, then social
 * friend batches, ending in StartPlacement and the SetManagers coroutine that builds the slots and
 * reveals the scene. Each request locks ScreenLock and its callback unlocks it, and a non-200
 * status fades the scene in and sends no further request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using GameDataEditor;
using DALSATEC;

public class BattlePlacement : SceneManager
{
    public UIGrid slotGrid;
	public UIDraggablePanel locPanel;
	public UICenterOnChild4ETM locCenter;
	public UIGrid locGrid;
	public UIDraggablePanel slotPanel;
	public LocGroupForm locGroup0;
	public LocGroupForm locGroup1;
	public LocGroupForm locGroup2;
	public LocGroupForm locGroup3;
	public LocGroupForm locGroup4;
	public UILabel locIndexViewer;
	public UILabel locEaViewer;
	public UILabel slotCountViewer;
	public UICenterOnChild4ETM slotCenter;
	public GlobalInfoWindow globalInfoWindow;
	public UISprite btnModeChangeImg;
    public GameObject leaderskillment;
	public UILabel gamepageLabel;
	
	int gamefriendCount = 0; // 게임친구 명수
	int gameLoadPage = 0;
	int gameCurrentPage = 0;
	int gameMaxPage = 0;
	public int gameViewMaxPage = 0;
	
	public GameObject mer_info_ment;
	public GameObject friend_info_ment;
	public GameObject merandGamefriend;
	public GameObject GamefriendPageObj;
	public UITargetTo centerOn;	
	public UISprite btn_bg;
	public UISprite btnGamePageRightBg;
	public UISprite btnGamePageLeftBg;
	public GameObject moveAvatar;
	public GameObject alphaAvatar;
	public GameObject alphaAvatar_2;
	public bool isdrag;
	// Line
	public UIDraggablePanel linePanel;
	public UILabel lineslotCountViewer;
	public UILabel linepageLabel;
	/// <summary>
	/// Size of one batch of social friend ids sent to the server and also the number of line friend
	/// slots shown per page.
	/// </summary>
	int line_page_slot_count = 100;
	/// <summary>
	/// Index of the social friend batch being requested; LoadLineFriendList reads it and
	/// ResultLineFriend advances it.
	/// </summary>
	int lineLoadindex = 0;
	/// <summary>
	/// Zero-based page of line friend slots currently shown; the label displays it plus one.
	/// </summary>
	int lineCurrentPage = 0;
	/// <summary>
	/// Number of line friend pages, computed in SetLineFriendList; zero when no usable social
	/// friends exist, which the labels show as "1 / 1".
	/// </summary>
	int lineMaxPage = 0;
	public GameObject linefriend;
	public UISprite btnLinePageRightBg;
	public UISprite btnLinePageLeftBg;
	public UIGrid linegrid;
	public UITargetTo linecenterOn;
	/// <summary>
	/// Social game friends minus those whose id appears in the use history; this is the set that is
	/// paged and sent to the server.
	/// </summary>
	public Dictionary<string, SocialFriend> usesocialGameFriends = new Dictionary<string, SocialFriend>();
	/// <summary>
	/// Ids from the last use history response, filled by ResultFriendUseHistory and read by
	/// SetLineFriendList.
	/// </summary>
	string[] useHistory;
	
	// Sort
	public UISprite lv_bg;
	public UISprite grade_bg;
	public UISprite type_bg;
	public UISprite line_lv_bg;
	public UISprite line_grade_bg;
	public UISprite line_type_bg;
	
	/// <summary>
	/// 1, 2 or 3 for level, grade or type sorting of the main slot grid, set by SortLv, SortGrade
	/// and SortType.
	/// </summary>
	int sortState = 0;
	/// <summary>
	/// Same coding as sortState, for the line friend grid.
	/// </summary>
	int sortLineState = 0;
	
	public enum Battle_Friend_State
	{
		State_Mer,
		State_Line,
		State_InGame
	}
	public Battle_Friend_State _state;
	
	public GlobalInfoWindow globalWindow;
	public UILabel txtAp;
	public GameObject goAp;
    public UISprite apBg;
	public GameObject goBp;
	
	//Center
	public UICenterOnChild4ETM centerOnChild;
	public UISprite btnLeftBg, btnRightBg;
	
	public GameObject friendMent;
	
	public UISprite btnView;
	public GameObject goView;
    
    [HideInInspector]
    public SlotManager slotManager = new SlotManager();
    [HideInInspector]
    public LocationManager locManager = new LocationManager();
    /// <summary>
    /// Static, so its value carries over from an earlier visit to this scene; Start resets it only
    /// when friends are unusable, and StartPlacement, MercenaryMode and the friend modes set it
    /// afterwards.
    /// </summary>
    [HideInInspector]
	public static bool isFriendMode = false;
	/// <summary>
	/// True when friend slots are built in SetManagers; set in Start from friendUseable and the
	/// tutorial check.
	/// </summary>
	private bool isFriendEnable = false;
    
    public Camera _myCamera;
	public GameObject merSlotCountObj;
	public GameObject lineSlotCountObj;
    
    /// <summary>
    /// Sets the AP and BP cost display before Start runs. A colosseum is detected either by the
    /// isColosseum flag or by the current stage's field type, and only then is the AP cost label
    /// shown in place of its background. The BP label is written only if its object is already
    /// active in the hierarchy.
    /// </summary>
    void Awake()
    {
		if (GlobalPlacement.Instance().isBossRaid == false) {
			if (GlobalPlacement.Instance().isColosseum == true || GameData.Instance.mField.Get(GlobalStageSetting.Instance().GetStage().fieldNo).fieldType == FIELD_TYPE.COLOSSEUM) { // 콜로세움
				txtAp.text = "X" + GlobalPlacement.Instance().needAp.ToString();
				goAp.SetActive(true);
				apBg.gameObject.SetActive(false);
				if (goBp.activeInHierarchy == true) {
					goBp.GetComponentInChildren<UILabel>().text = string.Format("X{0}", GlobalPlacement.Instance().needBp);			
				}
			} 
			else {
				goAp.SetActive(false);
				apBg.gameObject.SetActive(true);			
			}
		} 
		else {
			goAp.SetActive(false);
			apBg.gameObject.SetActive(true);	
		}	
		
		// BP is hidden outside a colosseum and in a friendly match, even if the colosseum branch
		// above set its label.
		if (GlobalPlacement.Instance().isColosseum == false || GlobalPlacement.Instance().isFriendlyMath == true) {
			goBp.SetActive(false);
			apBg.gameObject.SetActive(true);
		}
		
		
		globalInfoWindow.backSceneName = GlobalPlacement.Instance().backScene;
    }
	
	/// <summary>
	/// Entry coroutine: resets scene state, waits for the social friend download when the user is
	/// not a guest, clears old slot objects, then either builds the placement directly or starts
	/// the friend request chain that ends in StartPlacement.
	/// </summary>
	IEnumerator Start ()
	{
		InitScene();
		FadeOutImmediate();
		
		// Emptied at scene start; ResultFriendUseHistory later walks these lists to set remaining
		// use times.
		GameInfo.Instance.mUserInfo.friends.Clear();
		GameInfo.Instance.mUserInfo.merfriends.Clear();
		
		// 라인유저정보 받아오기
		if(!LGExtension.Instance.IsGuest)
		{
			yield return StartCoroutine(LoadLineFriend());
		}
		
		UserInfo _userinfo = GameInfo.Instance.mUserInfo;
		_userinfo.lineherofriends.Clear();
		_userinfo.linemerfriends.Clear();
		
		ClickManager.Instance().Format();
		EAvatar.ResetAvatarData();
		
        foreach (Transform t in slotGrid.transform)
        {
			// friendMent is kept as a child of slotGrid because it is toggled with SetActive
			// later; destroying it would leave those calls on a destroyed object.
			if(t.gameObject == friendMent) //친구모드에서 버튼 모드변경 회피
			{
				continue;	
			}
			
            GameObject.Destroy(t.gameObject);
        }
		
		foreach (Transform t in linegrid.transform) {
            GameObject.Destroy(t.gameObject);
        }
        // Destroy takes effect only at the end of the frame, so detaching removes the old children
        // from the grid at once and keeps them out of later layout and counting.
        linegrid.transform.DetachChildren();

        // Without friends, or in tutorial mode, no friend requests are sent and placement starts
        // at once with friend slots disabled.
        if (GlobalPlacement.Instance().friendUseable == false || ATManager.getInstance().IsTutorialMode())
        {
            isFriendMode = false;
            isFriendEnable = false;
            StartCoroutine(SetManagers());
        }
        else
        {
            isFriendEnable = true;
			LoadRecommendFriendList();
        }

        // 채팅
        ChatManager.Instance.Init();
		
		friendMent.SetActive(isFriendMode);
		
		ESoundManager.Instance.PlayBgm("bgm_4");
		
        // GetInt returns 0 for a missing key, so a player who never changed the view gets the
        // right-view button sprite.
        if (PlayerPrefs.GetInt(PlayerPrefsString.GetBattleView()) == 0)
        	btnView.spriteName = "position_view_right_btn";
		else
			btnView.spriteName = "position_view_left_btn";
	}
	
	// 라인유저정보 받아오기
	IEnumerator LoadLineFriend()
	{
        
		// 게임친구인지 아닌지 체크
		SocialFriendHelper.Instance.GetLGGameFriends();
		
		while(SocialFriendHelper.Instance.IsCompleteDownloadGameFriend == false)
		{
			yield return null;
		}
		Debug.Log(" LoadLineFriend()");
	}
	
    void ShowTutorial()
    {
		TutorialBase.Show ("battlePlacement");
	}

	
	/// <summary>
	/// Toggles between mercenary and friend slots, refreshes the group counts and count label, and
	/// clears the current selection so a slot from the other list cannot stay selected.
	/// </summary>
	void ChangeMode(GameObject go) {

        if (GlobalPlacement.Instance().friendUseable == false) {
            Popup.Show(DataString.Get("FRIENDMER_CANT"));
            return;
        }

        int _index = locManager.currentGorupIndex;

        Debug.Log("index" + _index);
		isFriendMode = !isFriendMode;	
        locManager.RefreshCount();
		ClickManager.Instance().SetSelector(null);

        RefreshMerCount();
		
		friendMent.SetActive(isFriendMode);
		
		if(isFriendMode == false) {
			slotManager.ShowList(false);	
		}
		slotPanel.ResetPosition();
		slotCenter.Recenter();
	}
	
	/// <summary>
	/// Request 5000 for recommended friends. The writer from NetUtil comes back with an object
	/// already open, so only WriteObjectEnd is needed before sending.
	/// </summary>
	void LoadRecommendFriendList() {
		// 패킷 
		LitJson.JsonWriter _wt = NetUtil.GetDefaultJsonWriter(5000);
		
		_wt.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		// Callbacks are named as strings, so renaming ResultFriendRecommendList or
		// ShowMessageRetry without changing these strings breaks the link.
		Connector.Instance.Query(_wt.ToString(), gameObject, "ResultFriendRecommendList", "ShowMessageRetry");
	}

    HeroInfo[] _recommendFriends = null;
    public HeroInfo[] recommendFriends { get { return _recommendFriends; } }
    MercenaryInfo[] _recommendMerFriends = null;
    public MercenaryInfo[] recommendMerFriends { get { return _recommendMerFriends; } }
	
	/// <summary>
	/// Builds recommended friend entries, then requests the friend list. Entries whose id is a
	/// social game friend are skipped, so they appear only in the line friend view.
	/// </summary>
	void ResultFriendRecommendList(Result res) {
		
		ScreenLock.Instance.UnLock();
		
		Debug.Log("ResultFriendRecommendList : " + res.data.ToString());
		
		int _status = (int)res.output["status"];

		if (_status != 200)
		{
			if (NetErrorManager.CheckCommonError(_status) )
			{
				FadeIn();
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendRecommendList  " + _status.ToString());
			FadeIn();
			return;
		}
		
		
		JsonData _data = res.output["data"]["list"];
		
		int cnt = _data.Count;
		
		// Both arrays are sized to the full response count and indexed by i, so slots for skipped
		// rows or rows of the other kind stay null; readers must expect nulls.
		_recommendFriends = new HeroInfo[cnt];
        _recommendMerFriends = new MercenaryInfo[cnt];
		for(int i = 0 ; i < cnt ; ++i)
		{
			int _userNo = (int)_data[i]["user_no"];
			int _heroInfoNo = (int)_data[i]["hero_no"];
			// The hero definition is looked up with hero_info_no, while the instance number passed
			// to HeroInfo comes from hero_no.
			int _heroNo = (int)_data[i]["hero_info_no"];
			string _kakaoID = (string)_data[i]["kakao_id"];
            int _mercenaryNo = (int)(_data[i]["mercenary_no"]);
            int _mercenaryInfo = (int)(_data[i]["mercenary_info_no"]);
            int _level = (int)(_data[i]["level"]);
            int _mercenaryLevel = (int)(_data[i]["mercenary_level"]);

            if (CheckLineFriend(_kakaoID))//친구일때도 리벤트 목록에서 제거
            {			
                continue;
            }

            // A mercenary_no of 0 marks a hero entry; any other value builds a mercenary whose
            // level comes from mercenary_level instead of level.
            if (_mercenaryNo == 0)//캐릭터
            {
                HeroInfo data = new HeroInfo((SecInt)_heroInfoNo, GameData.Instance.mHeros.GetHero(_heroNo));
                data.isFriend = true;
                data.isRecommendFriend = 1;
                data.friendNick = (string)_data[i]["nick_name"];
                data.mUserNo = _userNo;
                data.mLevel = _level;
                _recommendFriends[i] = data;
            }
            else
            {
                MercenaryInfo data = new MercenaryInfo((SecInt)_mercenaryNo, GameData.Instance.mMercenaries.GetMercenary(_mercenaryInfo));
                data.mHeroNo = _heroInfoNo;
                data.isFriend = true;
                data.isRecommendFriend = 1;
                data.friendNick = (string)_data[i]["nick_name"];
                data.mUserNo = _userNo;
                data.mLevel = _mercenaryLevel;
                _recommendMerFriends[i] = data;
            }
		}
		
		LoadFriendList();
	}
	
	/// <summary>
	/// Request 5010 for the player's friend list, written by hand with the user's id, user number
	/// and session.
	/// </summary>
	void LoadFriendList() {
		
		// 내 정보
		UserInfo _userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter _wt = new JsonWriter ();
		_wt.WriteObjectStart ();
		_wt.WritePropertyName ("cmd");
		_wt.Write (5010);
		_wt.WritePropertyName("kakao_id");
		_wt.Write(_userInfo.mKakaoId);
		_wt.WritePropertyName("user_no");
		_wt.Write(_userInfo.mUserNo);
		_wt.WritePropertyName("session");
		_wt.Write(_userInfo.mSession);
		_wt.WriteObjectEnd ();
				
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(_wt.ToString(), gameObject, "ResultFriend", "ShowMessageRetry");
	}
	
	/// <summary>
	/// Request 5080 for recent friend use history; its callback sets remaining reuse times and
	/// builds useHistory.
	/// </summary>
	void LoadFriendUseHistory() {

		LitJson.JsonWriter _wt = NetUtil.GetDefaultJsonWriter(5080);
		
		_wt.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query(_wt.ToString(), gameObject, "ResultFriendUseHistory", "ShowMessageRetry");
		
	}
	
	void ResultFriendUseHistory(Result res) {
		
		ScreenLock.Instance.UnLock();
		
		Debug.Log(res.data.ToString());
		
		int _status = (int)res.output["status"];

		if (_status != 200)
		{
			if (NetErrorManager.CheckCommonError(_status) )
			{
				FadeIn();
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendUseHistory  " + _status.ToString());
			FadeIn();
			return;
		}
		
		// Every friend's remaining use time is reset to 0 first, so friends absent from the
		// history count as freely usable.
		List<HeroInfo> _heroList = GameInfo.Instance.mUserInfo.friends;
		foreach(HeroInfo heroInfo in _heroList) {
			heroInfo.remainUseDt = 0;
		}

		List<MercenaryInfo> _merList = GameInfo.Instance.mUserInfo.merfriends;
		foreach (MercenaryInfo merInfo in _merList)
		{
			merInfo.remainUseDt = 0;
		}
		
		JsonData _data = res.output["data"]["list"];
		
		int cnt = _data.Count;
		useHistory = new string[cnt];
		// For each history row, the first hero and the first mercenary with the same user number
		// get that row's use_dt; the row's id is also stored for SetLineFriendList.
		for(int i = 0 ; i < cnt ; ++i)
		{
			int _userNo = (int)_data[i]["user_no"];
			int _remainDt = (int)_data[i]["use_dt"]; 
			string _kakaoID = (string)_data[i]["kakao_id"];
			
			// 캐릭터
			foreach(HeroInfo heroInfo in _heroList) {
				if(heroInfo.mUserNo == _userNo) {
					heroInfo.remainUseDt = _remainDt;
					break;
				}
			}
			
			useHistory[i] = _kakaoID;

			// 용병
			foreach (MercenaryInfo merInfo in _merList)
			{
				if (merInfo.mUserNo == _userNo)
				{
					merInfo.remainUseDt = _remainDt;
					break;
				}
			}
		}
		
		SetLineFriendList();
	}
	
	/// <summary>
	/// Filters socialGameFriends down to those not in useHistory, computes the page count, and
	/// starts the batched line friend requests.
	/// </summary>
	void SetLineFriendList() {
		usesocialGameFriends.Clear();
		
		
		// 라인 친구 제거
		foreach(KeyValuePair<string, SocialFriend> entry in SocialFriendHelper.Instance.socialGameFriends)
		{
			bool delFriend = false;
			for(int j = 0 ; j < useHistory.Length; j++) {
				
				// Empty history ids are skipped so they never match a friend key.
				if(useHistory[j] == string.Empty)
					continue;
				
				if(useHistory[j] == entry.Key) {	
					delFriend = true;
					break;
				}
					
			}
			
			if(!delFriend)
			{
				// The key check keeps a repeated key from throwing in Dictionary.Add.
				if(!usesocialGameFriends.ContainsKey(entry.Key))
					usesocialGameFriends.Add(entry.Key, entry.Value);
			}
		}
		// With 100 slots per page, 250 friends give 250 * 0.01 = 2.5, which rounds up to 3 pages;
		// 0 friends give 0 pages.
		lineMaxPage = (int)System.Math.Ceiling((double)(usesocialGameFriends.Count * 0.01f)); //last page index
		
		LoadLineFriendList();
	}
	
	/// <summary>
	/// Final step of the request chain: builds the placement and returns the view to mercenary
	/// slots with friend mode off.
	/// </summary>
	void StartPlacement() {
		StartCoroutine(SetManagers());
		Debug.Log("StartPlacement");
		isFriendMode = false;
		friendMent.SetActive(false);
		slotManager.ShowList(false);
	}
	
	
	/// <summary>
	/// Stores the total friend count for the count label, hands the response to
	/// HeroUtil.ReadFriend, then requests the use history.
	/// </summary>
	void ResultFriend(Result res) {
		ScreenLock.Instance.UnLock();
		
		int _status = (int)res.output["status"];

		if (_status != 200)
		{
			if (NetErrorManager.CheckCommonError(_status) )
			{
				FadeIn();
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + _status.ToString());
			FadeIn();
			return;
		}
		
		//캐릭터, 용병 리스트 가져옴.
		gamefriendCount = (int)res.output["data"]["friend_cnt"];
		HeroUtil.ReadFriend(res);
		LoadFriendUseHistory();
	}
	
    /// <summary>
    /// Friend mode shows friend count against the friend slot maximum; otherwise owned mercenaries
    /// against the mercenary maximum.
    /// </summary>
    void RefreshMerCount() {
		if(isFriendMode) {
			slotCountViewer.text = "" + gamefriendCount + " / " + GameInfo.Instance.mUserInfo.mFriendMaxSlot;
		}
		else {
        	slotCountViewer.text = "" + GameInfo.Instance.mUserInfo.mMercenaries.Count + " / " + GameInfo.Instance.mUserInfo.mMaxMercenary; 	
		}
    }


    /// <summary>
    /// Builds slots, preloads avatar atlases and restores the saved location group, then sets the
    /// AP/BP display and reveals the scene. It must run after the friend data is loaded, since
    /// friend slots are built here when isFriendEnable is set.
    /// </summary>
    IEnumerator SetManagers()
    {
        Debug.Log("SetManagers");
        
        ClickManager.Instance().SetMain(this);
        slotManager.SetMain(this);
		
		slotManager.MakeMerSLot();
		if(isFriendEnable) {
	        slotManager.MakeFriendSLot();
		}

		Debug.Log("Start Preloading at Placement");
		List<string> merList =  GlobalPlacement.Instance().GetAvatarList();
		// A float yield value waits one frame in Unity, not that many seconds, so this loop polls
		// the atlas load once per frame.
		yield return StartCoroutine(EAvatar.makeAtlasFromList(this, merList));

		while(EAvatar.checkCompleteLoad(merList)== false)
		{
			yield return 0.1f;
		}



		Debug.Log("Complete Preloading at Placement");

        locManager.SetMain(this);

		int _idx = PlayerPrefs.GetInt(PlayerPrefsString.GetBattlePlaceGroup());
		
        // Scrolls the location panel to the saved group. With index 2, a cell width of 200 and an
        // offset of 0, the panel moves by -400 on x before Reposition and Recenter snap it.
        locGrid.gameObject.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3 (locGrid.cellWidth * -_idx + locCenter.offSetX, 0, 0));
		locGrid.Reposition();
        locCenter.Recenter();
		locManager.currentGorupIndex = _idx;
		
        RefreshMerCount();
		
        slotGrid.repositionNow = true;
		
		// The view toggle button is hidden in boss raids.
		goView.SetActive(GlobalPlacement.Instance().isBossRaid == false);
		
		if (GlobalPlacement.Instance().isBossRaid == false) {
			if (GlobalPlacement.Instance().isColosseum == true || GameData.Instance.mField.Get(GlobalStageSetting.Instance().GetStage().fieldNo).fieldType == FIELD_TYPE.COLOSSEUM) { // 콜로세움
				txtAp.text = "X" + GlobalPlacement.Instance().needAp.ToString();
				goAp.SetActive(true);
				apBg.gameObject.SetActive(false);
				if (goBp.activeInHierarchy == true) {
					goBp.GetComponentInChildren<UILabel>().text = string.Format("X{0}", GlobalPlacement.Instance().needBp);			
				}
			} 
			else {
				goAp.SetActive(false);
				apBg.gameObject.SetActive(true);			
			}
		} 
		else {
			goAp.SetActive(false);
			apBg.gameObject.SetActive(true);	
		}	
		
		if (GlobalPlacement.Instance().isColosseum == false || GlobalPlacement.Instance().isFriendlyMath == true) {
			goBp.SetActive(false);
			
			// When BP is hidden, the AP display is moved 53 units left along x.
			goAp.transform.localPosition = goAp.transform.localPosition - new Vector3(53, 0, 0);
			
			apBg.gameObject.SetActive(true);
		}
		

        //SetManagers 가 끝나고 해야하는 작업들
		
		
		yield return 0.2f;
		
		
		FadeIn();
		SetBtn();
		
		// Releases the lock held since the last request in the chain.
		ScreenLock.Instance.UnLock();
		
        // When the tutorial call returns false, the first user guide popup is shown once: its flag
        // is cleared and saved before the popup appears.
        if(ATManager.getInstance().Show("battlePlacement", this) == false)
        {
		        if (PlayerPrefs.GetInt(PlayerPrefsString.GetUserGuide1()) == 1)
                {
                    PlayerPrefs.SetInt(PlayerPrefsString.GetUserGuide1(), 0);
                    PlayerPrefs.Save();

                    Popup.Show (DataString.Get ("USER_GUIDE1"));
                }
        }
    }

    /// <summary>
    /// Rolls back every line friend slot, refreshes the group arrows, and forwards the page change
    /// to the slot manager.
    /// </summary>
    public void OnChangePage()
    {
        foreach (PlacementSlot slot in _linefriendSlots)
        {
            slot.RollBack();
        }
        SetBtn();
		slotManager.OnChangePage ();


    }

    public GameObject AddChild(GameObject go)
    {
        return UnityEngine.Object.Instantiate(go) as GameObject;
    }
	
	/// <summary>
	/// Checks costs before leaving the scene. The AP cap is checked before current AP, so a cost
	/// above the cap shows a message instead of the AP refill prompt.
	/// </summary>
	public void GoToNextScene(bool skipItem) {
		
        if (GlobalPlacement.Instance().needAp > GameInfo.Instance.mUserInfo.mApMax)
        {
            Popup.Show(DataString.Get("TOO_SMALL_AP_LIMIT"));
            return;
        }

        if (GlobalPlacement.Instance().needAp > GameInfo.Instance.mUserInfo.mAp)
        {
            Popup popup = Popup.Show(DataString.Get("NO_AP"), Popup.Type.OKCANCEL);
            // Pressing OK in the popup runs the info window's AP button handler.
            popup.clickOk = globalWindow.OnApButtonClick;
            return;
        }

		// Colosseum battles go straight to battleMain, skipping the stage item requirement and the
		// item shop.
		if (GlobalPlacement.Instance().isBossRaid == false) {
			if (GlobalPlacement.Instance().isColosseum == true || GameData.Instance.mField.Get(GlobalStageSetting.Instance().GetStage().fieldNo).fieldType == FIELD_TYPE.COLOSSEUM) { // 콜로세움
				StartCoroutine(SceneChanger.LoadLevelPPL(this, "battleMain"));
				return;
			} 
			
		}

        if (GlobalPlacement.Instance().isBossRaid == false)
        {
            DataFormStage _stage = GlobalStageSetting.Instance().GetStage();

            // A needItemInfoNo of 0 means no item is required; otherwise a missing item or too few
            // of it blocks entry.
            if (_stage.needItemInfoNo > 0)
            {
                ItemInfo _item = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(_stage.needItemInfoNo);
                if (_item == null || _item.mCount < _stage.needItemCnt)
                {
                    Popup.Show(DataString.Get("NO_SECRET_STAGE_ITEM"), Popup.Type.OK);
                    return;
                }
            }
        }

        //battleItemShop 로 이동
        if (skipItem == false)
        {
            StartCoroutine(SceneChanger.LoadLevel(this, "battleItemShop"));
        }
        else
		{
			GoBattle();					
		}
	}
	
	/// <summary>
	/// Loads the last saved item setting so the battle uses it without passing through the item
	/// shop.
	/// </summary>
	void GoBattle() {
		GlobalItemSetting.Instance().ReadLastSetting();
		StartCoroutine(SceneChanger.LoadLevelPPL(this, "battleMain"));
	}
	
	/// <summary>
	/// Moves to the previous location group, stopping at index 0, and recenters on it; arrow
	/// sprites are refreshed by SetBtn, which OnChangePage calls.
	/// </summary>
	void OnLeft(GameObject go) {
		
		// 현재 그룹 인덱스 찾기
		int _index = locManager.currentGorupIndex;
		if(_index > 0) {
			locManager.currentGorupIndex = _index - 1;
			centerOnChild.Recenter(locManager.locGroups[locManager.currentGorupIndex].gameObject.transform, true);
		}
	}
	
	/// <summary>
	/// Moves to the next location group, stopping at the last index of locGroups.
	/// </summary>
	void OnRight(GameObject go) {
        // 현재 그룹 인덱스 찾기
        int _index = locManager.currentGorupIndex;
        if (_index < locManager.locGroups.Length - 1) {
			locManager.currentGorupIndex = _index + 1;
			centerOnChild.Recenter(locManager.locGroups[locManager.currentGorupIndex].gameObject.transform, true);
		}
	}
	
	/// <summary>
	/// Dims the left arrow at the first group and the right arrow at the last.
	/// </summary>
	void SetBtn(){
		int _index = locManager.currentGorupIndex;
		if(_index > 0)
			btnLeftBg.spriteName = "ui_big_arrow_l_up_l2";
		else
			btnLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
		
        if (_index < locManager.locGroups.Length - 1)
			btnRightBg.spriteName = "ui_big_arrow_r_up_l2";
		else
			btnRightBg.spriteName = "ui_big_arrow_r_dis_l2";
	}
               
	/// <summary>
	/// Flips the saved battle view between 0 and 1 and shows the matching button; Start reads the
	/// same key.
	/// </summary>
	void OnChangeView()
	{
		if (PlayerPrefs.GetInt(PlayerPrefsString.GetBattleView()) == 0) {
			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleView(), 1);
			btnView.spriteName = "position_view_left_btn";		
		} 
		else {
			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleView(), 0);
			btnView.spriteName = "position_view_right_btn";	
		}
		PlayerPrefs.Save();
	}
	
	void Sort(InnSortButton btn)
	{
	}
	
	void Update() {
	}
	
	/// <summary>
	/// Shows the mercenary view: friend mode off, mercenary and game friend panel on, line friend
	/// panel off, mercenary count visible.
	/// </summary>
	void MercenaryMode()
	{
		isFriendMode = false;
		_state = Battle_Friend_State.State_Mer;
		
		int _index = locManager.currentGorupIndex;
		Debug.Log("index" + _index);
		
		btn_bg.spriteName = "position_btn_mercenary";
		
		merandGamefriend.SetActive(true);
		linefriend.SetActive(false);
		locManager.RefreshCount();
		
		friendMent.SetActive(false);
		slotManager.ShowList(false);
		
		slotPanel.ResetPosition();
		
		RefreshMerCount();
		
		merSlotCountObj.SetActive(true);
	}
	
	/// <summary>
	/// Shows the in-game friend view from page 0, with the page label using gameViewMaxPage as the
	/// page count.
	/// </summary>
	void FriendMode()
	{
        if (GlobalPlacement.Instance().friendUseable == false)
        {
            Popup.Show(DataString.Get("FRIENDMER_CANT"));
            return;
        }

        _state = Battle_Friend_State.State_InGame;
		isFriendMode = true;
		int _index = locManager.currentGorupIndex;
        locManager.RefreshCount ();
		ClickManager.Instance().SetSelector(null);
		
		
		btn_bg.spriteName = "position_btn_gamefriend";
		
		merandGamefriend.SetActive(true);
		linefriend.SetActive(false);
		
		friendMent.SetActive(true);
		
		gameCurrentPage = 0;
		slotManager.ShowList(true);
		
		slotPanel.ResetPosition();
		
		gamepageLabel.text = "" + (gameCurrentPage + 1) + "/" + gameViewMaxPage;
		
		RefreshMerCount();
		
		merSlotCountObj.SetActive(false);
	}
	
	/// <summary>
	/// Shows the line friend view: builds or updates line friend slots, refreshes page label and
	/// arrows, then shows the current page.
	/// </summary>
	void LineFriendMode()
	{
        if (GlobalPlacement.Instance().friendUseable == false)
        {
            Popup.Show(DataString.Get("FRIENDMER_CANT"));
            return;
        }

        _state = Battle_Friend_State.State_Line;
		
		linefriend.SetActive(true);
		int _index = locManager.currentGorupIndex;
		isFriendMode = true;
        locManager.RefreshCount();
		ClickManager.Instance().SetSelector(null);
		
		btn_bg.spriteName = "position_btn_linefriend";
		
		merandGamefriend.SetActive(false);
		linefriend.SetActive(true);
		
		friendMent.SetActive(true);
		
		// With no pages, the label reads "1 / 1" instead of "1 / 0".
		if(lineMaxPage != 0) {	
			linepageLabel.text = "" + (lineCurrentPage +1) + " / " + lineMaxPage;			
		}
		else {
			linepageLabel.text = "1 / 1";
		}
		
		RefreshLineFriendPageBtn();
		
		RefeshLineFriendList();
		
		slotPanel.ResetPosition();
		slotCenter.Recenter();
		
		ShowLineFriendList();
		
		lineSlotCountObj.SetActive(false);
		
	}
	
	public List<PlacementSlot> linefriendSlots
	{
		get { return _linefriendSlots; }
	}
	List<PlacementSlot> _linefriendSlots = new List<PlacementSlot>();
	
	// 라인 유저 정보 리스트	
	void LoadLineFriendList()
	{
		UserInfo _userInfo = GameInfo.Instance.mUserInfo;
		
		Debug.Log("LoadLineFriendList");
		
		Debug.Log("SocialFriendHelper.Instance.socialGameFriends.Count:["+SocialFriendHelper.Instance.socialGameFriends.Count+"]");
		Debug.Log("line_page_slot_count:["+line_page_slot_count+"]");
		
		Debug.Log("lineMaxPage:["+lineMaxPage+"]");
		
		// With no usable social friends, the line grid is cleared and hidden and placement starts
		// without line friends.
		if (usesocialGameFriends.Count == 0) {
			string _LineFriendMent = LabelTextConvert.GetString("LABEL56");
			_LineFriendMent = _LineFriendMent.Replace("<>L<>","\n");
			
			linepageLabel.text = "1 / 1";
			foreach (Transform t in linegrid.transform) {
	            GameObject.Destroy (t.gameObject);
	        }
	        linegrid.transform.DetachChildren ();
			
			RefreshLineFriendPageBtn();
			
			linefriend.SetActive(false);
			FadeIn();
			StartPlacement();
			return;
		}
		
		// Batch window: lineLoadindex 1 with 100 per batch starts at entry 100.
		int _startIndex = (lineLoadindex * line_page_slot_count);
		int _endIndex = (lineLoadindex * line_page_slot_count) + line_page_slot_count;

		if(usesocialGameFriends.Count < _startIndex) {
			StartPlacement();
			FadeIn();
			return;
		}
		
		UserInfo _myInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter _wt = new JsonWriter ();
		_wt.WriteObjectStart ();
		_wt.WritePropertyName ("cmd");
		_wt.Write (5090);
		_wt.WritePropertyName("kakao_id");
		_wt.Write(_myInfo.mKakaoId);
		_wt.WritePropertyName("user_no");
		_wt.Write(_myInfo.mUserNo);
		_wt.WritePropertyName("session");
		_wt.Write(_myInfo.mSession);
		
		_wt.WritePropertyName("platform_id");
		_wt.WriteArrayStart();
		
		
		int _count = 0;
		// Dictionary order decides which friends fall in each batch; the loop counts entries and
		// stops once past the window.
		foreach(KeyValuePair<string, SocialFriend> first in usesocialGameFriends)
		{
			if(_count >= _startIndex && _count <= _endIndex)
			{ 
				SocialFriend sf = first.Value;
				// Friends with a null entry or an empty Id are counted but not sent.
				if (sf != null && sf.Id != string.Empty) {
					_wt.Write(sf.Id);
				}   
			}
			_count++;
			
			if(_endIndex < _count)
				break;
		}
		_wt.WriteArrayEnd();
		
		_wt.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Debug.Log("LoadLineFriendList");
		Connector.Instance.Query(_wt.ToString(), gameObject, "ResultLineFriend", "ShowMessageRetry");
	}

	
	// 라인 유저 정보 응답
	void ResultLineFriend(Result res) {
		
		Debug.Log("ResultLineFriend" + res.data.ToString());
		ScreenLock.Instance.UnLock();
		
		int _status = (int)res.output["status"];

		if (_status != 200)
		{
			if (NetErrorManager.CheckCommonError(_status) == true)
			{
				FadeIn();
				return;
			}
            Popup.Show(DataString.Get("NET_ERROR") + " ResultLineFriend  " + _status.ToString());
            FadeIn();
		}
		else {
			if(HeroUtil.ReadLineFriend(res)) {
				// 성공
				
				if((lineLoadindex * line_page_slot_count) + line_page_slot_count >= usesocialGameFriends.Count) {
					StartPlacement();
				}
				else {
					lineLoadindex++;
					LoadLineFriendList();
				}
			}
		}
	}
	
	/// <summary>
	/// Creates a PlacementSlotFriend slot under linegrid for each line hero and mercenary not
	/// already shown. Existing slots are updated in place by CheckSlot, so calling this again does
	/// not duplicate slots.
	/// </summary>
	public void RefeshLineFriendList() {
		
		UserInfo _info = GameInfo.Instance.mUserInfo;
		
		foreach(HeroInfo heroInfo in _info.lineherofriends)	{
			if(CheckSlot(heroInfo))
				continue;
			
			GameObject obj = AddChild(ABManager.Instans.Get<GameObject>("UI_LV1","PlacementSlotFriend"));
			obj.transform.parent = linegrid.transform;
			obj.transform.localScale = Vector3.one;
			
			PlacementSlot slot = obj.GetComponent<PlacementSlot>();
			slot.SetFriend(heroInfo, this);
			slot.RollBack();
			
			_linefriendSlots.Add(slot);
		}

		// 라인 용병 리스트
		foreach(MercenaryInfo merInfo in _info.linemerfriends)	{
			if(CheckSlot(merInfo))
				continue;
			
			GameObject obj = AddChild(ABManager.Instans.Get<GameObject>("UI_LV1","PlacementSlotFriend"));
			obj.transform.parent = linegrid.transform;
			obj.transform.localScale = Vector3.one;
			
			PlacementSlot slot = obj.GetComponent<PlacementSlot>();
			slot.SetMerFriend(merInfo, this);
			slot.RollBack();
			
			_linefriendSlots.Add(slot);
		}
		
		// The count shows all social game friends, not only the filtered usesocialGameFriends.
		lineslotCountViewer.text = "" + (SocialFriendHelper.Instance.socialGameFriends.Count);
		
		

		if(lineMaxPage == 0) {
			linepageLabel.text = "1 / 1";
		}
		else {
			linepageLabel.text = "" + (lineCurrentPage +1) + " / " + lineMaxPage;
		}
		
		// SortLineLv renames slots and activates all of them, so the page visibility below must
		// run after it.
		SortLineLv();
		
		int _startIndex = lineCurrentPage * line_page_slot_count;
		int _endIndex = lineCurrentPage * line_page_slot_count + line_page_slot_count;
		
		if (_linefriendSlots != null)	{
			for(int i = 0; i < _linefriendSlots.Count; i++)	{
				if(linefriendSlots[i] == null)
					continue;
				
				if(i >= _startIndex && i <= _endIndex) {
					_linefriendSlots[i].gameObject.SetActive(true);
				}
				else {
					_linefriendSlots[i].gameObject.SetActive(false);
				}
			}
		}
		
		StartCoroutine(_RepositionLineList());
	}
	
	/// <summary>
	/// Finds an existing line slot with the same lineId, first among hero slots, then among
	/// mercenary slots. On a match it reloads that slot with this hero and returns true; an empty
	/// list or no match returns false.
	/// </summary>
	bool CheckSlot(HeroInfo _slot) {
		
		if(_linefriendSlots == null || _linefriendSlots.Count == 0) {
			return false;
		}
		
		foreach (PlacementSlot _Pslot in _linefriendSlots)	{
			if(_slot != null &&
				_Pslot.heroData != null &&
				_slot.lineId == _Pslot.heroData.lineId ) {
				_Pslot.SetFriend(_slot, this);
				return true;
			}
		}
		
		foreach (PlacementSlot _Pslot in _linefriendSlots)	{
			if(_slot != null &&
				_Pslot.merData != null &&
				_slot.lineId == _Pslot.merData.lineId ) {
				_Pslot.SetFriend(_slot, this);
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Mercenary form of CheckSlot: it checks mercenary slots first, then hero slots, and reloads a
	/// match with SetMerFriend.
	/// </summary>
	bool CheckSlot(MercenaryInfo _slot) {
		if(_linefriendSlots == null || _linefriendSlots.Count == 0) {
			return false;
		}
		
		foreach (PlacementSlot _Pslot in _linefriendSlots)	{
			if(_slot != null &&
				_Pslot.merData != null &&
				_slot.lineId == _Pslot.merData.lineId ) {
				_Pslot.SetMerFriend(_slot, this);
				return true;
			}
		}
		
		foreach (PlacementSlot _Pslot in _linefriendSlots)	{
			if(_slot != null &&
				_Pslot.heroData != null &&
				_slot.lineId == _Pslot.heroData.lineId ) {
				_Pslot.SetMerFriend(_slot, this);
				return true;
			}
		}
		
		return false;
	}
	
	
	
	public void RefreshLineFriendPageBtn()
	{
		// The right arrow is dimmed on the last page. With 3 pages it is dimmed at page 2, since 2
		// + 1 >= 3; with 0 pages it is always dimmed.
		if(lineCurrentPage+1 >= lineMaxPage) {
			btnLinePageRightBg.spriteName = "ui_big_arrow_r_dis_l2";
		}
		else {
			btnLinePageRightBg.spriteName = "ui_big_arrow_r_up_l2";
		}
		
		if(lineCurrentPage == 0) {
			btnLinePageLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
		}
		else {
			btnLinePageLeftBg.spriteName = "ui_big_arrow_l_up_l2";
		}
	}
	
	/// <summary>
	/// Shows the game friend page arrows only in friend mode, dimming them at the first page and at
	/// gameViewMaxPage - 1.
	/// </summary>
	public void RefreshFriendPageBtn()
	{
		if(isFriendMode == true) {
			GamefriendPageObj.SetActive(true);
			if(gameCurrentPage >= gameViewMaxPage-1) {
				btnGamePageRightBg.spriteName = "ui_big_arrow_r_dis_l2";
			}
			else {
				btnGamePageRightBg.spriteName = "ui_big_arrow_r_up_l2";
			}
			
			if(gameCurrentPage == 0) {
				btnGamePageLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
			}
			else {
				btnGamePageLeftBg.spriteName = "ui_big_arrow_l_up_l2";
			}
		}
		else {
			GamefriendPageObj.SetActive(false);
		}	
	}
	
	//소트 합수
	void SortLv() {
		sortState = 1;
		
		// Friend slots may hold hero or mercenary data; if both are set, the mercenary key is
		// applied last and wins.
		foreach (PlacementSlot slot in slotManager.friendSlots)	{
            if (slot != null)
            {
                if (slot.heroData != null)
                {
                    slot.name = AvatarUtil.GetSortNameLevel(slot.heroData);
                }
			
                if (slot.merData != null)
                {
                    slot.name = AvatarUtil.GetSortNameLevel(slot.merData);
                }
            }
		}
		
		foreach (PlacementSlot slot in slotManager.merSlots) {
			if (slot != null && slot.merData != null) {
				slot.name = AvatarUtil.GetSortNameLevel(slot.merData);
			}
		}
		
		slotGrid.repositionNow = true;
		
		lv_bg.spriteName = "uil_btn_level_up";
		grade_bg.spriteName = "uil_btn_rank_dis";
		type_bg.spriteName = "uil_btn_type_dis";
	}
	
	void SortGrade() {
		sortState = 2;
		
		foreach (PlacementSlot slot in slotManager.friendSlots)	{
            if (slot != null)
            {
                if (slot.heroData != null)
                {
                    slot.name = AvatarUtil.GetSortNameRare(slot.heroData);
                }
                if (slot.merData != null)
                {
                    slot.name = AvatarUtil.GetSortNameRare(slot.merData);
                }
            }
		}
		
		foreach (PlacementSlot slot in slotManager.merSlots) {
			if (slot != null && slot.merData != null) {
				slot.name = AvatarUtil.GetSortNameRare(slot.merData);
			}
		}
		
		slotGrid.repositionNow = true;
		
		lv_bg.spriteName = "uil_btn_level_dis";
		grade_bg.spriteName = "uil_btn_rank_up";
		type_bg.spriteName = "uil_btn_type_dis";
	}
	
	void SortType() {
		sortState = 3;
		
		foreach (PlacementSlot slot in slotManager.friendSlots)	{
            if (slot != null)
            {
                if (slot.heroData != null)
                {
                    slot.name = AvatarUtil.GetSortNameType(slot.heroData);
                }
                if (slot.merData != null)
                {
                    slot.name = AvatarUtil.GetSortNameType(slot.merData);
                }
            }
		}
		
		foreach (PlacementSlot slot in slotManager.merSlots) {
			if (slot != null && slot.merData != null) {
				slot.name = AvatarUtil.GetSortNameType(slot.merData);
			}
		}
		
		slotGrid.repositionNow = true;
		
		lv_bg.spriteName = "uil_btn_level_dis";
		grade_bg.spriteName = "uil_btn_rank_dis";
		type_bg.spriteName = "uil_btn_type_up";
	}
	
	/// <summary>
	/// Same renaming for line friend slots. Every slot is activated first so all of them are
	/// renamed, then ShowLineFriendList hides those outside the current page.
	/// </summary>
	void SortLineLv() {
		
		
		sortLineState = 1;
		
		foreach (PlacementSlot slot in linefriendSlots) {
			if (slot != null) {
				slot.gameObject.SetActive(true);
				if (slot.heroData != null) {
					slot.name = AvatarUtil.GetSortNameLevel(slot.heroData);
				}
				
				if (slot.merData != null) {
					slot.name = AvatarUtil.GetSortNameLevel(slot.merData);
				}
			}
		}
		
		line_lv_bg.spriteName = "uil_btn_level_up";
		line_grade_bg.spriteName = "uil_btn_rank_dis";
		line_type_bg.spriteName = "uil_btn_type_dis";
		
		linegrid.repositionNow = true;
		
		ShowLineFriendList();
	}
	
	void SortLineGrade() {
		
		
		sortLineState = 2;
		
		foreach (PlacementSlot slot in linefriendSlots) {
			if (slot != null) {
				slot.gameObject.SetActive(true);
				if (slot.heroData != null) {
					slot.name = AvatarUtil.GetSortNameRare(slot.heroData);
				}
				
				if (slot.merData != null) {
					slot.name = AvatarUtil.GetSortNameRare(slot.merData);
				}
			}
		}
		
		linegrid.repositionNow = true;
		
		line_lv_bg.spriteName = "uil_btn_level_dis";
		line_grade_bg.spriteName = "uil_btn_rank_up";
		line_type_bg.spriteName = "uil_btn_type_dis";
		
		ShowLineFriendList();
	}
	
	void SortLineType() {
		
		
		sortLineState = 3;
		
		foreach (PlacementSlot slot in linefriendSlots) {
			if (slot != null) {
				slot.gameObject.SetActive(true);
				if (slot.heroData != null) {
					slot.name = AvatarUtil.GetSortNameType(slot.heroData);
				}
				
				if (slot.merData != null) {
					slot.name = AvatarUtil.GetSortNameType(slot.merData);
				}
			}
		}
		
		linegrid.repositionNow = true;
		line_lv_bg.spriteName = "uil_btn_level_dis";
		line_grade_bg.spriteName = "uil_btn_rank_dis";
		line_type_bg.spriteName = "uil_btn_type_up";
		
		ShowLineFriendList();
	}
	
	/// <summary>
	/// Waits one frame so slots activated, parented or destroyed this frame are settled before the
	/// grid lays out.
	/// </summary>
	IEnumerator _RepositionLineList() {
		
		yield return null;
		linegrid.repositionNow = true;
	}
	
	/// <summary>
	/// Does nothing on the last page; the arrow sprites are refreshed separately by
	/// RefreshLineFriendPageBtn.
	/// </summary>
	public void SetLineFriendNextPage() {
		if(lineCurrentPage+1 >= lineMaxPage)
			return;
		
		// 페이지 넘김
		lineCurrentPage++;
		ShowLineFriendList();
	}
	
	public void SetLineFriendPrevPage() {
		if(lineCurrentPage <= 0)
			return;
		
		// 페이지 넘김
		lineCurrentPage--;
		ShowLineFriendList();
	}
	
	public void SetGameNextPage() {
	}
	
	public void SetGamePrevPage() {
	}
	
	/// <summary>
	/// Looks up the id among all social game friends, including those filtered out by use history.
	/// </summary>
	bool CheckLineFriend(string id) {
		if(SocialFriendHelper.Instance.socialGameFriends.ContainsKey(id) == true){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Activates slots whose index is in [page * 100, page * 100 + 100) and hides the rest, so page
	/// 1 shows indices 100 to 199, then repositions the grid on the next frame.
	/// </summary>
	void ShowLineFriendList() {
		
		int _startIndex = (lineCurrentPage * line_page_slot_count);
		int _endIndex = (lineCurrentPage * line_page_slot_count) + line_page_slot_count;
		

		int _offsetIndex = 0;
		if (_linefriendSlots != null) {
			for(int i = 0; i < _linefriendSlots.Count; i++) {
				if(linefriendSlots[i] == null)
				{
					continue;
				}
				
				if(i >= _startIndex && i < _endIndex) {
					_linefriendSlots[i].gameObject.SetActive(true);
					_offsetIndex = i;
				}
				else {
					_linefriendSlots[i].gameObject.SetActive(false);
				}	
			}
		}

		StartCoroutine(_RepositionLineList());
	}
}
