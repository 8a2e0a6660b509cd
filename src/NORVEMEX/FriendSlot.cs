/*
 * Fills and drives one row of the friend list. SetData or SetMerData fills it from a hero or a
 * mercenary record and clears the other, and Refresh works out from the record's apSendRemainSec
 * whether a gift can be sent. SendAP is the manual path, with a screen lock and popups.
 * SendAP4Auto is a quiet path that reports through AutoSendState: ResultSendAp4Auto sets it to 0
 * on success and -1 on a failed status. Both paths post request 7030 and store the returned
 * last_send_dt as the new remaining seconds before calling Refresh.
 */
using UnityEngine;
using LitJson;
using NORVEMEX;

namespace NORVEMEX
{
	public class FriendSlot : MonoBehaviour {
		
		
		[HideInInspector]
		public Friend main;
		
		public UISprite[] faces = new UISprite[2];
		
		UISprite face;
		public UISprite battleTypeBadge;
		
		public UILabel txtName;
		public UILabel txtLastConnect;
		public UILabel txtApSendDt;
		
		public UISprite btnApSendBg;
		
		public UISprite[] nosLv = new UISprite[3];
		
		public UISprite bg;
		
		public UISprite limitUpIcon;
		
		/// <summary>
		/// Inside this class it becomes 0 after an auto send finishes or is skipped, and -1 after a
		/// failed status; any other value comes only through the setter.
		/// </summary>
		int _autoSendState;
		public int AutoSendState
		{
			get
			{
				return _autoSendState;
			}
			set
			{
				_autoSendState = value;
			}
		}
		
		
		/// <summary>
		/// Set only by Refresh. It keeps its previous value if neither record is set.
		/// </summary>
		bool _apSendable;
		public bool IsApSendable
		{
			get
			{
				return _apSendable;
			}
		}
		
		HeroInfo _friend = null;
		
		public HeroInfo friend
		{
			get
			{
				return _friend;
			}
		}
		
		public UISprite named;
		
		MercenaryInfo _merfriend = null;
		
		
		public MercenaryInfo merfriend
		{
			get
			{
				return _merfriend;
			}
		}
		
