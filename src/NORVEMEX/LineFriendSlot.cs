/*
 * Drives one list row for a social friend whose game data is either a HeroInfo or a MercenaryInfo.
 * Each Set method fills in the row's sprites and labels and clears the other backing field.
 * Refresh works out from apSendRemainSec whether a gift can be sent now and updates the gift
 * button to match. SendAP, for the player, and SendAP4Auto, for automatic sends, both post request
 * 7030. Their callbacks store the returned cooldown, add the returned item to the user's
 * inventory, bump the giftSend counter and call Refresh. AutoSendState is the field the automatic
 * send path reports through to its caller.
 */
using UnityEngine;
using LitJson;

namespace NORVEMEX
{
	public class LineFriendSlot : MonoBehaviour
	{
		/// <summary>
		/// Owning Friend screen, set from code rather than the inspector; OnSelected forwards
		/// clicks to it.
		/// </summary>
		[HideInInspector] 	public Friend main;
		
		/// <summary>
		/// Points at whichever entry of faces thumbnailLoader.setFaceIcon picks for the form's
		/// atlas_index; it is null until a Set method runs.
		/// </summary>
		private UISprite face;
		public UISprite[] faces = new UISprite[2];
		public UISprite battleTypeBadge;
		public UISprite named;
		/// <summary>
		/// Digit sprites that UIUtil.SetNumberAndColor uses to draw the level.
		/// </summary>
		public UISprite[] nosLv = new UISprite[3];
		public UILabel txtName;
		public UILabel txtLastConnect;
		public UILabel txtApSendDt;
		public UISprite btnApSendBg;
		public UISprite bg;
		public ProfileTexture userPicture;
		
		private SocialFriend linefriend;
		/// <summary>
		/// SendAP4Auto sets this to 0 when the gift is on cooldown, and ResultSendAp4Auto sets it
		/// to -1 on a failed status or 0 on success; other values come only from the public setter.
		/// </summary>
		private int _autoSendState;
		
		/// <summary>
		/// Written only by Refresh, so it stays false until SetData or SetMerData runs.
		/// </summary>
		private bool _apSendable = false;
		
		/// <summary>
		/// After any Set method exactly one of these two is non-null; before one runs, both are
		/// null and the send paths write no recv_user_no value.
		/// </summary>
		private HeroInfo _friend = null;
		private MercenaryInfo   _merfriend = null;

		
#region propetys
		public int AutoSendState
		{
			get{return _autoSendState;}
			set{ _autoSendState = value; }
		}
		
		public bool IsApSendable{get{return _apSendable;}}
		
