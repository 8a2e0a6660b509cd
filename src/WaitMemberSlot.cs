/*
 * Draws one applicant in a guild's waiting list and lets the viewer accept or reject them. A slot
 * holds either a HeroInfo or a MercenaryInfo, set by the matching SetData overload, which sets the
 * other field to null. The request methods take the target user number from whichever of the two
 * is set. Accept and Reject ask for confirmation, then send the request with the screen locked. On
 * success, the result handler lowers main.guild.awaitCount and disables both buttons so the slot
 * cannot be acted on twice.
 */
using UnityEngine;

public class WaitMemberSlot : MonoBehaviour {

	/// <summary>
	/// Set by the owning list. The request methods read main.guild.No, and the result handlers
	/// update that guild's counts.
	/// </summary>
	[HideInInspector]
	public PopupWaitMember main;
	
	UISprite face;
	public UISprite[] faces = new UISprite[2];
	public UISprite battleTypeBadge;
	public UILabel txtName;
	public UILabel lv;
	public UISprite named_bg;
	public UIButton btnAccept;
	public UIButton btnReject;
	
	HeroInfo _member;
	public HeroInfo member	{get{return _member;}}
	MercenaryInfo _mermember;
	public MercenaryInfo mermember{get{return _mermember;}}
	
	public void SetData(HeroInfo f)
	{
		_member = f;
		_mermember = null;
		
		battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString( f.mForm.battleType, f.mForm.attackType );
		
		// face is passed by ref so the call can assign it from faces. The next two lines depend on
		// it being set.
		thumbnailLoader.setFaceIcon( faces, ref face, member.mForm.atlas_index);
		face.gameObject.SetActive(true);
		face.spriteName = f.mForm.avaid;
		txtName.text = f.friendNick;
		txtName.color = MercenaryUtil.GetMerColorByBattleType(f.mForm.battleType);
		
	    // The format {1:000} pads the level to three digits, so level 7 appears as 007 after the
	    // label text.
	    lv.text = string.Format("{0}{1:000}", DataString.Get("GUILD_SLOT_LEVEL") ,f.mLevel);
	}
	
	public void SetData(MercenaryInfo f)
	{
		_member = null;
		_mermember = f;
		
		battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString( f.mForm.battleType, f.mForm.attackType );
		
		thumbnailLoader.setFaceIcon( faces, ref face, f.mForm.atlas_index);
		face.gameObject.SetActive(true);
		face.spriteName = f.mForm.avaid;
		txtName.text = f.friendNick;
		txtName.color = MercenaryUtil.GetMerColorByBattleType(f.mForm.battleType);
		
	    lv.text = string.Format("{0}{1:000}", DataString.Get("GUILD_SLOT_LEVEL") ,f.mLevel);
		
		// Shown only for mercenaries whose tribeType is 99. The hero overload leaves named_bg
		// untouched.
		if(_mermember.mForm.tribeType == 99)
		{
			named_bg.gameObject.SetActive(true);	
		}
	}
	
	void Accept()
	{
		// The request runs only from the confirmation's OK handler.
		Popup.Show( DataString.Get("ASK_ACCEPT_GUILD") , Popup.Type.OKCANCEL ).clickOk = new ResultHandler( acceptMember );
	}
	
	void Reject()
	{
		Popup.Show( DataString.Get("ASK_REJECT_GUILD") , Popup.Type.OKCANCEL ).clickOk = new ResultHandler( rejectMember );
	}
	
	void acceptMember()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;		
		Debug.Log("acceptMember");	
		
		ScreenLock.Instance.Lock();	
		
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write((int)CMD.GUILD_MEMBER_ACCEPT);
        jw.WritePropertyName("kakao_id"); jw.Write(user.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(user.mUserNo);
        jw.WritePropertyName("session"); jw.Write(user.mSession);
		jw.WritePropertyName("guild_no"); jw.Write(main.guild.No);
		// The target is the hero's user number when a hero is set, otherwise the mercenary's.
		jw.WritePropertyName("target_user_no"); 
		if(_member != null)
		{
			jw.Write(member.mUserNo);
		}else{
			jw.Write(mermember.mUserNo);			
		}
		jw.WriteObjectEnd();
		Debug.Log(jw.ToString());
		
        Connector.Instance.Query(jw.ToString(), this.gameObject, "resultAcceptMember", "ShowMessageRetry", true);
	}
	