		/// <summary>
		/// The remaining gift cooldown of the record shown before is copied into the new one. For
		/// example, if the old record had 300 seconds left, the new one gets 300 whatever it
		/// arrived with. The named marker, which only mercenaries can show, is hidden.
		/// </summary>
		public void SetData(HeroInfo friend)
		{	
			
			if(_friend != null)
			{
				friend.apSendRemainSec = _friend.apSendRemainSec;
			}
			if(_merfriend != null){
				friend.apSendRemainSec = _merfriend.apSendRemainSec;
			}
			
			_merfriend = null;
			named.gameObject.SetActive(false);
			_friend = friend;
            
			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(friend.mForm.battleType, friend.mForm.attackType);
			thumbnailLoader.setFaceIcon(faces, ref face, _friend.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = friend.mForm.avaid;
			UIUtil.SetIconStaticSize(106, face);
			
			if(friend.guildNo > 0)
			{
				txtName.text = GameInfo.GetVaildString(friend.friendNick) + string.Format(" [5E3326]({0})", friend.guildName);
			}
			else
			{
				txtName.text = GameInfo.GetVaildString(friend.friendNick);
			}
			
			txtName.color = MercenaryUtil.GetMerColorByBattleType(friend.mForm.battleType);
			// lastConnectDt is inserted as the day count in the UI_BEFORE_DAY text.
			txtLastConnect.text = DataString.Get("UI_BEFORE_DAY", "<>DAY<>", friend.lastConnectDt);
			
			UIUtil.SetNumberAndColor(nosLv, friend.mLevel, friend.mForm.maxLv, "global_info_type_", UIUtil.darkbrownNumColor);
			
			Refresh();
		}
		
		/// <summary>
		/// The hero record wins if both are set. When a gift can't be sent, the remaining seconds
		/// are shown in short time form and the button uses the disabled sprite.
		/// </summary>
		void Refresh()
		{
			if(_friend != null)
			{
				_apSendable = _friend.apSendRemainSec <= 0;
			}
			else if(_merfriend != null)
			{
				_apSendable = _merfriend.apSendRemainSec <= 0;
			}
			
			
			if(_apSendable)
			{
				Debug.Log("Refresh true");
				txtApSendDt.text = string.Empty;
				btnApSendBg.spriteName = "friend_btn_present_up";
			}
			else
			{
				Debug.Log ("Refresh false");
				if(_friend != null)
				{
					txtApSendDt.text = UIUtil.GetTimeStringShort(_friend.apSendRemainSec);
				}
				else if(_merfriend != null)
				{
					txtApSendDt.text = UIUtil.GetTimeStringShort(_merfriend.apSendRemainSec);
				}
				btnApSendBg.spriteName = "friend_btn_present_dis";
			}
		}
		
		public void SetSelected(bool sel)
		{
			if(sel)
			{
				bg.spriteName = "mer_ui_list_select_bg";
			}
			else
			{
				bg.spriteName = "mer_ui_list_bg";
			}
		}
		
		void OnSelected( GameObject go )
        {
            main.OnSelectedSlot( this );
        }
		
		/// <summary>
		/// While the cooldown runs, it only shows a popup with the nickname and the remaining time.
		/// Otherwise it posts 7030 with the receiver's user number and friend_type as the string
		/// "1".
		/// </summary>
		void SendAP( GameObject go )
        {
        	Debug.Log("SendAP["+ go.name + "], _apSendable:" + _apSendable);
			if(!_apSendable)
			{
				string nick = string.Empty;
				int lastTime = 0;
				
				if(_merfriend != null)
				{
					nick = _merfriend.friendNick;
					lastTime = _merfriend.apSendRemainSec;
				}
				else if(_friend != null)
				{
					nick = _friend.friendNick;
					lastTime = _friend.apSendRemainSec;
				}
				
				
				Popup.Show(DataString.Get("FRIEND_CANT_SENDAP", "<>NICK<>", GameInfo.GetVaildString(nick), "<>TIME<>", UIUtil.GetTimeStringShort(lastTime)));
				return;
			}
			
    		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(7030);
			jsonWriter.WritePropertyName("recv_user_no");
			
			if(_merfriend != null)
			{
    			jsonWriter.Write(_merfriend.mUserNo);
			}
			else if(_friend != null)
			{
    			jsonWriter.Write(_friend.mUserNo);
			}
			
			jsonWriter.WritePropertyName("friend_type");
			jsonWriter.Write("1");
			
			jsonWriter.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), this.gameObject, "ResultSendAp", "ShowMessageRetryIgnore", true);
        }
		
		/// <summary>
		/// Storing last_send_dt as apSendRemainSec makes the following Refresh show the cooldown.
		/// The item is passed to AddItem with item_cnt, while the popup shows add_cnt, and the
		/// giftSend counter goes up by one.
		/// </summary>
		void ResultSendAp( Result res )
    	{
			ScreenLock.Instance.UnLock();
			
			int status = (int) res.output["status"];
			
			if( status != 200 ) 
			{
			    if(NetErrorManager.CheckCommonError(status)) return;
				
				Popup.Show(DataString.Get("NET_ERROR") + " ResultSendAp  " + status.ToString() );
			    return;
			}
			
			if(_merfriend != null)
			{
				_merfriend.apSendRemainSec = (int) res.output["data"]["last_send_dt"];
			}
			else if(_friend != null)
			{
				_friend.apSendRemainSec = (int) res.output["data"]["last_send_dt"];
			}
			
			int itemNo =  (int) res.output["data"]["item_no"];
			int itemInfoNo = (int) res.output["data"]["item_info_no"];
			int addcnt = (int) res.output["data"]["add_cnt"];
			int itemcnt = (int) res.output["data"]["item_cnt"];
			
			ItemInfo itemInfo = GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemcnt);
			
