/*
 * Shows a collection event: the server sends the event name, the item the player collects and a
 * list of reward tiers, and a tier can be claimed once enough of that item is owned. Show stores
 * the event number, and SetData switches the music and requests the event with cmd 30010.
 * resultGetCollectEvent fills mCollectItems and calls InitPopup, which builds one CollectSlot per
 * tier. A slot's receive click comes back to OnReceive, which checks the owned count and sends the
 * claim with cmd 30020, and resultGetCollectReward updates the inventory. Each request locks the
 * screen and its result method unlocks it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupCollectEvent : PopupBase
{
	/// <summary>
	/// Set by Show before SetData, so the first request and every later claim use the same event.
	/// </summary>
	internal int mEventNo;
	public UILabel labelEventName;
	public UISprite mNeedItemIcon;
	public UILabel labelOwnItemCount;
	public UILabel txtMent;
	public UILabel talklabel;
	public GameObject pfItemSlot;
	public ETMGrid mGrid;
	
	string mEventTitle;
	int mNeedItemInfoNo;
	/// <summary>
	/// Reward tiers from the last successful load, sorted by needed count; InitPopup builds one
	/// slot per entry.
	/// </summary>
	List<CollectEventItem> mCollectItems = new List<CollectEventItem>();
	/// <summary>
	/// popup 생성기
	/// </summary>
	public static PopupCollectEvent Show( int eventNo)
	{
		GameObject cameraUI = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(cameraUI, Resources.Load("UI/popup_collect_event") as GameObject);
		PopupCollectEvent root = popup.GetComponent<PopupCollectEvent> ();
		root.mEventNo = eventNo;
		root.SetData();
		
		return root;
	}

	string viewString = string.Empty;
	// 기본적인 셋팅작업
	void SetData()
	{
		ESoundManager.Instance.StopBgm();
		ESoundManager.Instance.PlayBgm ("bgm_collect");
		// The panel alpha is set to zero here, and SetBase runs only later in InitPopup, after the
		// server reply arrives.
		panel.alpha = 0.0f;
		getCollectEvent (mEventNo);
	}
	void InitPopup()
	{
		SetBase(this);
		
		UserInfo myInfo = GameInfo.Instance.mUserInfo;
		
		labelEventName.text = mEventTitle;



		ItemInfo itemInfo = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo( mNeedItemInfoNo );
		txtMent.text = DataString.Get("COLLECTION_EVENT_MENT","<>ITEM<>",GameData.Instance.mItems.Get(mNeedItemInfoNo).name);
		if (itemInfo == null)
		{
			labelOwnItemCount.text = "0";
		}
		else
		{
			// Owned count with group separators, e.g. 12345 becomes "12,345" in a culture that
			// groups with commas.
			labelOwnItemCount.text = itemInfo.mCount.ToString("#,#");
		}
		
		DataFormItem itemForm = GameData.Instance.mItems.Get(mNeedItemInfoNo);
		if ( itemForm != null )
		{
			thumbnailLoader.setIconAtlas(ref mNeedItemIcon);
			mNeedItemIcon.spriteName = itemForm.icon;
		}

		// 보상 아이템 그려주기
		
		foreach (Transform t in mGrid.transform)
		{
			Destroy(t.gameObject);
		}
		
		int cnt = mCollectItems.Count;
		Debug.Log ("mCollectItems.Count:" + mCollectItems.Count);
		for ( int i = 0 ; i < cnt ; ++i )
		{
			GameObject slotObj = NGUITools.AddChild(mGrid.gameObject, pfItemSlot);
			
			var slot = slotObj.GetComponent<CollectSlot>();
			if ( slot != null )
			{
				slot.mItem = mCollectItems[i];
				// Each slot carries its tier and reports its receive click back to OnReceive.
				slot.clickRecv = OnReceive;
				Debug.Log ("itemNo:" + slot.mItem.mNeedItemInfoNo + " count:" + slot.mItem.mItemCnt);
			}
			else
			{
				Debug.LogWarning ("CollectSlot null !!");
			}
		}	
		
		// Asks the grid to lay out the newly added slots.
		mGrid.repositionNow = true;
		StartCoroutine (Talktext ());
	}
	/// <summary>
	/// 수령버튼 눌렀을 때
	/// </summary>
	/// <param name="slot">Slot.</param>
	public void OnReceive(CollectEventItem targetItem)
	{
		if ( isClosed )
			return;
		
		if (ScreenLock.Instance.isLocked()) return;
		
		ItemInfo itemInfo = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo( mNeedItemInfoNo );
		// The claim is sent only when the owned count of the collected item reaches the tier's
		// need; owning 25 against a need of 30 returns here with no message.
		if ( itemInfo == null ||
		    	itemInfo.mCount < targetItem.mNeedCount)
		{
			// 클라이언트에서 개수에 대한 문구는 처리하지 않음
			return;
		}
		
		getCollectReward( mEventNo, targetItem );
	}
	/// <summary>
	/// 닫기버튼 눌렀을 때
	/// </summary>
	public void OnClose()
	{
		ESoundManager.Instance.StopBgm();
		ESoundManager.Instance.PlayBgm ("bgm_2");
		ClosePopup();
	}
	#region 톡텍스트
	//내용에 해당하는 텍스트 뷰를 띄우는 애니메이션 효과
	IEnumerator Talktext()
	{
		talklabel.text = string.Empty;
		viewString = string.Empty;
		// Integer Range excludes its maximum, so num is 0 to 8 and the key is one of
		// NPC_HINA_TALK_000 to NPC_HINA_TALK_008.
		int num = UnityEngine.Random.Range (0, 9);
		string ramdom = "NPC_HINA_TALK_00"+num.ToString();
		string viewstr= DataString.Get (ramdom);
		int loopnum=0;
		
		
		// Shows one more character every 0.07 seconds; the <= lets the last pass show the full
		// text, so a 3-character line takes four steps from "" to "abc".
		while (loopnum<=viewstr.Length) 
		{
			viewString = viewstr.Substring(0,loopnum);
			
			talklabel.text =viewString;
			yield return StartCoroutine(delay(0.07f));
			loopnum++;
		}
	}
	
	IEnumerator delay(float _second)
	{
		yield return new WaitForSeconds (_second);
	}
	#endregion
	#region 컬렉션 이벤트 아이템 정보 받아오기
	void getCollectEvent( int eventNo )
	{
		UserInfo myInfo = GameInfo.Instance.mUserInfo;
		ScreenLock.Instance.Lock();
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(30010);
		jw.WritePropertyName("event_no");
		jw.Write(eventNo);
		jw.WriteObjectEnd();
		
		Connector.Instance.Query( jw.ToString(), gameObject, "resultGetCollectEvent", "ShowMessageRetry", true ); 
	}
	
	void resultGetCollectEvent( Result res )
	{
		ScreenLock.Instance.UnLock();

		try
		{
			int status = (int)res.output[ "status" ];
			Debug.Log ("resultGetCollectEvent:[" + status+ "]");
			
			if (status != NetError.GLOBAL_SUCCESS)
			{
				// Any failure closes the popup, which also switches the music back to bgm_2,
				// before the message is shown; 404 means the event does not exist.
				OnClose();
				switch (status)
				{
				case 404:
					Popup.Show(DataString.Get("NO_COLLECT_EVENT"), Popup.Type.OK);
					break;
				default:
					Popup.Show(DataString.Get("NET_ERROR") + " ResultEventMessage  " + status.ToString());
					break;			
				}
			}
			else
			{
				// Both values must be read before InitPopup: the title labels the popup, and the
				// item number drives the owned count and every tier's claim check.
				mEventTitle = (string)res.output[ "data" ][ "event_name"];
				mNeedItemInfoNo = (int)res.output[ "data"]["item_info_no"];
				Debug.Log ("mEventTitle:[" + mEventTitle + "]");


				Debug.Log ("mNeedItemInfoNo:" + mNeedItemInfoNo);
				LitJson.JsonData output = res.output[ "data" ][ "rewards" ];
				if ( output.IsArray == true )
				{
					for ( int i = 0 ; i < output.Count ; ++i )
					{
						CollectEventItem item = new CollectEventItem();
						
						item.mNeedCount     = (int)output[i]["need_cnt"];
						item.mItemInfoNo    = (int)output[i]["item_info_no"];
						item.mItemCnt       = (int)output[i]["item_cnt"];
						item.mIcon          = (string)output[i]["icon"];
						item.mNeedItemInfoNo = mNeedItemInfoNo;
						
						mCollectItems.Add(item);
						Debug.Log ( "mItemInfoNo:" + item.mItemInfoNo + "/mNeedCount:" + item.mNeedCount +"/mItemCnt:"+item.mItemCnt+"/mIcon:" +item.mIcon + "/mNeedItemInfoNo:" + item.mNeedItemInfoNo);
					}

					// Sorted ascending by need, so tiers needing 50, 10 and 30 are shown as 10,
					// 30, 50.
					mCollectItems.Sort(delegate(CollectEventItem item1, CollectEventItem item2) {
						return item1.mNeedCount.CompareTo( item2.mNeedCount );
					}
					);


					

					InitPopup();
				}
				else
				{
					OnClose();
					Popup.Show(DataString.Get("NO_COLLECT_EVENT"), Popup.Type.OK);
				}
			}
		}
		catch (System.Exception e)
		{
			OnClose();
			Debug.Log ("resultGetCollectEvent err:" + e.StackTrace);
			Popup.Show(e.Message, Popup.Type.OK );
		}
	}
	#endregion

	#region 컬렉션 이벤트 보상아이템 받아오기
	void getCollectReward( int eventNo, CollectEventItem targetItem )
	{
		UserInfo myInfo = GameInfo.Instance.mUserInfo;
		ScreenLock.Instance.Lock();
		
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(30020);
		jw.WritePropertyName("kakao_id");
		jw.Write(myInfo.mKakaoId);
		jw.WritePropertyName("user_no");
		jw.Write(myInfo.mUserNo);
		jw.WritePropertyName("session");
		jw.Write(myInfo.mSession);
		jw.WritePropertyName("event_no");
		jw.Write(eventNo);
		jw.WritePropertyName("need_cnt");
		jw.Write(targetItem.mNeedCount);
		jw.WritePropertyName("item_info_no");
		jw.Write(targetItem.mItemInfoNo);
		jw.WriteObjectEnd();
		
		Connector.Instance.Query( jw.ToString(), gameObject, "resultGetCollectReward", "ShowMessageRetry", true ); 
	}
	
	void resultGetCollectReward( Result res )
	{
		ScreenLock.Instance.UnLock();
		
		try
		{
			int status = (int)res.output[ "status" ];
			if (status != NetError.GLOBAL_SUCCESS)
			{
				switch (status)
				{
				case 402:
					Popup.Show(DataString.Get("NO_COLLECT_EVENT"), Popup.Type.OK);
					break;
				case 403 :
					Popup.Show(DataString.Get("INSUFFICIENT_ITEM"), Popup.Type.OK);
					break;
				case 405 :
					Popup.Show(DataString.Get("INSUFFICIENT_ITEM"), Popup.Type.OK);
					break;
				case 407 :
					Popup.Show(DataString.Get("EXPIRED_COLLECT_EVENT"), Popup.Type.OK);
					break;
				default:
					Popup.Show(DataString.Get("NET_ERROR") + " ResultEventMessage  " + status.ToString());
					break;
				}				
			}
			else
			{
				// update item
				if ( ((IDictionary)res.output[ "data" ]).Contains("item") )
				{
					int 	itemNo 		= (int)res.output[ "data" ][ "item" ][ "item_no" ];
					int 	itemCount 	= (int)res.output[ "data" ][ "item" ][ "item_cnt" ];
					
					ItemInfo itemInfo = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo( mNeedItemInfoNo );
					
					itemInfo.mCount = itemCount;
					GameInfo.Instance.mUserInfo.RefreshInvenItem(itemInfo);
					labelOwnItemCount.text = itemCount.ToString("#,#");
				}
				
				// update reward
				if ( ((IDictionary)res.output[ "data" ]).Contains("reward") )
				{
					int itemNo 		= (int)res.output[ "data" ][ "reward" ][ "item_no" ];
					int itemInfoNo  = (int)res.output[ "data" ][ "reward" ][ "item_info_no" ];
					int addCount 	= (int)res.output[ "data" ][ "reward" ][ "add_cnt" ];
					
					ItemInfo itemInfo 	= new ItemInfo( itemNo, itemInfoNo );
					itemInfo.mCount = addCount;
					
					GameInfo.Instance.mUserInfo.AddItem(itemInfo);
					
					Popup.Show(DataString.Get("RECIVE_ITEM", "<>ITEM<>",itemInfo.mForm.name,"<>EA<>",addCount));
				}
			}
		}
		catch (System.Exception e)
		{
			Popup.Show(e.Message, Popup.Type.OK );
		}
	}	
	#endregion	
	void Update()
	{
		// Registers this popup on the shared popup stack every frame, so the Escape check below
		// can ask whether it is on top.
		ScreenLock.PushPopupStack(this);	
		if ( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this))
		{
			if (ScreenLock.Instance.isLockedImg())//blocking 일때는 block 이미지가 닫혀야 한다.
				return;
			// Marks this popup as the object that took the back key before it closes.
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			OnClose() ;// 화면 뒤에 bgm 되돌려주기
			
		}
	}
	void OnDisable()
	{
		ProcPopupStack(this);
	}	
}
