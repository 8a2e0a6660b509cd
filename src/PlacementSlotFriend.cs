/*
 * Fills a placement slot with a friend's hero or mercenary, and isHero decides which data most
 * accessors read. Both setters hide the profile picture for recommended friends or friends without
 * linefriend, and shift the content left when linefriend is missing. When the friend's guildNo is
 * positive they add the guild name before SetBase. Battle and attack type fall back to 1 and log
 * the identifying fields when neither data has a form.
 */
using UnityEngine;

public class PlacementSlotFriend : PlacementSlot {
	public UISprite iconRecommond;
	
	public UISprite photo_bg;
	public ProfileTexture userPicture;
	SocialFriend invitefriend;
	public UISprite named_sprite;

	public GameObject obj;
	public GameObject lineobj;

	/// <summary>
	/// Picks the data that avaid, level, atlas_index, grade and Refresh read, so the matching data
	/// must be stored before SetBase runs.
	/// </summary>
	public bool isHero = true;
	
	public override void SetFriend(HeroInfo friend, BattlePlacement main){
		isHero = true;
		isFriend = true;
		_main = main;
		_heroData = friend;


		// Recommended friends show the icon and no picture. Other friends load a picture only when
		// linefriend exists.
		iconRecommond.gameObject.SetActive ( friend.isRecommendFriend == 1);
		if(friend.isRecommendFriend== 1){
			if(userPicture!= null)
				userPicture.gameObject.SetActive (false);
			if(photo_bg!= null)
				photo_bg.gameObject.SetActive (false);
		}else if(userPicture != null && friend.linefriend != null){
			userPicture.LoadPicture( friend.linefriend.PictureUrl);
		}

		// Without linefriend, the content object moves to local x -60, and the line object and the
		// picture are hidden.
		if(friend.linefriend == null){
			obj.transform.localPosition = new Vector3(-60, 0, 0);
			lineobj.SetActive(false);
			if(userPicture!= null)
				userPicture.gameObject.SetActive (false);
			if(photo_bg!= null)
				photo_bg.gameObject.SetActive (false);
		}

		// A positive guildNo appends the guild name in label colour markup. For example, nickname
		// A in guild B becomes "A [5E3326](B)".
		if( _heroData.guildNo > 0){
			SetBase(GameInfo.GetVaildString(_heroData.friendNick) +string.Format(" [5E3326]({0})",_heroData.guildName));
		}else{
			SetBase(GameInfo.GetVaildString(_heroData.friendNick));
		}
		
	}

	public override void SetMerFriend(MercenaryInfo friend, BattlePlacement main){
		isHero = false;
		isFriend = true;
		_main = main;
		_merData = friend;
		// The mercenary is stored both as merData, which OnClick and Update read, and as
		// merFriendData.
		_merFriendData = friend;

		iconRecommond.gameObject.SetActive ( friend.isRecommendFriend == 1);
		if(friend.isRecommendFriend== 1){
			if(userPicture!= null)
				userPicture.gameObject.SetActive (false);
			if(photo_bg!= null)
				photo_bg.gameObject.SetActive (false);
		}else if(userPicture != null && friend.linefriend != null){
			userPicture.LoadPicture( friend.linefriend.PictureUrl);
		}

		if(friend.linefriend == null){

			obj.transform.localPosition = new Vector3(-60, 0, 0);
			lineobj.SetActive(false);
			if(userPicture!= null)
				userPicture.gameObject.SetActive (false);
			if(photo_bg!= null)
				photo_bg.gameObject.SetActive (false);
		}
	

		// Only tribeType 99 shows named_sprite.
		if (_merData.mForm.tribeType == 99) {
			named_sprite.gameObject.SetActive (true);
		} else {
			named_sprite.gameObject.SetActive (false);
		}

		SetBase(UIUtil.GetLimitUpName( GameInfo.GetVaildString(_merData.friendNick), (BaseStat)_merData));
		// SetBase rewrites the name label on every call, so the text chosen here is what stays on
		// screen.
		if(_merData.guildNo >0){
			SetBase(GameInfo.GetVaildString(_merData.friendNick) +string.Format(" [5E3326]({0})",_merData.guildName));
		}else{
			SetBase(GameInfo.GetVaildString(_merData.friendNick));
		}




	}
	
	public override string avaid {
		get {
			if (isHero) {
				return _heroData.mForm.avaid;
			} else {
				return _merData.mForm.avaid;
			}
		}
	}
	
