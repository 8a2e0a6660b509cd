/*
 * Runs the friend-invitation panel. On Start it clears the grid and requests the pending
 * invitation list, and turns each entry into a FriendInviteSlot. It also lets the player search
 * for a nickname and send an invite to the player found. Each server call goes through
 * Connector.Instance.Query, which calls back methods on this GameObject by name. The search result
 * is held in at most one of _serchedFriend (hero) or _serchedMerFriend (mercenary); InviteFriend
 * reads these, so a search must succeed before an invite can be sent. Exit refreshes the owning
 * Friend panel and hides this one.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using NORVEMEX;

namespace NORVEMEX
{
	public class FriendRegist : MonoBehaviour {
		
		/// <summary>
		/// Sort deselects all of these and then selects the pressed one; only the sortName values
		/// "lv" and "type" change the slot order.
		/// </summary>
		public InnSortButton[] sortBtns = new InnSortButton[2];
		
		public GameObject prefabSlot;
			
		/// <summary>
		/// Holds one entry per invitation slot in the grid. Sorting walks this list, and when it
		/// becomes empty the village button's new-invitation flag is cleared. AddSlot does not add
		/// to it; its callers do.
		/// </summary>
		List<FriendInviteSlot> _slots = new List<FriendInviteSlot>();
		
		public Friend main;
		
		public UIGrid grid;
		
		public UIDraggablePanel dragPanel;
		
		/// <summary>
		/// thumbnailLoader.setFaceIcon picks from this pair by atlas index and hands the chosen
		/// sprite back through its ref parameter into face.
		/// </summary>
		public UISprite[] faces = new UISprite[2];
		
		UISprite face;
		
		public UISprite battleTypeBadge;
		
		public UILabel txtName;
		
		/// <summary>
		/// Digit sprites used to draw the searched player's level.
		/// </summary>
		public UISprite[] nosLv = new UISprite[3];
		
		public GameObject lvTitle;
		
		public UISprite btnInvite;
		public UIInput txtInput;
		
		public UISprite sortlv_bg, sorttype_bg;
		
		bool isfindLineFriend;
		
		/// <summary>
		/// Public so other code can set it; Exit asks the Friend panel to rebuild its list only
		/// when it is true.
		/// </summary>
		[HideInInspector]
		public bool needRefreshFriendList;
		
		/// <summary>
		/// Holds the result of the last nickname search. Write it through the serchedFriend and
		/// serchedMerFriend setters so the invite button sprite stays in step.
		/// </summary>
		HeroInfo _serchedFriend;
		MercenaryInfo _serchedMerFriend;

		void Start () {

			// Destroy takes effect only at the end of the frame, so DetachChildren removes the old
			// children from the grid at once, before new slots are parented and laid out.
			foreach(Transform child in grid.transform)
                Destroy(child.gameObject);
            grid.transform.DetachChildren();
			
			LoadInviteList();
			MakeDefaultFindFriend(false);
		}	
		
		/// <summary>
		/// Shows or hides the search-result widgets. Faces are only ever hidden here, because after
		/// a search the caller turns on the chosen face itself. The name text is cleared in both
		/// cases, so a caller passing true must fill it in afterwards.
		/// </summary>
		void MakeDefaultFindFriend(bool active)
		{
			if(!active)
			{
				faces[0].gameObject.SetActive(active);
				faces[1].gameObject.SetActive(active);
			}
			
			
			battleTypeBadge.gameObject.SetActive(active);
			
			txtName.text = string.Empty;
			
			lvTitle.SetActive(active);
			foreach(UISprite lv in nosLv)
			{
				lv.gameObject.SetActive(active);
			}
		}
		
		void LoadInviteList()
		{
			// Builds request 5015 with type 1. The writer is still an open object, so properties
			// can be added before WriteObjectEnd closes it.
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(5015);
			jsonWriter.WritePropertyName("type");
			jsonWriter.Write(1);
			jsonWriter.WriteObjectEnd();
			
			// The lock is released at the start of ResultInviteList.
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultInviteList", "ShowMessageRetry", true);
		}

		/// <summary>
		/// Builds one slot per invitation. An entry whose id is already a key in socialGameFriends
		/// gets no slot; its user_no is collected instead and sent to RemoveInviteList in a single
		/// request. For example, with three invitations where one id is already a social friend,
		/// two slots are built and one user number is sent for removal.
		/// </summary>
		void ResultInviteList( Result res )
		{
			ScreenLock.Instance.UnLock();
			
			Debug.Log ("ResultInviteList : " + res.data.ToString());
			int status = (int) res.output["status"];
			// NetErrorManager gets first chance at a failed status; any other failure shows a
			// generic popup with the status, and no slots are built.
			if( status != 200 ) 
			{
				if(NetErrorManager.CheckCommonError(status)) return;
			    Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteList  " + status.ToString() );
			    return;
			}
			
			JsonData invitationslist = res.output["data"]["invitations"];
			int cnt = invitationslist.Count;
			Debug.Log ("cnt:["+cnt+"]");
			
			
			
			List<int> blackList = new List<int>();
			
			for(int i = 0; i < cnt; i++)
			{
				string kakaoId = (string) invitationslist[i]["kakao_id"];
				Debug.Log("kakao_id:["+kakaoId+"]");
				
				
				if( SocialFriendHelper.Instance.socialGameFriends.ContainsKey(kakaoId) == true )
    			{	
	    			Debug.Log ("added to the black list~~~~~~!!!!");
	    			blackList.Add((int)invitationslist[i]["user_no"]);
					continue;
    			}
				
				int userno = (int)invitationslist[i]["user_no"];
				int heroNo = (int)invitationslist[i]["hero_no"];
				int heroInfoNo = (int)invitationslist[i]["hero_info_no"];
				int mercenaryno = (int)invitationslist[i]["mercenary_no"];
				int mercinfono = (int)invitationslist[i]["mercenary_info_no"];
				int level = (int)invitationslist[i]["level"];
				int merlevel = (int)invitationslist[i]["mercenary_level"];
				// A non-zero mercenary_no means the inviter is shown as a mercenary, built from
				// mercenary_info_no and mercenary_level. Otherwise the hero fields and level are
				// used.
				if((int)mercenaryno != 0)
				{
					MercenaryInfo friend = new MercenaryInfo( (SecInt)mercenaryno, GameData.Instance.mMercenaries.GetMercenary(mercinfono));
					friend.mHeroNo = heroNo;
					friend.isFriend = true;
					friend.friendNick = (string) invitationslist[i]["nick_name"];
					friend.mUserNo = userno;
					friend.mLevel = merlevel;
					friend.lastConnectDt = (int) invitationslist[i]["last_connect"];
					friend.lineId = (string)invitationslist[i]["kakao_id"];
					
					friend.guildNo = (int)invitationslist[i]["guild_no"];
					friend.guildName = (string)invitationslist[i]["guild_name"];
    				
					_slots.Add(AddSlot(friend));
				}
				else
				{
    			HeroInfo friend = new HeroInfo( (SecInt)heroNo, GameData.Instance.mHeros.GetHero(heroInfoNo));
				friend.isFriend = true;
				friend.friendNick = (string) invitationslist[i]["nick_name"];
				friend.mUserNo = userno;
				friend.mLevel = level;
				friend.lastConnectDt = (int) invitationslist[i]["last_connect"];
				friend.lineId = (string)invitationslist[i]["kakao_id"];
				
				friend.guildNo = (int)invitationslist[i]["guild_no"];
				friend.guildName = (string)invitationslist[i]["guild_name"];
    			
				_slots.Add(AddSlot(friend));
				}
			}
			
			if(blackList.Count > 0)
			{
				RemoveInviteList(blackList);
			}
			
			// Also clears the flag when every entry was blacklisted, since no slot was added.
			if(_slots.Count == 0)
			{
				VilliageFriendBtn.hasNewInvitatiion = false;
			}
				
			// Asks the grid to lay out the new children on its next update.
			grid.repositionNow = true;
		}
		
  	    /// <summary>
  	    /// Request 50360 repeats its command number in cmd, adds the player's id, user number and
  	    /// session, and sends the user numbers as a JSON array. The reply is only logged, and no
  	    /// screen lock is taken.
  	    /// </summary>
  	    void RemoveInviteList( List<int> blackList )
		{
			UserInfo myinfo = GameInfo.Instance.mUserInfo;
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(50360);
			jsonWriter.WritePropertyName("cmd");
			jsonWriter.Write(50360);
			
			jsonWriter.WritePropertyName("kakao_id");
			jsonWriter.Write(myinfo.mKakaoId);
			jsonWriter.WritePropertyName("user_no");
			jsonWriter.Write(myinfo.mUserNo);
			jsonWriter.WritePropertyName("session");
			jsonWriter.Write(myinfo.mSession);
			
			jsonWriter.WritePropertyName("list");
			jsonWriter.WriteArrayStart();
			
			foreach(int userno in blackList)
			{
				jsonWriter.Write(userno);
			}
			

			jsonWriter.WriteArrayEnd();
			jsonWriter.WriteObjectEnd();
			
			Connector.Instance.Query(jsonWriter.ToString(), this.gameObject, "ResultRemoveInviteList", "RetryAuto", true);
		}
		
		void ResultRemoveInviteList( Result result )
		{
			int status = (int) result.output["status"];
			Debug.Log("ResultRemoveInviteList["+status+"]");
		}

		/// <summary>
		/// Parents a new prefab instance under the grid with unit scale and zero position, so the
		/// grid decides where it goes. The mercenary overload below differs only in the type passed
		/// to SetData.
		/// </summary>
		FriendInviteSlot AddSlot( HeroInfo friend )
    	{
        	GameObject go = Object.Instantiate( prefabSlot ) as GameObject;
        	go.transform.parent = grid.transform;
        	go.transform.localScale = Vector3.one;
        	go.transform.localPosition = Vector3.zero;
			
        	FriendInviteSlot slot = go.GetComponent<FriendInviteSlot>();
			slot.main = this;
			slot.SetData( friend );
			
        	return slot;
    	}
		
		FriendInviteSlot AddSlot( MercenaryInfo friend )
    	{
        	GameObject go = Object.Instantiate( prefabSlot ) as GameObject;
        	go.transform.parent = grid.transform;
        	go.transform.localScale = Vector3.one;
        	go.transform.localPosition = Vector3.zero;
			
        	FriendInviteSlot slot = go.GetComponent<FriendInviteSlot>();
			slot.main = this;
			slot.SetData( friend );
			
        	return slot;
    	}
		
		/// <summary>
		/// DestroyImmediate removes the child before grid.Reposition runs, so the layout no longer
		/// includes it. RestrictWithinBounds then pulls the drag panel back inside the shortened
		/// list.
		/// </summary>
		public void RemoveSlot(FriendInviteSlot slot)
		{
			_slots.Remove( slot );
			
			Object.DestroyImmediate(slot.gameObject);
			
			grid.Reposition();
			dragPanel.RestrictWithinBounds(false);
			
			if(_slots.Count == 0)
			{
				VilliageFriendBtn.hasNewInvitatiion = false;
			}
		}
		
		/// <summary>
		/// A UIGrid with sorted set orders its children by GameObject name, so each slot's name is
		/// replaced by a sort key from AvatarUtil before the grid repositions. This version reads
		/// only s.friend.
		/// </summary>
		void Sort(InnSortButton btn)
		{
			foreach(InnSortButton tbtn in sortBtns)
			{
				tbtn.OnSelected(false);
			}
			
			if(btn.sortName == "lv")
			{
				foreach(FriendInviteSlot s in _slots)
				{
					s.name = AvatarUtil.GetSortNameLevel(s.friend);
				}
			}
			else if(btn.sortName == "type")
			{
				foreach(FriendInviteSlot s in _slots)
				{
					s.name  = AvatarUtil.GetSortNameType(s.friend);
				}
			}
			
			btn.OnSelected(true);
			
            grid.sorted = true;
            grid.repositionNow = true;
		}
		
		/// <summary>
		/// The GameObject parameter matches the UI callback signature; Update passes null. Page
		/// buttons and the new mark are refreshed on every exit, the friend list only when
		/// needRefreshFriendList is set.
		/// </summary>
		void Exit( GameObject go )
        {
            if(needRefreshFriendList) main.RefeshFriendList();
			 
			main.RefreshGamePageBtn();
			main.RefreshNewMark();
        	gameObject.SetActive( false );
        }
		
		void FindFriend(GameObject go)
		{
			Debug.Log ("FindFriend");
			// Rejects input that still shows the default text or is shorter than two characters
			// (for example "a"). The popup text receives 2 as its length.
			if(txtInput.text == txtInput.defaultText || txtInput.text.Length < 2)
			{
				Popup.Show(DataString.Get("FRIEND_INPUT_NAME", "<>LEN<>", 2));
				return;
			}
			
	    	JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(5070);
			jsonWriter.WritePropertyName("nick");
			jsonWriter.Write(txtInput.text);
			jsonWriter.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), this.gameObject, "ResultFindFriend", "ShowMessageRetryIgnore", true);
		}
		
	/// <summary>
	/// Write-only. Assigning it also switches the invite button between its up and disabled
	/// sprites.
	/// </summary>
	HeroInfo serchedFriend
	{
		set
		{
			_serchedFriend = value;
			
			if(_serchedFriend != null)
			{
				btnInvite.spriteName = "friend_btn_invite_up";
			}
			else
			{
				btnInvite.spriteName = "friend_btn_invite_dis";
			}
		}
	}
	
	/// <summary>
	/// Shares btnInvite with serchedFriend, so the sprite follows whichever setter ran last.
	/// ResultFindFriend clears the other result first, so the final assignment matches the result
	/// that is kept.
	/// </summary>
	MercenaryInfo serchedMerFriend
	{
		set
		{
			_serchedMerFriend = value;
			
			if(_serchedMerFriend != null)
			{
				btnInvite.spriteName = "friend_btn_invite_up";
			}
			else
			{
				btnInvite.spriteName = "friend_btn_invite_dis";
			}
		}
	}
		
		/// <summary>
		/// A 404 means no player has that nickname: the result area is cleared and a popup names
		/// the nickname. Other errors only clear the stored search results.
		/// </summary>
		void ResultFindFriend( Result res )
    	{
			ScreenLock.Instance.UnLock();
			
			int status = (int) res.output["status"];
			Debug.Log ("ResultFindFriend:["+status+"]");
			if(status == 404)
			{
				Debug.LogError ("ResultFindFriend error : 404");
				serchedFriend = null;
				serchedMerFriend = null;
				MakeDefaultFindFriend(false);
				Popup.Show(DataString.Get("FRIEND_CANT_SERCH", "<>NICK<>", txtInput.text));
				return;
			}
			if( status != 200 ) 
			{
				Debug.LogError ("ResultFindFriend error : " + status);
				serchedFriend = null;
				serchedMerFriend = null;
				if(NetErrorManager.CheckCommonError(status)) return;
			    Popup.Show(DataString.Get("NET_ERROR") + " ResultFindFriend  " + status.ToString() );
			    return;
			}
			
			// Every field is read before branching. LitJson's explicit casts throw if a value is
			// missing or of another type.
			int userno = (int) res.output["data"]["user_no"];
			int heroNo = (int) res.output["data"]["hero_no"];
			int heroInfoNo = (int) res.output["data"]["hero_info_no"];
			
			string lineid = (string)res.output["data"]["kakao_id"];
			
			
			int mercenaryno = (int) res.output["data"]["mercenary_no"];
			int mercinfono = (int) res.output["data"]["mercenary_info_no"];
			int level = (int) res.output["data"]["level"];
			
			Debug.Log ("userNo:["+userno+"]");
			Debug.Log ("heroNo:["+heroNo+"]");
			Debug.Log ("heroInfoNo:["+heroInfoNo+"]");
			Debug.Log ("lineId:["+lineid+"]");
			Debug.Log ("mercenaryNo:["+mercenaryno+"]");
			Debug.Log ("mercenary_info_no:["+mercinfono+"]");
			Debug.Log ("level:["+level+"]");
			
			int merlevel = (int) res.output["data"]["mercenary_level"];
			Debug.Log ("merlevel:["+merlevel+"]");
			
			
			// A zero mercenary_no shows a hero with level; otherwise a mercenary is shown with
			// mercenary_level. In each branch the other stored result is cleared first.
			if(mercenaryno == 0)
    		{
				serchedMerFriend = null;
				serchedFriend = new HeroInfo((SecInt)heroNo, GameData.Instance.mHeros.GetHero(heroInfoNo));
				if(_serchedFriend == null) return;
			
				_serchedFriend.isFriend = true;
				_serchedFriend.friendNick = (string) res.output["data"]["nick_name"];
				_serchedFriend.mUserNo = userno;
				_serchedFriend.mLevel = level;
				_serchedFriend.lastConnectDt = (int) res.output["data"]["last_connect"];
				_serchedFriend.lineId = lineid;
				_serchedFriend.guildNo = (int)res.output["data"]["guild_no"];
				_serchedFriend.guildName = (string)res.output["data"]["guild_name"];
				
				// Shows the badge and level widgets and clears the name. The faces are hidden
				// again so that only the one chosen by setFaceIcon is turned on.
				MakeDefaultFindFriend(true);
				
				faces[0].gameObject.SetActive(false);
				faces[1].gameObject.SetActive(false);
				thumbnailLoader.setFaceIcon(faces, ref face, _serchedFriend.mForm.atlas_index);
				face.gameObject.SetActive(true);
				face.spriteName = _serchedFriend.mForm.avaid;

				battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_serchedFriend.mForm.battleType, _serchedFriend.mForm.attackType);
				
				
				// A positive guildNo appends the guild name in parentheses after an NGUI color
				// tag. For example, nick Abc in guild Xyz shows "Abc [5E3326](Xyz)".
				if(_serchedFriend.guildNo > 0)
				{
					txtName.text = _serchedFriend.friendNick + string.Format(" [5E3326]({0})", _serchedFriend.guildName);
				}
				else
				{
					txtName.text = _serchedFriend.friendNick;
				}
				txtName.color = MercenaryUtil.GetMerColorByBattleType(_serchedFriend.mForm.battleType);
				
				// Draws the level with the nosLv digit sprites under the "ui_base_status_lv_"
				// prefix; maxLv comes from the form.
				UIUtil.SetNumber(nosLv, _serchedFriend.mLevel, _serchedFriend.mForm.maxLv, "ui_base_status_lv_" );
			}
			else
			{
				serchedFriend = null;
				serchedMerFriend = new MercenaryInfo( (SecInt)mercenaryno, GameData.Instance.mMercenaries.GetMercenary(mercinfono));
				if(_serchedMerFriend == null) return;
			
				_serchedMerFriend.isFriend = true;
				_serchedMerFriend.friendNick = (string) res.output["data"]["nick_name"];
				_serchedMerFriend.mUserNo = userno;
				_serchedMerFriend.mLevel = merlevel;
				_serchedMerFriend.lastConnectDt = (int) res.output["data"]["last_connect"];
				
				_serchedMerFriend.lineId = lineid;
				_serchedMerFriend.guildNo = (int)res.output["data"]["guild_no"];
				_serchedMerFriend.guildName = (string)res.output["data"]["guild_name"];
				
				MakeDefaultFindFriend(true);
				
				faces[0].gameObject.SetActive(false);
				faces[1].gameObject.SetActive(false);
				thumbnailLoader.setFaceIcon(faces, ref face, _serchedMerFriend.mForm.atlas_index);
				face.gameObject.SetActive(true);
				face.spriteName = _serchedMerFriend.mForm.avaid;

				battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_serchedMerFriend.mForm.battleType, _serchedMerFriend.mForm.attackType);
				
				
				if(_serchedMerFriend.guildNo > 0)
				{
					txtName.text = _serchedMerFriend.friendNick + string.Format(" [5E3326]({0})", _serchedMerFriend.guildName);
				}
				else
				{
					txtName.text = _serchedMerFriend.friendNick;
				}
				txtName.color = MercenaryUtil.GetMerColorByBattleType(_serchedMerFriend.mForm.battleType);
				
				UIUtil.SetNumber(nosLv, _serchedMerFriend.mLevel, _serchedMerFriend.mForm.maxLv, "ui_base_status_lv_" );
			}
		}
		
		
		/// <summary>
		/// The mercenary result is checked first. If the found player's id is a key in
		/// socialGameFriends, a popup says they are already friends and nothing is sent. Request
		/// 5030 carries only target_user_no.
		/// </summary>
		void InviteFriend(GameObject go)
		{
			if(_serchedFriend == null && _serchedMerFriend == null)
			{
				Popup.Show(DataString.Get("FRIEND_NEED_FIND"));
				return;
			}
			
			if(_serchedMerFriend != null)
			{
				if(CheckLineFriend(_serchedMerFriend.lineId))
				{
					Popup.Show(DataString.Get("FRIEND_ALREADY", "<>NICK<>", _serchedMerFriend.friendNick));
					return;
				}
			}
			else
			{
				if(_serchedFriend != null)
				{
					if(CheckLineFriend(_serchedFriend.lineId))
					{
						Popup.Show(DataString.Get("FRIEND_ALREADY", "<>NICK<>", _serchedFriend.friendNick));
						return;
					}
				}
				else
				{
					return;
				}
			}
			
			Debug.Log ("InviteFriend");
			
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(5030);
			if(_serchedMerFriend != null)
			{
				jsonWriter.WritePropertyName("target_user_no");
				jsonWriter.Write(_serchedMerFriend.mUserNo);
			}
			else
			{
				if(_serchedFriend != null)
				{
				 	jsonWriter.WritePropertyName("target_user_no");
					jsonWriter.Write(_serchedFriend.mUserNo);
				}
				else
				{
					return;
				}
			}
			
			jsonWriter.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), this.gameObject, "ResultInviteFrriend", "ShowMessageRetryIgnore", true);
		
		}
		
		/// <summary>
		/// HeroUtil.ShowFriendInviteError is tried first for whichever result is held; if it
		/// handles the status, nothing else happens. On 200 a popup names the invitee, then both
		/// results and the result widgets are cleared, so the next invite needs a new search.
		/// </summary>
		void ResultInviteFrriend( Result res )
    	{
			ScreenLock.Instance.UnLock();
			
			int status = (int) res.output["status"];
			Debug.Log("ResultInviteFrriend status"+ status );
			
			if(_serchedFriend != null && HeroUtil.ShowFriendInviteError( status, GameInfo.Instance.mUserInfo.mNick, _serchedFriend.friendNick ) == true)
				return;
				
			if(_serchedMerFriend != null && HeroUtil.ShowFriendInviteError( status, GameInfo.Instance.mUserInfo.mNick, _serchedMerFriend.friendNick ) == true)
				return;
			
			if( status != 200 ) 
			{
			    if(NetErrorManager.CheckCommonError(status)) return;
				
				Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteFrriend  " + status.ToString() );
			    return;
			}
			
			if(_serchedFriend != null)
			{
				Popup.Show(DataString.Get("FRIEND_INVITE_SENT", "<>NICK<>", _serchedFriend.friendNick));
			}
			if(_serchedMerFriend != null)
			{
				Popup.Show(DataString.Get("FRIEND_INVITE_SENT", "<>NICK<>", _serchedMerFriend.friendNick));
			}
			
			serchedFriend = null;
			serchedMerFriend = null;
			MakeDefaultFindFriend(false);
		}
		
		/// <summary>
		/// Pushes this panel onto the popup stack every frame. Escape closes it only when it is the
		/// top popup and IsEscapeEventNone reports no pending escape event.
		/// </summary>
		void Update()
    	{
        ScreenLock.PushPopupStack( this );
        if( Input.GetKeyUp( KeyCode.Escape ) )
        {
			if(ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				GameInfo.Instance.PressedEscapeKey();
				Exit(null);
			}
        }
    	}
		
		/// <summary>
		/// Unlike Sort, takes the key from whichever of friend or merfriend the slot holds. It also
		/// swaps the two button background sprites to mark level sorting as active.
		/// </summary>
		void SortLv()
		{
			sortlv_bg.spriteName = "uil_btn_level_up";
			sorttype_bg.spriteName = "uil_btn_type_dis";

			
			foreach(FriendInviteSlot s in _slots)
			{
				if(s.friend != null)
				{
					s.name = AvatarUtil.GetSortNameLevel(s.friend);
				}
				if(s.merfriend != null)
				{
					s.name = AvatarUtil.GetSortNameLevel(s.merfriend);
				}
			}

			grid.sorted = true;
			grid.repositionNow = true;
		}
		
		/// <summary>
		/// Same as SortLv, but uses type keys and marks the type button as active.
		/// </summary>
		void SortType()
		{
			sortlv_bg.spriteName = "uil_btn_level_dis";
			sorttype_bg.spriteName = "uil_btn_type_up";

			foreach(FriendInviteSlot s in _slots)
			{
				if(s.friend != null)
				{
					s.name = AvatarUtil.GetSortNameType(s.friend);
				}
				if(s.merfriend != null)
				{
					s.name = AvatarUtil.GetSortNameType(s.merfriend);
				}
			}

			grid.sorted = true;
			grid.repositionNow = true;
		}
		
		/// <summary>
		/// An empty id counts as not a friend; otherwise membership in socialGameFriends decides.
		/// </summary>
		bool CheckLineFriend(string _searchid)
		{
			if(_searchid ==  string.Empty) return false;
			return SocialFriendHelper.Instance.socialGameFriends.ContainsKey(_searchid);
		}
		
    }
}
