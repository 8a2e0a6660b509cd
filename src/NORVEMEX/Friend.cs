/*
 * Runs the friends screen with three tabs (platform friends, in-game friends and invitations),
 * loading each list from the game server and the social helper and building NGUI slot rows from
 * the results. Loading is a chain of callbacks started in Start: the AP send history is fetched
 * first, then platform friends are resolved in batches of 100 and their rows built, and last the
 * in-game friend list is requested. _lineslots is filled during that chain, while _slots is filled
 * when SetIngame opens the in-game tab; selection, deletion, paging, sorting and auto-send all
 * work on these two lists. Sending AP to everyone is a per-frame state machine in Update, driven
 * by _nowSendingState and the AutoSendState of each slot. Invitations page through the helper's
 * invite list and add the reward items the server returns to the user's inventory.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

namespace NORVEMEX{

/// <summary>
/// Uses InitScene, FadeIn and FadeOutImmediate from SceneManager; Start leaves the screen faded
/// out, and whichever server result ends or breaks the loading chain fades it back in.
/// </summary>
public class Friend : SceneManager {

/// <summary>
/// Flat array of pairs from the send history: an even index holds a user number and the next odd
/// index holds that user's send_dt value, so two history rows give length 4. It stays null until
/// ResultApSndHistory succeeds, and the row-building methods read its Length, so they must run
/// after that result.
/// </summary>
private int[] apSendHistory;

public InnSortButton[] sortBtns = new InnSortButton[2];
public UISprite friendBtn;
public UIImageButton autoSendBtn;
public FriendInviteKakao sceneInviteKakao;
public FriendRegist sceneRegist;
public GameObject markNew;
public GameObject prefabSlot;
public UIGrid grid;
public UITargetTo centerOn;
public UILabel txtFriendCnt;
public FriendInfoBox infoBox;
public UISprite btnDelete;
public UILabel noFriendMent;
public GameObject buttonLogin;

public UISprite btnFriendType;

public GameObject btnFBInvate;

/// <summary>
/// Index into the current tab's slot list that the auto-send loop has reached.
/// </summary>
private int _sendingIndex;
/// <summary>
/// Counts only the slots whose SendAP4Auto started a send; the completion popup shows it.
/// </summary>
private int _sendingCount;
/// <summary>
/// Auto-send phase read by Update: 0 idle, 1 pick and start the next slot, 2 wait for that slot's
/// AutoSendState to become 0 (advance) or -1 (stop with an error popup).
/// </summary>
private int _nowSendingState;
private FriendSlot _currentAutoSendSlot;
/// <summary>
/// OnSendGiftToAll resets both current slots to null and only the platform path sets this one, so a
/// non-null value tells Update the run is over platform rows.
/// </summary>
private LineFriendSlot _currentAutoSendLineSlot;
/// <summary>
/// In-game rows. RefeshFriendList skips any friend that already has a row here, so reopening the
/// tab adds no duplicate rows.
/// </summary>
private List<FriendSlot> _slots = new List<FriendSlot>();


private FriendSlot _currentSlot;

public GameObject yuna;
public GameObject linefriend;
public GameObject gamefriend;
public GameObject invitefriend;

public UISprite btnfriendBG;
/// <summary>
/// Start sets this to State_Line again after loading; the tab methods change it, and selection,
/// sorting and auto-send branch on it.
/// </summary>
public FriendState currentState = FriendState.State_Line;
public UILabel linepageLabel;

public UISprite btnLinePageRightBg;
public UISprite btnLinePageLeftBg;

//Header
public UISprite lineLvBg;
public UISprite lineTypeBg;
/// <summary>
/// SortType stores 3 and SortLv stores 1 here for the in-game tab; sortLineState records the same
/// for the platform tab.
/// </summary>
private int sortState;
private int sortLineState;
/// <summary>
/// Zero-based page of platform rows on screen.
/// </summary>
private int lineCurrentPage;
/// <summary>
/// A page count, not an index: the last valid page is lineMaxPage - 1.
/// </summary>
private int lineMaxPage;

public FriendInfoBox lineinfoBox;
public GameObject prefabLineSlot;
public UIGrid linegrid;
public UIScrollBar Linescrollbar;
private List<LineFriendSlot> _lineslots	= new List<LineFriendSlot>();
private LineFriendSlot _currentLineSlot;
/// <summary>
/// Serves as the batch size in LoadLineFriendList, the page size for platform rows and the page
/// size for invite requests. The 0.01f factor in RefeshLineFriendList assumes it stays 100.
/// </summary>
private int line_page_slot_count = 100;
/// <summary>
/// Batch number for the platform friend lookup; ResultLineFriend raises it while more friends
/// remain.
/// </summary>
private int LineLoadIndex = 0;

public UILabel gamepageLabel;

public UISprite btnGamePageRightBg;
public UISprite btnGamePageLeftBg;

//Header
public UISprite gameLvBg;
public UISprite gameTypeBg;
/// <summary>
/// Zero-based page of in-game rows.
/// </summary>
private int gameCurrentPage; 
/// <summary>
/// Used as the last zero-based page index: the label adds 1 to it and the right arrow turns off
/// once gameCurrentPage reaches it.
/// </summary>
private int gameMaxPage; 
/// <summary>
/// Rows per in-game page, used by ShowGameFriendList and for gameViewMaxPage.
/// </summary>
private int gamefriendViewCount = 20;
/// <summary>
/// The server's friend_cnt from ResultFriend; RefreshSlotcnt shows it against the slot limit.
/// </summary>
private int gamefriendCount;
private int gameViewMaxPage; 
public UIScrollBar gamescrollbar;

private int gameLoadPage = 0;
private int gameLoadMaxPage;

/// <summary>
/// Number of invited friends held by the helper; reward slots whose threshold is at or below it are
/// marked complete.
/// </summary>
public int inviteCount = 0;
public UILabel inviteCountLabel;
public UILabel invitepageLabel;
public GameObject prefabLineinviteSlot;
public UIGrid lineinvitegrid;
/// <summary>
/// Set together with lineinvitenext from the last non-empty invite page result; they gate the
/// invite paging calls.
/// </summary>
public bool lineinviteprev;
public bool lineinvitenext;
public UISprite btnlineinvitePageRightBg;
public UISprite btnlineinvitePageLeftBg;

public UIScrollBar lineinvitescrollbar;
/// <summary>
/// The six reward slots, filled in order by index from the server's reward list.
/// </summary>
public LineInviteRewardSlot[] rewardList = new LineInviteRewardSlot[6];
List<LineinviteSlot> _lineinviteslots = new List<LineinviteSlot>();
/// <summary>
/// The reward slots filled by the last reward result; SetRefreshInviteList checks them again after
/// a successful invite.
/// </summary>
List<LineInviteRewardSlot> inviterewardList = new List<LineInviteRewardSlot>();

public GameObject inviteTab;
public GameObject hideInviteObj;


public enum FriendState{
State_Line,
State_InGame,
State_Invite
}

/// <summary>
/// Compares the slot GameObjects' names, which SortType and SortLv overwrite with sort keys, so
/// sorting follows whichever key was last written.
/// </summary>
public static int SortByName(FriendSlot a, FriendSlot b)
{
	return string.Compare(a.name, b.name);
}

public static int SortLineByName(LineFriendSlot a, LineFriendSlot b)
{
	return string.Compare(a.name, b.name);
}

void Awake()
{
	// With the "hideMenu" event on, the invite tab is hidden and hideInviteObj is shown in its
	// place.
	var isHideMenu = GameInfo.Instance.IsCustomEvent("hideMenu");
	
	hideInviteObj.SetActive(isHideMenu);
	inviteTab.SetActive(!isHideMenu);

	// Guests skip the platform friend download; Start skips waiting for it under the same
	// condition.
	if(!LGExtension.Instance.IsGuest)
		SocialFriendHelper.Instance.GetLGGameFriends();
}

// Use this for initialization
IEnumerator Start () 
{
	// Start is a coroutine so it can wait for the platform friend download before building rows.
	InitScene();

	FadeOutImmediate();

	infoBox.SetData(null);

	// 라인친구슬롯 데이터
	GameInfo.Instance.mUserInfo.lineherofriends.Clear();
	// All four cached friend lists start from empty on each visit to this screen.
	GameInfo.Instance.mUserInfo.linemerfriends.Clear();
	//인게임 친구슬롯
	GameInfo.Instance.mUserInfo.friends.Clear();
	GameInfo.Instance.mUserInfo.merfriends.Clear();
	EAvatar.ResetAvatarData();

	if (!LGExtension.Instance.IsGuest)
		yield return StartCoroutine(LoadLineFriend());

	// Destroy only takes effect at the end of the frame, so DetachChildren is what empties each
	// grid right away, before new rows are parented to it.
	foreach (Transform child in linegrid.transform) {
		Destroy(child.gameObject);
	}
	linegrid.transform.DetachChildren();
	
	// 인게임 친구
	foreach (Transform child in grid.transform) {
		Destroy(child.gameObject);
	}
	grid.transform.DetachChildren();

	// Starts the loading chain: ResultApSndHistory, then LoadLineFriendList and its batches, then
	// RefeshLineFriendList, then LoadFriendList.
	GetApSendHistory();

	ChatManager.Instance.Init();
	RefreshNewMark();

	currentState = FriendState.State_Line;

	lineinfoBox.SetData(null);
}

IEnumerator LoadLineFriend()
{
	// Checks once per frame until the helper reports the download complete.
	while (!SocialFriendHelper.Instance.IsCompleteDownloadGameFriend)
		yield return null;

	Debug.Log(" LoadLineFriend Complete()");
}

void Update () 
{
	// Auto Send
	if(_nowSendingState == 1)
	{
		// Phase 1 handles at most one slot per frame; false means _sendingIndex has run past the
		// end of the list.
		bool success = SendGiftToAll();
		if(success == false)
		{
			ScreenLock.Instance.UnLock();
			Popup.Show(DataString.Get("AUTOSEND_OK", "<>COUNT<>", _sendingCount));
			autoSendBtn.isEnabled = false;
			ScreenLock.Instance.UnLock();
			_nowSendingState = 0;
		}
	}
	else if(_nowSendingState == 2)
	{
		// SendGiftToAll sets the current slot of the tab before the state becomes 2.
		int autoSendState = (_currentAutoSendLineSlot != null) ? _currentAutoSendLineSlot.AutoSendState : _currentAutoSendSlot.AutoSendState;
		// Any other value, such as the 1 set by OnSendGiftToAll, means the send is still pending,
		// so the state stays 2 and the slot is checked again next frame.
		if(autoSendState == 0)
		{
			_sendingIndex++;
			_nowSendingState = 1;
		}
		else if(autoSendState == -1)
		{
			ScreenLock.Instance.UnLock();
			Popup.Show(DataString.Get("AUTOSEND_ERROR"));
			// After an error the button is recomputed from the tab's slots, so slots that can
			// still send keep it enabled.
			if (_currentAutoSendLineSlot != null)
				RefreshLineAutoSend();
			else
				RefreshAutoSend();
			_nowSendingState = 0;
		}
	}
}

public void RefreshNewMark()
{
	markNew.gameObject.SetActive(VilliageFriendBtn.hasNewInvitatiion);
}

/// <summary>
/// Turns the send-to-all button on when at least one in-game row reports IsApSendable.
/// </summary>
public void RefreshAutoSend()
{
	int sendableSlotCnt =0;
	foreach(FriendSlot friendSlot in _slots)
	{
		if (friendSlot.IsApSendable)
			sendableSlotCnt += 1;
	}
	Debug.Log("sendableSlotCnt " + sendableSlotCnt.ToString());
	if(sendableSlotCnt > 0)
		autoSendBtn.isEnabled = true;
	else
		autoSendBtn.isEnabled = false;
}

/// <summary>
/// Builds in-game rows from the cached friends and mercenaries. CheckHeroSlot and CheckMerSlot drop
/// entries that are platform friends or already have a row, and each remaining entry gets its
/// remaining send time from apSendHistory before its row is made.
/// </summary>
public void RefeshFriendList()
{
	UserInfo info = GameInfo.Instance.mUserInfo;

	foreach(HeroInfo friend in info.friends)
	{
		// False covers null entries, platform friends, which are also deleted as in-game friends
		// on the server, and entries that already have a row.
		if (CheckHeroSlot(friend) == false)
			continue;

		// apSendHistory 에 있는 경우 apSendRemainSec제대로 설정해준다.
		var size = apSendHistory.Length;
		// Steps by 2 over the user-number/send_dt pairs; the first match wins.
		for (int i=0; i<size; i+=2)
		{
			if (apSendHistory[i] == friend.mUserNo)
			{
				friend.apSendRemainSec = apSendHistory[i+1];
				break;
			}
		}


		FriendSlot slot = AddSlot(friend);
		_slots.Add(slot);
	}

	// 용병
	foreach (MercenaryInfo merInfo in info.merfriends)
	{
		if (CheckMerSlot(merInfo) == false)
			continue;

		// apSendHistory 에 있는 경우 apSendRemainSec제대로 설정해준다.
		int size = apSendHistory.Length;
		for (int i = 0; i < size; i += 2)
		{
			if (apSendHistory[i] == merInfo.mUserNo)
			{
				merInfo.apSendRemainSec = apSendHistory[i + 1];
				break;
			}
		}
		var slot = AddSlot(merInfo);
		_slots.Add(slot);
	}

	// Both branches clear the selection. The empty branch returns before auto-send and paging are
	// refreshed.
	if (_slots.Count > 0)
	{
		OnSelectedSlot(null);
		SetNoFriendMent(false);
	}
	else
	{
		OnSelectedSlot(null);
		RefreshSlotcnt();
		SetNoFriendMent(true);
		return;
	}

	RefreshSlotcnt();
	RefreshAutoSend();
	StartCoroutine(_RepositionfriendList());
	
	// 20 rows per page, so 45 rows give ceil(2.25) = 3 pages.
	gameViewMaxPage = (int)Math.Ceiling((float)_slots.Count/(float)gamefriendViewCount);
	gamepageLabel.text = (gameCurrentPage + 1) + "/" + (gameMaxPage + 1);
}

/// <summary>
/// Requests the AP send history (cmd 7040) with only the default fields. The result handler is
/// named by string, so it must keep its name.
/// </summary>
void GetApSendHistory()
{
	JsonWriter writer = NetUtil.GetDefaultJsonWriter(7040);
	writer.WriteObjectEnd();

	ScreenLock.Instance.Lock();
	Connector.Instance.Query(writer.ToString(), gameObject, "ResultApSndHistory", "ShowMessageRetryIgnore", true);
}

/// <summary>
/// On any error the loading chain stops here, so neither friend list is loaded; FadeIn still makes
/// the screen visible.
/// </summary>
void ResultApSndHistory(Result res)
{
	ScreenLock.Instance.UnLock();

	int status = (int)res.output["status"];
	Debug.Log("ResultApSndHistory[" + status + "]");

	if (status != 200)
	{
		if (NetErrorManager.CheckCommonError(status))
			FadeIn();
		else
		{
			Popup.Show(DataString.Get("NET_ERROR") + " ResultApSndHistory  " + status.ToString());
			FadeIn();
			return;
		}
		return;
	}

	JsonData lis =	res.output["data"]["list"];
	var histCnt = lis.Count;
	// Each history row takes two ints; a row at index i lands at 2i and 2i+1.
	apSendHistory = new int[histCnt*2];
	for (int i = 0; i < histCnt; i++)
	{
		apSendHistory[i*2] = (int)lis[i]["user_no"];
		apSendHistory[i * 2 + 1] = (int)lis[i]["send_dt"];
	}

	LoadLineFriendList();
}

/// <summary>
/// Last step of the loading chain; asks for the in-game friend list (cmd 5010), writing the
/// identity fields by hand rather than through NetUtil's default writer.
/// </summary>
void LoadFriendList()
{
	Debug.Log("LoadFriendList");
	UserInfo info = GameInfo.Instance.mUserInfo;
	JsonWriter writer = new JsonWriter();
	writer.WriteObjectStart();
	writer.WritePropertyName("cmd"); writer.Write((int)5010);
	writer.WritePropertyName("kakao_id"); writer.Write(info.mKakaoId);
	writer.WritePropertyName("user_no");writer.Write(info.mUserNo);
	writer.WritePropertyName("session");writer.Write(info.mSession);
	writer.WriteObjectEnd();

	ScreenLock.Instance.Lock();
	Connector.Instance.Query(writer.ToString(), gameObject, "ResultFriend", "ShowMessageRetry", true);
}

//인게임 친구 로딩
void ResultFriend(Result res)
{
	// Fading in before the status check makes the screen visible whatever the result.
	ScreenLock.Instance.UnLock();
	FadeIn();

	int status = (int)res.output["status"];
	Debug.Log("ResultFriend[" + status + "]");

	if (status != 200)
	{
		if (NetErrorManager.CheckCommonError(status))
			FadeIn();
		else
		{
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + status.ToString());
			FadeIn();
			return;
		}

		return;
	}

	// Only counts and cached data are updated here; the rows for this tab are built later, when
	// SetIngame calls RefeshFriendList.
	gamefriendCount = (int)res.output["data"]["friend_cnt"];
	GameInfo.Instance.mUserInfo.mfriendCount = gamefriendCount;
	HeroUtil.ReadFriend(res);

	RefreshGamePageBtn();
}

/// <summary>
/// Shows the server friend count against the slot limit, for example "12/50".
/// </summary>
void RefreshSlotcnt()
{
	txtFriendCnt.text = gamefriendCount + "/"  + GameInfo.Instance.mUserInfo.mFriendMaxSlot;
}

/// <summary>
/// The row is parented under grid with unit scale and zero position so the grid alone places it;
/// main gives the row a reference back to this scene.
/// </summary>
private FriendSlot AddSlot(MercenaryInfo friend)
{
	GameObject obj = Instantiate(prefabSlot) as GameObject;
	obj.transform.parent = grid.transform;
	obj.transform.localScale = Vector3.one;
	obj.transform.localPosition = Vector3.zero;

	FriendSlot slot = obj.GetComponent<FriendSlot>();
	slot.main = this;
	slot.SetMerData(friend);

	return slot;
}

private FriendSlot AddSlot(HeroInfo friend)
{
	GameObject obj = Instantiate(prefabSlot) as GameObject;
	obj.transform.parent = grid.transform;
	obj.transform.localScale = Vector3.one;
	obj.transform.localPosition = Vector3.zero;
	
	FriendSlot slot = obj.GetComponent<FriendSlot>();
	slot.main = this;
	slot.SetData(friend);
	
	return slot;
}

/// <summary>
/// Selecting the row that is already selected does nothing, whereas OnSelectedLineSlot toggles it
/// off.
/// </summary>
public void OnSelectedSlot(FriendSlot slot)
{
	if(_currentSlot == slot)
		return;

	if(_currentSlot != null)
		_currentSlot.SetSelected(false);
	
	_currentSlot = slot;
	
	if(_currentSlot != null)
	{
		yuna.SetActive(false);
		infoBox.gameObject.SetActive(true);

		_currentSlot.SetSelected(true);
		if(_currentSlot.merfriend != null)
			infoBox.SetMerData(_currentSlot.merfriend);
		else if(_currentSlot.friend != null)
			infoBox.SetData(_currentSlot.friend);

		// The delete button only appears on the in-game tab; platform friends can't be deleted
		// here.
		if(currentState == FriendState.State_InGame)
		{
			btnDelete.gameObject.SetActive(true);
			btnDelete.spriteName = "friend_btn_frienddelete_up";
		}
		else
		{
			btnDelete.gameObject.SetActive(false);
		}
	}
	else
	{
		// With no selection on the in-game tab the delete button stays visible but shows its
		// disabled sprite.
		infoBox.SetData(null);
		
		if(currentState == FriendState.State_InGame)
			btnDelete.spriteName = "friend_btn_frienddelete_dis";
	}
}


/// <summary>
/// Shows the star price; OK leads to OnFriendSlotExtend, which checks the balance and sends the
/// purchase.
/// </summary>
private void FriendSlotExtend(GameObject go)
{
	var popUp = Popup.Show(DataString.Get("FRIEND_SLOT_MENT", "<>STAR<>", MetaData.starFriendSlotExtendSale), Popup.Type.OKCANCEL);
	popUp.clickOk = OnFriendSlotExtend;
}

/// <summary>
/// Needs a selected row, and OnDeleteFriend later relies on _currentSlot still being that row when
/// OK is pressed.
/// </summary>
private void DeleteFriend(GameObject go)
{
	if(_currentSlot == null)
		return;
	
	if(_currentSlot.friend != null) //친구
	{
		var popUp = Popup.Show(DataString.Get("DELETE_FRIEND_MENT", "<>NICK<>", _currentSlot.friend.friendNick), Popup.Type.OKCANCEL);
		popUp.clickOk = OnDeleteFriend;
	}
	else if(_currentSlot.merfriend != null)
	{
		var popUp = Popup.Show(DataString.Get("DELETE_FRIEND_MENT", "<>NICK<>", _currentSlot.merfriend.friendNick), Popup.Type.OKCANCEL);
		popUp.clickOk = OnDeleteFriend;
	}

}

private void OnInviteKakao(GameObject go)
{
	sceneInviteKakao.gameObject.SetActive(true);
	
	TweenAlpha.Begin(sceneInviteKakao.gameObject, 0.2f, 1).from = 0.1f;
}

private void OnFriendRegist(GameObject go)
{
	sceneRegist.gameObject.SetActive(true);
	
	TweenAlpha.Begin(sceneRegist.gameObject, 0.2f, 1).from = 0.1f;
}

/// <summary>
/// Keeps a per-day limit of 5 deletions in PlayerPrefs. On a new day the counter is reset and
/// deletion is allowed, and the stored date is only advanced by a successful delete.
/// </summary>
private bool CheckCanDelete()
{
	int deleteDate = PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteDt());

	// The local day as a six-digit yyMMdd integer, compared with the date stored by the last
	// successful delete.
	int nowDate = int.Parse(string.Format("{0:yyMMdd}", DateTime.Now));
	if (deleteDate != nowDate)
	{
		PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteCnt(), 0);
		PlayerPrefs.Save();
		return true;
	}

	// Same day and 5 or more deletes already counted means the limit has been reached.
	if(PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteCnt()) >= 5)
		return false;

	return true;
}


/// <summary>
/// The client-side limit is checked before cmd 5040 is sent; the server may still refuse with 403.
/// </summary>
private void OnDeleteFriend()
{
	if(!CheckCanDelete())
	{
		Popup.Show(DataString.Get("FRIEND_DELETE_LIMIT"));
		return;
	}
		

	// friend_user_no is the hero's or the mercenary's user number, whichever the selected row
	// holds.
	JsonWriter writer = NetUtil.GetDefaultJsonWriter(5040);
	writer.WritePropertyName("friend_user_no"); 

	if(_currentSlot.friend != null)
		writer.Write(_currentSlot.friend.mUserNo);
	else if(_currentSlot.merfriend != null)
		writer.Write(_currentSlot.merfriend.mUserNo);

	writer.WriteObjectEnd();

	ScreenLock.Instance.Lock();
	Connector.Instance.Query(writer.ToString(), gameObject, "ResultFriendDelete", "ShowMessageRetryIgnore", true);
}

void ResultFriendDelete(Result res)
{
	ScreenLock.Instance.UnLock();

	int status = (int)res.output["status"];

	Debug.Log("ResultFriendDelete[" + status + "]");

	// 403 is the server's deletion limit and shows the same popup as the local check.
	if (status == 403)
	{
		Popup.Show(DataString.Get("FRIEND_DELETE_LIMIT"));
		return;
	}

	if (status != 200)
	{
		if (NetErrorManager.CheckCommonError(status))
			FadeIn();
		else
		{
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendDelete  " + status.ToString());
			FadeIn();
			return;
		}
		return;
	}
	
	// The counter and the date are written only after a successful delete, so CheckCanDelete
	// counts deletions per day of the last success.
	int deleteCount = PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteCnt());
	deleteCount += 1;

	PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteCnt(), deleteCount);
	PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteDt(), int.Parse(string.Format("{0:yyMMdd}", DateTime.Now)));

	PlayerPrefs.Save();

	// The row is kept in a local first because OnSelectedSlot(null) clears _currentSlot.
	FriendSlot slot = _currentSlot;

	OnSelectedSlot(null);

	_slots.Remove(slot);

	if(slot.friend != null)
		GameInfo.Instance.mUserInfo.friends.Remove(slot.friend);
	else if(slot.merfriend != null)
		GameInfo.Instance.mUserInfo.merfriends.Remove(slot.merfriend);

	Destroy(slot.gameObject);
	// Re-sorting by name and setting repositionNow closes the gap the destroyed row leaves in the
	// grid.
	_slots.Sort(SortByName);
	grid.repositionNow = true;

	RefreshSlotcnt();
}

/// <summary>
/// Checks the star balance locally before buying; when it falls short, OK opens the star shop.
/// </summary>
private void OnFriendSlotExtend()
{
	if(GameInfo.Instance.mUserInfo.mStar < MetaData.starFriendSlotExtendSale)
	{
		var popUp = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
		popUp.clickOk = PopupCashShop.ShowStar;
		return;
	}


	// Cmd 460 with the store market and the country code.
	JsonWriter writer = NetUtil.GetDefaultJsonWriter(460);
	writer.WritePropertyName("market");
	writer.Write("GOOGLE");
	writer.WritePropertyName("location");
	writer.Write(LGExtension.countryCode);
	writer.WriteObjectEnd();
	ScreenLock.Instance.Lock();
	Connector.Instance.Query(writer.ToString(), gameObject, "ResultFriendSlotExtend", "ShowMessageItemBuy", true);
}

void ResultFriendSlotExtend(Result res)
{
	ScreenLock.Instance.UnLock();

	int status = (int)res.output["status"];
	Debug.Log("ResultFriendSlotExtend[" + status + "]");
	// 405 means no further slot extension can be bought.
	if (status == 405)
	{
		Popup.Show(DataString.Get("NO_MORE_SLOT_EXTEND"));
		return;
	}
	else if (status != 200)
	{
		if (NetErrorManager.CheckCommonError(status))
			FadeIn();
		else
		{
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendSlotExtend  " + status.ToString());
			return;
		}
		return;
	}
	
	// The balance before the update is kept so the log can record the change.
	int prev = GameInfo.Instance.mUserInfo.mStar;
	GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
	GameInfo.Instance.mUserInfo.mFriendMaxSlot = (int)res.output["data"]["slot_cnt"];
	Popup.Show(DataString.Get("FRIEND_SLOT_EXTEND_DONE", "<>EA<>", GameInfo.Instance.mUserInfo.mFriendMaxSlot));
	RefreshSlotcnt();
	// The logged amount is new minus old stars, so a purchase logs a negative number.
	GrowthyController.SendGrowthyMoneyLog("1", "U004", string.Empty, "FriendSlotExtend", GameInfo.Instance.mUserInfo.mStar - prev);
}
#region [AP Send]

/// <summary>
/// Marks the rows of both tabs as pending and locks the screen, but SendGiftToAll only walks the
/// rows of the current tab; Update unlocks the screen when the run ends.
/// </summary>
public void OnSendGiftToAll()
{
	ScreenLock.Instance.Lock();
	foreach(FriendSlot friendSlot in _slots)
	{
		friendSlot.AutoSendState = 1;
	}
	foreach(LineFriendSlot lineSlot in _lineslots)
		lineSlot.AutoSendState = 1;

	_sendingIndex = 0;
	_sendingCount = 0;
	_nowSendingState = 1;
	_currentAutoSendSlot = null;
	_currentAutoSendLineSlot = null;
}

/// <summary>
/// Starts the send for one slot per call. Slots that decline (SendAP4Auto false) are skipped
/// without waiting; a started send moves the state to 2 so Update waits for it.
/// </summary>
public bool SendGiftToAll()
{
	// The platform tab sends to its own rows, by which RefreshLineAutoSend enabled the button.
	if (currentState == FriendState.State_Line)
	{
		if (_sendingIndex >= _lineslots.Count)
			return false;
		_currentAutoSendLineSlot = _lineslots[_sendingIndex];
		// Returning true after skipping lets the next frame try the next row.
		if (_currentAutoSendLineSlot.SendAP4Auto() == false)
		{
			_sendingIndex++;
			return true;
		}
		_sendingCount++;
		_nowSendingState = 2;
		return true;
	}

	if(_sendingIndex >= _slots.Count)
		return false;

	_currentAutoSendSlot = _slots[_sendingIndex];

	// With 10 rows, indices 0 to 3 pass (3 + 7 = 10) and are centered in view; from index 4 the
	// last rows are already visible and centering stops.
	if (_slots.Count > 7)
	{
		if (_sendingIndex + 7 <= _slots.Count)
		{
			centerOn.targetObject = _currentAutoSendSlot.gameObject;
			centerOn.Recenter();
		}
	}

	bool isAuto = _currentAutoSendSlot.SendAP4Auto();
	if(isAuto == false)
	{
		_sendingIndex++;
		return true;
	}

	_sendingCount++;
	_nowSendingState = 2;

	return true;
}
#endregion

/// <summary>
/// Shows the rows already built without reloading; the empty message follows the helper's platform
/// friend count rather than the row count.
/// </summary>
public void SetLine()
{
	currentState = FriendState.State_Line;
	yuna.SetActive(true);
	linefriend.SetActive(true);
	gamefriend.SetActive(false);
	invitefriend.SetActive(false);
	InitCurrentSlot();
	
	btnfriendBG.spriteName = "friend_btn_linefriend";
	
	ShowLineFriendList();
	
	if(SocialFriendHelper.Instance.socialGameFriends.Count == 0)
		SetNoFriendMent(true);
	else
		SetNoFriendMent(false);
	
}

/// <summary>
/// Each visit runs RefeshFriendList, which adds rows only for friends not yet shown.
/// </summary>
public void SetIngame()
{
	currentState = FriendState.State_InGame;
	yuna.SetActive(true);
	linefriend.SetActive(false);
	gamefriend.SetActive(true);
	invitefriend.SetActive(false);

	InitCurrentSlot();
	
	btnfriendBG.spriteName = "friend_btn_gamefriend";
	
	RefeshFriendList();

	if(_slots.Count == 0)
		SetNoFriendMent(true);
	else
		SetNoFriendMent(false);

	RefreshSlotcnt();
}

/// <summary>
/// Entering from another tab reloads the invite list; choosing the invite tab again while on it
/// does nothing.
/// </summary>
public void SetInvite()
{
	if (currentState == FriendState.State_Invite)
		return;

	currentState = FriendState.State_Invite;

	SetNoFriendMent(false);
	yuna.SetActive(false);
	
	linefriend.SetActive(false);
	
	gamefriend.SetActive(false);

	invitefriend.SetActive(true);

	InitCurrentSlot();
	
	btnfriendBG.spriteName = "friend_btn_invite";

	// 라인 초대친구
	foreach (Transform child in lineinvitegrid.transform)
	{
		Destroy(child.gameObject);
	}
	lineinvitegrid.transform.DetachChildren();

	// Guests get no invite list, only the empty message (with the login button, see
	// SetNoFriendMent) and the reward list.
	if (!LGExtension.Instance.IsGuest)
		LoadInviteList();
	else
	{
		SetNoFriendMent(true);
		LoadInviteRewardList();
	}

	GameInfo.Instance.AlertLineFriendProfile();
}

/// <summary>
/// Hides both info boxes and clears both selections so no selection carries over to another tab.
/// </summary>
private void InitCurrentSlot()
{
	infoBox.gameObject.SetActive(false);
	lineinfoBox.gameObject.SetActive(false);

	if(_currentSlot != null)
		_currentSlot.SetSelected(false);

	_currentSlot = null;

	if(_currentLineSlot != null)
		_currentLineSlot.SetSelected(false);

	_currentLineSlot = null;
}

/// <summary>
/// Resets the helper's invite paging and requests the first page of 100; true is also passed for
/// the next page and false for the previous page.
/// </summary>
private void LoadInviteList()
{
	ScreenLock.Instance.Lock();
	Debug.Log("LoadInviteList");

	SocialFriendHelper.Instance.InitInvite();
	SocialFriendHelper.Instance.GetInvitedList();

	SocialFriendHelper.Instance.GetInviteList(true, line_page_slot_count, GetInviteListComplete, GetInviteListFail);
}

/// <summary>
/// Requests the invite reward table (cmd 50330). RefreshLineInvitePage and InitInviteList call this
/// too, so every invite page load asks for it again.
/// </summary>
private void LoadInviteRewardList()
{
	Debug.Log("LoadInviteRewardList");
	JsonWriter writer = NetUtil.GetDefaultJsonWriter(50330);
	writer.WriteObjectEnd();
	
	ScreenLock.Instance.Lock();
	Connector.Instance.Query(writer.ToString(), gameObject, "ResultInviteRewardList", "ShowMessageRetryDestroy", true);
}

/// <summary>
/// Fills reward slots by index from the reward list and marks those whose invite threshold
/// inviteCount already meets.
/// </summary>
private void ResultInviteRewardList(Result res)
{
	ScreenLock.Instance.UnLock();
	Debug.Log(res.data.ToString());
	int status = (int)res.output["status"];
	Debug.Log("ResultInviteRewardList status : " + status);
	if (status != 200)
	{
		if (NetErrorManager.CheckCommonError(status))
			FadeIn();
		else
		{
			Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteRewardList  " + status.ToString());
			FadeIn();
			return;
		}
		return;
	}

	// Cleared so that repeated reward results don't stack slots in the list.
	inviterewardList.Clear();

	JsonData list = res.output["data"]["reward_list"];
	int cnt = list.Count;
	for (int i = 0; i < cnt; i++)
	{
		// Reward entry i goes into rewardList[i], so the server's order decides which slot shows
		// which reward.
		LineInviteRewardSlot slot = rewardList[i].GetComponent<LineInviteRewardSlot>();
		if (slot != null)
		{
			int itemNo = (int)list[i]["item_info_no"];
			int needInviteNum = (int)list[i]["invite_cnt"];
			
			// 보상
			slot.item_reward_count.text = ((int)list[i]["item_cnt"]).ToString();
			
			// icon
			DataFormItem item = GameData.Instance.mItems.Get(itemNo);
			thumbnailLoader.setIconAtlas(ref slot.item_image);
			slot.item_image.spriteName = item.icon;
			slot.item_reward_name.text = item.name;
			
			// 필요 친구수
			slot.friend_need.text = DataString.Get("LINE_FRIEND_INVITE_REWARD_COUNT", "<>COUNT<>", needInviteNum);
			
			// 친구수 체크
			slot.SetData(needInviteNum);
			// A reward needing 3 invites is complete once inviteCount is 3 or more.
			if (needInviteNum <= inviteCount)
			{
				slot.SetComplete();
			}
			inviterewardList.Add(slot);
		}
	}
}

public void SetGameFriendNextPage()
{
}

public void SetGameFriendPrevPage()
{
}

/// <summary>
/// Only asks for the next page when the last invite result reported one.
/// </summary>
public void SetLineInviteFriendNextPage()
{
	if (lineinvitenext == true)
	{
		Debug.Log("SetLineInviteFriendNextPage");
		ScreenLock.Instance.Lock();
		SocialFriendHelper.Instance.GetInviteList(true, line_page_slot_count, GetInviteListComplete, GetInviteListFail);
	}
}

public void SetLineInviteFriendPrevPage()
{
	if (lineinviteprev == true)
	{
		Debug.Log("SetLineInviteFriendPrevPage");
		ScreenLock.Instance.Lock();
		SocialFriendHelper.Instance.GetInviteList(false, line_page_slot_count, GetInviteListComplete, GetInviteListFail);
	}
}

/// <summary>
/// lineMaxPage is a count: with 250 rows it is 3, so pages 0 to 2 exist and the next button stops
/// at page 2.
/// </summary>
public void SetLineFriendNextPage()
{
	if (lineCurrentPage + 1 >= lineMaxPage)
	{
		return;
	}

	Linescrollbar.scrollValue = 0; // 초기화
	lineCurrentPage++;

	ShowLineFriendList();
}

public void SetLineFriendPrevPage()
{
	if (lineCurrentPage <= 0)
	{
		return;
	}
	
	Linescrollbar.scrollValue = 0; // 초기화
	lineCurrentPage--;
	
	ShowLineFriendList();
}

/// <summary>
/// Treats gameMaxPage as the last zero-based page, which is why the label adds 1 to both numbers.
/// </summary>
public void RefreshGamePageBtn()
{
	gamepageLabel.text = (gameCurrentPage + 1) + "/" + (gameMaxPage + 1);

	if (gameCurrentPage >= gameMaxPage)
		btnGamePageRightBg.spriteName = "ui_big_arrow_r_dis_l2";
	else
		btnGamePageRightBg.spriteName = "ui_big_arrow_r_up_l2";

	if (gameCurrentPage == 0)
		btnGamePageLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
	else
		btnGamePageLeftBg.spriteName = "ui_big_arrow_l_up_l2";
}

/// <summary>
/// Treats lineMaxPage as a page count, which is why lineCurrentPage + 1 is compared with it.
/// </summary>
public void RefreshLineFriendPageBtn()
{
	if (lineCurrentPage + 1 >= lineMaxPage)
		btnLinePageRightBg.spriteName = "ui_big_arrow_r_dis_l2";
	else
		btnLinePageRightBg.spriteName = "ui_big_arrow_r_up_l2";
	
	if (lineCurrentPage == 0)
		btnLinePageLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
	else
		btnLinePageLeftBg.spriteName = "ui_big_arrow_l_up_l2";
}

/// <summary>
/// Clicking the selected row again deselects it and shows yuna again; passing null while nothing is
/// selected changes nothing.
/// </summary>
public void OnSelectedLineSlot(LineFriendSlot slot)
{
	if (_currentLineSlot == slot)
	{
		if (_currentLineSlot != null)
		{
			lineinfoBox.gameObject.SetActive(false);
			yuna.SetActive(true);
			_currentLineSlot.SetSelected(false);
			_currentLineSlot = null;
		}
		return;
	}
	
	if (_currentLineSlot != null)
		_currentLineSlot.SetSelected(false);
	
	_currentLineSlot = slot;
	
	if (_currentLineSlot != null)
	{
		yuna.SetActive(false);
		lineinfoBox.gameObject.SetActive(true);
		_currentLineSlot.SetSelected(true);
		if (_currentLineSlot.merfriend != null)
			lineinfoBox.SetMerData(_currentLineSlot.merfriend);
		else if (_currentLineSlot.friend != null)
			lineinfoBox.SetData(_currentLineSlot.friend);
	}
	else
	{
		lineinfoBox.SetData(null);
		yuna.SetActive(true);
	}
}

/// <summary>
/// Sends one batch of up to 100 platform IDs (cmd 5090) for the batch number in LineLoadIndex.
/// ResultLineFriend calls it again until every friend is covered, then builds the rows.
/// </summary>
private void LoadLineFriendList()
{
	UserInfo info = GameInfo.Instance.mUserInfo;
	Debug.Log("LoadLineFriendList");
	Debug.Log("LoadLineFriendList");
	Debug.Log("SocialFriendHelper.Instance.socialGameFriends.Count:[" + SocialFriendHelper.Instance.socialGameFriends.Count + "]");
	Debug.Log("line_page_slot_count:[" + line_page_slot_count + "]");
	Debug.Log("lineMaxPage:[" + lineMaxPage + "]");
	
	// Without platform friends the chain goes straight on to the in-game list.
	if (SocialFriendHelper.Instance.socialGameFriends.Count == 0)
	{
		string line_nofriendment = LabelTextConvert.GetString("LABEL56");
		// The text uses "<>L<>" to mark line breaks.
		line_nofriendment = line_nofriendment.Replace("<>L<>", "\n");
		noFriendMent.text = line_nofriendment;
		SetNoFriendMent(true);
		
		foreach (Transform child in linegrid.transform) {
			Destroy(child.gameObject);
		}
		linegrid.transform.DetachChildren();
		
		linepageLabel.text = "1" + " / " + "1";
		RefreshLineFriendPageBtn();
		FadeIn();
		
		LoadFriendList();
		return;
	}

	// LineLoadIndex 1 gives start 100 and end 200, that is the friends at positions 100 to 199.
	int start = LineLoadIndex * line_page_slot_count;
	int end = LineLoadIndex * line_page_slot_count + line_page_slot_count;
	
	// A batch starting past the end stops the chain after fading in.
	if (SocialFriendHelper.Instance.socialGameFriends.Count < start)
	{
		FadeIn();
		return;
	}

	UserInfo userInfo = GameInfo.Instance.mUserInfo;
	JsonWriter writer = new JsonWriter();
	writer.WriteObjectStart();
	writer.WritePropertyName("cmd"); writer.Write((int)5090);
	writer.WritePropertyName("kakao_id"); writer.Write(userInfo.mKakaoId);
	writer.WritePropertyName("user_no");writer.Write(userInfo.mUserNo);
	writer.WritePropertyName("session");writer.Write(userInfo.mSession);
	writer.WritePropertyName("platform_id"); writer.WriteArrayStart();
	
	int idx = 0;
	
	// Batches are cut by position in the dictionary's enumeration, so the set of friends must not
	// change between batch requests.
	foreach (KeyValuePair<string, SocialFriend> value in SocialFriendHelper.Instance.socialGameFriends)
	{
		
		if (idx >= start && idx < end)
		{
			SocialFriend friend = value.Value;
			// Null entries and entries with an empty Id take a position but send no ID.
			if (friend != null && friend.Id != string.Empty)
				writer.Write(friend.Id);
		}
		idx = idx+1;
		// Stops enumerating once the batch window has been passed.
		if (end < idx)
		{
			break;
		}
		
	}
	
	writer.WriteArrayEnd();
	writer.WriteObjectEnd();
	ScreenLock.Instance.Lock();
	Debug.Log("LoadLineFriendList");
	Connector.Instance.Query(writer.ToString(), gameObject, "ResultLineFriend", "ShowMessageRetry", true);
}

//라인 친구 로딩
void ResultLineFriend(Result res)
{
	// Handles one platform batch. If HeroUtil.ReadLineFriend reports failure, the chain stops here
	// without building rows or loading the in-game list.
	ScreenLock.Instance.UnLock();

	Debug.Log("ResultLineFriend" + res.data.ToString());

	int status = (int)res.output["status"];
	Debug.Log("ResultLineFriend:[" + status + "]");
	
	if (status != 200)
	{
		if (NetErrorManager.CheckCommonError(status))
			FadeIn();
		else
		{
			Popup.Show(DataString.Get("NET_ERROR") + " ResultLineFriend  " + status.ToString());
			FadeIn();
			return;
		}
		return;
	}
	
	bool IsSucced = HeroUtil.ReadLineFriend(res);
	if (IsSucced)
	{
		// With 250 friends, batch 0 ends at 100 and batch 1 at 200, both below 250, so batches
		// follow; batch 2 ends at 300 and the rows are built.
		if (((LineLoadIndex * line_page_slot_count) + line_page_slot_count) < SocialFriendHelper.Instance.socialGameFriends.Count)
		{
			LineLoadIndex ++;
			LoadLineFriendList();
		}
		else
		{
			Debug.Log("lineCurrentPage:[" + lineCurrentPage + "], lineMaxPage[" + lineMaxPage + "]");
			ScreenLock.Instance.UnLock();
			RefeshLineFriendList();
		}	
	}

}

/// <summary>
/// Builds platform rows from the cached heroes and mercenaries, matching by lineId; it does not run
/// the platform friend deletion that the in-game path does.
/// </summary>
public void RefeshLineFriendList()
{
	UserInfo info = GameInfo.Instance.mUserInfo;
	
	foreach(HeroInfo friend in info.lineherofriends)
	{
		if (CheckLineHeroSlot(friend) == false)
			continue;

		// apSendHistory 에 있는 경우 apSendRemainSec제대로 설정해준다.
		var size = apSendHistory.Length;
		for (int i=0; i<size; i+=2)
		{
			if (apSendHistory[i] == friend.mUserNo)
			{
				friend.apSendRemainSec = apSendHistory[i+1];
				break;
			}
		}

		LineFriendSlot slot = AddLineSlot(friend);
		_lineslots.Add(slot);
	}
	
	// 용병
	foreach (MercenaryInfo merInfo in info.linemerfriends)
	{
		if (CheckLineMerSlot(merInfo) == false)
			continue;

		// apSendHistory 에 있는 경우 apSendRemainSec제대로 설정해준다.
		int size = apSendHistory.Length;
		for (int i = 0; i < size; i += 2)
		{
			if (apSendHistory[i] == merInfo.mUserNo)
			{
				merInfo.apSendRemainSec = apSendHistory[i + 1];
				break;
			}
		}

		LineFriendSlot slot = AddLineSlot(merInfo);
		_lineslots.Add(slot);
	}
	
	if (_lineslots.Count > 0)
	{
		OnSelectedLineSlot(null);
		SetNoFriendMent(false);
		
		// 100 rows per page: 250 rows give ceil(2.5) = 3 pages.
		lineMaxPage = (int)Math.Ceiling((float)(_lineslots.Count) * 0.01f);
		linepageLabel.text = lineCurrentPage + 1 + " / " + lineMaxPage;
		RefreshLineFriendPageBtn();
		FadeIn();
	}
	else
	{
		OnSelectedLineSlot(null);
		RefreshSlotcnt();
		SetNoFriendMent(true);
		
		// An empty list leaves lineMaxPage at 0 while the label still reads "1 / 1".
		lineMaxPage = (int)Math.Ceiling((float)(_lineslots.Count) * 0.01f);
		linepageLabel.text = lineCurrentPage + 1 + " / " + 1;
		RefreshLineFriendPageBtn();
		
		// The empty path goes straight to the in-game list; the other path gets there through
		// RefreshLineAutoSend.
		LoadFriendList();
		FadeIn();
		return;
	}

	StartCoroutine(_RepositionLineList());
	
	// Also shows only the current page and requests the in-game list.
	RefreshLineAutoSend();
}

private LineFriendSlot AddLineSlot(HeroInfo friend)
{
	GameObject obj = Instantiate(prefabLineSlot) as GameObject;
	obj.transform.parent = linegrid.transform;
	obj.transform.localScale = Vector3.one;
	obj.transform.localPosition = Vector3.zero;
	
	LineFriendSlot slot = obj.GetComponent<LineFriendSlot>();
	slot.main = this;
	slot.SetData(friend);
	
	return slot;
}

private LineFriendSlot AddLineSlot(MercenaryInfo friend)
{
	GameObject obj = Instantiate(prefabLineSlot) as GameObject;
	obj.transform.parent = linegrid.transform;
	obj.transform.localScale = Vector3.one;
	obj.transform.localPosition = Vector3.zero;
	
	LineFriendSlot slot = obj.GetComponent<LineFriendSlot>();
	slot.main = this;
	slot.SetMerData(friend);
	
	return slot;
}

/// <summary>
/// Invite rows are parented under lineinvitegrid the same way as friend rows.
/// </summary>
private LineinviteSlot AddLineInviteSlot(SocialFriend friend)
{
	GameObject obj = Instantiate(prefabLineinviteSlot) as GameObject;
	obj.transform.parent = lineinvitegrid.transform;
	obj.transform.localScale = Vector3.one;
	obj.transform.localPosition = Vector3.zero;
	
	LineinviteSlot slot = obj.GetComponent<LineinviteSlot>();
	slot.main = this;
	slot.SetData(friend);

	return slot;
}

/// <summary>
/// Sets the send-to-all button from the platform rows, shows only the current page of 100, and then
/// asks for the in-game list. Because of that last call, the call Update makes after an auto-send
/// error also sends cmd 5010 again.
/// </summary>
public void RefreshLineAutoSend()
{
	int sendableSlotCnt =0;
	foreach(LineFriendSlot friendSlot in _lineslots)
	{
		if (friendSlot.IsApSendable)
			sendableSlotCnt += 1;
	}
	Debug.Log("sendableSlotCnt " + sendableSlotCnt.ToString());
	if(sendableSlotCnt > 0)
		autoSendBtn.isEnabled = true;
	else
		autoSendBtn.isEnabled = false;
	
	
	// lineCurrentPage 1 activates rows 100 to 199 and hides all others.
	int start = lineCurrentPage * line_page_slot_count;
	int end = lineCurrentPage * line_page_slot_count + line_page_slot_count;
	
	int count = 0;
	
	if (_lineslots != null)
	{
		for (int i = 0; i < _lineslots.Count; i++)
		{
			if (_lineslots[i] == null)
				continue;
			
			if (i >= start && i < end)
			{
				_lineslots[i].gameObject.SetActive(true);
				count = i; 
			}
			else
			{
				_lineslots[i].gameObject.SetActive(false);
			}
		}
	}
	
	LoadFriendList();
	
}

/// <summary>
/// Replaces the shown invite rows with the page the helper returned, and stores its paging flags
/// and the invited count.
/// </summary>
private void GetInviteListComplete(List<SocialFriend> list, bool hasPrev, bool hasNext, int total)
{
	if (_lineinviteslots != null)
	{
		foreach (LineinviteSlot slot in _lineinviteslots) {
			if (slot != null)
				Destroy(slot.gameObject);
		}
		_lineinviteslots.Clear();
	}
	
	ScreenLock.Instance.UnLock();
	
	// The empty path leaves lineinviteprev and lineinvitenext at their previous values before the
	// buttons are redrawn.
	if (list.Count == 0)
	{
		//Ment Set
		SetNoFriendMent(true);
		invitepageLabel.text = "1" + " / " + "1";
		RefreshLineInvitePage();
		FadeIn();
		return;
	}
	
	foreach (SocialFriend friend in list)
	{
		LineinviteSlot slot = AddLineInviteSlot(friend);
		
		_lineinviteslots.Add(slot);
	}
	if(_lineinviteslots.Count > 0)
		SetNoFriendMent(false);
	else
	{
		SetNoFriendMent(true);
		return;
	}
	
	StartCoroutine(_RepositionInviteList());
	
	lineinviteprev = hasPrev;
	lineinvitenext = hasNext;
	invitepageLabel.text = SocialFriendHelper.Instance.GetInvitePageNumber(line_page_slot_count);
	
	
	// The count comes from the helper's invited list, which GetInvitedList was asked to load.
	inviteCount = SocialFriendHelper.Instance.invitedFriends.Count;
	
	inviteCountLabel.text = DataString.Get("LINE_FRIEND_INVITE_COUNT") + " " + inviteCount;
	
	RefreshLineInvitePage();

	lineinvitescrollbar.scrollValue = 0; // label 초기화 작업
}

/// <summary>
/// Waits one frame so the rows added or destroyed in this frame are settled before the grid lays
/// them out.
/// </summary>
IEnumerator _RepositionInviteList()
{
	yield return null;
	lineinvitegrid.repositionNow = true;
}

IEnumerator _RepositionLineList()
{
	yield return null;
	linegrid.repositionNow = true;
}

IEnumerator _RepositionfriendList()
{
	yield return null;
	grid.repositionNow = true;
}

/// <summary>
/// The label shows 0 even though inviteCount is updated from the helper.
/// </summary>
private void GetInviteListFail(int status)
{
	inviteCount = SocialFriendHelper.Instance.invitedFriends.Count;
	inviteCountLabel.text = DataString.Get("LINE_FRIEND_INVITE_COUNT") + " 0";

	Popup.Show(DataString.Get("LINE_FRIEND_LOST_CONNECTION"));
	
	InitInviteList();
	
	ScreenLock.Instance.UnLock();
}

/// <summary>
/// Clears the invite rows, turns off both page buttons and still loads the reward list.
/// </summary>
private void InitInviteList()
{
	foreach (Transform child in lineinvitegrid.transform) {
		Destroy(child.gameObject);
	}
	lineinviteprev = false;
	lineinvitenext = false;
	btnlineinvitePageRightBg.spriteName = "ui_big_arrow_r_dis_l2";
	btnlineinvitePageLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
	
	//보상셋팅
	LoadInviteRewardList();
}

//친구초대  invite
public void InviteFriend(string uid, string name)
{
	// Locks the screen until InviteResult runs.
	ScreenLock.Instance.Lock();
	SocialFriendHelper.Instance.InviteFriend(uid, name, InviteResult);
}

private void InviteResult(Result result, string userId, string userName)
{
	Debug.Log("InviteResult - userId[" + userId + "], userName[" + userName + "]");
	
	ScreenLock.Instance.UnLock();
	
	// A null result gets the connection error popup, whose OK restarts the game.
	if (result == null)
	{
		Debug.Log("Fail to send the message via LINE~~~~~!!!!!");
		Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR2"), Popup.Type.OK).clickOk = delegate (){ GameInfo.Instance.RestartGame(); };
	}
	else
	{
		int status = (int)result.output["status"];
		Debug.Log("status[" + status + "]");
		
		if (status == 200)
		{
			// Finds the row for the invited user by its social ID so that only that row shows the
			// invited state.
			LineinviteSlot currInviteSlot = _lineinviteslots.Find(f => f.Invitefriend.Id == userId);
			
			if (currInviteSlot != null)
				currInviteSlot.SetInvitedState(userId);
			else
				Debug.LogError("cannot find current slot!");
			
			int item1_No = (int)result.output["data"]["item_no_1"];
			int item1_infoNo = (int)result.output["data"]["item_info_no_1"];
			int item1_cnt = (int)result.output["data"]["item_cnt_1"];
			int item1_addCnt = (int)result.output["data"]["item_add_cnt_1"];
			Debug.Log("item_no_1[" + item1_No + "]");
			Debug.Log("item_Info_no_1[" + item1_infoNo + "]");
			Debug.Log("item_cnt_1[" + item1_cnt + "]");
			Debug.Log("item_add_cnt_1[" + item1_addCnt + "]");
			// An item number of 0 means no item was granted in that position; otherwise
			// item_add_cnt is used as the count added to the inventory.
			if (item1_No != 0)
			{
				ItemInfo itemInfo = new ItemInfo(item1_No, item1_infoNo);
				itemInfo.mCount = item1_addCnt;
				GameInfo.Instance.mUserInfo.AddItem(itemInfo);
			}

			int item2_No = (int)result.output["data"]["item_no_2"];
			int item2_infoNo = (int)result.output["data"]["item_info_no_2"];
			int item2_cnt = (int)result.output["data"]["item_cnt_2"];
			int item2_addCnt = (int)result.output["data"]["item_add_cnt_2"];
			Debug.Log("--------------------------");
			Debug.Log("item_no_2[" + item2_No + "]");
			Debug.Log("item_Info_no_2[" + item2_infoNo + "]");
			Debug.Log("item_cnt_2[" + item2_cnt + "]");
			Debug.Log("item_add_cnt_2[" + item2_addCnt + "]");
			if (item2_No != 0)
			{
				ItemInfo itemInfo = new ItemInfo(item2_No, item2_infoNo);
				itemInfo.mCount = item2_addCnt;
				GameInfo.Instance.mUserInfo.AddItem(itemInfo);
			}
			
			// 팝업
			Popup.Show(DataString.Get("LINE_FRIEND_INVITE_MENT_COMPLETE", "<>NICK<>", GameInfo.GetVaildString(userName)), Popup.Type.OK);

			inviteCount = SocialFriendHelper.Instance.invitedFriends.Count;
			
			// After a successful invite the count rises, so rewards whose threshold has now been
			// reached are marked complete.
			inviteCountLabel.text = DataString.Get("LINE_FRIEND_INVITE_COUNT") + " " + inviteCount;

			//보상리스트 갱신=>
			SetRefreshInviteList();
		}
		else if (status == 403)
		{
			// 팝업
			Popup.Show(DataString.Get("LINE_FRIEND_INVITE_MENT_OVERLAP", "<>NICK<>", GameInfo.GetVaildString(userName)), Popup.Type.OK);
		}
		else
		{
			Debug.LogError("status[" + status + "]");
			Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR2"), Popup.Type.OK).clickOk = delegate (){ GameInfo.Instance.RestartGame(); };
		}
	}

	// Whatever the outcome, the label shows the helper's current invited count.
	inviteCount = SocialFriendHelper.Instance.invitedFriends.Count;
	
	inviteCountLabel.text = DataString.Get("LINE_FRIEND_INVITE_COUNT") + " " + inviteCount;
}

/// <summary>
/// Redraws the page arrows from the paging flags and reloads the reward list.
/// </summary>
private void RefreshLineInvitePage()
{
	lineinvitegrid.repositionNow = true;

	if (!lineinvitenext)
		btnlineinvitePageRightBg.spriteName = "ui_big_arrow_r_dis_l2";
	else
		btnlineinvitePageRightBg.spriteName = "ui_big_arrow_r_up_l2";
	
	if (!lineinviteprev)
		btnlineinvitePageLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
	else
		btnlineinvitePageLeftBg.spriteName = "ui_big_arrow_l_up_l2";
	
	LoadInviteRewardList();
}

/// <summary>
/// Renames every row with a type-based sort key. The in-game list is then sorted by those names,
/// while the platform list keeps its order and only its current page is shown again.
/// </summary>
private void SortType()
{
#region [인게임]
	if (currentState == FriendState.State_InGame)
	{
		sortState = 3;

		gameLvBg.spriteName = "uil_btn_level_dis"; 
		gameTypeBg.spriteName = "uil_btn_type_up";
		foreach(FriendSlot friendSlot in _slots)
		{
			friendSlot.gameObject.SetActive(true);
			// A row can hold both a hero and a mercenary; the mercenary key is written last and
			// wins.
			if (friendSlot.friend != null)
				friendSlot.name = AvatarUtil.GetSortNameType(friendSlot.friend);
			if (friendSlot.merfriend != null)
				friendSlot.name = AvatarUtil.GetSortNameType(friendSlot.merfriend);
		}
		grid.repositionNow = true;
		Sort();
	}
#endregion

	else if (currentState == FriendState.State_Line)
	{
		sortLineState = 3;

		lineLvBg.spriteName = "uil_btn_level_dis"; 
		lineTypeBg.spriteName = "uil_btn_type_up";
		foreach(LineFriendSlot friendSlot in _lineslots)
		{
			if (friendSlot.friend != null)
				friendSlot.name = AvatarUtil.GetSortNameType(friendSlot.friend);
			if (friendSlot.merfriend != null)
				friendSlot.name = AvatarUtil.GetSortNameType(friendSlot.merfriend);
		}
		linegrid.repositionNow = true;

		ShowLineFriendList();
	}
}

/// <summary>
/// Same as SortType but with a level-based key; on the platform tab every row is also activated
/// before the current page is shown again.
/// </summary>
private void SortLv()
{
#region [인게임]
	if (currentState == FriendState.State_InGame)
	{
		sortState = 1;

		gameLvBg.spriteName = "uil_btn_level_up"; 
		gameTypeBg.spriteName = "uil_btn_type_dis";
		foreach(FriendSlot friendSlot in _slots)
		{
			friendSlot.gameObject.SetActive(true);
			if (friendSlot.friend != null)
				friendSlot.name = AvatarUtil.GetSortNameLevel(friendSlot.friend);
			if (friendSlot.merfriend != null)
				friendSlot.name = AvatarUtil.GetSortNameLevel(friendSlot.merfriend);
		}
		grid.repositionNow = true;
		Sort();
	}
#endregion
	else if (currentState == FriendState.State_Line)
	{
		
		sortLineState = 1;

		lineLvBg.spriteName = "uil_btn_level_up"; 
		lineTypeBg.spriteName = "uil_btn_type_dis";
		foreach(LineFriendSlot friendSlot in _lineslots)
		{
			friendSlot.gameObject.SetActive(true);
			if (friendSlot.friend != null)
				friendSlot.name = AvatarUtil.GetSortNameLevel(friendSlot.friend);
			if (friendSlot.merfriend != null)
				friendSlot.name = AvatarUtil.GetSortNameLevel(friendSlot.merfriend);
		}
		linegrid.repositionNow = true;

		ShowLineFriendList();
	}
}

/// <summary>
/// Returns true only for a new non-platform hero. A hero whose user number matches a mercenary row
/// is merged into that row through SetData instead of getting a row of its own.
/// </summary>
private bool CheckHeroSlot(HeroInfo _slot)
{
	// Null counts as existing and is skipped; a platform friend is also deleted from the server's
	// in-game list.
	var isExist = CheckLineFriend(_slot);
	if (isExist)
		return false;

	UserInfo info = GameInfo.Instance.mUserInfo;

	if (_slots == null || _slots.Count == 0)	
		return true;

	foreach(FriendSlot target in _slots)
	{
		if (_slot != null && target.friend != null && _slot.mUserNo == target.friend.mUserNo)
		{
			if (target.friend == null)
				target.SetData(_slot);
				
			return false;
		}
	}

	
	foreach(FriendSlot target in _slots)
	{
		if (_slot != null && target.merfriend != null && _slot.mUserNo == target.merfriend.mUserNo)
		{
			if (target.friend == null)
				target.SetData(_slot);
			
			return false;
		}
	}
	
	return true;
}

/// <summary>
/// Mirror of CheckHeroSlot for mercenaries; a match on a hero row attaches the mercenary to that
/// row through SetMerData.
/// </summary>
private bool CheckMerSlot(MercenaryInfo _slot)
{
	var isExist = CheckLineFriend(_slot);
	if (isExist)
		return false;

	UserInfo info = GameInfo.Instance.mUserInfo;

	if (_slots == null || _slots.Count == 0)
		return true;

	foreach (FriendSlot target in _slots)
	{
		if (_slot != null && target.merfriend != null && _slot.mUserNo == target.merfriend.mUserNo)
		{
			if (target.merfriend == null)
				target.SetMerData(_slot);

			return false;
		}
	}


	foreach (FriendSlot target in _slots)
	{
		if (_slot != null && target.friend != null && _slot.mUserNo == target.friend.mUserNo)
		{
			if (target.merfriend == null)
				target.SetMerData(_slot);

			return false;
		}
	}
	
	return true;
}

/// <summary>
/// Mirror check for platform rows, matching by lineId and merging through SetChangeData; with no
/// rows yet, everything passes.
/// </summary>
private bool CheckLineHeroSlot(HeroInfo _slot)
{
	UserInfo info = GameInfo.Instance.mUserInfo;
	
	if (_lineslots == null || _lineslots.Count == 0)	
		return true;
	
	foreach(LineFriendSlot target in _lineslots)
	{
		if (_slot != null && target.friend != null && _slot.lineId == target.friend.lineId)
		{
			if (target.friend == null)
				target.SetChangeData(_slot);
			
			return false;
		}
	}
	
	
	foreach(LineFriendSlot target in _lineslots)
	{
		if (_slot != null && target.merfriend != null && _slot.lineId == target.merfriend.lineId)
		{
			if (target.friend == null)
				target.SetChangeData(_slot);
			
			return false;
		}
	}

	return true;
}
/// <summary>
/// Mercenary form of CheckLineHeroSlot, merging through SetChangeMerData.
/// </summary>
private bool CheckLineMerSlot(MercenaryInfo _slot)
{
	UserInfo info = GameInfo.Instance.mUserInfo;

	if (_lineslots == null || _lineslots.Count == 0)	
		return true;

	foreach(LineFriendSlot target in _lineslots)
	{
		if (_slot != null && target.merfriend != null && _slot.lineId == target.merfriend.lineId)
		{
			if (target.merfriend == null)
				target.SetChangeMerData(_slot);

			return false;
		}
	}


	foreach(LineFriendSlot target in _lineslots)
	{
		if (_slot != null && target.friend != null && _slot.lineId == target.friend.lineId)
		{
			if (target.merfriend == null)
				target.SetChangeMerData(_slot);

			return false;
		}
	}
	
	return true;
}

// 라인친구검사
private bool CheckLineFriend(MercenaryInfo _mer)
{
	// Null returns true so callers skip the entry.
	if(_mer == null)
		return true;
	
	// A friend who is also a platform friend is removed from the in-game list on the server, so
	// the platform tab is the only place it appears.
	if(SocialFriendHelper.Instance.socialGameFriends.ContainsKey(_mer.lineId))
	{
		DelInGameFriend(_mer.mUserNo);
		return true;
	}
	
	return false;
}

private bool CheckLineFriend(HeroInfo _hero)
{
	if(_hero == null)
		return true;
	
	if(SocialFriendHelper.Instance.socialGameFriends.ContainsKey(_hero.lineId))
	{
		DelInGameFriend(_hero.mUserNo);
		return true;
	}
	
	return false;
}

/// <summary>
/// Sends the same cmd 5040 as OnDeleteFriend but to another handler, and does not add to the daily
/// deletion count.
/// </summary>
private void DelInGameFriend(int userNo)
{
	Debug.Log("DelInGameFriend UserNo: " + userNo);
	
	JsonWriter writer = NetUtil.GetDefaultJsonWriter(5040);
	writer.WritePropertyName("friend_user_no");
	writer.Write(userNo);
	writer.WriteObjectEnd();

	ScreenLock.Instance.Lock();
	Connector.Instance.Query(writer.ToString(), gameObject, "ResultIngameFriendDelete", "ShowMessageRetryIgnore", true);
}

/// <summary>
/// On success only the grid and the count label are refreshed; the cached friend lists are not
/// changed here.
/// </summary>
void ResultIngameFriendDelete(Result res)
{
	ScreenLock.Instance.UnLock();
	
	int status = (int)res.output["status"];

	Debug.Log("ResultIngameFriendDelete status: " + status);

	if (status == 403)
	{
		Popup.Show(DataString.Get("FRIEND_DELETE_LIMIT"));
		Debug.LogError("ResultIngameFriendDelete status: 403");
		return;
	}
	else if(status != 200)
	{
		Debug.Log("ResultIngameFriendDelete status: " + status);
		if (NetErrorManager.CheckCommonError(status))
			FadeIn();
		else
		{
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendDelete  " + status.ToString());
			return;
		}
		return;
	}


	grid.repositionNow = true;
	
	RefreshSlotcnt();
}

/// <summary>
/// The label is written before the page is reset to 0; RefreshGamePageBtn then writes it again for
/// page 0.
/// </summary>
public void Sort()
{
#region [인게임]
	gamepageLabel.text = (gameCurrentPage + 1) + "/" + (gameMaxPage + 1);

	//친구정렬
	_slots.Sort(SortByName);
	
	gameCurrentPage = 0;

	RefreshGamePageBtn();
#endregion
}

/// <summary>
/// Page 1 of 20 rows activates indices 20 to 39 and hides all others.
/// </summary>
private void ShowGameFriendList()
{
	int start = gameCurrentPage * gamefriendViewCount;
	int end = gameCurrentPage * gamefriendViewCount + gamefriendViewCount;

	int count = 0;
	
	if (_slots != null)
	{

		for (int i = 0; i < _slots.Count; i++)
		{
			if (_slots[i] == null)
				continue;

			if (i >= start && i < end)
			{
				
				_slots[i].gameObject.SetActive(true);
				count = i; 
			}
			else
			{
				_slots[i].gameObject.SetActive(false);
			}
		}
	}
	
	StartCoroutine(_RepositionfriendList());
}

/// <summary>
/// Shows only the current page of 100 platform rows and lets the grid lay them out next frame.
/// </summary>
private void ShowLineFriendList()
{
	int start = lineCurrentPage * line_page_slot_count;
	int end = lineCurrentPage * line_page_slot_count + line_page_slot_count;

	int count = 0;

	if (_lineslots != null)
	{
		for (int i = 0; i < _lineslots.Count; i++)
		{
			if (_lineslots[i] == null)
				continue;
			
			if (i >= start && i < end)
			{
				_lineslots[i].gameObject.SetActive(true);
				count = i; 
			}
			else
			{
				_lineslots[i].gameObject.SetActive(false);
			}
		}
	}
	
	StartCoroutine(_RepositionLineList());
}

/// <summary>
/// Marks every loaded reward slot whose needinviteNum is at or below inviteCount.
/// </summary>
private void SetRefreshInviteList()
{
	for (int i = 0; i < inviterewardList.Count; i++)
	{
		LineInviteRewardSlot slot = inviterewardList[i];
		if (slot != null && slot.needinviteNum <= inviteCount)
		{
			slot.SetComplete();
		}
	}
}

//페이스북 초대버튼 가리기
private void HideBtnFBInvate()
{
	// Only deactivates the invite button if it is active.
	if (btnFBInvate.gameObject.activeSelf)
	{
		btnFBInvate.gameObject.SetActive(false);
	}
}

/// <summary>
/// Guests see the login button on the invite tab, and on the platform tab while the empty message
/// is shown; logged-in users never see it.
/// </summary>
private void SetNoFriendMent(bool active)
{
	noFriendMent.gameObject.SetActive(active);
	if(LGExtension.Instance.IsGuest == true)
		buttonLogin.SetActive(currentState == FriendState.State_Invite || (active && currentState == FriendState.State_Line));
	else
		buttonLogin.SetActive(false);
}

 /// <summary>
 /// Shows the prompt that leads the player to log in to the platform.
 /// </summary>
 private void OnClickLineLogin(GameObject obj)
 {
	GameInfo.Instance.AlertLeadLineLogin();
 }
}

}
