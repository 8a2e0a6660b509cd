/*
 * Runs the guild screen as a small state machine: Start queues UPDATE_MYGUILD, Update performs one
 * step and parks in WAIT, and server reply callbacks, named by string in Connector.Query, set the
 * next state. The normal path is updateMyGuild, then resultMyGuild stores or clears the user's
 * guild, then checkSceneType picks a guest, waiting or member layout, then setScene shows that
 * layout, chooses which grid is mCurrentList and queues getGuildList to fill it with GuildSlot
 * items. Selecting a slot fetches that guild's details and fills the info labels. Join, cancel and
 * search send their own requests, and successful join or cancel calls Refresh, which restarts from
 * UPDATE_MYGUILD.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections;

public class GuildManager : SceneManager
{
	/// <summary>
	/// Each handler in Update sets WAIT before calling its step, so a step runs once per request;
	/// the reply callback or the step itself chooses the next state.
	/// </summary>
	enum State
	{
		ERROR		= -1,
		WAIT		= 0,
		CHECK_SCENETYPE 	,
		SET_SCENE			,
		UPDATE_MYGUILD		,
		QUERY_GUILDLIST		,
		GO_MAKEGUILD		,
		GO_MAIN				,
	}

	/// <summary>
	/// The sort value is sent as "type" in the list request and passed to every GuildSlot.SetData;
	/// OnSortGuild maps a checked mToggleSort to SORT_RANK and an unchecked one to SORT_LEVEL.
	/// </summary>
	const int	SORT_RANK = 1;
	const int	SORT_LEVEL = 0;

	/// <summary>
	/// checkSceneType derives these from user.mGuild: no guild gives SCENE_GUEST, status 0 gives
	/// SCENE_WAIT, status 1 gives SCENE_MEMBER, and any other status stays SCENE_GUEST.
	/// </summary>
	const int SCENE_GUEST = 0;
	const int SCENE_WAIT = 1;
	const int SCENE_MEMBER = 2;

	State			mState = State.WAIT;
	
	/// <summary>
	/// Set after Start or Refresh(true) black out the screen; resultGuildInfo fades in once and
	/// clears it, and reselecting the current slot also fades in while it is set.
	/// </summary>
	bool isFadeOut;

	public UICheckbox		mToggleSort;

	public GameObject		mGuild_00;
	public UIGrid			mGuildList_00;
	/// <summary>
	/// Captured in Start so each list rebuild can move the grid back to where it began after the
	/// user has dragged it.
	/// </summary>
	Vector3					mListInitPos_00;
	public UIImageButton	mBtnJoinGuild;

	public GameObject		mGuild_01;
	public UIGrid			mGuildList_01;
	Vector3					mListInitPos_01;
	public GuildSlot		mMyGuildSlot;
	public UIImageButton	mBtnGuildIn;
	public UIImageButton	mBtnGuildCancel;

	public GuildMemberPage	mGuild_in;

	/// <summary>
	/// Set by setScene_00 or setScene_01; until then it is null and OnSortGuild does nothing.
	/// </summary>
	UIGrid					mCurrentList;
	Vector3					mListInitPos;

	public GameObject		mCover;
	public GameObject		mGuildnameBg;

	public GuildMark		mGuildMark;
	public UILabel			mGuildName;
	public UILabel			mGuildLevel;
	public UILabel			mGuildMaster;
	public UILabel			mGuildSubMaster;
	public UILabel			mGuildRegDate;
	public UILabel			mGuildMemberCount;
	public UILabel			mGuildExp;
	public UILabel			mGuildRank;
	public UILabel			mGuildRecord;
	public UILabel			mGuildRaid;
	public UILabel			mGuildPoint;
	public UILabel			pageLabel;
	public GameObject		buttonPrev;
	public GameObject		buttonNext;

	public GameObject		prefGuildSlot;
	public GameObject		prefPrevPage;
	public GameObject		prefNextPage;
	public GameObject		prefListPage;

	/// <summary>
	/// Zero-based page index taken from the server's page_no; pageLabel shows it plus one.
	/// </summary>
	public int				mCurrentPage;
	public int				mMaxPageNo;

	/// <summary>
	/// The slot whose guild is shown in the info labels; joinGuild and joinCancel send this slot's
	/// guild number.
	/// </summary>
	public GuildSlot	mCurrentGuildSlot;

	public int			mSortType;
	public int			mSceneType;

	// Use this for initialization
	void Start ()
	{
		this.InitScene();
		this.FadeOutImmediate();

		mCurrentPage = 0;
		isFadeOut = true;

		// Must run before the first list rebuild, which restores these positions.
		mListInitPos_00 = mGuildList_00.transform.localPosition;
		mListInitPos_01 = mGuildList_01.transform.localPosition;

		pageLabel.text = "1/1";

		// The first request is sent on the next Update, not here.
		mState = State.UPDATE_MYGUILD;

		return;
	}

	// Update is called once per frame
	void Update ()
	{
		switch (mState)
		{
		case State.ERROR:
			ScreenLock.Instance.UnLockAll();
			break;

		case State.WAIT:
			break;

		case State.UPDATE_MYGUILD:
			mState = State.WAIT;
			updateMyGuild ();
			break;

		case State.CHECK_SCENETYPE:
            {
                mState = State.WAIT;
                checkSceneType();
                break;
            }

		case State.SET_SCENE:
            {
                mState = State.WAIT;
                setScene();
                break;
            }
        case State.QUERY_GUILDLIST:
            {
                mState = State.WAIT;
                getGuildList( mCurrentPage );
                break;
            }
        case State.GO_MAKEGUILD:
            {
                mState = State.WAIT;
                goMakeGuild();
                break;
            }
        case State.GO_MAIN:
            {
                goMain();
                break;
            }
		}

		// The Escape key (Android back) leads to the village only when this screen is on top of
		// ScreenLock's popup stack and no lock image is showing.
		ScreenLock.PushPopupStack(this);
		// Android back-button
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
		{
			// 뒤로가기키 보정값 초기화
			GameInfo.Instance.PressedEscapeKey();

			goMain();
		}

		return;
	}
	
	/// <summary>
	/// Restarts the whole load from the user's guild query on page 0; with fade the screen stays
	/// dark until resultGuildInfo fades it in.
	/// </summary>
	public void
	Refresh( bool fade )
	{
		if ( fade )
		{
			this.FadeOutImmediate();
			isFadeOut = true;
		}

		mCurrentPage = 0;
		mState = State.UPDATE_MYGUILD;
		return;
	}

	/// <summary>
	/// With no selection it shows the cover, hides the name background and sets buttons by scene
	/// type, keeping join enabled only for guests; otherwise it fills every label from the selected
	/// slot's GuildInfo, each after the colon string.
	/// </summary>
	void updateGuildInfo()
	{
		if (mCurrentGuildSlot == null)
		{
			mCover.SetActive( true );
			mGuildnameBg.SetActive( false );

			if ( mSceneType == SCENE_GUEST )
			{
				mBtnGuildIn.isEnabled = false;
				mBtnJoinGuild.isEnabled = true;
			}
			else if ( mSceneType == SCENE_WAIT )
			{
				mBtnGuildCancel.isEnabled = false;
				mBtnJoinGuild.isEnabled = false;
			}
			else
			{
				mBtnGuildIn.isEnabled = false;
				mBtnJoinGuild.isEnabled = false;
			}

			return;
		}

		mCover.SetActive( false );
		mGuildnameBg.SetActive( true );

		GuildInfo	guild = mCurrentGuildSlot.Guild;

		mGuildMark.SetMark( guild.Level );
		mGuildName.text = guild.mName;
		mGuildLevel.text = DataString.Get("GUILD014") + DataString.Get("GUILD_COLON") + DataString.Get("GUILD_SLOT_LEVEL") + guild.Level.ToString();
		string	master = DataString.Get("GUILD_COLON") + guild.mMasterName;
		mGuildMaster.text = master;
		// A SubMasterNo of 0 or less leaves only the colon in the label.
		if (guild.SubMasterNo > 0)
		{
			string	subMaster = DataString.Get("GUILD_COLON") + guild.mSubMasterName;
			mGuildSubMaster.text = subMaster;
		}
		else
		{
			mGuildSubMaster.text = DataString.Get("GUILD_COLON");
		}
		mGuildRegDate.text = DataString.Get("GUILD_COLON") + guild.toRegDate();
		mGuildMemberCount.text = DataString.Get("GUILD_COLON") + guild.ToMemberCountString();
		// "#,#0" groups digits, so 1234567 shows as "1,234,567" and 0 as "0".
		mGuildPoint.text = DataString.Get("GUILD_COLON") + guild.Exp.ToString("#,#0");
	}

	void checkSceneType()
	{
		UserInfo	user = GameInfo.Instance.mUserInfo;
		mSceneType = SCENE_GUEST;
		if (user.mGuild != null)
		{
			if (user.mGuild.status == 0)
			{
				mSceneType = SCENE_WAIT;
			}
			else if (user.mGuild.status == 1)
			{
				mSceneType = SCENE_MEMBER;
			}
		}

		mState = State.SET_SCENE;
	}

	/// <summary>
	/// The member page is hidden first so a redraw after OnGuildIn returns to the list layout;
	/// waiting and member scenes share setScene_01.
	/// </summary>
	void setScene()
	{
		mGuild_in.gameObject.SetActive( false );

		switch (mSceneType)
		{
			case SCENE_GUEST:
				setScene_00();
				break;
			case SCENE_WAIT:
				setScene_01();
				break;
			case SCENE_MEMBER:
				setScene_01();
				break;
		}

		return;
	}

	void setScene_00()
	{
		mGuild_00.gameObject.SetActive( true );
		mGuild_01.gameObject.SetActive( false );

		mCurrentList = mGuildList_00;
		mListInitPos = mListInitPos_00;

		mState = State.QUERY_GUILDLIST;
	}

	/// <summary>
	/// Waiting users see the cancel button and members see the guild-in button; both bind
	/// mMyGuildSlot to the user's own guild and select it, which sends a detail request, before
	/// queuing the list query.
	/// </summary>
	void setScene_01()
	{
		if (mSceneType == SCENE_WAIT)
		{
			mBtnGuildIn.gameObject.SetActive( false );
			mBtnGuildCancel.gameObject.SetActive( true );
		}
		else
		{
			mBtnGuildIn.gameObject.SetActive( true );
			mBtnGuildCancel.gameObject.SetActive( false );
		}

		mGuild_00.gameObject.SetActive( false );
		mGuild_01.gameObject.SetActive( true );

		mCurrentList = mGuildList_01;
		mListInitPos = mListInitPos_01;

		mMyGuildSlot.main = this;
		mMyGuildSlot.SetData(GameInfo.Instance.mUserInfo.mGuild, mSortType);
		OnSelectGuild(mMyGuildSlot);

		mState = State.QUERY_GUILDLIST;
	}

	/// <summary>
	/// Appends a page slot after a search result (see resultFindGuild) so the user has an item to
	/// return to the normal list.
	/// </summary>
	void AddListSlot()
	{
		GameObject go = NGUITools.AddChild(mCurrentList.gameObject, prefListPage);
		go.name = "z_list";
		PageSlot	script = go.GetComponent< PageSlot >();
		script.main = this;
		script.SetListPage();
	}

	void AddPrevPageSlot()
	{
		return;
	}

	void AddNextPageSlot()
	{
		return;
	}

	/// <summary>
	/// Checks run in order, no existing guild, highest hero level at least 30, gold at least
	/// 100000, and the first failure shows its popup; a user at level 35 with 90000 gold gets the
	/// gold message. Passing sets GO_MAKEGUILD so the scene loads on the next Update.
	/// </summary>
	void OnMakeGuild()
	{
		Debug.Log("OnMakeGuild");

		UserInfo	user = GameInfo.Instance.mUserInfo;
		if (user.mGuild != null)
		{
			Popup.Show(DataString.Get("E_MAKEGUILD_EXIST_ALREADY"));
			return;
		}

		if (user.GetHighestHeroLevel() < 30)
		{
			Popup.Show(DataString.Get("E_MAKEGUILD_LEVEL", "<>LV<>", 30));
			return;
		}

		if (user.mGold < 100000)
		{
			Popup.Show(DataString.Get("E_MAKEGUILD_GOLD", "<>GOLD<>", 100000));
			return;
		}
		mState = State.GO_MAKEGUILD;
	}

	void OnFindGuild()
	{
		Debug.Log("OnFindGuild");

		// The popup calls findGuild with the entered name when confirmed.
		PopupFindGuild.Show().clickOk = findGuild;
	}

	void OnJoinGuild()
	{
		Debug.Log("OnJoinGuild");
		UserInfo	user = GameInfo.Instance.mUserInfo;
		if (user.mGuild != null)
		{
			Popup.Show(DataString.Get("E_JOINGUILD_DUP"));
			return;
		}

		// joinGuild runs only if the user confirms.
		Popup.Show(DataString.Get("ASK_JOIN_GUILD"), Popup.Type.OKCANCEL).clickOk = joinGuild;
	}

	void OnJoinCancel()
	{
		Debug.Log("OnJoinCancel");
		UserInfo	user = GameInfo.Instance.mUserInfo;
		// Cancelling applies only to a pending application, that is a guild with status 0.
		if (user.mGuild == null)
			return;
		if (user.mGuild.status != 0)
			return;

		Popup.Show(DataString.Get("ASK_JOIN_GUILD_CANCEL"), Popup.Type.OKCANCEL).clickOk = joinCancel;
	}

	/// <summary>
	/// Re-queries from page 0 only when the toggle's sort type differs from mSortType. Members then
	/// reselect their own slot, which redraws the info if it is already selected.
	/// </summary>
	void OnSortGuild()
	{
		Debug.Log("OnSortGuild - ");
		if (mCurrentList == null)
		{
			return;
		}
		if (mToggleSort.isChecked == false)
		{
			if (mSortType != SORT_LEVEL)
			{
				Debug.Log("Sort by Level");
				mSortType = SORT_LEVEL;

				mCurrentPage = 0;
				getGuildList(mCurrentPage);
			}
		}
		else
		{
			if (mSortType != SORT_RANK)
			{
				Debug.Log("Sort by Rank");
				mSortType = SORT_RANK;

				mCurrentPage = 0;
				getGuildList(mCurrentPage);
			}
		}

		if (GameInfo.Instance.mUserInfo.mGuild != null && GameInfo.Instance.mUserInfo.mGuild.status == 1)
			OnSelectGuild(mMyGuildSlot);
	}

	/// <summary>
	/// Reselecting the current slot only redraws the labels and fades in, with no request. A new
	/// slot is marked selected, the old one cleared, its details requested, and buttons set by
	/// scene type.
	/// </summary>
	public void OnSelectGuild(GuildSlot guild)
	{
		Debug.Log("OnSelectGulid");
		if (mCurrentGuildSlot == guild)
		{
			updateGuildInfo();
			if (isFadeOut)
				this.FadeIn();
			return;
		}
		if (mCurrentGuildSlot != null)
		{
			mCurrentGuildSlot.SetSelected(false);
		}

		mCurrentGuildSlot = guild;
		mCurrentGuildSlot.SetSelected(true);

		getGuildInfo(guild.Guild);

		if (mSceneType == SCENE_GUEST)
		{
			mBtnGuildIn.isEnabled = false;
			mBtnJoinGuild.isEnabled = true;
		}
		else if (mSceneType == SCENE_WAIT)
		{
			// Cancel and guild-in are enabled only when the slot is the user's own guild; this
			// reads user.mGuild, which checkSceneType requires to be set for these two scene
			// types.
			mBtnGuildCancel.isEnabled = (guild.Guild.No == GameInfo.Instance.mUserInfo.mGuild.No);
			mBtnJoinGuild.isEnabled = false;
		}
		else
		{
			mBtnGuildIn.isEnabled = (guild.Guild.No == GameInfo.Instance.mUserInfo.mGuild.No);
			mBtnJoinGuild.isEnabled = false;
		}
	}

	/// <summary>
	/// mCurrentPage is not changed here; it changes when resultGuildList reads page_no.
	/// </summary>
	public void OnPrevPage()
	{
		if (mCurrentPage == 0)
		{
			return;
		}
		Debug.Log("OnPrevPage");
		getGuildList(mCurrentPage - 1);
	}

	public void OnNextPage()
	{
		// On the last page nothing is sent: with mMaxPageNo 3, page index 2 is ignored.
		if (mCurrentPage == mMaxPageNo - 1)
		{
			return;
		}
		Debug.Log("OnNextPage");
		getGuildList(mCurrentPage + 1);
	}


	/// <summary>
	/// Reloads the current page, which also replaces a search result with the normal list.
	/// </summary>
	public void OnListPage()
	{
		Debug.Log("OnListPage");
		getGuildList(mCurrentPage);
	}

	public void	goMakeGuild()
	{
		Debug.Log("goMakeGuild");
		StartCoroutine( SceneChanger.LoadLevel(this, "makeGuild") );
	}

	public void	goMain()
	{
		Debug.Log("goMain");
		StartCoroutine( SceneChanger.LoadLevel(this, "village") );
	}

	/// <summary>
	/// Hides both list layouts and opens the member page for the user's own guild.
	/// </summary>
	public void OnGuildIn()
	{
		Debug.Log("OnGuildIn");
		mGuild_in.SetGuild(GameInfo.Instance.mUserInfo.mGuild);
		mGuild_00.SetActive(false);
		mGuild_01.SetActive(false);
		mGuild_in.gameObject.SetActive(true);
	}

	/// <summary>
	/// Requests one page of 30 guilds in the current sort order; the reply goes to resultGuildList
	/// and a connection failure to ShowMessageRetry.
	/// </summary>
	void getGuildList(int page)
	{
		ScreenLock.Instance.Lock();

		Debug.Log("getGuildList");

		UserInfo	user = GameInfo.Instance.mUserInfo;

		JsonWriter	json;
	
		json = 	new JsonWriter();
		json.WriteObjectStart();
		json.WritePropertyName("cmd");		json.Write(50000);
		json.WritePropertyName("kakao_id");	json.Write( user.mKakaoId );
		json.WritePropertyName("user_no");	json.Write(user.mUserNo);
		json.WritePropertyName("session");	json.Write(user.mSession);
		json.WritePropertyName("type");		json.Write(mSortType);
		json.WritePropertyName("page_no");	json.Write(page);
		json.WritePropertyName("cnt");		json.Write(30);
		json.WriteObjectEnd();
		
		Connector.Instance.Query(json.ToString(), gameObject, "resultGuildList", "ShowMessageRetry", true);
	}

	/// <summary>
	/// On success it empties and resets the grid, reads paging, updates the label and arrows,
	/// stores the member's own rank, builds one slot per guild and finally redraws the info labels.
	/// </summary>
	void resultGuildList(Result	res)
	{
		ScreenLock.Instance.UnLock();

		int		responseStatus = (int)res.output["status"];

		Debug.Log("resultGuildList:[" + res.data + "]");
		Debug.Log("resultGuildListstatus:[" + responseStatus + "]");

		if (responseStatus != 200)
		{
			if ( NetErrorManager.CheckCommonError(responseStatus) ) return;
			
			Popup.Show(DataString.Get("NET_ERROR") + " resultGuildList  " + responseStatus).clickOk = goMain;
			return;
		}

		// Unity defers Destroy to the end of the frame, so DetachChildren removes the old slots
		// now, keeping them out of the new layout.
		foreach(Transform child in mCurrentList.transform)
		{
			Destroy(child.gameObject);
		}

		mCurrentList.transform.DetachChildren();
		mCurrentList.transform.localPosition = mListInitPos;

		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(mCurrentList.gameObject);
		if (panel != null)
		{
			panel.repositionClipping = true;
		}

		Debug.Log(res.output.ToJson());

		mCurrentPage = (int)res.output["data"]["page_no"];
		mMaxPageNo = (int)res.output["data"]["max_page_no"];

		int		myGuildRank = (int)res.output["data"]["my_guild_rank"];

		Debug.Log("mCurrentPage:[" + mCurrentPage + "]");
		Debug.Log("mMaxPageNo:[" + mMaxPageNo + "]");
		Debug.Log("myGuildRank:[" + myGuildRank + "]");

		// For page_no 0 and max_page_no 3 the label reads "1/3", the previous arrow is disabled
		// and the next arrow enabled because 1 < 3.
		pageLabel.text = string.Format("{0}/{1}", mCurrentPage+1, mMaxPageNo);

		buttonPrev.GetComponentInChildren<UISprite>().spriteName = mCurrentPage > 0 ? "ui_big_arrow_l_up_l2" : "ui_big_arrow_l_dis_l2";
		buttonNext.GetComponentInChildren<UISprite>().spriteName = mCurrentPage+1 < mMaxPageNo ? "ui_big_arrow_r_up_l2" : "ui_big_arrow_r_dis_l2";

		// A my_guild_rank of 0 leaves the stored rank unchanged; only accepted members (status 1)
		// get the rank and a redrawn own slot.
		if (GameInfo.Instance.mUserInfo.mGuild != null && myGuildRank != 0 )
		{
			if(GameInfo.Instance.mUserInfo.mGuild.status == 1) 
			{
				GameInfo.Instance.mUserInfo.mGuild.Rank = myGuildRank;
				mMyGuildSlot.SetData(GameInfo.Instance.mUserInfo.mGuild, mSortType);
			}
		}

		// Without a guild_list key no slots are built and the method goes straight to
		// updateGuildInfo; with an empty list it shows the cover, fades in and returns.
		if (((IDictionary)res.output["data"]).Contains("guild_list"))
		{
			JsonData	guilds = res.output["data"]["guild_list"];
			if (guilds.Count == 0)
			{
				mCover.SetActive( true );

				mGuildnameBg.SetActive( false );
				this.FadeIn();
				return;
			}

			mCover.SetActive( false );
			mGuildnameBg.SetActive( true );
			try
			{
				AddPrevPageSlot();
				for (int i=0; i<guilds.Count; ++i)
				{
	        		GameObject		go = NGUITools.AddChild(mCurrentList.gameObject, prefGuildSlot);
					GuildSlot		guild = go.GetComponent< GuildSlot >();
					guild.main = this;
					guild.SetData(new GuildInfo(guilds[i]), mSortType);
					// Only guests auto-select the first guild, since waiting users and members
					// already selected their own slot in setScene_01.
					if (i == 0 && mSceneType == SCENE_GUEST)
					{
						OnSelectGuild(guild);
					}
				}
				AddNextPageSlot();
				mCurrentList.repositionNow = true;
			}
			catch (System.Exception ex)
			{
				// Returning here skips updateGuildInfo and leaves whatever slots were already
				// added.
				Debug.LogError(ex.Message);
				return;
			}
		}
		
		updateGuildInfo();
	}

	/// <summary>
	/// Asks the server for the user's guild; resultMyGuild stores the answer.
	/// </summary>
	void updateMyGuild()
	{
		UserInfo	user = GameInfo.Instance.mUserInfo;

		Debug.Log("updateMyGuild");
		ScreenLock.Instance.Lock();

		JsonWriter json = new JsonWriter();
		json.WriteObjectStart();
		json.WritePropertyName("cmd");		json.Write(50005);
		json.WritePropertyName("kakao_id");	json.Write( user.mKakaoId );
		json.WritePropertyName("user_no");	json.Write(user.mUserNo);
		json.WritePropertyName("session");	json.Write(user.mSession);
		json.WriteObjectEnd();
		
		Connector.Instance.Query(json.ToString(), gameObject, "resultMyGuild", "ShowMessageRetry", true);
	}

	void resultMyGuild(Result res)
	{
		ScreenLock.Instance.UnLock();

		Debug.Log("resultMyGuild" + res.data);
		int responseStatus = (int)res.output["status"];
		
		if (responseStatus != 200)
		{
			if ( NetErrorManager.CheckCommonError(responseStatus) ) return;
			
			Popup.Show(DataString.Get("NET_ERROR") + " resultMyGuild  " + responseStatus).clickOk = goMain;
			return;
		}

		try
		{
			// guildYN above 0 creates a GuildInfo from the data if none exists and then updates it
			// with the same data; 0 or less clears the guild. A parse exception logs and leaves
			// the state at WAIT, so the load stops there.
			int		have = (int)res.output["data"]["guildYN"];
			if (have > 0)
			{
				if (GameInfo.Instance.mUserInfo.mGuild == null)
					GameInfo.Instance.mUserInfo.mGuild = new GuildInfo( res.output["data"] );
				
				GameInfo.Instance.mUserInfo.mGuild.Update( res.output["data"] );
			}
			else
			{
				GameInfo.Instance.mUserInfo.mGuild = null;
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
			return;
		}

		mState = State.CHECK_SCENETYPE;
	}

	/// <summary>
	/// The reply is written into whichever slot is selected when it arrives, which is this guild's
	/// slot because OnSelectGuild sets mCurrentGuildSlot before calling.
	/// </summary>
	void getGuildInfo(GuildInfo guild)
	{
		UserInfo	user = GameInfo.Instance.mUserInfo;

		Debug.Log("getGuildInfo");
		ScreenLock.Instance.Lock();

		JsonWriter json = new JsonWriter();
		json.WriteObjectStart();
		json.WritePropertyName("cmd");		json.Write(50010);
		json.WritePropertyName("kakao_id");	json.Write( user.mKakaoId );
		json.WritePropertyName("user_no");	json.Write(user.mUserNo);
		json.WritePropertyName("session");	json.Write(user.mSession);

		json.WritePropertyName("guild_no");	json.Write(guild.No);
		json.WriteObjectEnd();
		
		Connector.Instance.Query(json.ToString(), gameObject, "resultGuildInfo", "ShowMessageRetry", true);
	}

	void resultGuildInfo(Result res)
	{
		ScreenLock.Instance.UnLock();

		Debug.Log("resultGuildInfo: " + res.data);
		// Fading in before the status check uncovers the screen even when the request fails.
		if (this.isFadeOut)
		{
			this.FadeIn();
			isFadeOut = false;
		}
		
		int responseStatus = (int)res.output["status"];
		
		if (responseStatus != 200)
		{
			if ( NetErrorManager.CheckCommonError(responseStatus) ) return;
			
			Popup.Show(DataString.Get("NET_ERROR") + " resultGuildInfo  " + responseStatus);
			return;
		}

		try
		{
			Debug.Log(res.output.ToJson());

			JsonData	guild = res.output["data"]["guild_info"];
			GuildInfo	g = mCurrentGuildSlot.Guild;
			g.Update(guild);
			updateGuildInfo();
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
			return;
		}
	}

	/// <summary>
	/// Runs from the join confirmation and needs a selected slot, whose guild number is sent.
	/// </summary>
	void joinGuild()
	{
		Debug.Log("joinGuild");
		if (mCurrentGuildSlot == null)
		{
			return;
		}

		UserInfo	user = GameInfo.Instance.mUserInfo;
		GuildInfo	guild = mCurrentGuildSlot.Guild;

		ScreenLock.Instance.Lock();

		JsonWriter json = new JsonWriter();
		json.WriteObjectStart();
		json.WritePropertyName("cmd");		json.Write(50050);
		json.WritePropertyName("kakao_id");	json.Write( user.mKakaoId );
		json.WritePropertyName("user_no");	json.Write(user.mUserNo);
		json.WritePropertyName("session");	json.Write(user.mSession);

		json.WritePropertyName("guild_no");	json.Write(guild.No);
		json.WriteObjectEnd();

		Connector.Instance.Query(json.ToString(), gameObject, "resultJoinGuild", "ShowMessageRetry", true);
	}

	void resultJoinGuild(Result res)
	{
		ScreenLock.Instance.UnLock();

		Debug.Log("resultJoinGuild: " + res.data);

		int responseStatus = (int)res.output["status"];
		
		// Codes 402, 405, 406 and 408 show specific join messages; other codes go to the common
		// error check first.
		if (responseStatus != 200)
		{
			switch (responseStatus)
			{
			case 402:
				Popup.Show(DataString.Get("E_JOIN_GUILD_LEVEL"));
				break;
			case 405:
				Popup.Show(DataString.Get("E_JOIN_GUILD_MEMBER"));
				break;
			case 406:
				Popup.Show(DataString.Get("E_JOIN_GUILD_TARGET"));
				break;
			case 408:
				Popup.Show(DataString.Get("E_JOIN_GUILD_MAXMEMBER"));
				break;
			default:
				if ( NetErrorManager.CheckCommonError(responseStatus) ) return;
				Popup.Show(DataString.Get("NET_ERROR") + " resultJoinGuild  " + responseStatus);
				break;
			}

			return;
		}

		try
		{
			// A successful join reloads everything, so the user's new guild state decides the
			// layout.
			Refresh( true );
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
			return;
		}
	}

	/// <summary>
	/// Runs from the cancel confirmation and sends the selected slot's guild number.
	/// </summary>
	void joinCancel()
	{
		Debug.Log("joinCancel");
		if (mCurrentGuildSlot == null)
		{
			return;
		}

		UserInfo	user = GameInfo.Instance.mUserInfo;
		GuildInfo	guild = mCurrentGuildSlot.Guild;

		ScreenLock.Instance.Lock();

		JsonWriter json = new JsonWriter();
		json.WriteObjectStart();
		json.WritePropertyName("cmd");		json.Write(50055);
		json.WritePropertyName("kakao_id");	json.Write( user.mKakaoId );
		json.WritePropertyName("user_no");	json.Write(user.mUserNo);
		json.WritePropertyName("session");	json.Write(user.mSession);

		json.WritePropertyName("guild_no");	json.Write(guild.No);
		json.WriteObjectEnd();

		Connector.Instance.Query(json.ToString(), gameObject, "resultJoinCancel", "ShowMessageRetry", true);
	}

	void resultJoinCancel(Result res)
	{
		ScreenLock.Instance.UnLock();

		Debug.Log("resultJoinCancel: " + res.data);
		int responseStatus = (int)res.output["status"];
		
		if (responseStatus != 200)
		{
			switch (responseStatus)
			{
			// 403 also clears the local guild and reloads, unlike 405 to 407, which only show the
			// message.
			case 403:
				Popup.Show(DataString.Get("E_JOIN_GUILD_CANCEL_MEMBER"));
				GameInfo.Instance.mUserInfo.mGuild = null;
				Refresh( true );
				break;
			case 405:
			case 406:
			case 407:
				Popup.Show(DataString.Get("E_JOIN_GUILD_CANCEL_MEMBER"));
				break;
			default:
				if ( NetErrorManager.CheckCommonError(responseStatus) ) return;
				Popup.Show(DataString.Get("NET_ERROR") + " resultJoinCancel" + responseStatus);
				break;
			}

			return;
		}

		try
		{
			// The guild is cleared locally before the reload so the user goes back to the guest
			// layout if the server reports no guild.
			GameInfo.Instance.mUserInfo.mGuild = null;

			Refresh( true );
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
			return;
		}
	}

	void findGuild(string name)
	{
		Debug.Log("findGuild: " + name);

		UserInfo	user = GameInfo.Instance.mUserInfo;

		ScreenLock.Instance.Lock();

		JsonWriter json = new JsonWriter();
		json.WriteObjectStart();
		json.WritePropertyName("cmd");		json.Write(50070);
		json.WritePropertyName("kakao_id");	json.Write( user.mKakaoId );
		json.WritePropertyName("user_no");	json.Write(user.mUserNo);
		json.WritePropertyName("session");	json.Write(user.mSession);

		json.WritePropertyName("name");		json.Write(name);
		json.WriteObjectEnd();
		
		Connector.Instance.Query(json.ToString(), gameObject, "resultFindGuild", "ShowMessageRetry", true);
	}

	/// <summary>
	/// Code 405 means no guild matched. On success the grid is replaced by a single slot for the
	/// found guild plus a list-page slot, and that guild is selected; the page label and arrows
	/// keep their previous values.
	/// </summary>
	void resultFindGuild(Result res)
	{
		ScreenLock.Instance.UnLock();

		Debug.Log("resultFindGuild: " + res.data);
		int responseStatus = (int)res.output["status"];
		
		if (responseStatus != 200)
		{
			switch (responseStatus)
			{
				case 405:
				// Not existed
				Popup.Show(DataString.Get("E_FIND_GUILD_NONE"));
				break;
			default:
				if ( NetErrorManager.CheckCommonError(responseStatus) ) return;
				Popup.Show(DataString.Get("NET_ERROR") + " resultGuildList  " + responseStatus);
				break;
			}

			return;
		}

		foreach(Transform child in mCurrentList.transform)
		{
			Destroy(child.gameObject);
		}

		mCurrentList.transform.DetachChildren();
		mCurrentList.transform.localPosition = mListInitPos;

		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(mCurrentList.gameObject);
		if (panel != null)
		{
			panel.repositionClipping = true;
		}

		Debug.Log(res.output.ToJson());

		JsonData	guild = res.output["data"];
		try
		{
    		GameObject		go = NGUITools.AddChild(mCurrentList.gameObject, prefGuildSlot);
			GuildSlot		script = go.GetComponent< GuildSlot >();
			script.main = this;
			script.SetData(new GuildInfo(guild), mSortType);
			// this page slot is a special item
			AddListSlot();

			// go first slot
            this.OnSelectGuild( script );

			mCurrentList.repositionNow = true;
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
			return;
		}
	}

	/// <summary>
	/// Opens the creation popup with this manager passed in.
	/// </summary>
	public void OnCreateGuild()
	{
		Debug.Log("OnCreateGuild");
		PopupGuildCreate.Show( this );
	}

	void OnShowGuildTerms()
	{
		Debug.Log("OnShowGuildTerms");
		PopupGuildTerms.Show( this );
	}
	
	/// <summary>
	/// Unlike OnSortGuild, this always reloads page 0 by level, even when already sorted by level,
	/// and leaves mToggleSort as it is.
	/// </summary>
	void OnSortLevel()
	{
		Debug.Log("OnSortLevel");
		mSortType = SORT_LEVEL;

		mCurrentPage = 0;
		getGuildList(mCurrentPage);
	}
}