		public HeroInfo friend { get{return _friend;} }
		public MercenaryInfo merfriend {get{return _merfriend;}}
		
#endregion
		/// <summary>
		/// Binds a hero friend, draws the row and ends with Refresh so the gift button matches the
		/// friend's cooldown; the named badge is always hidden for heroes.
		/// </summary>
		public void SetData(HeroInfo friend)
		{
			_merfriend = null;
			_friend = friend;
			
			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(friend.mForm.battleType,friend.mForm.attackType);
			
			thumbnailLoader.setFaceIcon(faces, ref face, _friend.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = friend.mForm.avaid;
			
			named.gameObject.SetActive(false);
			
			UIUtil.SetIconStaticSize(106, face);
			
			// Appends the guild in NGUI colour markup, so nick "Nick" in guild "Guild" becomes
			// "Nick [5E3326](Guild)"; guildNo 0 or below shows the nick alone.
			if (friend.guildNo > 0)
				txtName.text = GameInfo.GetVaildString(friend.friendNick) + string.Format(" [5E3326]({0})",friend.guildName);
			else
			    txtName.text = GameInfo.GetVaildString(friend.friendNick);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(friend.mForm.battleType);

			// DataString.Get replaces the "<>DAY<>" token in the UI_BEFORE_DAY text with
			// lastConnectDt.
			txtLastConnect.text = DataString.Get("UI_BEFORE_DAY",
			                                     "<>DAY<>", friend.lastConnectDt);
			UIUtil.SetNumberAndColor(nosLv, friend.mLevel, friend.mForm.maxLv,
				"global_info_type_", UIUtil.darkbrownNumColor);
			
			userPicture.LoadPicture(_friend.linefriend.PictureUrl);

			Refresh();
		}
		
		/// <summary>
		/// A remaining time of 0 or less means sendable. For example, 0 clears the timer text and
		/// shows the "up" sprite, while 3600 shows the short time string and the "dis" sprite. If
		/// both backing fields are null, the flag keeps its previous value.
		/// </summary>
		private void Refresh()
		{
			if ( _friend != null )
			{
				_apSendable = _friend.apSendRemainSec <= 0;
			}
			else if ( _merfriend != null )
			{
				_apSendable = _merfriend.apSendRemainSec <= 0;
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
				if ( _friend != null )
				{
					txtApSendDt.text = UIUtil.GetTimeStringShort(_friend.apSendRemainSec);
				}
				else if ( _merfriend != null )
				{
					txtApSendDt.text = UIUtil.GetTimeStringShort(_merfriend.apSendRemainSec);
				}
				btnApSendBg.spriteName = "friend_btn_present_dis";
			}
		}
		
      	/// <summary>
      	/// Swaps the row background between the selected and normal list sprites.
      	/// </summary>
      	public void SetSelected(bool sel)
		{
			if (sel)
				bg.spriteName = "mer_ui_list_select_bg";
			else
				bg.spriteName = "mer_ui_list_bg";
		}
		
		/// <summary>
		/// Takes a GameObject argument to match the UI event signature, and ignores it.
		/// </summary>
		void OnSelected(GameObject go)
		{
			main.OnSelectedLineSlot(this);
		}
		
		/// <summary>
		/// When the gift is on cooldown, shows a popup with the friend's nick and the remaining
		/// time and sends nothing. Otherwise it locks the screen and posts request 7030, which
		/// ResultSendAp answers.
		/// </summary>
		void SendAP(GameObject go)
		{
			if ( !_apSendable )
			{
				string name = string.Empty;
				int time = 0;
				if( _merfriend != null )
				{
					name = _merfriend.friendNick;
					time = _merfriend.apSendRemainSec;
				}
				else if( _friend != null )
				{
					name = _friend.friendNick;
					time = _friend.apSendRemainSec;
				}
				Popup.Show(DataString.Get("FRIEND_CANT_SENDAP",
				                          "<>NICK<>", GameInfo.GetVaildString(name),
				                          "<>TIME<>", UIUtil.GetTimeStringShort(time)));
				return;
			}
			
			// WriteObjectEnd below closes an object, so the writer from GetDefaultJsonWriter must
			// come back with an object already open; extra properties have to go before that call.
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(7030);
			jw.WritePropertyName("recv_user_no");
			if( _merfriend != null )
				jw.Write(_merfriend.mUserNo);
			else if( _friend != null )
				jw.Write(_friend.mUserNo);
			jw.WritePropertyName("friend_type");
			jw.Write("2");
			jw.WriteObjectEnd();
			// ResultSendAp unlocks the screen as its first step.
			ScreenLock.Instance.Lock();
			// The callback methods are named by string, so renaming ResultSendAp breaks the reply
			// without a compile error.
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultSendAp", "ShowMessageRetryIgnore", true);
		}
		
		void ResultSendAp(Result res)
		{
			ScreenLock.Instance.UnLock();
			// Any status other than 200 goes first to the common error handler; if that handler
			// does not take it, a generic network error popup with the status follows, and no
			// cooldown or item is updated.
			int status = (int)res.output["status"];
			Debug.Log("ResultSendAp["+status + "]");
			if (status != 200)
			{
				if ( NetErrorManager.CheckCommonError(status) )
					return;
				Popup.Show(DataString.Get("NET_ERROR")+" ResultSendAp  "+status);
				return;
			}
			string uid = string.Empty;
			bool isBlockMessage = false;
			if( _merfriend != null )
			{
				// The server's last_send_dt is stored as the remaining seconds, which Refresh and
				// the popup read.
				_merfriend.apSendRemainSec = (int)res.output["data"]["last_send_dt"];
				uid = _merfriend.linefriend.Id;
				isBlockMessage = _merfriend.isBlockSocialMessage;
			}
			else if( _friend != null )
			{
				_friend.apSendRemainSec = (int)res.output["data"]["last_send_dt"];
				uid = _friend.linefriend.Id;
				isBlockMessage = _friend.isBlockSocialMessage;
			}
			// Sends the platform present message only when the friend's linefriend id is non-empty
			// and they don't block social messages; otherwise it only logs.
			if(!string.IsNullOrEmpty(uid))
			{
				if( !isBlockMessage )
					SocialFriendHelper.Instance.SendPresentMessage(uid);
				else
					Debug.Log("["+uid+"] user is block receiving the message~~~~~~~~~~!!!!!");
			}
			else
			{
				Debug.LogError("Cannot send the message!!!!! - user id is wrong:["+uid+"]");
			}
			int itemNo = (int)res.output["data"]["item_no"];
			int itemInfoNo = (int)res.output["data"]["item_info_no"];
			int addCnt = (int)res.output["data"]["add_cnt"];
			int itemCnt = (int)res.output["data"]["item_cnt"];
			Debug.Log("itemNo["+itemNo + "]");
			Debug.Log("itemInfoNo["+itemInfoNo + "]");
			Debug.Log("addCnt["+addCnt + "]");
			Debug.Log("itemCnt["+itemCnt + "]");
			
			// The inventory gets item_cnt through AddItem, while add_cnt appears only in the
			// popup's "<>EA<>" token.
			ItemInfo item = GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);

			Popup.Show(DataString.Get("LINE_FRIEND_GIVE_GIFT_MENT",
			                          "<>ITEM<>", item.mForm.name,
			                          "<>EA<>", addCnt));
			
			// The counter goes up before Refresh, so it changes even though the button redraw
			// follows.
			GameInfo.Instance.mUserInfo.mAchieve.giftSend++;
			Refresh();
		}
		
