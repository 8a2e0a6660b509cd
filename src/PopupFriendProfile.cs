/*
 * Friend-profile popup that shows up to three friends as tabs. Each tab has a picture, the
 * friend's party (drawn by SelectFriendInfo) and a button for sending a present. SetFriendProfile
 * parses the server reply into FriendProfileInfo records. SetData then loads the pictures, hides
 * unused tabs and opens the first tab; each tab click goes through SetVisualData, which fills the
 * party view and calls Refresh to set the present button and the tab highlights. SendPresent
 * queries the server and ResultSendPresent applies the reply, with ScreenLock lock and unlock
 * calls bracketing each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFriendProfile : MonoBehaviour
{
	public SelectFriendInfo selectfriend;

	/// <summary>
	/// Indexed by the friend's position in _friends, the same index as the tabs.
	/// </summary>
	public ProfileTexture[] userPicture = new ProfileTexture[3];

	public UILabel txtApSendDt;
	public UISprite btnApSendBg;

	/// <summary>
	/// tapObj and tapbg are indexed by the TapState value, 0 to 2.
	/// </summary>
	public GameObject[] tapObj = new GameObject[3];
	public UISprite[] tapbg = new UISprite[3];
	private FriendProfileInfo _currentFriend;

	/// <summary>
	/// None (-1) matches no array index, so Refresh highlights no tab in that state.
	/// </summary>
	enum TapState
	{
		None = -1,
		Tap1 = 0,
		Tap2,
		Tap3
	}
	List<FriendProfileInfo> _friends = new List<FriendProfileInfo>();
    SocialFriend linefriend;

    private int _autoSendState;
	public int AutoSendState
	{
		get { return _autoSendState; }
		set { _autoSendState = value; }
	}

    /// <summary>
    /// Recomputed by Refresh from the current friend's apSendRemainSec; SendPresent reads it to
    /// decide between sending and showing the wait message.
    /// </summary>
    private bool _apSendable = false;
    public bool IsApSendable { get { return _apSendable; } }

    TapState _state = TapState.None;
    
	void Start ()
	{
	}

	public void SetData()
	{
        // Reset to None so the ClickTap1 call below passes its same-tab check and redraws, even if
        // tab 1 was already showing.
        _state = TapState.None;

        for (int i = 0; i < 3; i++)
        {
            if (tapObj[i] != null)
            {
                tapObj[i].SetActive(true);
            }
        }

        if (_friends != null)
        {
            _currentFriend = _friends[0];
           
            int count = 0;
            foreach (FriendProfileInfo fInfo in _friends)
            {
                userPicture[count++].LoadPicture(fInfo.linefriend.PictureUrl);
            }

            // Tabs past the number of friends are hidden. For example, with 2 friends only
            // tapObj[2] is turned off.
            if (count < 3)
            {
                for (int i = count; i < 3; i++)
                {
                    if (tapObj[i] != null)
                    {
                        tapObj[i].SetActive(false);
                    }
                }
            }
            ClickTap1();
        }
        // Releases the screen lock left by the caller; SetVisualData has already released the one
        // taken in ClickTap1.
        ScreenLock.Instance.UnLock();
    }

	/// <summary>
	/// Reads data.platform_friends from the reply and rebuilds _friends from it. With no entries it
	/// unlocks the screen and closes the popup instead of showing it.
	/// </summary>
	public void SetFriendProfile(Result res)
	{
		Debug.Log("SetFriendProfile :" + res.data);

		_friends.Clear();
		UserInfo user = GameInfo.Instance.mUserInfo;
		LitJson.JsonData jsonData = res.output["data"]["platform_friends"];
		int count = jsonData.Count;

		if (count == 0)
		{
			ScreenLock.Instance.UnLock();
			Exit(base.gameObject);
			return;
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				int userNo = (int)jsonData[i]["user_no"];
				string kakaoid = (string)jsonData[i]["kakao_id"];
				int heroNo = (int)jsonData[i]["hero_no"];
				int heroInfoNo = (int)jsonData[i]["hero_info_no"];
				int merNo = (int)jsonData[i]["mercenary_no"];
				int merInfoNo = (int)jsonData[i]["mercenary_info_no"];
				int level = (int)jsonData[i]["level"];
				int merLevel = (int)jsonData[i]["mercenary_level"];

                FriendProfileInfo info = new FriendProfileInfo(heroNo, merNo, heroInfoNo, merInfoNo);
				if (info == null)
				{
					continue;
				}

                info.friendNick = (string)jsonData[i]["nick_name"];
                info.mUserNo = userNo;
                // mercenary_no 0 means the friend's leader is a hero, so the hero level is shown;
                // otherwise the leader mercenary's level is used.
                if (merNo == 0)
                {
                    info.mLevel = level;
                }
                else
                {
                    info.mLevel = merLevel;
                }
                info.lineId = kakaoid;
                info.guildName = (string)jsonData[i]["guild_name"];
                info.apSendRemainSec = (int)jsonData[i]["send_dt"];
                // Links the record to the social friend with the same id; this object supplies the
                // picture URL and the message target later.
                info.linefriend = SocialFriendHelper.Instance.socialGameFriends[kakaoid];
           
                // The six party values are read by SelectFriendInfo.SetLocation: 0 is an empty
                // slot, -1 the hero, any other value a mercenary number looked up in mers.
                info.locs[0] = (int)jsonData[i]["party"]["mercenary_no_1"];
                info.locs[1] = (int)jsonData[i]["party"]["mercenary_no_2"];
                info.locs[2] = (int)jsonData[i]["party"]["mercenary_no_3"];
                info.locs[3] = (int)jsonData[i]["party"]["mercenary_no_4"];
                info.locs[4] = (int)jsonData[i]["party"]["mercenary_no_5"];
                info.locs[5] = (int)jsonData[i]["party"]["mercenary_no_6"];
                // When no slot holds -1, slot index 4 is set to -1 so the hero is always drawn.
                // For example, [3,0,7,0,0,0] becomes [3,0,7,0,-1,0].
                bool heroexist = false;
                foreach (int loc in info.locs)
                {
                    // Hero exists.
                    if (loc == -1)
                    {
                        heroexist = true;
                        break;
                    }
                }
                if (!heroexist)
                {
                    info.locs[4] = -1;
                }

                // Owned mercenaries, matched by mercenary number against the party values when the
                // slots are drawn.
                LitJson.JsonData mercenaries = jsonData[i]["mercenaries"];
                int merCount = mercenaries.Count;
                info.mers.Clear();
                for (int j = 0; j < merCount; ++j)
                {
                    MercenaryInfo mer = new MercenaryInfo((int)mercenaries[j]["mercenary_no"], GameData.Instance.mMercenaries.GetMercenary((int)mercenaries[j]["mercenary_info_no"]));
                    info.mers.Add(mer);
                }

                _friends.Add(info);
            }
		}

        SetData();
	}

    /// <summary>
    /// Locks the screen and switches to the first friend; SetVisualData unlocks. A click on the tab
    /// already shown does nothing, so no lock is left open.
    /// </summary>
    public void ClickTap1()
    {
        if (_friends[0] != null && _state != TapState.Tap1)
        {
            ScreenLock.Instance.Lock();
            _state = TapState.Tap1;
            SetVisualData(_friends[0]);
        }
    }

    public void ClickTap2()
    {
        if (_friends[1] != null && _state != TapState.Tap2)
        {
            _state = TapState.Tap2 ;
            ScreenLock.Instance.Lock();
            SetVisualData(_friends[1]);
        }
    }
    
    public void ClickTap3()
    {
        if (_friends[2] != null && _state != TapState.Tap3)
        {
            _state = TapState.Tap3;
            ScreenLock.Instance.Lock();
            SetVisualData(_friends[2]);
        }
    }

    /// <summary>
    /// Makes the friend current before Refresh runs, because Refresh derives the send state and
    /// remaining-time text from _currentFriend.
    /// </summary>
    public void SetVisualData(FriendProfileInfo _info)
    {
        _currentFriend = _info;
        selectfriend.SetData(_info);
        Refresh();
        ScreenLock.Instance.UnLock();
    }    

	/// <summary>
	/// When sending is not allowed, it shows the FRIEND_CANT_SENDAP string with the nickname and
	/// the remaining time filled into its &lt;&gt;NICK&lt;&gt; and &lt;&gt;TIME&lt;&gt; tokens.
	/// Otherwise it builds request 7030 with recv_user_no and friend_type "2", locks the screen,
	/// and names ResultSendPresent as the reply handler.
	/// </summary>
	public void SendPresent()
	{
		if (_currentFriend == null)
		{
			return; 
		}

		if (!_apSendable)
		{
			string name = string.Empty;
			int remainTime = 0;
			
			if (_currentFriend != null)
			{
				name = _currentFriend.friendNick;
				remainTime = _currentFriend.apSendRemainSec;
			}

			Popup.Show(DataString.Get("FRIEND_CANT_SENDAP", "<>NICK<>", GameInfo.GetVaildString(name), "<>TIME<>",UIUtil.GetTimeStringShort(remainTime)));
			return;
		}
		
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(7030);

		writer.WritePropertyName("recv_user_no");

		if (_currentFriend != null)
		{
			writer.Write(_currentFriend.mUserNo);
		}
		writer.WritePropertyName("friend_type");
		writer.Write("2");

		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultSendPresent", "ShowMessageRetryIgnore", true);
	}

	/// <summary>
	/// Unlocks first, so every branch below releases the lock taken in SendPresent. A non-200
	/// status is left to NetErrorManager when it is a common error; any other error shows a generic
	/// popup.
	/// </summary>
	void ResultSendPresent(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		
		Debug.Log("ResultSendAp[" + status + "]");

		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultSendAp  " + status.ToString());
		}
		else
		{
			string lineId = string.Empty;
			bool targetblcoked = false;
				if (_currentFriend != null)
				{
                    // The server's last_send_dt becomes the remaining wait. Any value above 0
                    // makes the Refresh call at the end disable the button; 3600, for example,
                    // shows UIUtil.GetTimeStringShort(3600) on the label.
                    _currentFriend.apSendRemainSec = (int)res.output["data"]["last_send_dt"];
					lineId = _currentFriend.linefriend.Id;
                    targetblcoked = _currentFriend.isBlockSocialMessage;
                }

			// A social message goes only to a friend with a non-empty id whose
			// isBlockSocialMessage is false; other cases are just logged.
			if (!string.IsNullOrEmpty(lineId))
			{
				if (!targetblcoked)
				{
                    SocialFriendHelper.Instance.SendPresentMessage(lineId);
				}
				else
				{
					Debug.Log("[" + lineId + "] user is block receiving the message~~~~~~~~~~!!!!!");
				}	
			}
			else
			{
				Debug.LogError("Cannot send the message!!!!! - user id is wrong:[" + lineId + "]" );
			}

            int itemno = (int)res.output["data"]["item_no"];
            int iteminfono = (int)res.output["data"]["item_info_no"];
            int addcnt = (int)res.output["data"]["add_cnt"];
            int itemcnt = (int)res.output["data"]["item_cnt"];

            Debug.Log("itemNo[" + itemno + "]");
            Debug.Log("itemInfoNo[" + iteminfono + "]");
            Debug.Log("addCnt[" + addcnt + "]");
            Debug.Log("itemCnt[" + itemcnt + "]");


            // AddItem receives item_cnt, while the message shows add_cnt as the amount given.
            ItemInfo present = GameInfo.Instance.mUserInfo.AddItem(itemno, iteminfono, itemcnt);
            Popup.Show(DataString.Get("LINE_FRIEND_GIVE_GIFT_MENT", "<>ITEM<>", present.mForm.name, "<>EA<>", addcnt));

            GameInfo.Instance.mUserInfo.mAchieve.giftSend++;

            Refresh();
		}
	}

	/// <summary>
	/// With no current friend, _apSendable keeps its previous value. The tab loop highlights the
	/// index equal to _state, so in state None every tab is drawn as inactive.
	/// </summary>
	void Refresh()
	{
		if (_currentFriend != null)
		{
            _apSendable = _currentFriend.apSendRemainSec <= 0;
		}

		if (_apSendable)
		{
			Debug.Log("Refresh true");
			txtApSendDt.text = string.Empty;
			btnApSendBg.spriteName = "friend_btn_present_up";
		}
		else
		{
			Debug.Log("Refresh false");
			if (_currentFriend != null)
			{
                txtApSendDt.text = UIUtil.GetTimeStringShort(_currentFriend.apSendRemainSec);
            }
            btnApSendBg.spriteName = "friend_btn_present_dis";
		}

		for (int k = 0; k < tapObj.Length; ++k)
		{
			if (k == (int)_state)
			{
				tapbg[k].spriteName = "profile_tepbtn_up";
			}
			else
			{
				tapbg[k].spriteName = "profile_tepbtn_dis";
			}
		}
	}

	/// <summary>
	/// The GameObject parameter is not read; Update passes null.
	/// </summary>
	void Exit(GameObject go)
	{
		GameInfo.Instance.PressedEscapeKey();
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Registers the popup on ScreenLock's popup stack each frame, so Escape closes it only when it
	/// is the top popup and no other escape event is pending.
	/// </summary>
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		// back key handling
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
		{
			Exit(null);
		}
	}
}