			Popup.Show(DataString.Get("GAME_FRIEND_GIVE_GIFT_MENT", "<>ITEM<>", itemInfo.mForm.name, "<>EA<>", addcnt));
			GameInfo.Instance.mUserInfo.mAchieve.giftSend ++;
			
			Refresh();
		}
		
		/// <summary>
		/// On cooldown it sets the state to 0 and returns false without sending. Otherwise it
		/// returns true once the request is queued, with no lock or popup; the hero record is
		/// checked before the mercenary one.
		/// </summary>
		public bool SendAP4Auto()
		{
			if(!_apSendable)
			{
				_autoSendState = 0;
				return false;
			}
			
    		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(7030);
			jsonWriter.WritePropertyName("recv_user_no");
    		
			if(_friend != null)
			{
				jsonWriter.Write(_friend.mUserNo);
			}
			else if(_merfriend != null)
			{
    			jsonWriter.Write(_merfriend.mUserNo);
			}
			
			jsonWriter.WritePropertyName("friend_type");
			jsonWriter.Write("1");
			
			jsonWriter.WriteObjectEnd();
			
			Connector.Instance.Query(jsonWriter.ToString(), this.gameObject, "ResultSendAp4Auto", "ShowMessageRetryIgnore", true);
			return true;
		}
		
		/// <summary>
		/// Any non-200 status, including common errors, sets the state to -1 with no popup. Success
		/// repeats ResultSendAp's updates without the popup and sets the state back to 0.
		/// </summary>
		void ResultSendAp4Auto( Result res )
    	{
			int status = (int) res.output["status"];
			
			if( status != 200 ) 
			{
				_autoSendState = -1;
			    return;
			}
			
			if(_friend != null)
			{
				_friend.apSendRemainSec = (int) res.output["data"]["last_send_dt"];
			}
			else if(_merfriend != null)
			{
				_merfriend.apSendRemainSec = (int) res.output["data"]["last_send_dt"];
			}
			
			int itemNo =  (int) res.output["data"]["item_no"];
			int itemInfoNo = (int) res.output["data"]["item_info_no"];
			int addcnt = (int) res.output["data"]["add_cnt"];
			int itemcnt = (int) res.output["data"]["item_cnt"];
			
			ItemInfo itemInfo = GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemcnt);
			GameInfo.Instance.mUserInfo.mAchieve.giftSend ++;
			Refresh();
			_autoSendState = 0;
		}
	
		/// <summary>
		/// Mercenary counterpart of SetData, with the same cooldown carry-over. The named marker is
		/// shown only when the form's tribeType is 99.
		/// </summary>
		public void SetMerData( MercenaryInfo friend )
		{
			
			if(_friend != null)
			{
				friend.apSendRemainSec = _friend.apSendRemainSec;
			}
			if(_merfriend != null){
				friend.apSendRemainSec = _merfriend.apSendRemainSec;
			}
			_merfriend = friend;
			_friend = null;
            
			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(friend.mForm.battleType, friend.mForm.attackType);
			thumbnailLoader.setFaceIcon(faces, ref face, _merfriend.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = friend.mForm.avaid;
			
			if(_merfriend.mForm.tribeType == 99)
			{
				named.gameObject.SetActive(true);
			}
			else
			{
				named.gameObject.SetActive(false);
			}
			
			UIUtil.SetIconStaticSize(106, face);
			
			if(friend.guildNo > 0)
			{
				txtName.text = GameInfo.GetVaildString(friend.friendNick) + string.Format(" [5E3326]({0})", friend.guildName);
			}
			else
			{
				txtName.text = GameInfo.GetVaildString(friend.friendNick);
			}
			
			txtName.color = MercenaryUtil.GetMerColorByBattleType(friend.mForm.battleType);
			txtLastConnect.text = DataString.Get("UI_BEFORE_DAY", "<>DAY<>", friend.lastConnectDt);
			
			UIUtil.SetNumberAndColor(nosLv, friend.mLevel, friend.mForm.maxLv, "global_info_type_", UIUtil.darkbrownNumColor);
			
			Refresh();
		}
    }
}