		#region auto
		/// <summary>
		/// Automatic send for hero and mercenary rows, as SendAP. It never locks the screen or shows
		/// popups. It returns false without a request when the gift is on cooldown, and resets the
		/// state to 0.
		/// </summary>
		public bool SendAP4Auto()
		{
			if ( !_apSendable )
			{
				_autoSendState = 0;
				return false;
			}
			
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(7030);
			jw.WritePropertyName("recv_user_no");
			if( _merfriend != null )
				jw.Write(_merfriend.mUserNo);
			else if( _friend != null )
				jw.Write(_friend.mUserNo);
			jw.WritePropertyName("friend_type");
			jw.Write("2");
			jw.WriteObjectEnd();
			// Uses its own callback name and no ScreenLock, so automatic sends never block the UI.
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultSendAp4Auto", "ShowMessageRetryIgnore",true);
			return true;
		}
		
		/// <summary>
		/// Unlike ResultSendAp, it shows no popup and sends no platform present message. A failure
		/// only sets AutoSendState to -1; success updates the cooldown, item and counter and then
		/// resets the state to 0.
		/// </summary>
		void ResultSendAp4Auto(Result res)
		{
			int status = (int)res.output["status"];
			if (status != 200)
			{
				_autoSendState = -1;
				return;
			}
			if( _merfriend != null )
				_merfriend.apSendRemainSec = (int)res.output["data"]["last_send_dt"];
			else if( _friend != null )
				_friend.apSendRemainSec = (int)res.output["data"]["last_send_dt"];
			int itemNo = (int)res.output["data"]["item_no"];
			int itemInfoNo = (int)res.output["data"]["item_info_no"];
			int addCnt = (int)res.output["data"]["add_cnt"];
			int itemCnt = (int)res.output["data"]["item_cnt"];
			ItemInfo item = GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);
			
			GameInfo.Instance.mUserInfo.mAchieve.giftSend++;
			Refresh();
			_autoSendState = 0;
		}
		#endregion
		
