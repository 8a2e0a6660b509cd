/*
 * Popup listing applicants waiting to join a guild. SetData stores the guild and requests the
 * first page with request 50075. The reply clears the grid and adds one slot per applicant. A slot
 * is a HeroInfo when mercenary_no is 0, otherwise a MercenaryInfo. Each slot gets this popup as
 * its main reference. RemoveSlot deletes one slot by its GameObject.
 */
using UnityEngine;
using LitJson;
using ELROVIO;

public class PopupWaitMember : PopupBase {
    public GuildInfo guild;

    public GameObject prefWiatMemberSlot;
    public UILabel title;
    public UIGrid memberList;

    public static PopupWaitMember Show(GuildInfo guild)
    {
        GameObject gameCamera = GameObject.Find("Camera");
        GameObject popup = NGUITools.AddChild(gameCamera, Resources.Load("UI/Panel_wait_list") as GameObject);
        PopupWaitMember pop = popup.GetComponent<PopupWaitMember>();

        pop.SetData(guild);
        return pop;
    }

	public void SetData(GuildInfo g)
    {
        SetBase(this);
        guild = g;
        getWaitMemberList();
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so destroying inside the loop does not disturb
    /// the enumeration. The grid is not repositioned afterward.
    /// </summary>
    public void RemoveSlot(GameObject go)
    {
        foreach(Transform slot in memberList.transform)
        {
            if (slot.gameObject == go)
                Destroy(slot.gameObject);
        }
    }

    #region Button event
    void OnClose()
    {
        ClosePopup();
    }

    void OnRefresh()
    {
    }
    #endregion

    #region network
    void getWaitMemberList()
    {
        UserInfo user = GameInfo.Instance.mUserInfo;
        Debug.Log("getWaitMemberList");
        ScreenLock.Instance.Lock();
        JsonWriter w = new JsonWriter();
        w.WriteObjectStart();
		w.WritePropertyName("cmd"); w.Write(50075);
        w.WritePropertyName("kakao_id"); w.Write(user.mKakaoId);
        w.WritePropertyName("user_no"); w.Write(user.mUserNo);
        w.WritePropertyName("session"); w.Write(user.mSession);
        w.WritePropertyName("guild_no"); w.Write(guild.No);
        // Only the first page of up to 30 applicants is requested.
        w.WritePropertyName("page_no"); w.Write(0);
        w.WritePropertyName("cnt"); w.Write(30);
        w.WriteObjectEnd();

        Debug.Log("getWaitMemberList guild_no " + guild.No);

        Connector.Instance.Query(w.ToString(), gameObject, "resultWaitMemberList", "ShowMessageRetry", true);
    }

    void resultWaitMemberList(Result res)
    {
        ScreenLock.Instance.UnLock();
        Debug.Log("resultWaitMemberList: " + res.output.ToJson());
        int status = (int)res.output["status"];

        if (status != 200)
        {
            // For errors other than common ones, OK on the message also closes this popup.
            if (NetErrorManager.CheckCommonError(status))
                return;
            else
                Popup.Show(DataString.Get("NET_ERROR") + " resultWaitMemberList  " + status).clickOk = OnClose;
        }
        else
        {
            // Destroy is deferred, so DetachChildren removes the old slots from the grid right
            // away, before new ones are added and positioned.
            foreach (Transform wait in memberList.transform)
            {
                Destroy(wait.gameObject);
            }

            memberList.transform.DetachChildren();

            try
            {
				JsonData list = res.output["data"]["guild_awaiter"];
                for (int i = 0; i < list.Count; i++)
                {
                    int userNo = (int)list[i]["user_no"];
                    int heroNo = (int)list[i]["hero_no"];
                    int heroInfoNo = (int)list[i]["hero_info_no"];
                    int lv = (int)list[i]["level"];

                    int mercenaryNo = (int)list[i]["mercenary_no"];
                    int mercenaryInfoNo = (int)list[i]["mercenary_info_no"];
                    int mercenaryLv = (int)list[i]["mercenary_level"];

                    // A mercenary_no of 0 means the applicant is shown as a hero at "level".
                    // Otherwise a mercenary at "mercenary_level" is shown, keeping the hero
                    // number.
                    if (mercenaryNo == 0)
                    {
                        HeroInfo h = new HeroInfo(heroNo, GameData.Instance.mHeros.GetHero(heroInfoNo));
                        h.isFriend = true;
                        h.friendNick = (string)list[i]["nick_name"];
                        h.mUserNo = userNo;

                        h.mLevel = lv;
                        GameObject cell = NGUITools.AddChild(memberList.gameObject, prefWiatMemberSlot);
                        WaitMemberSlot s = cell.GetComponent<WaitMemberSlot>();
                        s.main = this;
                        s.SetData(h);
                    }
                    else
                    {
                        MercenaryInfo h = new MercenaryInfo(mercenaryNo, GameData.Instance.mMercenaries.GetMercenary(mercenaryInfoNo));
                        h.mHeroNo = heroNo;
                        h.isFriend = true;
                        h.friendNick = (string)list[i]["nick_name"];
                        h.mUserNo = userNo;
                        h.mLevel = mercenaryLv;

                        GameObject cell = NGUITools.AddChild(memberList.gameObject, prefWiatMemberSlot);
                        WaitMemberSlot s = cell.GetComponent<WaitMemberSlot>();
                        s.main = this;
                        s.SetData(h);
                    }
                }
                // The grid is laid out once after every slot is added.
                memberList.Reposition();
            }
            catch (System.Exception e)
            {
                // If parsing throws mid-list, the slots already added stay and Reposition is
                // skipped.
                Debug.LogError(e.Message);
            }
        }
    }
    #endregion

    #region OnBack
    void Update()
    {
        // Escape calls OnClose only when this popup is topmost and no lock image shows, and it
        // marks the back key as used first.
        ScreenLock.PushPopupStack(this);
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (ScreenLock.IsTopPopup(this) && ScreenLock.Instance.isLockedImg() == false)
            {
                ScreenLock._isBackKeyObject = this;
                ScreenLock._isBackKey = true;

                OnClose();
            }
        }
    }

    void OnDisable()
    {
        ProcPopupStack(this);
    }
    #endregion
}