	 void resultAcceptMember(Result res)
	{
		ScreenLock.Instance.UnLock();		
		Debug.Log("resultAcceptMember : " + res.output.ToJson());
		
		var status 		= (int)res.output["status"];
		
		if( status != (int)NET_STATUS.SUCCEED)
		{
			switch( status)
			{
			// Each known accept error shows its own message. Other statuses go to NetErrorManager,
			// and the generic NET_ERROR popup appears only if NetErrorManager does not handle
			// them.
			case (int)NET_STATUS.E_ACCEPT_GUILD_GUILD	:
				Popup.Show( DataString.Get("E_ACCEPT_GUILD_GUILD") );
				break;
			case (int)NET_STATUS.E_ACCEPT_GUILD_MEMBER_ALREADY:
				Popup.Show( DataString.Get("E_ACCEPT_GUILD_MEMBER_ALREADY") );
				break;
			case (int)NET_STATUS.E_ACCEPT_GUILD_NOT_MASTER:
				Popup.Show( DataString.Get("E_ACCEPT_GUILD_NOT_MASTER") );
				break;
			case (int)NET_STATUS.E_ACCEPT_GUILD_FULL:
				Popup.Show( DataString.Get("E_ACCEPT_GUILD_FULL") );
				break;
			case (int)NET_STATUS.E_ACCEPT_GUILD_TARGET:
				Popup.Show( DataString.Get("E_ACCEPT_GUILD_TARGET") );
				break;
			default:
				
				if(NetErrorManager.CheckCommonError(status))
				{
					return;
				}
				// 통신에러
				Popup.Show( DataString.Get( "NET_ERROR" ) + " resultWaitMemberList  " + status.ToString() );
				break;
			}
			
			return ;
		}
		
		// The member count comes from the server, while the pending count is lowered locally by
		// one.
		main.guild.mMemberCount =(int)res.output["data"]["member_cnt"];
		main.guild.awaitCount--;
		Disablebutton();
	}
	
	void rejectMember()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;		
		Debug.Log("rejectMember");	
		
		ScreenLock.Instance.Lock();	
		
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		jw.WriteObjectStart();
        jw.WritePropertyName("cmd"); jw.Write((int)CMD.GUILD_MEMBER_REJECT);
        jw.WritePropertyName("kakao_id"); jw.Write(user.mKakaoId);
        jw.WritePropertyName("user_no"); jw.Write(user.mUserNo);
        jw.WritePropertyName("session"); jw.Write(user.mSession);
		jw.WritePropertyName("guild_no"); jw.Write(main.guild.No);
		jw.WritePropertyName("target_user_no"); 
		if(_member != null)
		{
			jw.Write(member.mUserNo);
		}else{
			jw.Write(mermember.mUserNo);			
		}
		jw.WriteObjectEnd();
		Debug.Log(jw.ToString());
		
        Connector.Instance.Query(jw.ToString(), this.gameObject, "resultRejectMember", "ShowMessageRetry", true);
	}
	
	 void resultRejectMember(Result res)
	{
		ScreenLock.Instance.UnLock();		
		Debug.Log("resultRejectMember : " + res.output.ToJson());
		
		var status 		= (int)res.output["status"];
		
		if( status != (int)NET_STATUS.SUCCEED)
		{
			switch( status)
			{
			case (int)NET_STATUS.E_REJECT_GUILD_TARGET	:
				Popup.Show( DataString.Get("E_REJECT_GUILD_TARGET") );
				break;
			case (int)NET_STATUS.E_REJECT_GUILD_NOT_MASTER:
				Popup.Show( DataString.Get("E_REJECT_GUILD_NOT_MASTER") );
				break;	
			default:
				
				if(NetErrorManager.CheckCommonError(status))
				{
					return;
				}
				// 통신에러
				Popup.Show( DataString.Get( "NET_ERROR" ) + " resultWaitMemberList  " + status.ToString() );
				break;
			}
			
			return ;
		}
		
		// Rejecting lowers only the pending count; the member count stays unchanged.
		main.guild.awaitCount--;
		Disablebutton();
	}
	
	void Disablebutton()
	{
		btnAccept.isEnabled = false;
		btnReject.isEnabled = false;
	}
}