	/// <summary>
	/// Unlike the isHero-based accessors, this checks hero data first whatever isHero says. If
	/// neither data has a form, it logs the identifying fields and returns 1.
	/// </summary>
	public override int battleType {
		get {
			if (_heroData != null && _heroData.mForm != null) {
				return _heroData.mForm.battleType;
			} else if (_merData != null && _merData.mForm != null) {
				return _merData.mForm.battleType;
			} else {
				Debug.LogError("something wrong in battleType ~~~~~~~~~~~~~~!!!!!");
				Debug.LogError("Check the data below with the server developer.");
				
				if (_heroData != null) {
					if (_heroData.mForm == null) {
						Debug.LogError("_heroData.mForm is null~~~~~");
					}
					Debug.LogError("_heroData - mUserNo:[" + heroData.mUserNo + "], friendNick[" + heroData.friendNick + "]");
				} 
				if (_merData != null) {
					if (_merData.mForm == null) {
						Debug.LogError("_merData.mForm is null~~~~~");
					}
					Debug.LogError("_merData - mUserNo:[" + _merData.mUserNo + "], friendNick[" + _merData.friendNick + "]");
				}
				
				return 1;
			}
		}
	}
	
	/// <summary>
	/// Follows the same order and fallback of 1 as battleType.
	/// </summary>
	public override int attackType {
		get {
			if (_heroData != null && _heroData.mForm != null) {
				return _heroData.mForm.attackType;
			} else if (_merData != null && _merData.mForm != null) {
				return _merData.mForm.attackType;
			} else {
				Debug.LogError("something wrong in battleType ~~~~~~~~~~~~~~!!!!!");
				Debug.LogError("Check the data below with the server developer.");
				
				if (_heroData != null) {
					if (_heroData.mForm == null) {
						Debug.LogError("_heroData.mForm is null~~~~~");
					}
					Debug.LogError("_heroData - mUserNo:[" + heroData.mUserNo + "], friendNick[" + heroData.friendNick + "]");
				} 
				if (_merData != null) {
					if (_merData.mForm == null) {
						Debug.LogError("_merData.mForm is null~~~~~");
					}
					Debug.LogError("_merData - mUserNo:[" + _merData.mUserNo + "], friendNick[" + _merData.friendNick + "]");
				}
				
				return 1;
			}
		}
	}
	
	
	public override int level {
		get {
			if (isHero) {
				return _heroData.mLevel;
			} else {
				return _merData.mLevel;
			}
		}
	}

	public override int atlas_index {
		get {
			if (isHero) {
				return _heroData.mForm.atlas_index;
			} else {
				return _merData.mForm.atlas_index;
			}
		}
	}

	/// <summary>
	/// Heroes always report 6; mercenaries read their form's grade.
	/// </summary>
	public override int grade {
		get {
			if (isHero) {
				return 6;
			} else {
				return _merData.mForm.grade;
			}
		}
	}

	/// <summary>
	/// Writes the level digits into nosLv against the form's maxLv and resets the background to the
	/// unselected sprite.
	/// </summary>
	public override void Refresh() {

		if (isHero) {
			UIUtil.SetNumberAndColor(this.nosLv, _heroData.mLevel, _heroData.mForm.maxLv, "global_info_type_",UIUtil.darkbrownNumColor);
		} else {
			UIUtil.SetNumberAndColor(this.nosLv, _merData.mLevel, _merData.mForm.maxLv, "global_info_type_", UIUtil.darkbrownNumColor);
		}
		imgBg.spriteName = "mer_ui_list_bg";
	}

	/// <summary>
	/// goDone is shown only when mounted, and the background sprite depends only on isSelected.
	/// </summary>
	public override void RefreshBg(bool isSelected, bool isMounted) {

		if (isMounted == true) {
			goDone.SetActive(true);
			if (isSelected == true) {
				imgBg.spriteName = "mer_ui_list_select_bg";
			} else {
				imgBg.spriteName = "mer_ui_list_bg";
			}
		} else {
			goDone.SetActive(false);
			if (isSelected == true) {
				imgBg.spriteName = "mer_ui_list_select_bg";
			} else {
				imgBg.spriteName = "mer_ui_list_bg";
			}
		}
	}
	/// <summary>
	/// A null friend leaves the current picture unchanged.
	/// </summary>
	public void SetPicture(SocialFriend _friend){
		if(_friend!= null){
			userPicture.LoadPicture( _friend.PictureUrl);
		}
	}
}
