/*
 * Holds one friend's profile for display: hero and mercenary numbers kept as SecInt, plus
 * nickname, user number, level, social identity, six location entries, mercenaries and guild
 * details. The four number properties read and write the SecInt fields through that type's
 * conversions to and from int. The other members are plain fields or pass-through properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendProfileInfo {
	private SecInt 		_mHeroNo;
	private SecInt 		_mHeroInfoNo;
	private SecInt 		_mMerNo;
	private SecInt 		_mMerInfoNo;
	public 	 string  		friendNick = string.Empty;
	/// <summary>
	/// User number and level start at -1 until they are assigned.
	/// </summary>
	private  int		_mUserNo = -1;
	private  int		_mLevel = -1;
	private string		_lineId = string.Empty;
	private SocialFriend _linefriend;
	public   int[] 		locs		 							= new int[6];
	public List<MercenaryInfo> 	mers   						= new List<MercenaryInfo>();
	public	 int	 		guildNo;
	public   string 		guildName;
	public   int 			apSendRemainSec;
	public   bool		isBlockSocialMessage;

	
	/// <summary>
	/// Takes hero number, mercenary number, hero info number and then mercenary info number, an
	/// order that differs from the field declarations, so callers must match it.
	/// </summary>
	public FriendProfileInfo(SecInt heronum, SecInt mernum, SecInt heroinfonum,SecInt merInfonum){
		this._mHeroNo = heronum;
		this._mMerNo = mernum;
		this._mHeroInfoNo = heroinfonum;
		this._mMerInfoNo = merInfonum;
	}	
	public int mHeroNo{
		get{
			return _mHeroNo;
		}
		set{
			_mHeroNo = value;
		}
	}
	public int mHeroInfoNo{
		get{
			return _mHeroInfoNo;
		}
		set{
			_mHeroInfoNo = value;
		}
	}
	public int mMerNo{
		get{
			return _mMerNo;
		}
		set{
			_mMerNo = value;
		}
	}
	public int mMerInfoNo{
		get{
			return _mMerInfoNo;
		}
		set{
			_mMerInfoNo = value;
		}
	}
	public int mUserNo{
		get{
			return _mUserNo;
		}
		set{
			_mUserNo = value;
		}
	}
	public int mLevel{
		get{
			return _mLevel;
		}
		set{
			_mLevel = value;
		}
	}
	public string lineId{
		get{
			return _lineId;
		}
		set{
			_lineId = value;
		}
	}
	
	public SocialFriend linefriend{
		get{
			return _linefriend;
		}
		set{
			_linefriend = value;
		}
	}
	
}