		/// <summary>
		/// Binds a mercenary friend the same way SetData binds a hero. The only difference is the
		/// named badge, which shows only for the limited_named tribe type.
		/// </summary>
		public void SetMerData(MercenaryInfo friend)
		{
			_merfriend = friend;
			_friend = null;
			
			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(friend.mForm.battleType,friend.mForm.attackType);
			
			thumbnailLoader.setFaceIcon(faces, ref face, _merfriend.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = friend.mForm.avaid;
			
			if (_merfriend.mForm.tribeType == MercenaryTribeType.limited_named)
				named.gameObject.SetActive(true);
			else named.gameObject.SetActive(false);
			
			UIUtil.SetIconStaticSize(106, face);
			
			if (friend.guildNo > 0)
				txtName.text = GameInfo.GetVaildString(friend.friendNick) + string.Format(" [5E3326]({0})",friend.guildName);
			else
				txtName.text = GameInfo.GetVaildString(friend.friendNick);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(friend.mForm.battleType);
			
			txtLastConnect.text = DataString.Get("UI_BEFORE_DAY",
			                                     "<>DAY<>", friend.lastConnectDt);
			UIUtil.SetNumberAndColor(nosLv, friend.mLevel, friend.mForm.maxLv,
				"global_info_type_", UIUtil.darkbrownNumColor);
			userPicture.LoadPicture(_merfriend.linefriend.PictureUrl);



			Refresh();
		}
		
		/// <summary>
		/// Replaces the hero object while keeping the cooldown of the friend shown before: the old
		/// apSendRemainSec is copied into the new object. It doesn't call Refresh, so the button
		/// and IsApSendable keep their previous state.
		/// </summary>
		public void SetChangeData(HeroInfo friend)
		{
			if( _friend != null )
			{
				friend.apSendRemainSec = _friend.apSendRemainSec;
			}
			if( _merfriend != null )
			{
				friend.apSendRemainSec = _merfriend.apSendRemainSec;
			}
			_friend = friend;
			_merfriend = null;
			
			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(friend.mForm.battleType,friend.mForm.attackType);
			
			thumbnailLoader.setFaceIcon(faces, ref face, friend.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = friend.mForm.avaid;

			
			named.gameObject.SetActive(false);
			
			UIUtil.SetIconStaticSize(106, face);
			if (friend.guildNo > 0)
				txtName.text = GameInfo.GetVaildString(friend.friendNick) + string.Format(" [5E3326]({0})",friend.guildName);
			else
				txtName.text = GameInfo.GetVaildString(friend.friendNick);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(friend.mForm.battleType);

			txtLastConnect.text = DataString.Get("UI_BEFORE_DAY",
			                                     "<>DAY<>", friend.lastConnectDt);
			UIUtil.SetNumberAndColor(nosLv, friend.mLevel, friend.mForm.maxLv,
				"global_info_type_", UIUtil.darkbrownNumColor);
			userPicture.LoadPicture(friend.linefriend.PictureUrl);
		}
		
		/// <summary>
		/// Does the same as SetChangeData for a mercenary, carrying the previous remaining seconds
		/// across. It also doesn't call Refresh.
		/// </summary>
		public void SetChangeMerData(MercenaryInfo friend)
		{
			if( _friend != null )
			{
				friend.apSendRemainSec = _friend.apSendRemainSec;
			}
			if( _merfriend != null )
			{
				friend.apSendRemainSec = _merfriend.apSendRemainSec;
			}
			_merfriend = friend;
			_friend = null;
			
			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(friend.mForm.battleType,friend.mForm.attackType);
			
			thumbnailLoader.setFaceIcon(faces, ref face, friend.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = friend.mForm.avaid;
			
			if (friend.mForm.tribeType == MercenaryTribeType.limited_named)
				named.gameObject.SetActive(true);
			else named.gameObject.SetActive(false);
			
			UIUtil.SetIconStaticSize(106, face);
			
			if (friend.guildNo > 0)
				txtName.text = GameInfo.GetVaildString(friend.friendNick) + string.Format(" [5E3326]({0})",friend.guildName);
			else
				txtName.text = GameInfo.GetVaildString(friend.friendNick);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(friend.mForm.battleType);
			
			txtLastConnect.text = DataString.Get("UI_BEFORE_DAY",
			                                     "<>DAY<>", friend.lastConnectDt);
			UIUtil.SetNumberAndColor(nosLv, friend.mLevel, friend.mForm.maxLv,
				"global_info_type_", UIUtil.darkbrownNumColor);
			userPicture.LoadPicture(friend.linefriend.PictureUrl);
		}
		
	}
}
