/*
 * Loads the player's achievement state from the server through a chain of requests and builds a
 * scrollable list of achievement slots from it. Start locks the screen and sends request 8000.
 * Each result handler stores its data and sends the next request: counters, then completed
 * achievements (8010), then friend count (5013), then stages (3005). The chain ends in
 * InitAchieve, which builds the slots and unlocks the screen. The receive queue, the
 * progress/complete mode flag and complete_achieve_info_no are shared with AchieveSlot, whose
 * claim results call CompleteRecieve to drive the "receive all" chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace ELBETOR
{
public class Achieve : SceneManager
{
	////////////////////////////////////////////////////////////
	public GameObject prefabSlot;

	public UIDraggablePanel dragPanel;
	public UISprite			topBtn;
	public UIGrid			grid;
	public UISprite			btnAllRecieve;

	/// <summary>
	/// Slot components reused by MakeSlots, in grid order; InitAchieve replaces it with an empty
	/// list so every slot is built fresh.
	/// </summary>
	List<AchieveSlot> slots;
	public GameObject popup;
	public UILabel popuptext;
	bool _isAllReceiveMode = false;
	/// <summary>
	/// -1 means no reward claim is waiting for a boast; ResultComplete sets it when a claim grants
	/// an item.
	/// </summary>
	int  _complete_achieve_info_no = -1;

	/// <summary>
	/// Types that already have an incomplete entry shown in this build; MakeSlots uses it to skip
	/// later entries of the same type.
	/// </summary>
	List<int> haveAchieveType = new List<int>();
	#region member functions
	public int complete_achieve_info_no { get { return _complete_achieve_info_no; } set { _complete_achieve_info_no = value; } }

	/// <summary>
	/// Slots that are incomplete but claimable, rebuilt by CheckRecievableList and drained one per
	/// claim in receive-all mode.
	/// </summary>
	Queue<AchieveSlot> _receiveList = new Queue<AchieveSlot>();
	/// <summary>
	/// True shows incomplete achievements, false shows completed ones; MakeSlots and ChangeMode
	/// both flip it.
	/// </summary>
	bool _progressMode = true;

	void Start ()
	{
		InitScene();
		ScreenLock.Instance.Lock();
        
        // 업적 정보만 받아옴...
        GetAchieveList();
    }

	/// <summary>
	/// Reads the friend result on status 200 and rebuilds the list; other statuses end the same way
	/// as the other handlers here.
	/// </summary>
	void ResultFriend(Result res)
	{
		int status = (int)res.output["status"];
		
		if(status != 200)
		{
            // When the common check handles the status, this returns without unlocking the screen
            // or showing a popup.
            if (NetErrorManager.CheckCommonError(status))
                return;

			ScreenLock.Instance.UnLockAll();
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + status.ToString() );
			return;
		}
        
		HeroUtil.ReadFriend(res);
		InitAchieve();
	}

	/// <summary>
	/// Final step of the load chain: clears the grid, builds the slots, then unlocks the screen.
	/// </summary>
	void InitAchieve()
    {
        foreach (Transform item in grid.transform) {
            Destroy(item.gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the children are detached now to
        // keep the old slots out of the grid's next Reposition.
        grid.transform.DetachChildren();

        slots = new List<AchieveSlot>();
		MakeSlots();

		ScreenLock.Instance.UnLockAll();

		ChatManager.Instance.Init();
	}

	/// <summary>
	/// Fills or reuses one slot per shown achievement, hides leftover slots, refreshes the receive
	/// queue and redraws the current mode.
	/// </summary>
	void MakeSlots()
	{
		haveAchieveType.Clear();

		int makeCnt = slots.Count;
		int makedCnt = 0;
		
		AchieveManager am = GameInfo.Instance.mUserInfo.mAchieve;
		var li = GameData.Instance.mAchieve.list;
		
		foreach(var pair in li)
		{
			// Only the first incomplete entry of a type is shown; entries of that type met after
			// it are skipped. Completed entries never block their type.
			if(CheckAchieveType(pair.Value.type))
				continue;
			
			if(!pair.Value.IsAchieveType())
				continue;
			
			AchieveSlot slot = null;
			if(makeCnt > makedCnt)
			{
				slot = slots[makedCnt];
				++makedCnt;
			}
			else
			{
				GameObject go = Instantiate(prefabSlot) as GameObject;
				slot = go.GetComponent<AchieveSlot>();
				
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				
				slots.Add(slot);
			}
			
			// A prefab without an AchieveSlot component ends the build here, before leftovers are
			// cleared and the mode is redrawn.
			if(slot == null)
				return;
			
			slot.SetData(pair.Value, am);
			slot.main = this;
			if(pair.Value.eventType == 1)
			{
				// The name encodes an order: prefix, then 100 minus the percent done, then type.
				// For example, a gauge of 0.75 gives 100-75=25, so the name is "a025_7" for type
				// 7. Truncation makes 0.999 give "001".
				slot.name = "a" + (100-(int)(slot.gagePer.sliderValue*100)).ToString("000") + "_" + slot.data.type;	
			}
			else
			{
				slot.name = "b" + (100-(int)(slot.gagePer.sliderValue*100)).ToString("000") + "_" + slot.data.type;
			}
            // These types never block later entries, so every entry of types 22, 5, 6 and 8 gets
            // its own slot.
            if(pair.Value.isComplete || pair.Value.type == 22 || pair.Value.type == 5 || pair.Value.type == 6 || pair.Value.type == 8)
				continue;
			
			haveAchieveType.Add(pair.Value.type);
		}
		
		// Reused slots beyond this build's count get null data, and ChangeMode hides them.
		for( ; makedCnt < makeCnt ; ++makedCnt)
		{
			slots[makedCnt].SetData(null, null);
		}
		
		CheckRecievableList();
		
		// ChangeMode flips the flag back, so the mode stays as it was and only the display is
		// refreshed.
		_progressMode = !_progressMode;
		ChangeMode(null);
    }

    bool CheckAchieveType(int _type)
	{
		if(haveAchieveType == null)
		{
			return false;
		}

		if(haveAchieveType.Count == 0)
		{
			return false;
		}

		for(int i=0; i<haveAchieveType.Count; ++i)
		{
			if(_type == haveAchieveType[i])
			{
				return true;
			}
		}

		return false;
	}
	#endregion

	#region receive functions
	/// <summary>
	/// Called after each claim finishes. In receive-all mode it claims the next queued slot, and
	/// that claim's result calls back here. Once the queue is empty, or outside that mode, it
	/// rebuilds the list and leaves the mode.
	/// </summary>
	public void CompleteRecieve()
	{
		if(!_isAllReceiveMode || _receiveList.Count == 0)
		{
			MakeSlots();
			_isAllReceiveMode = false;
			return;
		}

		AchieveSlot slot = _receiveList.Dequeue();
		slot.OnClickRecieve(null);
	}

	/// <summary>
	/// Flips between showing incomplete (progress) and completed slots, updates both buttons and
	/// re-lays out the grid.
	/// </summary>
	void ChangeMode(GameObject go)
	{
		_progressMode = !_progressMode;
		if(_progressMode)
		{
			topBtn.spriteName = "achievement_btn_progress";
			if(_receiveList.Count == 0)
			{
				btnAllRecieve.spriteName = "btn_all_accept_dis";
			}
			else
			{
				btnAllRecieve.spriteName = "btn_all_accept_up";
			}
		}
		else
		{
			btnAllRecieve.spriteName = "btn_all_accept_dis";
			topBtn.spriteName = "achievement_btn_complete";
		}
		
		foreach(AchieveSlot slot in slots)
		{
			if(slot.data == null)
			{
				slot.gameObject.SetActive(false);
				continue;
			}
			// With progress mode true this shows incomplete slots; with false it shows completed
			// ones.
			slot.gameObject.SetActive(slot.data.isComplete != _progressMode);
		}
		
		grid.Reposition();
		dragPanel.ResetPosition();
	}
	
	/// <summary>
	/// Starts the receive-all chain; it only works while incomplete achievements are shown.
	/// </summary>
	void AllRecive(GameObject go)
	{
		if(!_progressMode)
			return;

		_isAllReceiveMode = true;
		if(_receiveList.Count == 0)
		{
			Popup.Show(DataString.Get("ACHIEVE_NO_HAVE_CMPT"));
			return;
		}
		
		CompleteRecieve();
	}

	void CheckRecievableList()
	{
		_receiveList.Clear();
		foreach(AchieveSlot slot in slots)
		{
			if(slot.data != null && !slot.data.isComplete && slot.isCanComplete)
			{
				_receiveList.Enqueue(slot);
			}
		}
		
		if(_receiveList.Count == 0)
		{
			btnAllRecieve.spriteName = "btn_all_accept_dis";
		}
		else
		{
			btnAllRecieve.spriteName = "btn_all_accept_up";
		}
	}
	#endregion

	#region net function

	/// <summary>
	/// Stores the friend count, which some achievements need, then asks for the stage list.
	/// </summary>
	void ResultFriendCount(Result res)
    {
        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;
            
            ScreenLock.Instance.UnLockAll();
            Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendCount  " + status.ToString());
            return;
        }
		GameInfo.Instance.mUserInfo.mfriendCount = (int)res.output["data"]["friend_cnt"];
		SetStageAchive();
    }
	
	/// <summary>
	/// Closing the reward popup clears the pending boast and lets the receive-all chain go on.
	/// </summary>
	public void PopupOk()
	{
		popup.SetActive(false);
		BoastInit();
	}

	/// <summary>
	/// Only offers a boast while a rewarded claim is recorded in complete_achieve_info_no.
	/// </summary>
	public void ShowPopupBoast()
	{
		if(complete_achieve_info_no != -1)
		{
			Popup popup = Popup.Show(DataString.Get("LINE_BOAST_MENT"), Popup.Type.OKCANCEL);
			popup.clickOk = Boast;
		}
	}
	
	public void Boast()
	{
		// Guest logins send nothing and leave the popup open.
		if(!GameInfo.Instance.IsGuestLogin())
		{
			GrowthyController.SendGrowthySocialLog("3", string.Empty);
			LGExtension.Instance.SendTimeLineMessage(BoastSuccess, BoastFail, 
			                                         LGExtensionConst.TIME_LINE_TYPE.ACHIEVEMENT,
			                                         complete_achieve_info_no);

			popup.SetActive(false);
		}
	}
	
	public void BoastSuccess()
	{
		Popup.Show(DataString.Get("LINE_BOAST_MENT_COMPLETE"), Popup.Type.OK);
	}
	
	public void BoastFail(int _state)
	{
		Popup.Show(DataString.Get("LINE_BOAST_MENT_FAIL"), Popup.Type.OK);
	}
	
	void BoastInit()
	{
		complete_achieve_info_no = -1;
		CompleteRecieve();
	}

	void SetStageAchive()
	{
		JsonWriter jw = NetUtil.GetDefaultJsonWriter(3005);
		jw.WriteObjectEnd();
		
		// The result handler is given by name, so ResultFieldList must keep that exact name.
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultFieldList", "ShowMessageRetry", true);
	}

	void ResultFieldList(Result res)
	{
		int status = (int)res.output["status"];
		
		if(status != 200)
		{
			if(NetErrorManager.CheckCommonError(status))
				return;
            
            ScreenLock.Instance.UnLockAll();
			Popup.Show("error ResultFieldList " + status.ToString(), Popup.Type.OK);
			return;
		}

		JsonData data = res.output["data"]["stages"];
		
		// Keeps the highest stage number below 90000. For example, stages 3, 12 and 90001 give 12;
		// an empty list gives 0.
		int stageCount = data.Count;
		int boarderStage = 0;
		for(int i = 0; i<stageCount; i++)
		{
			if((int)data[i] > boarderStage && (int)data[i] < 90000)
			{
				boarderStage = (int)data[i];
			}
		}
		
		UserInfo.hiStageNo = boarderStage;
		
        InitAchieve();
    }
	
	void Exit()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "village"));
	}

	/// <summary>
	/// Re-registers this scene on the popup stack each frame. Back only exits when this is the top
	/// popup and no lock image is shown.
	/// </summary>
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(ScreenLock.IsTopPopup (this) && !ScreenLock.Instance.isLockedImg())
			{
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				Exit ();
			}
		}
	}

	/// <summary>
	/// Clears the popup stack and the back-key flags so they do not carry into the next scene.
	/// </summary>
	void OnDisable()
	{
		ScreenLock.PushPopupStack(this);
		ScreenLock.ErasePopupStackAll();
		
		ScreenLock._isBackKeyObject = null;
		ScreenLock._isBackKey = false;
	}
	#endregion
	#region CheckAchieve

	void GetAchieveList()
	{
		JsonWriter jw = NetUtil.GetDefaultJsonWriter(8000);
		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultAchieveList", "ShowMessageRetryDestroy", true);
	}

	/// <summary>
	/// Copies each server counter into the user's AchieveManager. DataAchieve later reads these
	/// counters to judge progress.
	/// </summary>
	void ResultAchieveList(Result res)
	{
		int status = (int)res.output["status"];
		Debug.Log("ResultAchieveList:[" + status + "]");
		if(status != 200)
		{
			if(NetErrorManager.CheckCommonError(status))
				return;

			ScreenLock.Instance.UnLockAll();
			Popup.Show(DataString.Get("NET_ERROR") + " ResultAchieveList  " + status.ToString() );
			return;
		}

        AchieveManager am = GameInfo.Instance.mUserInfo.mAchieve;
        JsonData data = res.output["data"];
        GameInfo.Instance.mUserInfo.mAchieve.statUp = (int)data["state_up"];
        GameInfo.Instance.mUserInfo.mAchieve.rareMerBuyStar = (int)data["rare_mercenary_buy"];
        GameInfo.Instance.mUserInfo.mAchieve.normalMerBuyGold = (int)data["normal_mercenary_buy"];
        GameInfo.Instance.mUserInfo.mAchieve.monKill = (int)data["monster_kill"];
        GameInfo.Instance.mUserInfo.mAchieve.monCapture = (int)data["monster_capture"];
        GameInfo.Instance.mUserInfo.mAchieve.merRebirth = (int)data["mercenary_rebirth"];
        GameInfo.Instance.mUserInfo.mAchieve.merFire = (int)data["mercenary_fire"];
        GameInfo.Instance.mUserInfo.mAchieve.merEvo = (int)data["mercenary_evolution"];
        GameInfo.Instance.mUserInfo.mAchieve.itemSell = (int)data["item_sell"];
        GameInfo.Instance.mUserInfo.mAchieve.itemBuy = (int)data["item_buy"];
        GameInfo.Instance.mUserInfo.mAchieve.giftSend = (int)data["gift_send"];
        GameInfo.Instance.mUserInfo.mAchieve.friendMerUse = (int)data["friend_mercenary"];
        GameInfo.Instance.mUserInfo.mAchieve.clsWin = (int)data["colosseum_win"];
        GameInfo.Instance.mUserInfo.mAchieve.clsLose = (int)data["colosseum_lose"];
        GameInfo.Instance.mUserInfo.mAchieve.clsCnt = (int)data["colosseum"];
        GameInfo.Instance.mUserInfo.mAchieve.burningCnt = (int)data["burning_mode"];
        GameInfo.Instance.mUserInfo.mAchieve.bossRaidBattle = (int)data["boss_battle"];
        GameInfo.Instance.mUserInfo.mAchieve.battleLose = (int)data["battle_lose"];
        GameInfo.Instance.mUserInfo.mAchieve.battleCnt = (int)data["battle"];
        GameInfo.Instance.mUserInfo.mAchieve.apRecovery = (int)data["ap_recovery"];
        GameInfo.Instance.mUserInfo.mAchieve.starBuy = (int)data["star_buy"];
        GameInfo.Instance.mUserInfo.mAchieve.challengeBattle = (int)data["mid_boss_battle"];
		
        // 업적 완료 리스트 받아옴
        GetAchieveCmptList();
    }

    void GetAchieveCmptList()
    {
        JsonWriter jw = NetUtil.GetDefaultJsonWriter(8010);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "ResultAchieveCmptList", "ShowMessageRetryDestroy", true);
    }

    void ResultAchieveCmptList(Result res)
    {
        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            ScreenLock.Instance.UnLockAll();
            Popup.Show(DataString.Get("NET_ERROR") + " ResultAchieveCmptList  " + status.ToString());
            return;
        }

        JsonData achieveNos = res.output["data"]["list"];
        int iCount = achieveNos.Count;
        for (int i = 0; i < iCount; i++)
        {
            int achieveNo = (int)achieveNos[i]["achieve_info_no"];
            // Marks every achievement the server lists as done; MakeSlots then shows them only in
            // complete mode.
            GameData.Instance.mAchieve.Get(achieveNo).isComplete = true;
        }

        // 해당 업적 처리에 필요한 파라미터인 friendCount를 가져옴
		Debug.Log("load friend list");

        // Request 5013's result goes to ResultFriendCount, the next link in the load chain.
        JsonWriter jw = NetUtil.GetDefaultJsonWriter(5013);
        jw.WriteObjectEnd();

		Connector.Instance.Query(jw.ToString(), gameObject, "ResultFriendCount", "ShowMessageRetry", true);
    }
	#endregion
}
}
